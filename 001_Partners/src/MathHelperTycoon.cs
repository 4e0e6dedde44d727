using System;
using UnityEngine;

/// <summary>
/// Number helpers of the tycoon game.
/// </summary>
public static class MathHelperTycoon
{
	/// <summary>
	/// Rounds to the nearest multiple, e.g. 1234 with 50 gives 1250. A multiple of zero or less
	/// leaves the value unchanged.
	/// </summary>
	public static double round_to_multiple(double value, int multiple)
	{
		if (multiple <= 0)
		{
			return value;
		}

		return Math.Round(value / multiple, MidpointRounding.AwayFromZero) * multiple;
	}

	/// <summary>
	/// A random value between from and to, biased by the exponent: above 1 it leans towards from,
	/// below 1 towards to, and 1 is uniform.
	/// </summary>
	public static float random_biased_lerp(float from, float to, float exponent)
	{
		return Mathf.Lerp(from, to, Mathf.Pow(UnityEngine.Random.value, exponent));
	}
}
