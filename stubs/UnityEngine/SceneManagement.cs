// Stand-in for the Unity engine: the scene manager (this host runs one scene, built by the Player).
namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(int sceneBuildIndex) { Debug.Log("SceneManager.LoadScene(" + sceneBuildIndex + "): the Player's scene stays loaded"); }
	}
}
