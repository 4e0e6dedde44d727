// Stand-in for the Unity engine: a downloaded bundle of assets. Nothing is downloaded here, so a
// bundle holds no assets.
namespace UnityEngine
{
	public class AssetBundle : Object
	{
		public T LoadAsset<T>(string name) where T : Object => null;
		public void Unload(bool unloadAllLoadedObjects) { }
	}
}
