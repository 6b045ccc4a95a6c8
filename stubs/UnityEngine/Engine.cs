// A stand-in for the Unity engine: the frame loop, time, input, resources, player prefs and the application.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

/// <summary>The engine's frame loop, which the start and the tests drive.</summary>
public static class Engine
{
    internal static readonly List<GameObject> scene = new();
    internal static readonly List<(GameObject obj, float at)> pending = new();
    static float _unstepped;

    public static bool Running = true;

    // A FixedUpdate and physics step for each fixedDeltaTime of scaled time that has passed, then
    // Update; Start comes once before a behaviour's first of these.
    public static void Frame(float seconds)
    {
        Time.deltaTime = seconds * Time.timeScale;
        Time.time += Time.deltaTime;
        for (_unstepped += Time.deltaTime; _unstepped >= Time.fixedDeltaTime; _unstepped -= Time.fixedDeltaTime)
        {
            Call("FixedUpdate");
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>()) body.Step(Time.fixedDeltaTime);
        }
        Call("Update");
        Input.down.Clear();
        foreach (var d in pending.Where(d => d.at <= Time.time).ToList())
        {
            pending.Remove(d);
            d.obj.transform.Attach(null);
            d.obj.Leave(true);
        }
    }

    static void Call(string method)
    {
        MonoBehaviour[] behaviours = Object.FindObjectsOfType<MonoBehaviour>();
        foreach (MonoBehaviour b in behaviours.Where(b => !b.started))
        {
            b.started = true;
            Invoke(b, "Start");
        }
        foreach (MonoBehaviour b in behaviours) Invoke(b, method);
    }

    static void Invoke(MonoBehaviour b, string method)
    {
        if (b.gameObject.activeInHierarchy) b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)?.Invoke(b, null);
    }
}

public static class Time
{
    public static float time { get; internal set; }
    public static float deltaTime { get; internal set; }
    public static float timeScale = 1;
    public const float fixedDeltaTime = 0.02f;
}

public enum KeyCode { Escape, LeftShift, Mouse0, Mouse1 }

public static class Input
{
    static readonly Dictionary<string, float> axes = new();
    internal static readonly HashSet<KeyCode> down = new();

    public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
    public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    public static bool GetMouseButtonDown(int button) => down.Contains(KeyCode.Mouse0 + button);
    public static void SetAxis(string axisName, float value) => axes[axisName] = value;
    // A key or button goes down for the next frame.
    public static void Press(KeyCode key) => down.Add(key);
}

// Prefabs under Resources paths are assets, never part of a scene.
public static class Resources
{
    static readonly Dictionary<string, GameObject> assets = new();

    public static void Register(string path, GameObject prefab)
    {
        prefab.Leave(false);
        assets[path] = prefab;
    }

    public static T Load<T>(string path) where T : Object => Pick<T>(assets[path]);
    public static T[] LoadAll<T>(string folder) where T : Object => assets.Where(a => a.Key.StartsWith(folder + "/")).Select(a => Pick<T>(a.Value)).ToArray();
    static T Pick<T>(GameObject g) where T : Object => g as T ?? g.GetComponent<T>();
}

// Kept in memory, read at first use from a file beside the program and written by Save.
public static class PlayerPrefs
{
    static readonly string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
    static Dictionary<string, float> _prefs;

    static Dictionary<string, float> Prefs => _prefs ??= !File.Exists(file) ? new() :
        File.ReadLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => float.Parse(p[1], CultureInfo.InvariantCulture));

    public static bool HasKey(string key) => Prefs.ContainsKey(key);
    public static float GetFloat(string key) => Prefs.GetValueOrDefault(key);
    public static void SetFloat(string key, float value) => Prefs[key] = value;
    public static void Save() => File.WriteAllLines(file, Prefs.Select(p => p.Key + "=" + p.Value.ToString(CultureInfo.InvariantCulture)));
}

public static class Application
{
    // Ends the frame loop and saves the player prefs, as a Unity game does when it quits.
    public static void Quit()
    {
        PlayerPrefs.Save();
        Engine.Running = false;
    }

    // There is no browser here: the URL is printed.
    public static void OpenURL(string url) => Console.WriteLine("Open URL: " + url);
}

public enum CursorLockMode { None, Locked }

public static class Cursor
{
    public static CursorLockMode lockState;
    public static bool visible = true;
}
