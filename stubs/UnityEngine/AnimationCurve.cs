// Stand-in for the Unity engine: a curve of keys, evaluated by cubic Hermite interpolation.
using System;

namespace UnityEngine
{
	[Serializable]
	public class AnimationCurve
	{
		[SerializeField] private Keyframe[] m_keys = new Keyframe[0];

		// Clamped outside the first and last key; between keys a Hermite spline over the keys' tangents.
		public float Evaluate(float t)
		{
			Keyframe[] k = m_keys;
			if (k == null || k.Length == 0) return 0f;
			if (t <= k[0].time) return k[0].value;
			if (t >= k[k.Length - 1].time) return k[k.Length - 1].value;
			int i = 1;
			while (k[i].time < t) i++;
			Keyframe a = k[i - 1], b = k[i];
			float dt = b.time - a.time;
			if (dt <= 0f) return b.value;
			float s = (t - a.time) / dt, s2 = s * s, s3 = s2 * s;
			return (2f * s3 - 3f * s2 + 1f) * a.value + (s3 - 2f * s2 + s) * dt * a.outTangent
				+ (-2f * s3 + 3f * s2) * b.value + (s3 - s2) * dt * b.inTangent;
		}
	}
}
