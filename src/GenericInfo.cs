/*
 * Holds the world's scroll speed and gravity behind a static instance set in Awake.
 */
using UnityEngine;

public class GenericInfo : MonoBehaviour {
    public float speed = 5.5f;
    public float gravity = 0.5f;

    private static GenericInfo instance;

    void Awake() {
        instance = this;
    }

    public static GenericInfo Get() {
        return instance;
    }
}
