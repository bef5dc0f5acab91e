// A plain stand-in for the Unity engine, not Unity: its maths, random numbers and the components
// that the scripts read, with only the members that they and the host's part call.
namespace UnityEngine
{
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public float magnitude => System.MathF.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => this / magnitude;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);
    }

    /// <summary>
    /// Holds only the euler angles, which is all that the scripts read.
    /// </summary>
    public struct Quaternion
    {
        public Vector3 eulerAngles;

        public static Quaternion Euler(float x, float y, float z) => new Quaternion { eulerAngles = new Vector3(x, y, z) };
    }

    public struct Bounds
    {
        public Vector3 size;
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => System.MathF.Max(min, System.MathF.Min(max, value));
        public static float Clamp01(float value) => Clamp(value, 0, 1);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        public static float Min(float a, float b) => System.MathF.Min(a, b);
        public static float Round(float f) => System.MathF.Round(f);
    }

    /// <summary>
    /// A fixed seed, so that a run given the same commands repeats.
    /// </summary>
    public static class Random
    {
        private static readonly System.Random rng = new System.Random(1);

        /// <summary>
        /// Both ends included.
        /// </summary>
        public static float Range(float min, float max) => min + (max - min) * (rng.Next(0x1000001) / (float)0x1000000);

        /// <summary>
        /// The upper end excluded.
        /// </summary>
        public static int Range(int min, int max) => rng.Next(min, max);
    }

    public class Camera : Behaviour
    {
        public static Camera main => FindObjectOfType<Camera>();
    }

    public class Collision
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
    }

    /// <summary>
    /// A box centred on its transform, sized by size times the scale.
    /// </summary>
    public class BoxCollider : Component
    {
        public Vector3 size = Vector3.one;
    }

    public class Rigidbody : Component
    {
    }

    /// <summary>
    /// Draws a unit cube, so its bounds are the transform's scale.
    /// </summary>
    public class MeshRenderer : Component
    {
        public Bounds bounds => new Bounds { size = transform.lossyScale };
    }

    public class Sprite : Object
    {
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }
}
