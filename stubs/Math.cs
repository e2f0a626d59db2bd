// Stand-in for Unity's Vector3, Quaternion, Mathf and Random: just what the game's scripts call.
using System;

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

        public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
        public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
        public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }

        public float magnitude { get { return MathF.Sqrt(x * x + y * y + z * z); } }

        public Vector3 normalized
        {
            get
            {
                float length = magnitude;
                return (length > 1e-5f) ? this / length : zero;
            }
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator *(float d, Vector3 a) { return a * d; }
        public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }

        public static float Distance(Vector3 a, Vector3 b)
        {
            return (a - b).magnitude;
        }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return a + (b - a) * Mathf.Clamp01(t);
        }

        public static Vector3 Cross(Vector3 a, Vector3 b)
        {
            return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        }

        public override string ToString()
        {
            return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z);
        }
    }

    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        /// <summary>
        ///  The rotation that turns forward (z) to the direction by the shortest arc, so a level
        ///  direction keeps y up; identity for zero
        /// </summary>
        public static Quaternion LookRotation(Vector3 forward)
        {
            Vector3 f = forward.normalized;
            if (f.magnitude < 0.5f)
            {
                return identity;
            }
            if (f.z < -0.9999f)
            {
                return new Quaternion(0f, 1f, 0f, 0f);
            }
            Vector3 axis = Vector3.Cross(Vector3.forward, f);
            float w = 1f + f.z;
            float length = MathF.Sqrt(axis.x * axis.x + axis.y * axis.y + axis.z * axis.z + w * w);
            return new Quaternion(axis.x / length, axis.y / length, axis.z / length, w / length);
        }

        /// <summary>
        ///  Rotates the vector
        /// </summary>
        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Vector3 axis = new Vector3(q.x, q.y, q.z);
            Vector3 t = 2f * Vector3.Cross(axis, v);
            return v + q.w * t + Vector3.Cross(axis, t);
        }
    }

    public static class Mathf
    {
        public static float Clamp01(float value)
        {
            return (value < 0f) ? 0f : (value > 1f) ? 1f : value;
        }

        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Clamp01(t);
        }
    }

    /// <summary>
    ///  Seeded, so a run of the game repeats; UnityHost.Reset seeds it again
    /// </summary>
    public static class Random
    {
        private static System.Random s_random = new System.Random(0);

        internal static void Reset()
        {
            s_random = new System.Random(0);
        }

        public static int Range(int minInclusive, int maxExclusive)
        {
            return s_random.Next(minInclusive, maxExclusive);
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    var v = new Vector3((float)s_random.NextDouble() * 2f - 1f, (float)s_random.NextDouble() * 2f - 1f,
                        (float)s_random.NextDouble() * 2f - 1f);
                    if (v.magnitude <= 1f)
                    {
                        return v;
                    }
                }
            }
        }
    }
}
