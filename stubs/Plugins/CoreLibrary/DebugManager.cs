// Stand-in for the maker's shared library: DebugManager. This is a release build on a player's device,
// so the debug tools stay off; log lines go to the engine log and to OnLogEvent's listeners.
using System;
using UnityEngine;

public static class DebugManager
{
	public static event Action<LogLevel, string> OnLogEvent;

	public static bool IsDebugBuild { get { return false; } }
	public static bool IsReleaseBuild { get { return !IsDebugBuild; } }
	public static bool IsDeveloperDevice { get { return false; } }

	internal static void log(LogLevel level, string message)
	{
		switch (level)
		{
			case LogLevel.WARNING: Debug.LogWarning(message); break;
			case LogLevel.ERROR:
			case LogLevel.EXCEPTION: Debug.LogError(message); break;
			default: Debug.Log(message); break;
		}
		if (OnLogEvent != null)
			OnLogEvent(level, message);
	}
}
