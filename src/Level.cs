/*
 * Level prefab listing horizontal spawn points, which WorldGen fills with ground, enemies and
 * obstacles.
 */
using System.Linq;
using UnityEngine;

public class Level : MonoBehaviour
{
    [SerializeField] private Vector2[] _spawnables;

    /// <summary>
    /// Each Vector2 becomes (x, 10, y), and every read builds a new array.
    /// </summary>
    public Vector3[] Spawnables => _spawnables.Select((value) => new Vector3(value.x, 10, value.y)).ToArray(); 

    private void OnDrawGizmosSelected()
    {
        foreach (var s in Spawnables)
        {
            Gizmos.DrawCube(transform.position + s, Vector3.one + Vector3.up * 20);
        }
    }
}
