using UnityEngine;
using System.Collections.Generic;

public class SetPiece : MonoBehaviour {
    public int minimumEnemies = 1;

    private List<Transform> spawnPoints = new List<Transform>();

    void Awake() {
        MyLittleLevelManager.Get().GiveSetPiece(this);
    }

    public void moveIntoPosition(int x) {
        // Pieces are laid 256 units apart along x by slot index.
        this.transform.position = new Vector3(x * 256, 0, 0);
        // The int overload excludes the upper bound, so this gives minimumEnemies to 3 enemies,
        // capped by the number of spawn points. Each enemy takes a different point, picked at random.
        int spawns = Random.Range(minimumEnemies, 4);
        if (spawns > spawnPoints.Count) {
            spawns = spawnPoints.Count;
        }
        List<Transform> freePoints = new List<Transform>(spawnPoints);
        for (int i = 0; i < spawns; i++) {
            int point = Random.Range(0, freePoints.Count);
            MyLittleEnemyManager.Get().PlaceEnemy(freePoints[point].position);
            freePoints.RemoveAt(point);
        }
    }

    public void AddSpawn(Transform spawn) {
        spawnPoints.Add(spawn);
    }
}
