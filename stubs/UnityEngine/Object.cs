// A stand-in for the Unity engine: objects, components, transforms, prefab cloning and the inspector.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine;

public class SerializeField : Attribute { }
public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
public class CreateAssetMenuAttribute : Attribute { public string fileName, menuName; }

public class Object
{
    public string name;
    internal bool destroyed;
    internal virtual bool Gone => destroyed;

    // As in Unity, a destroyed object equals null.
    public static bool operator ==(Object a, Object b) => a is null || a.Gone ? b is null || b.Gone : ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);

    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent = null) where T : Object
    {
        // The whole hierarchy is cloned; a field that points into it points at the clone, others stay shared.
        var map = new Dictionary<Object, Object>();
        GameObject root = original as GameObject ?? (original as Component).gameObject;
        Transform t = root.Copy(parent, map).transform;
        t.gameObject.name = root.name + "(Clone)";
        t.position = position;
        t.rotation = rotation;
        foreach (Component c in map.Values.OfType<Component>())
        {
            foreach (FieldInfo f in Inspector.Fields(c.GetType()))
            {
                if (f.GetValue(c) is Object o && map.TryGetValue(o, out Object copy)) f.SetValue(c, copy);
            }
        }
        return (T)map[original];
    }

    public static void Destroy(GameObject obj, float t = 0) => Engine.pending.Add((obj, Time.time + t));
    public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
    public static T[] FindObjectsOfType<T>() where T : Object =>
        Engine.scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
}

public sealed class GameObject : Object
{
    internal readonly List<Component> components = new();
    internal bool active = true;
    public int layer;

    public GameObject(string name)
    {
        this.name = name;
        components.Add(new Transform { gameObject = this });
        Engine.scene.Add(this);
    }

    public Transform transform => (Transform)components[0];
    public bool activeSelf => active;
    public bool activeInHierarchy => active && !Gone && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
    /// <summary>
    /// Only sets the flag; Unity would also call OnEnable or OnDisable.
    /// </summary>
    public void SetActive(bool value) => active = value;
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public static GameObject Find(string name) => Engine.scene.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

    public T AddComponent<T>() where T : Component, new()
    {
        // No Awake or OnEnable runs here, unlike Unity, which calls them from AddComponent on an
        // active object; only Start comes, from the frame loop.
        T c = new T { gameObject = this };
        // Unity's deserializer gives serialized events and lists an empty instance.
        foreach (FieldInfo f in Inspector.Fields(typeof(T)))
        {
            Type type = f.FieldType;
            if (f.GetValue(c) == null && (f.IsPublic || f.IsDefined(typeof(SerializeField))) &&
                (typeof(UnityEventBase).IsAssignableFrom(type) || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                f.SetValue(c, Activator.CreateInstance(type));
            }
        }
        components.Add(c);
        return c;
    }

    internal GameObject Copy(Transform parent, Dictionary<Object, Object> map)
    {
        var copy = new GameObject(name) { layer = layer, active = active };
        map[this] = copy;
        map[transform] = copy.transform;
        copy.transform.Attach(parent);
        copy.transform.localPosition = transform.localPosition;
        copy.transform.localRotation = transform.localRotation;
        foreach (Component c in components.Skip(1)) map[c] = c.CopyTo(copy);
        foreach (Transform child in transform.children) child.gameObject.Copy(copy.transform, map);
        return copy;
    }

    // Takes the object and its children out of the scene: destroyed, or kept as an asset.
    internal void Leave(bool destroy)
    {
        destroyed |= destroy;
        Engine.scene.Remove(this);
        foreach (Transform child in transform.children) child.gameObject.Leave(destroy);
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    internal override bool Gone => gameObject.Gone;
    public T GetComponent<T>() => gameObject.GetComponent<T>();

    internal Component CopyTo(GameObject owner)
    {
        // MemberwiseClone copies every field, private unserialized ones included, and the clone
        // shares lists and events with the original, unlike Unity, whose Instantiate copies
        // serialized fields only, gives the clone its own lists and leaves other fields at their
        // initial values.
        var c = (Component)MemberwiseClone();
        c.gameObject = owner;
        owner.components.Add(c);
        return c;
    }
}

public class MonoBehaviour : Component
{
    internal bool started;
}

public class ScriptableObject : Object
{
    public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
}

public sealed class Transform : Component
{
    internal readonly List<Transform> children = new();
    Transform _parent;
    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;

    /// <summary>Setting it keeps the world position and rotation.</summary>
    public Transform parent
    {
        get => _parent;
        set
        {
            (Vector3 p, Quaternion r) = (position, rotation);
            Attach(value);
            (position, rotation) = (p, r);
        }
    }

    internal void Attach(Transform newParent)
    {
        _parent?.children.Remove(this);
        _parent = newParent;
        newParent?.children.Add(this);
    }

    public Vector3 position
    {
        get => _parent is null ? localPosition : _parent.position + _parent.rotation * localPosition;
        set => localPosition = _parent is null ? value : Quaternion.Inverse(_parent.rotation) * (value - _parent.position);
    }

    public Quaternion rotation
    {
        get => _parent is null ? localRotation : _parent.rotation * localRotation;
        set => localRotation = _parent is null ? value : Quaternion.Inverse(_parent.rotation) * value;
    }

    public Vector3 forward => rotation * new Vector3(0, 0, 1);
    public Vector3 right => rotation * new Vector3(1, 0, 0);
    public int childCount => children.Count;
    public Transform GetChild(int index) => children[index];
    public void Translate(Vector3 translation) => position += rotation * translation;
}

/// <summary>Plays the inspector: reads and sets a script's serialized fields by name.</summary>
public static class Inspector
{
    public static T Set<T>(this T target, string field, object value)
    {
        Fields(target.GetType()).First(f => f.Name == field).SetValue(target, value);
        return target;
    }

    public static T Get<T>(this object target, string field) => (T)Fields(target.GetType()).First(f => f.Name == field).GetValue(target);

    internal static IEnumerable<FieldInfo> Fields(Type type) => type == null ? [] :
        type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Concat(Fields(type.BaseType));
}
