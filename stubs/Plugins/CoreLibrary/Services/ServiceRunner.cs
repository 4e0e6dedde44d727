// Stand-in for the maker's shared library: the hidden object the service stand-ins use to answer on
// the next frame, as the real services answer asynchronously.
using System;
using System.Collections;
using UnityEngine;

internal class ServiceRunner : MonoBehaviour
{
	private static ServiceRunner s_instance = null;

	public static void next_frame(Action action)
	{
		if (s_instance == null)
		{
			s_instance = new GameObject("ServiceRunner").AddComponent<ServiceRunner>();
		}
		s_instance.StartCoroutine(run(action));
	}

	private static IEnumerator run(Action action)
	{
		yield return null;
		action();
	}
}
