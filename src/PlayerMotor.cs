/*
 * Player body that receives input events and turns them into mouse look, camera-relative force and
 * dashes. It fires projectiles that call Heal back. Depth fallen below y = 0 is shown and kept as
 * a PlayerPrefs highscore. Health goes down in TakeDamage, and Die freezes time.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class StringEvent : UnityEvent<string>
{

}
[System.Serializable]
public class BoolEvent : UnityEvent<bool>
{

}

public class PlayerMotor : MonoBehaviour, IHitable
{
    [Header("Components")]
    [SerializeField] private Rigidbody _rigidbody;
    [SerializeField] private Transform _camera;

    [Header("Movement")]
    [SerializeField] private float _speed = 5;
    [SerializeField] private float _dashSpeed = 20;
    [SerializeField] private float _rotationLerpSpeed = 1;
    [SerializeField] private Vector2 _rotationMultiplier = new Vector2(1, 1);

    [Header("Health")]
    [SerializeField] private float _maxHealth = 2;
    private float _currentHealth = 2;

    private Vector2 _movementInput;
    private Vector2 _targetRotation;
    [SerializeField] private StringEvent _heightEvent;
    [SerializeField] private StringEvent _highscoreEvent;
    [SerializeField] private UnityEvent _dieEvent;
    private float _lastHighscore;
    [SerializeField] private BoolEvent _dmgEvent;

    private void Start()
    {
        // Die sets time scale to 0, so a reloaded scene has to restore it here.
        Time.timeScale = 1;
        _currentHealth = _maxHealth;
        if (PlayerPrefs.HasKey("highscore"))
        {
            _lastHighscore = PlayerPrefs.GetFloat("highscore");
        }
        _highscoreEvent.Invoke("Highscore: " + _lastHighscore.ToString("F1") + " m");
    }

    public void Move(Vector2 input)
    {
        _movementInput = input;
        if (_movementInput.magnitude > 1)
        {
            // Only over-long input is normalized, so small analog values keep their magnitude.
            _movementInput.Normalize();
        }
    }

    public void Rotate(Vector2 input)
    {
        _targetRotation += input * _rotationMultiplier;
        // Pitch is kept just short of straight up or down.
        _targetRotation.x = Mathf.Clamp(_targetRotation.x, -89.9f, 89.9f);
    }
    public void Dash()
    {
        // Dash follows the current movement input, so with no input the velocity is unchanged.
        Vector3 dir = _camera.forward * _movementInput.y;
        dir += _camera.right * _movementInput.x;
        dir *= _dashSpeed;
        _rigidbody.velocity += dir;
    }

    public void Shoot()
    {
        Transform target = null;
        // The ray starts one unit ahead along the camera. Only hits with an IHitable become the
        // homing target; otherwise Target stays null.
        if (Physics.Raycast(transform.position + _camera.forward, _camera.forward, out RaycastHit hit))
        {
            if (hit.transform.GetComponent<IHitable>() != null)
            {
                target = hit.transform;
            }
        }

        Projectile p = Instantiate(Resources.Load<Projectile>("PlayerProjectile"), transform.position + _camera.forward, _camera.rotation);
        p.Target = target;
        // Heal is attached to the projectile's Callback.
        p.Callback += Heal;
    }

    private void FixedUpdate()
    {
        // Yaw turns the body and pitch turns only the camera, each eased toward the accumulated
        // target.
        transform.localRotation = Quaternion.Lerp(transform.localRotation, Quaternion.Euler(0, _targetRotation.y, 0), _rotationLerpSpeed * Time.fixedDeltaTime);
        _camera.localRotation = Quaternion.Lerp(_camera.localRotation, Quaternion.Euler(_targetRotation.x, 0, 0), _rotationLerpSpeed * Time.fixedDeltaTime);
        // The camera's pitch tilts the push direction too.
        Vector3 dir = _camera.forward * _movementInput.y;
        dir += _camera.right * _movementInput.x;
        dir *= _speed;
        _rigidbody.AddForce(dir);

        // Height is depth below y = 0; at or above zero it is 0.
        float height = Mathf.Max(0, transform.position.y * -1);
        _heightEvent.Invoke(height.ToString("F1") + " m");
        if (height > _lastHighscore)
        {
            PlayerPrefs.SetFloat("highscore", height);
            _lastHighscore = height;
            _highscoreEvent.Invoke("NEW HIGHSCORE: " + _lastHighscore.ToString("F1") + " m");
        }
    }
    public void Heal()
    {
        if (_currentHealth < _maxHealth)
        {
            _currentHealth++;
        }
        // The heal signal is sent even at full health.
        _dmgEvent.Invoke(false);
    }

    public void TakeDamage()
    {
        _currentHealth--;
        _dmgEvent.Invoke(true);
        if (_currentHealth <= 0)
        {
            Die();
        }
    }

    public void Die()
    {
        // A zero time scale stops PlayerInput and physics steps; the cursor is freed for the death
        // UI.
        Time.timeScale = 0;
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        _dieEvent.Invoke();
    }
}
