// Stand-in for the rest of the Unity engine (UnityEngine) that the game's scripts call: time, screen,
// input, cameras, levels, saved prefs, resources, the log, sound and lines. Nothing is drawn and no
// sound is heard: each sound played goes into Engine.Sounds.
using System;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// A fixed step that tests may set; in Unity deltaTime is read-only and measured each
        /// frame.
        /// </summary>
        public static float deltaTime = 1f / 60;
        public static float timeScale = 1;
    }

    public static class Screen
    {
        public static int width, height;
    }

    public struct Touch
    {
        public Vector2 position, deltaPosition;
    }

    public static class Input
    {
        public static Vector3 mousePosition => Engine.MousePosition;
        public static Touch[] touches => Engine.Touches;
        /// <summary>
        /// The button argument is ignored, so every button reads the one held state; Unity tracks
        /// each button separately.
        /// </summary>
        public static bool GetMouseButton(int button) => Engine.MouseHeld;
        public static bool GetMouseButtonDown(int button) => Engine.MouseHeld && !Engine.wasHeld;
        public static bool GetMouseButtonUp(int button) => !Engine.MouseHeld && Engine.wasHeld;
    }

    // Orthographic, looking along +z. orthographicSize is in screen pixels; a tk2dCamera on the same
    // object makes one world unit its pixels per meter times its zoom.
    public class Camera : Behaviour
    {
        public float orthographicSize;

        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.camera;

        float UnitsPerPixel
        {
            get
            {
                tk2dCamera tk = GetComponent<tk2dCamera>();
                return orthographicSize / Screen.height / (tk ? tk.CameraSettings.orthographicPixelsPerMeter * tk.ZoomFactor : 1);
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float u = UnitsPerPixel;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * u, c.y + (p.y - Screen.height / 2f) * u, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float u = UnitsPerPixel;
            return new Vector3((p.x - c.x) / u + Screen.width / 2f, (p.y - c.y) / u + Screen.height / 2f, p.z - c.z);
        }

        public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), new Vector3(0, 0, 1));
    }

    /// <summary>
    /// Empty here; Unity's Plane has a normal, a distance and ray tests.
    /// </summary>
    public struct Plane
    {
    }

    public static class Application
    {
        public static int loadedLevel => Engine.loadedLevel;

        // The level loads at the end of the frame.
        public static void LoadLevel(string name)
        {
            int index = Engine.Scenes.FindIndex(s => s.name == name);
            if (index < 0) Debug.Log("Level '" + name + "' couldn't be loaded");
            else LoadLevel(index);
        }

        public static void LoadLevel(int index) => Engine.pendingLevel = index;
        public static void Quit() => Engine.Quit = true;
    }

    public static class PlayerPrefs
    {
        public static bool HasKey(string key) => Engine.Prefs.ContainsKey(key);
        public static void SetInt(string key, int value) => Engine.Prefs[key] = value;
        public static int GetInt(string key) => Engine.Prefs.TryGetValue(key, out var v) && v is int i ? i : 0;
        public static void SetString(string key, string value) => Engine.Prefs[key] = value;
        public static string GetString(string key) => Engine.Prefs.TryGetValue(key, out var v) && v is string s ? s : "";
    }

    public static class Resources
    {
        /// <summary>
        /// The type argument is ignored; Unity returns null when the asset at the path is not of
        /// that type.
        /// </summary>
        public static Object Load(string path, Type type) => Engine.Asset(path);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute, isPlaying;

        public void Play()
        {
            isPlaying = true;
            if (!mute) Engine.Sounds.Add(clip.name);
        }

        public void Stop() => isPlaying = false;

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => Engine.Sounds.Add(clip.name);
    }

    public class LineRenderer : Component
    {
        Vector3[] positions = new Vector3[0];

        public int positionCount => positions.Length;
        public Vector3 GetPosition(int index) => positions[index];

        public void SetPosition(int index, Vector3 position)
        {
            if (index >= positions.Length) Array.Resize(ref positions, index + 1);
            positions[index] = position;
        }
    }
}
