// Stand-in for the Unity engine: the keys the scripts ask about.
namespace UnityEngine
{
	public enum KeyCode { None = 0, Return = 13, Escape = 27, P = 112, KeypadEnter = 271, F12 = 293, RightControl = 305, LeftControl = 306, Menu = 319 }
}
