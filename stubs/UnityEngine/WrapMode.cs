// Stand-in for the Unity engine: how a clip behaves past its end.
namespace UnityEngine
{
	public enum WrapMode { Default, Loop, PingPong, ClampForever }
}
