// Stand-in for the maker's shared library: LoadingSceneLogic, which tells whether the loading scene has
// run. The player starts straight in the game scene, as a device build does.
public static class LoadingSceneLogic
{
	public static bool LoadingSceneShown { get; set; }
}
