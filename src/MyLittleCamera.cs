using UnityEngine;

public class MyLittleCamera : MonoBehaviour {
    private static MyLittleCamera instance;
    private Vector3 startingPos;

    void Awake() {
        instance = this;
        startingPos = transform.position;
    }

    public static MyLittleCamera Get() {
        return instance;
    }

    // Scrolls at world speed, pulled ahead by a dash and held back by a slow-down.
    void FixedUpdate() {
        float step = GenericInfo.Get().speed + PlayerController.Get().CameraMovementModifier;
        transform.position = transform.position + new Vector3(step, 0, 0);
    }

    public void Reset() {
        transform.position = startingPos;
    }
}
