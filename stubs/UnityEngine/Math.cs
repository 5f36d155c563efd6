// Stand-in for the engine (assembly UnityEngine): vector, rotation, matrix and box math, written
// from what the project's scripts call. Rotations follow the engine's conventions: angles in
// degrees, left-handed axes, Euler angles applied Z, then X, then Y.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float PI = (float)Math.PI;

        public static float Abs(float f)
        {
            return Math.Abs(f);
        }

        public static float Cos(float f)
        {
            return (float)Math.Cos(f);
        }

        public static float Sin(float f)
        {
            return (float)Math.Sin(f);
        }
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public override string ToString()
        {
            return $"({x:F2}, {y:F2})";
        }
    }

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

        public static Vector3 zero => new Vector3(0f, 0f, 0f);
        public static Vector3 one => new Vector3(1f, 1f, 1f);
        public static Vector3 up => new Vector3(0f, 1f, 0f);

        public float sqrMagnitude => x * x + y * y + z * z;

        public Vector3 normalized
        {
            get
            {
                float magnitude = (float)Math.Sqrt(sqrMagnitude);
                return magnitude > 1e-5f ? this / magnitude : zero;
            }
        }

        /// <summary>
        /// Dot and Scale are internal in this stub, so scripts can't call them, whereas Unity's
        /// Vector3.Dot and Vector3.Scale are public.
        /// </summary>
        internal static float Dot(Vector3 a, Vector3 b)
        {
            return a.x * b.x + a.y * b.y + a.z * b.z;
        }

        internal static Vector3 Scale(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        }

        public static Vector3 Cross(Vector3 lhs, Vector3 rhs)
        {
            return new Vector3(lhs.y * rhs.z - lhs.z * rhs.y, lhs.z * rhs.x - lhs.x * rhs.z, lhs.x * rhs.y - lhs.y * rhs.x);
        }

        public static float Angle(Vector3 from, Vector3 to)
        {
            double denominator = Math.Sqrt((double)from.sqrMagnitude * to.sqrMagnitude);
            if (denominator < 1e-15)
                return 0f;
            double cos = Math.Clamp(Dot(from, to) / denominator, -1.0, 1.0);
            return (float)(Math.Acos(cos) * 180.0 / Math.PI);
        }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Math.Clamp(t, 0f, 1f);
            return a + (b - a) * t;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

        /// <summary>
        /// Equal when the two are closer than 1e-5, as the engine compares vectors.
        /// </summary>
        public static bool operator ==(Vector3 lhs, Vector3 rhs) => (lhs - rhs).sqrMagnitude < 1e-10f;
        public static bool operator !=(Vector3 lhs, Vector3 rhs) => !(lhs == rhs);

        public override bool Equals(object other)
        {
            return other is Vector3 v && x.Equals(v.x) && y.Equals(v.y) && z.Equals(v.z);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(x, y, z);
        }

        public override string ToString()
        {
            return $"({x:F2}, {y:F2}, {z:F2})";
        }
    }

    public struct Vector4
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Vector4(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public Vector4 normalized
        {
            get
            {
                float magnitude = (float)Math.Sqrt(x * x + y * y + z * z + w * w);
                return magnitude > 1e-5f ? new Vector4(x / magnitude, y / magnitude, z / magnitude, w / magnitude) : new Vector4();
            }
        }

        public static Vector4 operator -(Vector4 a) => new Vector4(-a.x, -a.y, -a.z, -a.w);

        public static implicit operator Vector3(Vector4 v) => new Vector3(v.x, v.y, v.z);

        public static implicit operator Vector4(Vector3 v) => new Vector4(v.x, v.y, v.z, 0f);
    }

    public struct Quaternion
    {
        /// <summary>
        /// The components and this constructor are internal here, so scripts can only get rotations
        /// from identity, AngleAxis, Euler and FromToRotation, whereas Unity's x, y, z and w are
        /// public fields and its four-float constructor is public.
        /// </summary>
        internal float x;
        internal float y;
        internal float z;
        internal float w;

        internal Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            Vector3 n = axis.normalized;
            double half = angle * Math.PI / 360.0;
            float s = (float)Math.Sin(half);
            return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(half));
        }

        public static Quaternion Euler(Vector3 euler)
        {
            return AngleAxis(euler.y, new Vector3(0f, 1f, 0f)) * AngleAxis(euler.x, new Vector3(1f, 0f, 0f)) * AngleAxis(euler.z, new Vector3(0f, 0f, 1f));
        }

        public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
        {
            Vector3 from = fromDirection.normalized;
            Vector3 to = toDirection.normalized;
            float dot = Vector3.Dot(from, to);
            if (dot >= 1f - 1e-6f)
                return identity;
            if (dot <= -1f + 1e-6f)
            {
                Vector3 axis = Vector3.Cross(new Vector3(1f, 0f, 0f), from);
                if (axis.sqrMagnitude < 1e-6f)
                    axis = Vector3.Cross(new Vector3(0f, 1f, 0f), from);
                return AngleAxis(180f, axis);
            }
            Vector3 cross = Vector3.Cross(from, to);
            return Normalize(new Quaternion(cross.x, cross.y, cross.z, 1f + dot));
        }

        public static Quaternion Inverse(Quaternion rotation)
        {
            float norm = rotation.x * rotation.x + rotation.y * rotation.y + rotation.z * rotation.z + rotation.w * rotation.w;
            return new Quaternion(-rotation.x / norm, -rotation.y / norm, -rotation.z / norm, rotation.w / norm);
        }

        public static float Angle(Quaternion a, Quaternion b)
        {
            float dot = Math.Min(Math.Abs(a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w), 1f);
            return dot > 1f - 1e-6f ? 0f : (float)(Math.Acos(dot) * 2.0 * 180.0 / Math.PI);
        }

        private static Quaternion Normalize(Quaternion q)
        {
            float norm = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return new Quaternion(q.x / norm, q.y / norm, q.z / norm, q.w / norm);
        }

        public static Quaternion operator *(Quaternion lhs, Quaternion rhs)
        {
            return new Quaternion(
                lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
                lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
                lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
                lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z);
        }

        public static Vector3 operator *(Quaternion rotation, Vector3 point)
        {
            Vector3 u = new Vector3(rotation.x, rotation.y, rotation.z);
            Vector3 t = 2f * Vector3.Cross(u, point);
            return point + rotation.w * t + Vector3.Cross(u, t);
        }

        public override string ToString()
        {
            return $"({x:F5}, {y:F5}, {z:F5}, {w:F5})";
        }
    }

    public struct Matrix4x4
    {
        private Vector4 c0;
        private Vector4 c1;
        private Vector4 c2;
        private Vector4 c3;

        public Matrix4x4(Vector4 column0, Vector4 column1, Vector4 column2, Vector4 column3)
        {
            c0 = column0;
            c1 = column1;
            c2 = column2;
            c3 = column3;
        }

        public Vector3 MultiplyPoint3x4(Vector3 point)
        {
            return MultiplyVector(point) + (Vector3)c3;
        }

        public Vector3 MultiplyVector(Vector3 vector)
        {
            return (Vector3)c0 * vector.x + (Vector3)c1 * vector.y + (Vector3)c2 * vector.z;
        }
    }

    /// <summary>
    /// Axis-aligned box. The default box sits at the origin with no size, so encapsulating into it
    /// takes the origin in.
    /// </summary>
    public struct Bounds
    {
        private Vector3 min;
        private Vector3 max;

        /// <summary>
        /// This internal constructor takes the two corners, whereas Unity's public Bounds
        /// constructor takes a center and a size; scripts here can only start from the default box.
        /// </summary>
        internal Bounds(Vector3 min, Vector3 max)
        {
            this.min = min;
            this.max = max;
        }

        /// <summary>
        /// Only the center is exposed, whereas Unity's Bounds also has public min, max, size and
        /// extents.
        /// </summary>
        public Vector3 center => (min + max) * 0.5f;

        /// <summary>
        /// Internal here, so scripts can only widen a box by another box, whereas Unity's
        /// Encapsulate(Vector3) is public.
        /// </summary>
        internal void Encapsulate(Vector3 point)
        {
            min = new Vector3(Math.Min(min.x, point.x), Math.Min(min.y, point.y), Math.Min(min.z, point.z));
            max = new Vector3(Math.Max(max.x, point.x), Math.Max(max.y, point.y), Math.Max(max.z, point.z));
        }

        public void Encapsulate(Bounds bounds)
        {
            Encapsulate(bounds.min);
            Encapsulate(bounds.max);
        }

        public override string ToString()
        {
            return $"Center: {center}, Min: {min}, Max: {max}";
        }
    }

    public struct Color
    {
        /// <summary>
        /// The channels are internal, so scripts can set a colour only through the constructor and
        /// can't read it back, whereas Unity's r, g, b and a are public fields.
        /// </summary>
        internal float r;
        internal float g;
        internal float b;
        internal float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }
}
