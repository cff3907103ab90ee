// Stand-in for UnityEngine's math types (Unity is not available here): only the members the game calls.
using System.Globalization;

namespace UnityEngine
{
    [System.Serializable]
    public struct Ray
    {
        Vector3 m_Origin, m_Direction;

        public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }

        public Vector3 origin { get => m_Origin; set => m_Origin = value; }
        public Vector3 direction { get => m_Direction; set => m_Direction = value.normalized; }

        public Vector3 GetPoint(float distance) => m_Origin + m_Direction * distance;

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "Origin: {0}, Dir: {1}", m_Origin, m_Direction);
    }

    [System.Serializable]
    public struct Plane
    {
        Vector3 m_Normal;
        float m_Distance;

        public Plane(Vector3 inNormal, Vector3 inPoint)
        {
            m_Normal = inNormal.normalized;
            m_Distance = -Vector3.Dot(m_Normal, inPoint);
        }


        // enter is the distance along the ray to the plane; false when parallel or behind the origin.
        public bool Raycast(Ray ray, out float enter)
        {
            float lDirDot = Vector3.Dot(ray.direction, m_Normal);
            float lOriginDot = -Vector3.Dot(ray.origin, m_Normal) - m_Distance;
            if (System.Math.Abs(lDirDot) < 1E-06f)
            {
                enter = 0f;
                return false;
            }
            enter = lOriginDot / lDirDot;
            return enter > 0f;
        }

        public override string ToString() => string.Format(CultureInfo.InvariantCulture,
            "(normal:({0:F1}, {1:F1}, {2:F1}), distance:{3:F1})", m_Normal.x, m_Normal.y, m_Normal.z, m_Distance);
    }
}
