/*
 * Reads keyboard, mouse and buttons every frame and passes them out through serialized events.
 * Dash and shooting are gated by timers, and each timer's progress is also sent out, for example
 * to StepFill bars. Nothing is sent while time is paused.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class Vector2Event : UnityEvent<Vector2>
{

}

[System.Serializable]
public class FloatEvent : UnityEvent<float>
{

}

public class PlayerInput : MonoBehaviour
{
    [SerializeField] private bool _verticalInvert = true, _horizontalInvert;
    [SerializeField] private float _dashCooldown = 3;
    private float _lastDash = float.NegativeInfinity;
    [SerializeField] private int _shootAmount = 3;
    [SerializeField] private float _shootCooldown = 3;
    private float _lastShot = float.NegativeInfinity;

    [SerializeField] private Vector2Event _keyboardInputEvent = new Vector2Event();
    [SerializeField] private Vector2Event _mouseInputEvent = new Vector2Event();
    [SerializeField] private UnityEvent _dashInputEvent = new UnityEvent();
    [SerializeField] private FloatEvent _dashCooldownEvent = new FloatEvent();
    [SerializeField] private UnityEvent _shootEvent = new UnityEvent();
    [SerializeField] private FloatEvent _shootCooldownEvent = new FloatEvent();

    private void Update()
    {
        if(Time.timeScale == 0)
        {
            return;
        }
        _keyboardInputEvent.Invoke(new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical")));
        // Mouse Y becomes the x component (pitch) and Mouse X the y component (yaw), which matches
        // PlayerMotor.Rotate.
        _mouseInputEvent.Invoke(new Vector2((_verticalInvert ? -1 : 1) * Input.GetAxis("Mouse Y"), (_horizontalInvert ? -1 : 1) * Input.GetAxis("Mouse X")));

        // Dash readiness runs from 0 to 1, e.g. 1.5 s into a 3 s cooldown gives 0.5. Min yields
        // exactly 1 once ready.
        float cap = Mathf.Min((Time.time - _lastDash) / _dashCooldown, 1);
        _dashCooldownEvent.Invoke(cap);
        if (cap == 1)
        {
            if (Input.GetKeyDown(KeyCode.LeftShift) || Input.GetMouseButtonDown(1))
            {
                _lastDash = Time.time;
                _dashInputEvent.Invoke();
            }
        }

        // shootcap is the number of stored shots, capped at _shootAmount. With a 3 s cooldown and
        // 6 s since _lastShot it is 2, and the event gets 2/3.
        float shootcap = Mathf.Min((Time.time - _lastShot) / _shootCooldown, _shootAmount);
        _shootCooldownEvent.Invoke(shootcap / _shootAmount);
        if (shootcap >= 1)
        {
            // Pulls _lastShot, which starts at negative infinity, up to at most three cooldowns
            // back, which bounds the stored charge.
            _lastShot = Mathf.Max(_lastShot, Time.time - _shootCooldown * 3);
            if (Input.GetMouseButtonDown(0))
            {
                // Each shot uses up one cooldown's worth of charge.
                _lastShot += _shootCooldown;
                _shootEvent.Invoke();
            }
        }

    }
}
