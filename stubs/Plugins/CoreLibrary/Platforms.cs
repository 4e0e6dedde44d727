// Stand-in for the maker's shared library: Platforms, the platform this build runs on, read from the
// engine's Application.platform. No build here is for the Amazon store.
using UnityEngine;

public static class Platforms
{
	public static Platform platform
	{
		get
		{
			switch (Application.platform)
			{
				case RuntimePlatform.IPhonePlayer: return Platform.iOS;
				case RuntimePlatform.Android: return Platform.Android;
				default: return Application.isEditor ? Platform.Editor : Platform.Unknown;
			}
		}
	}

	public static bool IsiOS { get { return platform == Platform.iOS; } }

	public static bool IsAmazon { get { return false; } }
}
