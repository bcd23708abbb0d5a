// Stand-in for the Unity engine's static services (Unity is a host and is not rebuilt here): time,
// prefs kept in memory, the application, input fed by the host, the log on standard output, and
// raycasts against the scene's sphere colliders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1;
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0) => ints.TryGetValue(key, out int value) ? value : defaultValue;
        public static void SetInt(string key, int value) => ints[key] = value;
        public static void DeleteAll() => ints.Clear();
    }

    public static class Application
    {
        // The host sets the scene's index; the rest records what the game asked for.
        public static int loadedLevel;
        public static string loadedLevelName;
        public static bool quitRequested;
        public static string openedURL;

        public static void LoadLevel(string name) => SceneManagement.SceneManager.LoadScene(name);
        public static void Quit() => quitRequested = true;
        public static void OpenURL(string url) => openedURL = url;
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> released = new HashSet<KeyCode>();

        /// <summary>The host: this key goes up in the next frame.</summary>
        public static void ReleaseKey(KeyCode key) => released.Add(key);
        public static bool GetKeyUp(KeyCode key) => released.Contains(key);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void DrawRay(Vector3 start, Vector3 direction, Color color) { }
    }

    public static class RenderSettings
    {
        public static Color ambientLight;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) => Raycast(origin, direction, out _, maxDistance);

        // The nearest enabled collider the ray enters within maxDistance; one it starts inside is not hit.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit { distance = maxDistance };
            Vector3 d = direction.normalized;
            foreach (Collider target in Engine.Live<Collider>())
            {
                Vector3 offset = origin - target.transform.position;
                float b = Vector3.Dot(offset, d), c = Vector3.Dot(offset, offset) - target.size * target.size;
                if (!target.enabled || c <= 0 || b * b < c)
                    continue;
                float distance = -b - MathF.Sqrt(b * b - c);
                if (distance >= 0 && distance <= hitInfo.distance)
                    hitInfo = new RaycastHit { collider = target, distance = distance };
            }
            return hitInfo.collider != null;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // There are no scene files: loading records the name and clears the scene but for what
        // DontDestroyOnLoad kept; the host builds the new scene.
        public static void LoadScene(string sceneName)
        {
            Application.loadedLevelName = sceneName;
            Engine.Unload(old => !old.kept);
        }
    }
}
