// Stand-in for the Unity engine: the platforms a build can run on.
namespace UnityEngine
{
	public enum RuntimePlatform { IPhonePlayer, Android, LinuxPlayer }
}
