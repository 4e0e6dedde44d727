// Stand-in for the maker's shared library: MonoBehaviourSingleton<T>, the base of the game's managers.
// Data is the live instance (see Singleton<T> for how a missing one is made); the static coroutine
// helpers run on that instance.
using System;
using System.Collections;
using UnityEngine;

public class MonoBehaviourSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	#region Properties
	public static T Data { get { return Singleton<T>.Instance; } }
	#endregion

	#region Unity Methods
	protected virtual void Awake()
	{
		Singleton<T>.register(this as T);
	}
	#endregion

	#region Methods
	public virtual void editor_validate() { }

	public static Coroutine start_coroutine(IEnumerator routine)
	{
		return Data.StartCoroutine(routine);
	}

	// Stops the coroutine held in the handle (if any) and keeps the new one there.
	public static Coroutine start_coroutine(IEnumerator routine, ref Coroutine handle)
	{
		stop_coroutine(handle);
		handle = start_coroutine(routine);
		return handle;
	}

	public static void stop_coroutine(Coroutine coroutine)
	{
		if (coroutine != null)
			Data.StopCoroutine(coroutine);
	}

	public static void stop_all_coroutines()
	{
		Data.StopAllCoroutines();
	}

	// Calls the action after the given seconds of real time (game time when is_realtime is false),
	// at the earliest on the next frame.
	public static Coroutine wait_to_call(Action action, float seconds, bool is_realtime = true)
	{
		return start_coroutine(wait_to_call_coroutine(action, seconds, is_realtime));
	}

	public static Coroutine wait_to_call(Action action, ref Coroutine handle, float seconds, bool is_realtime = true)
	{
		return start_coroutine(wait_to_call_coroutine(action, seconds, is_realtime), ref handle);
	}

	private static IEnumerator wait_to_call_coroutine(Action action, float seconds, bool is_realtime)
	{
		if (seconds <= 0f)
			yield return null;
		else if (is_realtime)
			yield return new WaitForSecondsRealtime(seconds);
		else
			yield return new WaitForSeconds(seconds);

		if (action != null)
			action();
	}
	#endregion
}
