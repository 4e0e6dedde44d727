// Stand-in for the Unity engine: device input. There is no touch screen, mouse or keyboard here
// (the Player delivers taps to the buttons directly), so nothing is ever touched or pressed.
namespace UnityEngine
{
	public static class Input
	{
		private static readonly Touch[] s_touches = new Touch[0];

		public static bool multiTouchEnabled { get; set; } = true;
		public static int touchCount => s_touches.Length;
		public static Touch[] touches => (Touch[])s_touches.Clone();

		// Like the device: asking for a touch that is not there is an error.
		public static Touch GetTouch(int index) => s_touches[index];

		public static Vector3 mousePosition => Vector3.zero;
		public static bool GetMouseButton(int button) => false;
		public static bool GetMouseButtonDown(int button) => false;
		public static bool GetMouseButtonUp(int button) => false;
		public static bool GetKeyDown(KeyCode key) => false;
		public static bool GetKeyUp(KeyCode key) => false;
	}
}
