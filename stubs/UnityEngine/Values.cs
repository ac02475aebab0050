// A plain stand-in for the Unity engine, not Unity itself: values, input, time and the static
// helpers that the game's scripts call.
using System;
using System.Linq;

namespace UnityEngine {

    public struct Vector3 {
        public float x, y, z;

        public Vector3(float x, float y, float z) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0f, 0f, 0f);
        public static Vector3 one => new Vector3(1f, 1f, 1f);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public struct Bounds {
        public Vector3 center, size;

        public Bounds(Vector3 center, Vector3 size) {
            this.center = center;
            this.size = size;
        }

        public Vector3 min => new Vector3(center.x - size.x / 2f, center.y - size.y / 2f, center.z - size.z / 2f);
        public Vector3 max => new Vector3(center.x + size.x / 2f, center.y + size.y / 2f, center.z + size.z / 2f);
    }

    public struct Color {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f) {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public static class Mathf {
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
    }

    public static class Random {
        static readonly System.Random random = new System.Random();

        /// <summary>The upper bound is excluded.</summary>
        public static int Range(int min, int max) => random.Next(min, max);
    }

    /// <summary>The log, written to standard error; it is not the screen.</summary>
    public static class Debug {
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    public static class Screen {
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class Time {
        public static float deltaTime => 1f / 60f;
    }

    public enum KeyCode {
        Space = 32,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276
    }

    /// <summary>The host feeds the keys through Engine.Frame.</summary>
    public static class Input {
        internal static KeyCode? held;
        internal static bool pressed;

        public static bool GetKey(KeyCode key) => held == key;
        public static bool GetKeyDown(KeyCode key) => pressed && held == key;
    }

    public class WaitForSeconds {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) {
            this.seconds = seconds;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute {
    }

    public static class Resources {
        /// <summary>Inactive objects too.</summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Engine.components.OfType<T>().ToArray();
    }

    public static class Application {
        /// <summary>At the end of the frame every object is destroyed and the host's scene is built and loaded again.</summary>
        public static void LoadLevel(string name) {
            Engine.pendingLevel = name;
        }
    }
}
