/*
 * Builds an endless downward shaft. Each AddFloor places a random level under the last ground
 * piece, lines up one spawn point with it, then uses the rest for a new ground, enemies and
 * obstacles. Update keeps adding floors until the newest lies at least 50 units below the player.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class WorldGen : MonoBehaviour
{
    [SerializeField] private Transform _player;
    private GameObject[] _allLevels;
    private GameObject _ground;
    private GameObject _enemy;
    private GameObject[] _allObstacles;
    private Transform _lowestFloor;
    private Vector3 top = Vector3.up * 10;
    private Vector3 bottom = -Vector3.up * 15;
    private float _nextSpawnHeight;

    private void Start()
    {
        _allLevels = Resources.LoadAll<GameObject>("Levels");
        _allObstacles = Resources.LoadAll<GameObject>("Obstacles");
        _ground = Resources.Load<GameObject>("Ground");
        _enemy = Resources.Load<GameObject>("Enemy");
        // The first floor is placed relative to this object.
        _lowestFloor = transform;
        AddFloor();

    }

    private void Update()
    {
        if (_player.position.y < _nextSpawnHeight)
        {
            AddFloor();
        }
    }

    private void AddFloor()
    {
        int index = Random.Range(0, _allLevels.Length);
        // The level appears 20 units below the previous ground.
        Level newLevel = Instantiate(_allLevels[index], _lowestFloor.position - Vector3.up * 20, Quaternion.identity, transform).GetComponent<Level>();
        List<Vector3> spawnables = newLevel.Spawnables.ToList();
        Vector3 currentSpawn = spawnables[Random.Range(0, spawnables.Count)];
        spawnables.Remove(currentSpawn);
        // Spawn points have y = 10, so adding top cancels the height and only shifts x and z. E.g.
        // spawn (3,10,4) moves the level by (-3,0,-4), and that point ends up directly beneath the
        // old ground.
        newLevel.transform.Translate(-currentSpawn + top);

        currentSpawn = spawnables[Random.Range(0, spawnables.Count)];
        spawnables.Remove(currentSpawn);
        // The next ground sits 5 units below the level origin at another spawn point, and later
        // floors hang below it.
        _lowestFloor = Instantiate(_ground, newLevel.transform.position +
            currentSpawn + bottom,
            Quaternion.identity,
            newLevel.transform).transform;


        // The integer overload excludes the upper bound, so this gives 1 or 2 enemies. Each uses
        // up a spawn point, so a level needs at least four.
        for (int i = Random.Range(1, 3); i != 0; i--)
        {
            currentSpawn = spawnables[Random.Range(0, spawnables.Count)];
            spawnables.Remove(currentSpawn);
            Instantiate(_enemy, newLevel.transform.position + currentSpawn, Quaternion.identity, newLevel.transform);
        }

        while (spawnables.Count > 0)
        {
            currentSpawn = spawnables[Random.Range(0, spawnables.Count)];
            index = Random.Range(0, _allObstacles.Length);
            spawnables.Remove(currentSpawn);

            // Obstacles stand upright from 10 units below or hang flipped from 10 units above,
            // each with a random whole-degree yaw.
            if (Random.Range(0, 2) == 0)
            {
                Instantiate(_allObstacles[index], newLevel.transform.position + currentSpawn - Vector3.up * 10, Quaternion.Euler(0, Random.Range(0, 360), 0), newLevel.transform);
            }
            else
            {
                Instantiate(_allObstacles[index], newLevel.transform.position + currentSpawn + Vector3.up * 10, Quaternion.Euler(180, Random.Range(0, 360), 0), newLevel.transform);
            }


        }

        // Generation continues while the player is above this height.
        _nextSpawnHeight = newLevel.transform.position.y + 50;
    }
}
