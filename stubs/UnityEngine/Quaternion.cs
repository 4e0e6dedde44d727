// Stand-in for the Unity engine: a rotation quaternion.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
			a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

		// Rotates a point: q * (p, 0) * conjugate(q).
		public static Vector3 operator *(Quaternion q, Vector3 p)
		{
			Quaternion r = q * new Quaternion(p.x, p.y, p.z, 0f) * new Quaternion(-q.x, -q.y, -q.z, q.w);
			return new Vector3(r.x, r.y, r.z);
		}

		public override string ToString() => string.Format("({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
	}
}
