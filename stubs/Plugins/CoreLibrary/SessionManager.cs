// Stand-in for the maker's shared library: SessionManager. A persistent object that takes the engine's
// OnApplicationPause/OnApplicationQuit messages and raises them as the pause, resume and quit events;
// it is made on the first subscription. The library's other stand-ins run their deferred calls on it.
using System;
using System.Collections;
using UnityEngine;

public class SessionManager : MonoBehaviour
{
	// Back after this long away counts as a new session.
	private const float NEW_SESSION_SECONDS = 1800f;

	private static Action<bool> s_on_pause;
	private static Action<bool> s_on_resume;
	private static Action s_on_quit;

	private bool m_is_paused;
	private float m_pause_time;

	#region Events
	// The argument tells whether the return counts as a new session (always false on pause).
	public static event Action<bool> OnApplicationPauseEvent { add { ensure(); s_on_pause += value; } remove { s_on_pause -= value; } }
	public static event Action<bool> OnApplicationResumeEvent { add { ensure(); s_on_resume += value; } remove { s_on_resume -= value; } }
	public static event Action OnApplicationQuitEvent { add { ensure(); s_on_quit += value; } remove { s_on_quit -= value; } }
	#endregion

	#region Library use
	internal static SessionManager ensure()
	{
		return Singleton<SessionManager>.Instance;
	}

	// Runs the action on the next frame.
	internal static void run_later(Action action)
	{
		ensure().StartCoroutine(run_later_coroutine(action));
	}

	private static IEnumerator run_later_coroutine(Action action)
	{
		yield return null;
		action();
	}
	#endregion

	#region Unity Methods
	private void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	private void OnApplicationPause(bool paused)
	{
		if (paused == m_is_paused)
			return;
		m_is_paused = paused;
		if (paused)
		{
			m_pause_time = Time.realtimeSinceStartup;
			if (s_on_pause != null)
				s_on_pause(false);
		}
		else if (s_on_resume != null)
		{
			s_on_resume(Time.realtimeSinceStartup - m_pause_time >= NEW_SESSION_SECONDS);
		}
	}

	private void OnApplicationQuit()
	{
		if (s_on_quit != null)
			s_on_quit();
	}
	#endregion
}
