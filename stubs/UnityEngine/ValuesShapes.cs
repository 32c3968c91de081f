// Stands in for part of the Unity engine: the Rect and Ray value types.
using System;

namespace UnityEngine
{
    // Axis-aligned rectangle from (x, y) with a width and height.
    [Serializable]
    public struct Rect : IEquatable<Rect>
    {
        private float m_X;
        private float m_Y;
        private float m_Width;
        private float m_Height;

        public Rect(float x, float y, float width, float height)
        {
            m_X = x;
            m_Y = y;
            m_Width = width;
            m_Height = height;
        }

        public float width
        {
            get { return m_Width; }
            set { m_Width = value; }
        }

        // Setting a min edge keeps the opposite edge where it was; setting a max edge changes the size.
        public float xMin
        {
            get { return m_X; }
            set
            {
                float oldXMax = xMax;
                m_X = value;
                m_Width = oldXMax - m_X;
            }
        }

        public float yMin
        {
            get { return m_Y; }
            set
            {
                float oldYMax = yMax;
                m_Y = value;
                m_Height = oldYMax - m_Y;
            }
        }

        public float xMax
        {
            get { return m_X + m_Width; }
            set { m_Width = value - m_X; }
        }

        public float yMax
        {
            get { return m_Y + m_Height; }
            set { m_Height = value - m_Y; }
        }

        public Vector2 size
        {
            get { return new Vector2(m_Width, m_Height); }
            set
            {
                m_Width = value.x;
                m_Height = value.y;
            }
        }

        // Uses x and y only.
        public bool Contains(Vector3 point)
        {
            return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
        }

        public bool Equals(Rect other)
        {
            return m_X.Equals(other.m_X) && m_Y.Equals(other.m_Y)
                && m_Width.Equals(other.m_Width) && m_Height.Equals(other.m_Height);
        }

        public override bool Equals(object other)
        {
            return other is Rect && Equals((Rect)other);
        }

        public override int GetHashCode()
        {
            return m_X.GetHashCode() ^ (m_Width.GetHashCode() << 2) ^ (m_Y.GetHashCode() >> 2) ^ (m_Height.GetHashCode() >> 1);
        }

        public override string ToString()
        {
            return "(x:" + ValueFormat.F(m_X, "F2") + ", y:" + ValueFormat.F(m_Y, "F2")
                + ", width:" + ValueFormat.F(m_Width, "F2") + ", height:" + ValueFormat.F(m_Height, "F2") + ")";
        }
    }

    // Half-line from origin along a unit direction.
    public struct Ray
    {
        private Vector3 m_Origin;
        /// <summary>
        /// Unity's Ray also has a direction property and GetPoint; this stub has neither, so the
        /// normalized direction only shows through ToString.
        /// </summary>
        private Vector3 m_Direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            m_Origin = origin;
            m_Direction = direction.normalized;
        }

        public Vector3 origin
        {
            get { return m_Origin; }
            set { m_Origin = value; }
        }

        public override string ToString()
        {
            return "Origin: " + m_Origin + ", Dir: " + m_Direction;
        }
    }
}
