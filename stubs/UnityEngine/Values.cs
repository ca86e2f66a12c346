// Stand-in for the Unity engine's value types and static services: vectors, rotations, colours,
// bounds, time, input, random numbers, the log and the application.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float k) => new Vector3(a.x * k, a.y * k, a.z * k);

        public static Vector3 Scale(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        }

        public override string ToString()
        {
            return $"({x:0.00}, {y:0.00}, {z:0.00})";
        }
    }

    /// <summary>Held as Euler angles, each wrapped to 0-360.</summary>
    public struct Quaternion
    {
        public Vector3 eulerAngles { get; private set; }

        public static Quaternion Euler(Vector3 euler)
        {
            return new Quaternion { eulerAngles = new Vector3(Wrap(euler.x), Wrap(euler.y), Wrap(euler.z)) };
        }

        static float Wrap(float angle)
        {
            return (angle % 360f + 360f) % 360f;
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1f, 1f, 1f, 1f);

        public static Color Lerp(Color from, Color to, float t)
        {
            t = Math.Clamp(t, 0f, 1f);
            return new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
        }

        public override string ToString()
        {
            return $"({r:0.00}, {g:0.00}, {b:0.00}, {a:0.00})";
        }
    }

    public struct Bounds
    {
        public Vector3 center, size;

        /// <summary>A flat box around the transform's position, the size scaled by the world scale.</summary>
        internal static Bounds Of(Transform transform, Vector2 size)
        {
            Vector3 scale = transform.lossyScale;
            return new Bounds { center = transform.position, size = new Vector3(Math.Abs(size.x * scale.x), Math.Abs(size.y * scale.y), 0f) };
        }

        public bool Contains(Vector3 point)
        {
            return Math.Abs(point.x - center.x) <= size.x / 2 && Math.Abs(point.y - center.y) <= size.y / 2 && Math.Abs(point.z - center.z) <= size.z / 2;
        }
    }

    /// <summary>Sixty frames a second.</summary>
    public static class Time
    {
        public static float deltaTime => 1f / 60f;
        public static float time => Engine.frame / 60f;
    }

    public enum KeyCode
    {
        Escape
    }

    /// <summary>The host sets the pointer and the keys held before each frame.</summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool mouseHeld;
        static bool mouseHeldBefore;
        public static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();

        /// <summary>
        /// The button number is ignored and every button reads the one held flag, unlike Unity,
        /// which tracks each button apart.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => mouseHeld && !mouseHeldBefore;
        public static bool GetMouseButtonUp(int button) => !mouseHeld && mouseHeldBefore;
        public static bool GetMouseButton(int button) => mouseHeld;
        public static bool GetKey(KeyCode key) => keysHeld.Contains(key);

        internal static void EndFrame()
        {
            mouseHeldBefore = mouseHeld;
        }
    }

    public static class Random
    {
        static readonly System.Random generator = new System.Random();

        public static int Range(int min, int max)
        {
            return generator.Next(min, max);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            // A null message throws here, where Unity logs it as Null.
            Engine.Log(message.ToString());
        }
    }

    public static class Application
    {
        /// <summary>Ends the host's run.</summary>
        public static void Quit()
        {
            Engine.Log("quit");
            Engine.quit = true;
        }

        public static void OpenURL(string url)
        {
            // Nothing is opened and the URL only goes to the trace, where Unity hands it to the
            // system.
            Engine.Log("open " + url);
        }
    }

    /// <summary>
    /// The header text is dropped, where Unity keeps it in a public header field; Space's height
    /// and Range's min and max are dropped the same way.
    /// </summary>
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height)
        {
        }
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }
}
