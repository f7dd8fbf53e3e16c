// Stand-in for the Unity engine's math types (Vector3, Quaternion, Color, Mathf, Rect, Random), so
// the game's scripts build and run outside Unity. Rotations hand on to System.Numerics, whose
// quaternion product and axis rotations match the engine's.
using N = System.Numerics;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public float magnitude => (float)System.Math.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

        public void Normalize()
        {
            this = normalized;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;

        // Turns the direction along the great circle and interpolates the length in a line; a zero
        // vector has no direction, so it is interpolated in a line.
        public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
        {
            t = Mathf.Clamp01(t);
            float ma = a.magnitude, mb = b.magnitude;
            N.Vector3 axis = N.Vector3.Cross(a.Num, b.Num);
            if (ma < 1e-5f || mb < 1e-5f || axis.Length() < 1e-6f)
                return a + (b - a) * t;
            float angle = (float)System.Math.Acos(Mathf.Clamp(Dot(a, b) / (ma * mb), -1, 1));
            Vector3 dir = V(N.Vector3.Transform(a.Num / ma, N.Quaternion.CreateFromAxisAngle(N.Vector3.Normalize(axis), angle * t)));
            return dir * Mathf.Lerp(ma, mb, t);
        }

        internal N.Vector3 Num => new N.Vector3(x, y, z);
        internal static Vector3 V(N.Vector3 v) => new Vector3(v.X, v.Y, v.Z);

        public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
    }

    public struct Quaternion
    {
        internal N.Quaternion q;

        public static Quaternion identity => new Quaternion { q = N.Quaternion.Identity };

        // Degrees about z, then x, then y, as the engine applies Euler angles.
        public static Quaternion Euler(float x, float y, float z) =>
            new Quaternion { q = N.Quaternion.CreateFromYawPitchRoll(y * Mathf.Deg2Rad, x * Mathf.Deg2Rad, z * Mathf.Deg2Rad) };

        public static Quaternion AngleAxis(float angle, Vector3 axis) =>
            new Quaternion { q = N.Quaternion.CreateFromAxisAngle(N.Vector3.Normalize(axis.Num), angle * Mathf.Deg2Rad) };

        public static Quaternion Inverse(Quaternion a) => new Quaternion { q = N.Quaternion.Inverse(a.q) };
        public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => new Quaternion { q = N.Quaternion.Slerp(a.q, b.q, Mathf.Clamp01(t)) };

        /// <summary>
        /// Unity's Quaternion.Angle returns exactly 0 once the dot product is within a tiny margin
        /// of 1. This stub always takes the arc cosine, so nearly equal rotations can give a small
        /// nonzero angle.
        /// </summary>
        public static float Angle(Quaternion a, Quaternion b) =>
            2 * (float)System.Math.Acos(Mathf.Clamp01(System.Math.Abs(N.Quaternion.Dot(a.q, b.q)))) * Mathf.Rad2Deg;

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion { q = a.q * b.q };
        public static Vector3 operator *(Quaternion a, Vector3 v) => Vector3.V(N.Vector3.Transform(v.Num, a.q));

        // Euler angles in 0-360 read back from the rotated axes: x is the pitch of forward, y its
        // heading, z the roll of the right axis.
        public Vector3 eulerAngles
        {
            get
            {
                Vector3 f = this * new Vector3(0, 0, 1), r = this * new Vector3(1, 0, 0), u = this * new Vector3(0, 1, 0);
                float x = (float)System.Math.Asin(Mathf.Clamp(-f.y, -1, 1)), y = (float)System.Math.Atan2(f.x, f.z), z = (float)System.Math.Atan2(r.y, u.y);
                return new Vector3(Mathf.Repeat(x * Mathf.Rad2Deg, 360), Mathf.Repeat(y * Mathf.Rad2Deg, 360), Mathf.Repeat(z * Mathf.Rad2Deg, 360));
            }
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

        public static Color Lerp(Color x, Color y, float t) =>
            new Color(Mathf.Lerp(x.r, y.r, t), Mathf.Lerp(x.g, y.g, t), Mathf.Lerp(x.b, y.b, t), Mathf.Lerp(x.a, y.a, t));

        public override string ToString() => $"RGBA({r:0.00}, {g:0.00}, {b:0.00}, {a:0.00})";
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public static class Mathf
    {
        public const float Deg2Rad = (float)System.Math.PI / 180, Rad2Deg = 180 / (float)System.Math.PI;
        public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
        public static float Clamp01(float v) => Clamp(v, 0, 1);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        /// <summary>
        /// Unity's Mathf.Repeat clamps this result to the range 0 to length; this stub returns the
        /// unclamped difference.
        /// </summary>
        public static float Repeat(float t, float length) => t - (float)System.Math.Floor(t / length) * length;
    }

    public static class Random
    {
        static readonly System.Random rnd = new System.Random();
        /// <summary>
        /// NextDouble stays below 1, so this stub never returns max, unlike Unity, whose float
        /// Range includes max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)rnd.NextDouble() * (max - min);
    }
}
