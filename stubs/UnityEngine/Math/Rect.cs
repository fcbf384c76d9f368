// Stand-in for the Unity engine (UnityEngine): Rect and Bounds value types.
using System;
using System.Globalization;

namespace UnityEngine {
	[Serializable]
	public struct Rect : IEquatable<Rect> {
		float m_x, m_y, m_w, m_h;

		public Rect(float x, float y, float width, float height) { m_x = x; m_y = y; m_w = width; m_h = height; }

		public static Rect zero => new Rect(0, 0, 0, 0);
		public float x { get => m_x; set => m_x = value; }
		public float y { get => m_y; set => m_y = value; }
		public float width { get => m_w; set => m_w = value; }
		public float height { get => m_h; set => m_h = value; }
		public Vector2 size { get => new Vector2(m_w, m_h); set { m_w = value.x; m_h = value.y; } }
		public Vector2 center { get => new Vector2(m_x + m_w / 2f, m_y + m_h / 2f); set { m_x = value.x - m_w / 2f; m_y = value.y - m_h / 2f; } }
		public Vector2 min { get => new Vector2(xMin, yMin); set { xMin = value.x; yMin = value.y; } }
		public Vector2 max { get => new Vector2(xMax, yMax); set { xMax = value.x; yMax = value.y; } }
		public float xMin { get => Math.Min(m_x, m_x + m_w); set { float mx = xMax; m_x = value; m_w = mx - m_x; } }
		public float yMin { get => Math.Min(m_y, m_y + m_h); set { float my = yMax; m_y = value; m_h = my - m_y; } }
		public float xMax { get => Math.Max(m_x, m_x + m_w); set => m_w = value - m_x; }
		public float yMax { get => Math.Max(m_y, m_y + m_h); set => m_h = value - m_y; }

		public static bool operator ==(Rect a, Rect b) => a.m_x == b.m_x && a.m_y == b.m_y && a.m_w == b.m_w && a.m_h == b.m_h;
		public static bool operator !=(Rect a, Rect b) => !(a == b);
		public bool Equals(Rect o) => this == o;
		public override bool Equals(object o) => o is Rect r && this == r;
		public override int GetHashCode() => HashCode.Combine(m_x, m_y, m_w, m_h);
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", m_x, m_y, m_w, m_h);
	}

	[Serializable]
	public struct Bounds : IEquatable<Bounds> {
		Vector3 m_center, m_extents;

		public Bounds(Vector3 center, Vector3 size) { m_center = center; m_extents = size * 0.5f; }

		public Vector3 size { get => m_extents * 2f; set => m_extents = value * 0.5f; }
		public Vector3 max => m_center + m_extents;

		public bool Equals(Bounds o) => m_center.Equals(o.m_center) && m_extents.Equals(o.m_extents);
		public override bool Equals(object o) => o is Bounds b && Equals(b);
		public override int GetHashCode() => m_center.GetHashCode() ^ (m_extents.GetHashCode() << 2);
		public override string ToString() => "Center: " + m_center + ", Extents: " + m_extents;
	}
}
