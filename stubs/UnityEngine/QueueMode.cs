// Stand-in for the Unity engine: when a queued animation starts.
namespace UnityEngine
{
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
}
