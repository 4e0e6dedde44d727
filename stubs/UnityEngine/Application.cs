// Stand-in for the Unity engine: Application (the running player: paths, platform, quitting, log events).
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		internal static void raise_log(string condition, string stack_trace, LogType type) { logMessageReceived?.Invoke(condition, stack_trace, type); }

		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		/// <summary>
		/// These are fixed values whatever the machine, whereas Unity reports the real platform,
		/// system language and network reachability.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		public static int targetFrameRate { get; set; } = -1;

		public static string persistentDataPath
		{
			get { var p = Path.Combine(EngineHost.DataFolder, "persistent"); Directory.CreateDirectory(p); return p; }
		}
		public static string dataPath { get { return Path.GetDirectoryName(EngineHost.ResourcesFolder); } }
		public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }

		public static void Quit()
		{
			foreach (var c in Engine.live_components()) Engine.call(c, "OnApplicationQuit");
			PlayerPrefs.Save();
			EngineHost.QuitRequested = true;
		}
		/// <summary>
		/// This is only logged, whereas Unity opens the URL with the system's handler.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
		public static void CaptureScreenshot(string filename, int superSize = 0) { Debug.Log("Application.CaptureScreenshot: " + filename + " (nothing is drawn here)"); }
	}
}
