// Stand-in for the Unity engine: how a camera orders transparent objects.
namespace UnityEngine
{
	public enum TransparencySortMode { Default, Orthographic }
}
