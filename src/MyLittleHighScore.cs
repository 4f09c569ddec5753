/*
 * Holds the combo count behind a static instance set in Awake; ResetCombo sets it to zero.
 */
using UnityEngine;

public class MyLittleHighScore : MonoBehaviour {
    public int combo;

    private static MyLittleHighScore instance;

    void Awake() {
        instance = this;
    }

    public static MyLittleHighScore Get() {
        return instance;
    }

    public void ResetCombo() {
        combo = 0;
    }
}
