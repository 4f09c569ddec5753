using UnityEngine;
using System.Collections.Generic;

public class MyLittleLevelManager : MonoBehaviour {
    public bool setupBossFight;
    public bool bossFight;
    public bool Level2;

    private static MyLittleLevelManager instance;
    private List<SetPiece> setPieces = new List<SetPiece>();

    void Awake() {
        instance = this;
    }

    // Pieces give themselves in Awake; they are laid out here, after their spawn points are added.
    void Start() {
        for (int i = 0; i < setPieces.Count; i++) {
            setPieces[i].moveIntoPosition(i);
        }
    }

    public static MyLittleLevelManager Get() {
        return instance;
    }

    public void GiveSetPiece(SetPiece piece) {
        setPieces.Add(piece);
    }

    // setupBossFight stays set: the player's boss flight runs only while it is.
    public void StartBossFight() {
        bossFight = true;
    }
}
