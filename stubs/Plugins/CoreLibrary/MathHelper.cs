// Stand-in for the maker's shared library: MathHelper, tolerant comparisons.
using UnityEngine;

public static class MathHelper
{
	// True when the points are within a hundredth of a unit on every axis.
	public static bool approximately(Vector3 a, Vector3 b, float tolerance = 0.01f)
	{
		return Mathf.Abs(a.x - b.x) <= tolerance && Mathf.Abs(a.y - b.y) <= tolerance && Mathf.Abs(a.z - b.z) <= tolerance;
	}
}
