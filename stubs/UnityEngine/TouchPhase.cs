// Stand-in for the Unity engine: the phase of a finger touch.
namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
}
