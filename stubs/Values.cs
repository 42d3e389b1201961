// Stand-in for the Unity engine: value types, time, screen, input, application and PlayerPrefs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 right => new Vector2(1, 0);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public static class Mathf
    {
        public static int RoundToInt(float f) => (int)Math.Round(f);
    }

    public static class Random
    {
        /// <summary>
        /// Seeded with 1, so every run draws the same numbers. Unity seeds its generator
        /// differently on each start.
        /// </summary>
        internal static System.Random rng = new System.Random(1);
        /// <summary>min inclusive, max exclusive.</summary>
        public static int Range(int min, int max) => min < max ? rng.Next(min, max) : min;
    }

    /// <summary>Simulated time: every frame lasts 1/60 s.</summary>
    public static class Time
    {
        public static int frameCount { get; internal set; }
        public static float deltaTime => 1f / 60f;
        public static float time => frameCount / 60f;
        /// <summary>
        /// Here this equals the simulated time. Unity's realtimeSinceStartup is wall-clock time.
        /// </summary>
        public static float realtimeSinceStartup => time;
    }

    public static class Screen
    {
        public static int width = 480, height = 800;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum KeyCode { Escape }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>One finger, set by the host: Began on its first frame, Stationary while held, Ended on release.</summary>
    public static class Input
    {
        static bool down, wasDown, keyPending, key;
        static Vector2 at;
        static Touch[] current = new Touch[0];
        public static Vector3 mousePosition => at;
        public static Touch[] touches => current;
        public static int touchCount => current.Length;
        public static Touch GetTouch(int i) => current[i];
        public static bool GetMouseButtonUp(int button) => button == 0 && current.Length > 0 && current[0].phase == TouchPhase.Ended;
        /// <summary>
        /// The key asked for is ignored: any pressed key makes this true for every KeyCode. Unity
        /// checks the given key.
        /// </summary>
        public static bool GetKeyDown(KeyCode k) => key;

        public static void Press(float x, float y) { down = true; at = new Vector2(x, y); }
        public static void Release() => down = false;
        public static void PressKey() => keyPending = true;

        internal static void Reset() { down = wasDown = keyPending = key = false; current = new Touch[0]; }

        internal static void NextFrame()
        {
            key = keyPending;
            keyPending = false;
            if (down || wasDown)
                current = new[] { new Touch { position = at, phase = !down ? TouchPhase.Ended : wasDown ? TouchPhase.Stationary : TouchPhase.Began } };
            else
                current = new Touch[0];
            wasDown = down;
        }
    }

    public enum SystemLanguage { English, Russian, Ukrainian, Belarusian }

    public static class Application
    {
        public static SystemLanguage systemLanguage =>
            CultureInfo.CurrentUICulture.TwoLetterISOLanguageName switch
            {
                "ru" => SystemLanguage.Russian,
                "uk" => SystemLanguage.Ukrainian,
                "be" => SystemLanguage.Belarusian,
                _ => SystemLanguage.English
            };

        public static void OpenURL(string url) => Console.WriteLine("URL opened: " + url);

        public static void Quit()
        {
            Console.WriteLine("application quit");
            // This only prints and sets Host.quit. Unity ends the player instead.
            Host.quit = true;
        }
    }

    /// <summary>Kept in a JSON file, written on every change.</summary>
    public static class PlayerPrefs
    {
        static string file;
        static Dictionary<string, string> values = new Dictionary<string, string>();

        internal static void Load(string path)
        {
            file = path;
            values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
        }

        static void Set(string key, string value)
        {
            values[key] = value;
            if (file != null) File.WriteAllText(file, JsonSerializer.Serialize(values));
        }

        public static bool HasKey(string key) => values.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out string v) ? int.Parse(v) : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => values.TryGetValue(key, out string v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out string v) ? v : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, value);
    }

    public class HideInInspector : Attribute { }
    public class SpaceAttribute : Attribute { }
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
}
