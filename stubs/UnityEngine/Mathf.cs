// Stand-in for the Unity engine: float maths helpers.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public static float Abs(float f) => Math.Abs(f);
		public static float Max(float a, float b) => a > b ? a : b;
		public static int Max(int a, int b) => a > b ? a : b;
		/// <summary>
		/// An empty array throws at values[0] in this stub, while Unity's Mathf.Max returns 0 for
		/// an empty array.
		/// </summary>
		public static int Max(params int[] values) { int m = values[0]; foreach (int v in values) if (v > m) m = v; return m; }
		public static float Min(float a, float b) => a < b ? a : b;
		public static int Min(int a, int b) => a < b ? a : b;
		public static float Clamp(float v, float min, float max) => v < min ? min : (v > max ? max : v);
		public static int Clamp(int v, int min, int max) => v < min ? min : (v > max ? max : v);
		public static float Clamp01(float v) => Clamp(v, 0f, 1f);
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
		public static float Pow(float f, float p) => (float)Math.Pow(f, p);
		public static float Floor(float f) => (float)Math.Floor(f);
		public static float Sign(float f) => f >= 0f ? 1f : -1f;
		public static int RoundToInt(float f) => (int)Math.Round(f, MidpointRounding.ToEven);
		public static int FloorToInt(float f) => (int)Math.Floor(f);
		public static int CeilToInt(float f) => (int)Math.Ceiling(f);
		public static bool Approximately(float a, float b) => Math.Abs(b - a) < Math.Max(1e-6f * Math.Max(Math.Abs(a), Math.Abs(b)), 1e-45f * 8f);
	}
}
