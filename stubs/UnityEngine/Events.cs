// A stand-in for the Unity engine: events, the UI components and scene loading.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public abstract class UnityEventBase { }

    public class UnityEvent : UnityEventBase
    {
        Action _calls;
        public void AddListener(Action call) => _calls += call;
        public void Invoke() => _calls?.Invoke();
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        Action<T0> _calls;
        public void AddListener(Action<T0> call) => _calls += call;
        public void Invoke(T0 arg0) => _calls?.Invoke(arg0);
    }
}

namespace UnityEngine.UI
{
    public class Image : Component { public float fillAmount = 1; }
    public class Text : Component { public string text; }
}

namespace UnityEngine.SceneManagement
{
    public record struct Scene(string name);

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new();
        static Scene _active;

        // The code that builds a scene stands in for the editor's scene file.
        public static void Register(string name, Action build) => builders[name] = build;
        public static Scene GetActiveScene() => _active;

        /// <summary>
        /// Loads at once: every scene object is destroyed and the builder runs before this returns,
        /// unlike Unity, where LoadScene completes in the next frame.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            foreach (GameObject g in Engine.scene.ToArray()) g.Leave(true);
            Engine.pending.Clear();
            _active = new Scene(sceneName);
            builders[sceneName]();
        }
    }
}
