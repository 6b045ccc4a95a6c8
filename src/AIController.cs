/*
 * Drives an enemy that idles until it first has a clear line to the player. After that, each
 * physics step it either turns toward the player and shoots, or follows the newest visible point
 * of the PlayerPath trail. MoveTo steers and also stores its target in _lastSeen, which becomes
 * the fallback destination.
 */
using UnityEngine;

public class AIController : MonoBehaviour, IHitable
{
    [SerializeField] private GameObject _dieParticles;
    [SerializeField] private Rigidbody _rigidbody;
    [SerializeField] private AISettings _settings;
    [SerializeField] private LayerMask _ignoreCastMask;
    [SerializeField] private GameObject _sound;

    /// <summary>
    /// _seenPlayer latches on first sight and is never cleared; the other two flags are reset every
    /// step.
    /// </summary>
    private bool _seenPlayer, _seesPlayer, _hasTarget;
    private float _currentHealth;
    private Vector3 _lastSeen;
    private float _nextPossibleShot;
    private PlayerPath _player;


    private void Start()
    {
        _player = FindObjectOfType<PlayerPath>();
        _currentHealth = _settings.Health;
    }

    private void FixedUpdate()
    {
        _seesPlayer = false;
        _hasTarget = false;

        // Linecast hits when anything outside the ignored layers lies between the points, so no
        // hit means a clear view.
        if (!Physics.Linecast(transform.position, _player.transform.position, ~_ignoreCastMask))
        {
            if (!_seenPlayer)
            {
                // On first sighting only, the first shot waits one full cooldown.
                _nextPossibleShot = Time.time + _settings.ShootCooldown;
            }
            _seenPlayer = true;
            _seesPlayer = true;
        }

        if (!_seenPlayer)
        {
            return;
        }

        if (_seesPlayer)
        {
            MoveTo(_player.transform.position);
            Shoot();
        }
        else
        {
            // Newest waypoints are at the end, so scanning backwards finds the latest visible
            // point of the trail.
            for (int i = _player.Waypoints.Count - 1; i >= 0; i--)
            {
                if (!Physics.Linecast(transform.position, _player.Waypoints[i], ~_ignoreCastMask))
                {
                    _hasTarget = true;
                    MoveTo(_player.Waypoints[i]);
                    break;
                }
            }
        }
        if (!_seesPlayer && !_hasTarget)
        {
            MoveTo(_lastSeen);
        }

    }

    private void Shoot()
    {
        if (Time.time < _nextPossibleShot) return;
        Instantiate(Resources.Load<Projectile>("EnemyProjectile"), transform.position + transform.forward, transform.rotation).Target = _player.transform;
        _nextPossibleShot = Time.time + _settings.ShootCooldown;
    }

    private void MoveTo(Vector3 position)
    {
        _lastSeen = position;

        // The lerp factor is TurnSpeed times the step, e.g. 5 × 0.02 = 0.1, which closes a tenth
        // of the remaining turn.
        transform.rotation = Quaternion.Lerp(transform.rotation,
            Quaternion.LookRotation(position - transform.position, Vector3.up),
            _settings.TurnSpeed * Time.fixedDeltaTime);

        // Force follows the current facing. Near a visible player it stops pushing; toward
        // waypoints it always pushes.
        if (!_seesPlayer || Vector3.Distance(position, transform.position) > _settings.DistanceToStopFollowing)
        {
            _rigidbody.AddForce(transform.forward * _settings.Speed);
        }
    }

    private void OnDrawGizmos()
    {
        if (_seesPlayer)
        {
            Gizmos.color = Color.green;
        }
        else if (_hasTarget)
        {
            Gizmos.color = Color.blue;
        }
        else
        {
            Gizmos.color = Color.grey;
        }
        Gizmos.DrawLine(_lastSeen, transform.position);
        Gizmos.DrawCube(_lastSeen, Vector3.one * 0.2f);
    }

    public void TakeDamage()
    {
        _currentHealth--;
        if (_currentHealth <= 0)
        {
            Die();
        }
    }

    public void Die()
    {
        // The effects are separate objects, so they outlive the enemy and are removed after two
        // seconds.
        Destroy(Instantiate(_dieParticles, transform.position, Quaternion.identity), 2);
        Destroy(Instantiate(_sound, transform.position, Quaternion.identity), 2);
        Destroy(gameObject);
    }
}
