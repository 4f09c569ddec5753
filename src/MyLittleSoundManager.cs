/*
 * Plays the crash sound from the AudioSource on its own object; Awake looks that source up, so it
 * must be added first.
 */
using UnityEngine;

public class MyLittleSoundManager : MonoBehaviour {
    private static MyLittleSoundManager instance;
    private AudioSource crashSound;

    void Awake() {
        instance = this;
        crashSound = GetComponent<AudioSource>();
    }

    public static MyLittleSoundManager Get() {
        return instance;
    }

    public void Crash() {
        crashSound.Play();
    }
}
