// A stand-in for the Unity engine, not Unity: values, time, input, camera, sound, sprites, logging,
// written from what the game's scripts call. Sounds and art are blank placeholders with a name.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public record struct Vector2(float x, float y)
    {
        public void Normalize()
        {
            float length = MathF.Sqrt(x * x + y * y);
            if (length > 0)
            {
                x /= length;
                y /= length;
            }
        }

        public static Vector2 operator *(Vector2 v, float f) => new Vector2(v.x * f, v.y * f);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public record struct Vector3(float x, float y, float z)
    {
        public Vector3(float x, float y) : this(x, y, 0) { }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public record struct Vector3Int(int x, int y, int z);

    // only turns about z are kept
    public record struct Quaternion(float x, float y, float z, float w)
    {
        public static Quaternion identity => new Quaternion(0, 0, 0, 1);
    }

    public record struct Bounds(Vector3 center, Vector3 size);

    public record struct Color(float r, float g, float b, float a = 1)
    {
        public static Color red => new Color(1, 0, 0);
        public static Color yellow => new Color(1, 1, 0);
        public static Color green => new Color(0, 1, 0);
        public static Color cyan => new Color(0, 1, 1);
        public static Color blue => new Color(0, 0, 1);
        public static Color magenta => new Color(1, 0, 1);
        public static Color white => new Color(1, 1, 1);
        public static Color grey => new Color(0.5f, 0.5f, 0.5f);
    }

    public record struct GradientColorKey(Color color, float time);

    public class Gradient
    {
        public GradientColorKey[] colorKeys = { new GradientColorKey(Color.white, 0) };

        public Color Evaluate(float time)
        {
            GradientColorKey[] k = colorKeys;
            for (int i = 1; i < k.Length; i++)
            {
                if (time <= k[i].time)
                {
                    float f = Math.Clamp((time - k[i - 1].time) / (k[i].time - k[i - 1].time), 0, 1);
                    Color a = k[i - 1].color, b = k[i].color;
                    return new Color(a.r + (b.r - a.r) * f, a.g + (b.g - a.g) * f, a.b + (b.b - a.b) * f);
                }
            }
            return k[k.Length - 1].color;
        }
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class SerializeField : Attribute { }

    public static class Mathf
    {
        /// <summary>
        /// Math.Clamp throws when min exceeds max, while Unity's Mathf.Clamp does not throw.
        /// </summary>
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) => random.Next(min, max);
    }

    // a frame is Host.Step seconds of real time
    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime => Host.Step * timeScale;
        public static float unscaledDeltaTime => Host.Step;
    }

    public enum KeyCode { Space, E, Q, Mouse0, Mouse1 }

    // set by the host; presses last one frame
    public static class Input
    {
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        public static Vector3 mousePosition;
        public static Vector2 mouseScrollDelta;
        public static float GetAxisRaw(string axis) => axes.GetValueOrDefault(axis);
        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);
        public static bool GetMouseButtonDown(int button) => pressed.Contains(KeyCode.Mouse0 + button);
    }

    public class Camera : Component
    {
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

        // a screen point is in units from the screen's centre
        public Vector3 ScreenToWorldPoint(Vector3 position) => position + transform.position;
    }

    public class AudioClip : Object { }

    // the speaker's stand-in prints what it plays
    public class AudioSource : Component
    {
        public AudioClip clip;
        public void Play() => PlayOneShot(clip);
        public void PlayOneShot(AudioClip sound) => Console.WriteLine("[sound] " + sound?.name);
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    // editor drawing: nothing to do here
    public static class Gizmos
    {
        public static Color color;
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static event Action quitting;
        /// <summary>
        /// Only raises quitting and returns; the program keeps running until Main's loop sees over,
        /// unlike a Unity player, which exits.
        /// </summary>
        public static void Quit() => quitting?.Invoke();
    }
}
