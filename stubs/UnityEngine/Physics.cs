// A stand-in for the Unity engine: rigidbodies, box colliders and ray casts, with no collision response.
using System;

namespace UnityEngine;

public sealed class Rigidbody : Component
{
    public Vector3 velocity;
    public float mass = 1, drag;
    public bool useGravity = true;
    Vector3 _force;

    /// <summary>A force over the next physics step.</summary>
    public void AddForce(Vector3 force) => _force += force;

    internal void Step(float dt)
    {
        velocity += (_force * (1 / mass) + new Vector3(0, useGravity ? -9.81f : 0, 0)) * dt;
        velocity *= Math.Max(0, 1 - drag * dt);
        transform.position += velocity * dt;
        _force = default;
    }
}

/// <summary>Its world box ignores rotation.</summary>
public sealed class BoxCollider : Component
{
    public Vector3 center, size = Vector3.one;
}

public struct RaycastHit
{
    public Transform transform;
}

public static class Physics
{
    public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity) =>
        Cast(origin, direction, maxDistance, ~0, out hitInfo);

    public static bool Linecast(Vector3 start, Vector3 end, int layerMask) => Cast(start, end - start, Vector3.Distance(start, end), layerMask, out _);

    // The nearest box on the ray among the active colliders on the mask's layers; a box that holds the origin is not hit.
    static bool Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, out RaycastHit hit)
    {
        hit = default;
        Vector3 d = direction.normalized;
        foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>())
        {
            if ((layerMask & 1 << box.gameObject.layer) == 0) continue;
            Vector3 c = box.transform.position + box.transform.rotation * box.center;
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float low = (c[i] - box.size[i] / 2 - origin[i]) / d[i], high = (c[i] + box.size[i] / 2 - origin[i]) / d[i];
                enter = Math.Max(enter, Math.Min(low, high));
                exit = Math.Min(exit, Math.Max(low, high));
            }
            if (enter >= 0 && enter <= exit && enter <= maxDistance)
            {
                maxDistance = enter;
                hit.transform = box.transform;
            }
        }
        return hit.transform is not null;
    }
}
