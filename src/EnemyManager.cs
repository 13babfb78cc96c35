using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the scene's living enemies; they join in their own Start and leave when removed.
/// </summary>
public class EnemyManager : MonoBehaviour
{
    public List<GameObject> Enemies;

    public void DestroyAllEnemies()
    {
        foreach (GameObject enemy in Enemies)
        {
            Destroy(enemy);
        }
        Enemies.Clear();
    }
}
