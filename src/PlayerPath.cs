/*
 * Leaves a trail of the player's positions that enemies follow when they lose sight of the player.
 * A point is added only when the timer has run out and the player has moved far enough from the
 * previous point.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerPath : MonoBehaviour
{
    [SerializeField] private float _waypointTime = 3;
    [SerializeField] private float _waypointDistance = 3;
    private float _nextWaypoint;
    [SerializeField] private List<Vector3> _waypoints;

    public List<Vector3> Waypoints => _waypoints;

    private void Start()
    {
        // Seeding the list ensures the last-element lookup in Update always has an element.
        _waypoints.Add(transform.position);
        _nextWaypoint = _waypointTime;
    }

    private void Update()
    {
        // The timer keeps counting below zero, so the first frame past the distance limit adds a
        // point at once.
        _nextWaypoint -= Time.deltaTime;
        if (_nextWaypoint <= 0 && Vector3.Distance(_waypoints[_waypoints.Count - 1], transform.position) > _waypointDistance)
        {
            _waypoints.Add(transform.position);
            _nextWaypoint = _waypointTime;
        }
    }

    private void OnDrawGizmos()
    {
        for(int i = 0; i < _waypoints.Count; i++)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawCube(_waypoints[i], Vector3.one * 0.1f);
            if(i != _waypoints.Count - 1) Gizmos.DrawLine(_waypoints[i], _waypoints[i + 1]);
        }
    }
}
