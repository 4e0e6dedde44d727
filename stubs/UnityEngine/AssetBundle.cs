// Stand-in for the Unity engine: a downloaded bundle of assets. Nothing is downloaded here, so a
// bundle holds no assets.
namespace UnityEngine
{
	public class AssetBundle : Object
	{
		public T LoadAsset<T>(string name) where T : Object => null;
		public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object { var request = new AssetBundleRequest { m_asset = LoadAsset<T>(name) }; request.finish(); return request; }
		public void Unload(bool unloadAllLoadedObjects) { }
	}
	public class AssetBundleRequest : AsyncOperation
	{
		internal Object m_asset;
		public Object asset { get { return m_asset; } }
	}
}
