// Stand-in for UnityEngine's math types (Unity is not available here): only the members the game calls.
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct Quaternion : IEquatable<Quaternion>
    {
        public const float kEpsilon = 1E-06f;
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

        // Unity's order: rotate about Z, then X, then Y (degrees).
        public static Quaternion Euler(float x, float y, float z)
        {
            double lHalf = Mathf.Deg2Rad * 0.5;
            double sx = Math.Sin(x * lHalf), cx = Math.Cos(x * lHalf);
            double sy = Math.Sin(y * lHalf), cy = Math.Cos(y * lHalf);
            double sz = Math.Sin(z * lHalf), cz = Math.Cos(z * lHalf);
            return new Quaternion(
                (float)(cy * sx * cz + sy * cx * sz),
                (float)(sy * cx * cz - cy * sx * sz),
                (float)(cy * cx * sz - sy * sx * cz),
                (float)(cy * cx * cz + sy * sx * sz));
        }

        public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

        // Each angle in degrees, 0..360.
        public Vector3 eulerAngles
        {
            get
            {
                double lLength = Math.Sqrt(x * x + y * y + z * z + w * w);
                if (lLength < kEpsilon) return Vector3.zero;
                double qx = x / lLength, qy = y / lLength, qz = z / lLength, qw = w / lLength;
                double m12 = 2 * (qy * qz - qw * qx);
                double ex, ey, ez;
                if (Math.Abs(m12) < 0.999999)
                {
                    ex = Math.Asin(-m12);
                    ey = Math.Atan2(2 * (qx * qz + qw * qy), 1 - 2 * (qx * qx + qy * qy));
                    ez = Math.Atan2(2 * (qx * qy + qw * qz), 1 - 2 * (qx * qx + qz * qz));
                }
                else
                {
                    // Gimbal lock: pitch is +-90, the Y and Z turns are the same axis; put it all in Y.
                    ex = m12 < 0 ? Math.PI / 2 : -Math.PI / 2;
                    ey = Math.Atan2(-2 * (qx * qz - qw * qy), 1 - 2 * (qy * qy + qz * qz));
                    ez = 0;
                }
                return new Vector3(ToDegrees360(ex), ToDegrees360(ey), ToDegrees360(ez));
            }
            set => this = Euler(value);
        }

        static float ToDegrees360(double radians)
        {
            float lDegrees = (float)(radians * (180.0 / Math.PI)) % 360f + 0f; // + 0f: no "-0.0"
            if (lDegrees < 0f) lDegrees += 360f;
            return lDegrees >= 360f ? 0f : lDegrees;
        }

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            Vector3 lAxis = axis.normalized;
            if (lAxis == Vector3.zero) return identity;
            double lHalf = angle * Mathf.Deg2Rad * 0.5;
            float s = (float)Math.Sin(lHalf);
            return new Quaternion(lAxis.x * s, lAxis.y * s, lAxis.z * s, (float)Math.Cos(lHalf));
        }

        public static Quaternion LookRotation(Vector3 forward) => LookRotation(forward, Vector3.up);

        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
        {
            Vector3 f = forward.normalized;
            if (f == Vector3.zero) return identity;
            Vector3 r = Vector3.Cross(upwards, f).normalized;
            if (r == Vector3.zero)
            {
                // Up parallel to forward: the shortest turn from +Z onto forward, as Unity falls back to.
                return FromToRotation(Vector3.forward, f);
            }
            Vector3 u = Vector3.Cross(f, r);
            return FromBasis(r, u, f);
        }

        // Rotation whose matrix has columns r, u, f.
        static Quaternion FromBasis(Vector3 r, Vector3 u, Vector3 f)
        {
            float lTrace = r.x + u.y + f.z;
            Quaternion q;
            if (lTrace > 0f)
            {
                float s = (float)Math.Sqrt(lTrace + 1f) * 2f;
                q = new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, 0.25f * s);
            }
            else if (r.x > u.y && r.x > f.z)
            {
                float s = (float)Math.Sqrt(1f + r.x - u.y - f.z) * 2f;
                q = new Quaternion(0.25f * s, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
            }
            else if (u.y > f.z)
            {
                float s = (float)Math.Sqrt(1f + u.y - r.x - f.z) * 2f;
                q = new Quaternion((u.x + r.y) / s, 0.25f * s, (f.y + u.z) / s, (f.x - r.z) / s);
            }
            else
            {
                float s = (float)Math.Sqrt(1f + f.z - r.x - u.y) * 2f;
                q = new Quaternion((f.x + r.z) / s, (f.y + u.z) / s, 0.25f * s, (r.y - u.x) / s);
            }
            return Normalized(q);
        }

        static Quaternion FromToRotation(Vector3 from, Vector3 to)
        {
            float lDot = Vector3.Dot(from, to);
            if (lDot < -0.999999f)
            {
                Vector3 lAxis = Vector3.Cross(Vector3.right, from);
                if (lAxis.sqrMagnitude < 1E-12f) lAxis = Vector3.Cross(Vector3.up, from);
                return AngleAxis(180f, lAxis);
            }
            Vector3 c = Vector3.Cross(from, to);
            return Normalized(new Quaternion(c.x, c.y, c.z, 1f + lDot));
        }

        static Quaternion Normalized(Quaternion q)
        {
            float lLength = (float)Math.Sqrt(Dot(q, q));
            return lLength < Mathf.Epsilon ? identity : new Quaternion(q.x / lLength, q.y / lLength, q.z / lLength, q.w / lLength);
        }

        public static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;

        public static Quaternion Inverse(Quaternion rotation)
        {
            float lSqrLength = Dot(rotation, rotation);
            if (lSqrLength < Mathf.Epsilon) return rotation;
            return new Quaternion(-rotation.x / lSqrLength, -rotation.y / lSqrLength, -rotation.z / lSqrLength, rotation.w / lSqrLength);
        }

        public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
        {
            t = Mathf.Clamp01(t);
            if (Dot(a, b) < 0f) b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
            return Normalized(new Quaternion(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t));
        }

        public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
        {
            t = Mathf.Clamp01(t);
            a = Normalized(a);
            b = Normalized(b);
            double lCos = Dot(a, b);
            if (lCos < 0)
            {
                b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
                lCos = -lCos;
            }
            if (lCos > 0.9995) return Lerp(a, b, t);
            double lAngle = Math.Acos(lCos);
            double lSin = Math.Sin(lAngle);
            float wa = (float)(Math.Sin((1 - t) * lAngle) / lSin);
            float wb = (float)(Math.Sin(t * lAngle) / lSin);
            return new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb);
        }

        public static Quaternion operator *(Quaternion lhs, Quaternion rhs) => new Quaternion(
            lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
            lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
            lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
            lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z);

        public static Vector3 operator *(Quaternion rotation, Vector3 point)
        {
            Vector3 q = new Vector3(rotation.x, rotation.y, rotation.z);
            Vector3 t = 2f * Vector3.Cross(q, point);
            return point + rotation.w * t + Vector3.Cross(q, t);
        }

        public static bool operator ==(Quaternion lhs, Quaternion rhs) => Dot(lhs, rhs) > 1f - kEpsilon;
        public static bool operator !=(Quaternion lhs, Quaternion rhs) => !(lhs == rhs);

        public bool Equals(Quaternion other) => x == other.x && y == other.y && z == other.z && w == other.w;
        public override bool Equals(object other) => other is Quaternion q && Equals(q);
        public override int GetHashCode() => HashCode.Combine(x, y, z, w);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
    }
}
