using UnityEngine;

public class MyLittleResetter {
    // Puts the level back: the player and the camera return to where they started.
    public static void Reset() {
        PlayerController.Get().Reset();
        MyLittleCamera.Get().Reset();
    }
}
