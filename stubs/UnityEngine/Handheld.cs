// Stand-in for the Unity engine: phone-only calls (the busy spinner); nothing to do here.
namespace UnityEngine
{
	public static class Handheld
	{
		public static void StartActivityIndicator() { }
		public static void StopActivityIndicator() { }
	}
}
