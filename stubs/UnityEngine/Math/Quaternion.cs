// Stand-in for the Unity engine (UnityEngine): the rotation quaternion (Unity's Z, X, Y Euler order).
using System;
using System.Globalization;

namespace UnityEngine {
	[Serializable]
	public struct Quaternion : IEquatable<Quaternion> {
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity => new Quaternion(0, 0, 0, 1);

		public static Quaternion Euler(float x, float y, float z) {
			double r = Math.PI / 360.0;
			Quaternion qx = new Quaternion((float)Math.Sin(x * r), 0, 0, (float)Math.Cos(x * r));
			Quaternion qy = new Quaternion(0, (float)Math.Sin(y * r), 0, (float)Math.Cos(y * r));
			Quaternion qz = new Quaternion(0, 0, (float)Math.Sin(z * r), (float)Math.Cos(z * r));
			return qy * qx * qz;
		}
		public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);
		public static Quaternion AngleAxis(float angle, Vector3 axis) {
			Vector3 n = axis.normalized;
			double h = angle * Math.PI / 360.0;
			float s = (float)Math.Sin(h);
			return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(h));
		}

		public Vector3 eulerAngles {
			get {
				double n = Math.Sqrt(x * x + y * y + z * z + w * w);
				if (n < 1e-9) return Vector3.zero;
				double qx = x / n, qy = y / n, qz = z / n, qw = w / n;
				double m00 = 1 - 2 * (qy * qy + qz * qz), m10 = 2 * (qx * qy + qw * qz), m11 = 1 - 2 * (qx * qx + qz * qz);
				double m02 = 2 * (qx * qz + qw * qy), m12 = 2 * (qy * qz - qw * qx), m20 = 2 * (qx * qz - qw * qy), m22 = 1 - 2 * (qx * qx + qy * qy);
				double ex = Math.Asin(Math.Clamp(-m12, -1, 1)), ey, ez;
				if (Math.Abs(m12) < 0.9999999) { ey = Math.Atan2(m02, m22); ez = Math.Atan2(m10, m11); }
				else { ey = Math.Atan2(-m20, m00); ez = 0; }
				return new Vector3(Deg(ex), Deg(ey), Deg(ez));
			}
		}
		static float Deg(double rad) {
			double d = rad * 180.0 / Math.PI % 360.0;
			if (d < 0) d += 360.0;
			return d >= 359.99995 ? 0f : (float)d;
		}

		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
			a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		public static Vector3 operator *(Quaternion q, Vector3 v) {
			float x2 = q.x * 2, y2 = q.y * 2, z2 = q.z * 2;
			float xx = q.x * x2, yy = q.y * y2, zz = q.z * z2, xy = q.x * y2, xz = q.x * z2, yz = q.y * z2;
			float wx = q.w * x2, wy = q.w * y2, wz = q.w * z2;
			return new Vector3(
				(1 - (yy + zz)) * v.x + (xy - wz) * v.y + (xz + wy) * v.z,
				(xy + wz) * v.x + (1 - (xx + zz)) * v.y + (yz - wx) * v.z,
				(xz - wy) * v.x + (yz + wx) * v.y + (1 - (xx + yy)) * v.z);
		}

		public bool Equals(Quaternion o) => x.Equals(o.x) && y.Equals(o.y) && z.Equals(o.z) && w.Equals(o.w);
		public override bool Equals(object o) => o is Quaternion q && Equals(q);
		public override int GetHashCode() => x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1);
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
	}
}
