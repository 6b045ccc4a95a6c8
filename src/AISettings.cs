/*
 * Asset of enemy tuning values that AIController reads through read-only properties. Health counts
 * hits, and ShootCooldown is in seconds.
 */
using UnityEngine;
[CreateAssetMenu(fileName = "AISettings", menuName = "AISettings")]
public class AISettings : ScriptableObject
{
    [SerializeField] private float _speed = 10;
    public float Speed => _speed;
    [SerializeField] private float _distanceToStopFollowing = 10;
    public float DistanceToStopFollowing => _distanceToStopFollowing;
    [SerializeField] private float _turnSpeed = 5;
    public float TurnSpeed => _turnSpeed;
    [SerializeField] private float _health = 1;
    public float Health => _health;
    [SerializeField] private float _shootCooldown = 5;
    public float ShootCooldown => _shootCooldown;
}
