// Stand-in for the Unity engine: the platform's social UI. There is no platform UI to show here;
// sign-in and achievements go through the maker's library stand-ins.
namespace UnityEngine
{
	public static class Social
	{
		public static void ShowAchievementsUI() { Debug.Log("Social: no achievements screen here"); }
	}
}
