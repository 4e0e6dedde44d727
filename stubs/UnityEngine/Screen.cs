// Stand-in for the Unity engine: the device's screen, a 1080x1920 portrait phone by default.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; internal set; } = 1080;
		public static int height { get; internal set; } = 1920;
	}
}
