using UnityEngine;
using System.Collections.Generic;

public class MyLittleEnemyManager : MonoBehaviour {
    public List<GameObject> enemies = new List<GameObject>();

    private static MyLittleEnemyManager instance;

    void Awake() {
        instance = this;
    }

    public static MyLittleEnemyManager Get() {
        return instance;
    }

    // The enemy art is missing: an empty GameObject stands in for each enemy.
    public void PlaceEnemy(Vector3 position) {
        GameObject enemy = new GameObject();
        enemy.transform.position = position;
        enemies.Add(enemy);
    }
}
