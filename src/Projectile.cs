using System;
using UnityEngine;

/// <summary>
/// A homing shot. It flies forward and turns toward its Target while it has one. An IHitable
/// object it hits takes damage and Callback is invoked; any hit destroys the projectile.
/// </summary>
public class Projectile : MonoBehaviour
{
    [SerializeField] private float _speed = 20;
    [SerializeField] private float _turnSpeed = 10;
    [SerializeField] private float _lifetime = 5;

    public Transform Target { get; set; }
    public event Action Callback;

    private void Start()
    {
        // A shot that never hits anything is cleaned up after its lifetime.
        Destroy(gameObject, _lifetime);
    }

    private void FixedUpdate()
    {
        if (Target != null)
        {
            transform.rotation = Quaternion.Lerp(transform.rotation,
                Quaternion.LookRotation(Target.position - transform.position, Vector3.up),
                _turnSpeed * Time.fixedDeltaTime);
        }

        // Casts over the distance of this physics step, so nothing is flown through.
        float step = _speed * Time.fixedDeltaTime;
        if (Physics.Raycast(transform.position, transform.forward, out RaycastHit hit, step))
        {
            IHitable hitable = hit.transform.GetComponent<IHitable>();
            if (hitable != null)
            {
                hitable.TakeDamage();
                Callback?.Invoke();
            }
            Destroy(gameObject);
            return;
        }
        transform.position += transform.forward * step;
    }
}
