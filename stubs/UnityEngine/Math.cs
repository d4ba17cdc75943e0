// Stand-in for Unity's math types: Vector2, Vector3, Quaternion (System.Numerics does the work), Color, Rect, Mathf.
using System;
using SN = System.Numerics;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero { get { return new Vector2(0, 0); } }
        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 up { get { return new Vector3(0, 1, 0); } }
        public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
        /// <summary>
        /// t is not clamped here, so Lerp from (0,0,0) to (1,0,0) with t = 2 gives (2,0,0); Unity's
        /// Vector3.Lerp clamps t to 0..1 and would give (1,0,0).
        /// </summary>
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * t; }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        internal SN.Vector3 Num { get { return new SN.Vector3(x, y, z); } }
        internal static Vector3 From(SN.Vector3 v) { return new Vector3(v.X, v.Y, v.Z); }
        public override string ToString() { return $"({x:F2}, {y:F2}, {z:F2})"; }
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        Quaternion(SN.Quaternion q) { x = q.X; y = q.Y; z = q.Z; w = q.W; }
        SN.Quaternion Num { get { return new SN.Quaternion(x, y, z, w); } }
        public static Quaternion identity { get { return new Quaternion(System.Numerics.Quaternion.Identity); } }

        // Unity's order: z, then x, then y, in degrees.
        public static Quaternion Euler(Vector3 e)
        {
            const float rad = (float)Math.PI / 180f;
            return new Quaternion(System.Numerics.Quaternion.CreateFromYawPitchRoll(e.y * rad, e.x * rad, e.z * rad));
        }

        public static Quaternion LookRotation(Vector3 forward, Vector3 up)
        {
            var f = SN.Vector3.Normalize(forward.Num);
            var r = SN.Vector3.Normalize(SN.Vector3.Cross(up.Num, f));
            var u = SN.Vector3.Cross(f, r);
            var m = new SN.Matrix4x4(r.X, r.Y, r.Z, 0, u.X, u.Y, u.Z, 0, f.X, f.Y, f.Z, 0, 0, 0, 0, 1);
            return new Quaternion(System.Numerics.Quaternion.CreateFromRotationMatrix(m));
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) { return new Quaternion(a.Num * b.Num); }
        public static Vector3 operator *(Quaternion q, Vector3 v) { return Vector3.From(SN.Vector3.Transform(v.Num, q.Num)); }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white { get { return new Color(1, 1, 1); } }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public static class Mathf
    {
        /// <summary>
        /// When min exceeds max this stub lets min win, so Clamp(10, 5, 1) gives 5; Unity's
        /// Mathf.Clamp tests value against min and then max and would give 1.
        /// </summary>
        public static float Clamp(float value, float min, float max) { return Math.Max(min, Math.Min(max, value)); }
        public static int RoundToInt(float f) { return (int)Math.Round(f); }
    }
}
