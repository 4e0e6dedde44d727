// Stand-in for the maker's shared library: the native plug-in's callbacks (permission answers).
using System;

namespace CoreTech.NativeUtilities
{
	public static class NativeUtilitiesCallbackManager
	{
		public static event Action<AndroidDangerousPermissions> OnRequestPermissionsResultGranted;
		public static event Action<AndroidDangerousPermissions> OnRequestPermissionsResultDenied;

		internal static void raise(AndroidDangerousPermissions permission, bool granted)
		{
			Action<AndroidDangerousPermissions> handler = granted ? OnRequestPermissionsResultGranted : OnRequestPermissionsResultDenied;
			if (handler != null)
				handler(permission);
		}
	}
}
