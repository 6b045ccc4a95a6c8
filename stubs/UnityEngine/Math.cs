// A stand-in for the Unity engine: vectors, rotations, math and random helpers, colours, layer masks and gizmos.
using System;

namespace UnityEngine;

public record struct Vector2(float x, float y)
{
    public float magnitude => MathF.Sqrt(x * x + y * y);
    /// <summary>
    /// A zero vector gives NaN here, unlike Unity, where Normalize sets a vector shorter than 1e-5
    /// to zero.
    /// </summary>
    public void Normalize() => this = new Vector2(x / magnitude, y / magnitude);
    public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
    public static Vector2 operator *(Vector2 a, Vector2 b) => new(a.x * b.x, a.y * b.y);
}

/// <summary>
/// As a record struct, == compares exactly, unlike Unity's Vector3 ==, which treats vectors closer
/// than 1e-5 as equal.
/// </summary>
public record struct Vector3(float x, float y, float z)
{
    public static Vector3 up => new(0, 1, 0);
    public static Vector3 one => new(1, 1, 1);
    public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
    /// <summary>
    /// Vectors shorter than 1e-6 give zero; Unity's cutoff is 1e-5, so lengths between the two
    /// differ.
    /// </summary>
    public Vector3 normalized => this * (magnitude > 1e-6f ? 1 / magnitude : 0);
    internal float this[int i] => i == 0 ? x : i == 1 ? y : z;
    public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator -(Vector3 a) => a * -1;
    public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
}

public record struct Quaternion(float x, float y, float z, float w)
{
    const float Degrees = 180 / MathF.PI;
    public static Quaternion identity => new(0, 0, 0, 1);

    /// <summary>Unity's order: z, then x, then y.</summary>
    public static Quaternion Euler(float x, float y, float z) => Turn(y, Vector3.up) * Turn(x, new(1, 0, 0)) * Turn(z, new(0, 0, 1));

    static Quaternion Turn(float degrees, Vector3 axis)
    {
        Vector3 s = axis * MathF.Sin(degrees / Degrees / 2);
        return new(s.x, s.y, s.z, MathF.Cos(degrees / Degrees / 2));
    }

    /// <summary>Looks along forward with no roll: the up is the world's, which every caller passes.</summary>
    public static Quaternion LookRotation(Vector3 forward, Vector3 upwards) => forward.magnitude < 1e-6f ? identity :
        Euler(-MathF.Asin(Math.Clamp(forward.normalized.y, -1, 1)) * Degrees, MathF.Atan2(forward.x, forward.z) * Degrees, 0);

    public static Quaternion Inverse(Quaternion q) => new(-q.x, -q.y, -q.z, q.w);

    /// <summary>Clamps t to 0..1, takes the shorter way and normalizes, as Unity does.</summary>
    public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
    {
        t = Math.Clamp(t, 0, 1);
        float s = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0 ? -t : t;
        var q = new Quaternion(a.x * (1 - t) + b.x * s, a.y * (1 - t) + b.y * s, a.z * (1 - t) + b.z * s, a.w * (1 - t) + b.w * s);
        float m = MathF.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
        return new(q.x / m, q.y / m, q.z / m, q.w / m);
    }

    public static Quaternion operator *(Quaternion a, Quaternion b) => new(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
        a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
        a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
        a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
        return new(r.x, r.y, r.z);
    }
}

public static class Mathf
{
    public static float Min(float a, float b) => Math.Min(a, b);
    public static float Max(float a, float b) => Math.Max(a, b);
    public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
}

public static class Random
{
    static readonly System.Random source = new();
    /// <summary>The upper bound is excluded.</summary>
    public static int Range(int minInclusive, int maxExclusive) => source.Next(minInclusive, maxExclusive);
}

public record struct Color(float r, float g, float b)
{
    public static Color red => new(1, 0, 0);
    public static Color green => new(0, 1, 0);
    public static Color blue => new(0, 0, 1);
    public static Color grey => new(0.5f, 0.5f, 0.5f);
}

public struct LayerMask
{
    public int value;
    public static implicit operator int(LayerMask mask) => mask.value;
    public static implicit operator LayerMask(int value) => new() { value = value };
}

/// <summary>There is no renderer here: gizmos draw nothing.</summary>
public static class Gizmos
{
    public static Color color;
    public static void DrawLine(Vector3 from, Vector3 to) { }
    public static void DrawCube(Vector3 center, Vector3 size) { }
}
