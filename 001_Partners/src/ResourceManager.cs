/*
 * Loads prefabs and assets by ResourceID and keeps a pool of reusable components for each integer
 * id. create first takes an object from the pool for the id; if the pool is empty it loads the
 * prefab through the path in ResourceRecords and instantiates it, and return_to_pool files
 * components back under their PoolResourceInt. Loading tries the asset bundle for the id's bundle
 * type first, then falls back to Resources, either synchronously or asynchronously. Async loads
 * are tracked in static dictionaries keyed by id, so repeated calls poll the same request and get
 * null until it finishes. All pool and request state is static.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;


public class ResourceManager : MonoBehaviourSingleton<ResourceManager>
{
	///-------------------------------------------------------------------------------------------------
	/// CLEAR DICTIONARIES
	///-------------------------------------------------------------------------------------------------
	private static Dictionary<int, List<Component>> s_pool_objects						= new Dictionary<int, List<Component>>();
	/// <summary>
	/// Pending Resources.LoadAsync requests by id; an entry lives from the first async load until a
	/// poll finds it done or clear_request removes it.
	/// </summary>
	private static Dictionary<int, ResourceRequest> s_requests							= new Dictionary<int,ResourceRequest>();
	/// <summary>
	/// Same bookkeeping as s_requests, but for async loads from asset bundles.
	/// </summary>
	private static Dictionary<int, AssetBundleRequest> s_bundle_requests				= new Dictionary<int, AssetBundleRequest>();



	/// <summary>
	/// Destroys every pooled object and empties each list while keeping the keys, then forces a
	/// garbage collection; pending load requests are left as they are.
	/// </summary>
	public static void flush()
	{
		foreach (KeyValuePair<int, List<Component>> kp in s_pool_objects)
		{
			for(int i = 0; i < kp.Value.Count; ++i)
			{
				GameHelper.destroy_object(kp.Value[i]);
			}

			kp.Value.Clear();
		}

		System.GC.Collect();
	}



	///-------------------------------------------------------------------------------------------------
	/// CALLS
	///-------------------------------------------------------------------------------------------------
	public static T create<T>(ResourceID resource_id, Transform parent, bool reset_transform = true) where T : Component, IPoolResource
	{
		if (resource_id == null)
		{
			return null;
		}

		// Always goes through fetch_pool_resource<T>, which instantiates a new object when the
		// pool is empty and stamps its PoolResourceInt so it can be returned later.
		T pool_resource = fetch_pool_resource<T>(resource_id);
		if (pool_resource == null)
		{
			return null;
		}

		// Unlike the non-generic overload, parent is assigned even when it is null, which moves
		// the object to the scene root.
		pool_resource.transform.parent = parent;

		if (reset_transform)
		{
			GameHelper.reset_locals(pool_resource.transform);
		}

		return pool_resource;
	}


	public static GameObject create(ResourceID resource_id, Transform parent = null, bool reset_transform = true)
	{
		if (resource_id == null)
		{
			return null;
		}

		GameObject created_object = null;

		// Reuses a pooled object if there is one; a freshly instantiated object here gets no
		// PoolResourceInt.
		Component pool_resource = fetch_pool_resource(resource_id.ID);
		if (pool_resource == null)
		{
			GameObject prefab = load_prefab(resource_id);
			if (prefab == null)
			{
				return null;
			}

			created_object = GameObject.Instantiate(prefab) as GameObject;
			// Instantiate appends "(Clone)" to the name; replacing it with null removes it, so the
			// object keeps the prefab's name.
			created_object.name = created_object.name.Replace("(Clone)", null);
		}
		else
		{
			created_object = pool_resource.gameObject;
		}

		// A null parent leaves the current parent untouched, so a pooled object stays wherever it
		// was.
		if (parent != null)
		{
			created_object.transform.parent = parent;
		}
		
		if (reset_transform)
		{
			GameHelper.reset_locals(created_object.transform);
		}

		return created_object;
	}


	public static void preload<T>(ResourceID resource_id, Transform parent = null) where T : Component, IPoolResource
	{
		if (resource_id == null || resource_id.PreloadCount <= 0)
		{
			return;
		}

		// Only tops the pool up, e.g. PreloadCount 5 with 2 already pooled creates 3.
		int objects_to_create = resource_id.PreloadCount - fetch_pool_list(resource_id.ID).Count;

		if (objects_to_create <= 0)
		{
			return;
		}

		// All objects are created before any is returned, because returning one early would let
		// the next create take it straight back out of the pool.
		List<T> preloaded = new List<T>(objects_to_create);
		for (/*EMPTY*/; objects_to_create > 0; --objects_to_create)
		{
			T preloaded_object = create<T>(resource_id, parent, false);
			if (preloaded_object != null)
			{
				preloaded.Add(preloaded_object);
			}
		}

		while (preloaded.Count > 0)
		{
			T next_object = preloaded.pop();
			// Each object is deactivated before it goes back into the pool.
			next_object.gameObject.SetActive(false);
			return_to_pool(next_object);
		}
	}


	public static void unload(ResourceID resource_id)
	{
		if (resource_id == null || resource_id.PreloadCount <= 0)
		{
			return;
		}

		// Destroys up to PreloadCount idle objects from the pool; objects currently in use are not
		// affected. fetch_pool_list creates an empty list for an unseen id.
		List<Component> listeners = fetch_pool_list(resource_id.ID);
		if (listeners == null)
		{
			return;
		}

		for(int i = 0; i < resource_id.PreloadCount && listeners.Count > 0; ++i)
		{
			GameHelper.destroy_object(listeners.pop());
		}
	}


	/// <summary>
	/// Forgets a tracked async request so the next async load starts a fresh one; resource_id must
	/// not be null.
	/// </summary>
	public static void clear_request(ResourceID resource_id)
	{
		if (s_requests.ContainsKey(resource_id.ID))
		{
			s_requests.Remove(resource_id.ID);
		}
	}


	public static ResourceRequest get_request(ResourceID resource_id)
	{
		ResourceRequest request = null;
		// Null when no request is tracked for this id.
		s_requests.TryGetValue(resource_id.ID, out request);

		return request;
	}


	///-------------------------------------------------------------------------------------------------
	/// LOAD
	///-------------------------------------------------------------------------------------------------
	public static GameObject load_prefab(ResourceID resource_id)
	{
		return load<GameObject>(resource_id);
	}


	public static T load<T>(ResourceID resource_id) where T : Object
	{
		if (resource_id == null)
		{
			return null;
		}

		// Returns null for a null id or for an id that has no recorded path.
		string path = ResourceRecords.Instance.get_path(resource_id);
		if (string.IsNullOrEmpty(path))
		{
			return null;
		}

		T loaded_resource = null;

		// Tries the bundle only when the id names a bundle type; if that yields nothing, it falls
		// back to Resources.
		if (resource_id.AssetBundleType != AssetBundleType.Invalid)
		{
			loaded_resource = load_from_asset_bundle<T>(resource_id, path);
		}

		if (loaded_resource == null)
		{
			if (resource_id.IsLoadedAsync)
			{
				// In async mode the first call only starts the load and returns null, so callers
				// have to keep polling until the request finishes.
				loaded_resource = load_async<T>(resource_id, path);
			}
			else
			{
				loaded_resource = Resources.Load<T>(path);	
			}
		}

		return loaded_resource;		
	}
	///-------------------------------------------------------------------------------------------------
	/// REQUEST
	///-------------------------------------------------------------------------------------------------
	public static ResourceRequest request_prefab(ResourceID resource_id)
	{
		return request_prefab<GameObject>(resource_id);
	}


	public static ResourceRequest request_prefab<T>(ResourceID resource_id) where T : Object
	{
		// Returns an already tracked request rather than starting a second one.
		ResourceRequest request =  get_request(resource_id);
		if (request != null)
		{
			return request;
		}

		string path = ResourceRecords.Instance.get_path(resource_id);
		if (string.IsNullOrEmpty(path))
		{
			return null;
		}

		// If the load is already done when load_async checks it, the entry is removed and this
		// method returns null.
		load_async<T>(resource_id, path);

		return get_request(resource_id);
	}



	///-------------------------------------------------------------------------------------------------
	/// POOLED RESOURCE CALLS
	///-------------------------------------------------------------------------------------------------
	public static void return_to_pool(IPoolResource pool_resource)
	{
		// Anything that is not a Component is ignored.
		Component component = pool_resource as Component;

		if (pool_resource == null || component == null)
		{
			return;		
		}

		List<Component> listeners = fetch_pool_list(pool_resource.PoolResourceInt);
		// Adding the same component twice is not allowed: a component already in its list is
		// destroyed instead.
		if (listeners.Contains(component))
		{
			GameHelper.destroy_object(component);
		}
		else
		{
			listeners.Add(component);
		}
	}

	public static bool resource_exists_in_pool<T>(T pool_resource) where T : Component, IPoolResource
	{
		if (pool_resource == null)
		{
			return false;
		}
	
		List<Component> listeners = null;
		// Looks up an existing list only, so no list is created for an unseen key.
		if ( s_pool_objects.TryGetValue(pool_resource.PoolResourceInt, out listeners) == false )
		{
			return false;
		}

		return listeners.Contains(pool_resource);
	}

	public override void editor_validate()
	{
	}


	private static T fetch_pool_resource<T>(ResourceID resource_id) where T : Component, IPoolResource
	{
		// Returns a pooled T if there is one. Otherwise the prefab is instantiated and must have a
		// T on its root; if it does not, the new object is destroyed and null is returned.
		T fetched_resource = fetch_pool_resource(resource_id.ID) as T;
		if (fetched_resource != null)
		{
			return fetched_resource;
		}

		GameObject prefab = load_prefab(resource_id);
		if (prefab == null)
		{
			return null;
		}

		GameObject created_object = GameObject.Instantiate(prefab) as GameObject;
		created_object.name = created_object.name.Replace("(Clone)", null);
		fetched_resource = created_object.GetComponent<T>();
		if (fetched_resource == null)
		{
			GameHelper.destroy(created_object);
			return null;
		}

		// Stamps the pool key so return_to_pool files this object under the same id.
		fetched_resource.PoolResourceInt = resource_id.ID;

		return fetched_resource;
	}

	private static Component fetch_pool_resource(int pool_key)
	{
		List<Component> in_pool = ResourceManager.fetch_pool_list(pool_key);
		// Null when the list for this key is empty.
		if (in_pool.Count == 0)
		{
			return null;
		}

		return in_pool.pop();
	}

	private static List<Component> fetch_pool_list(int pool_key)
	{
		List<Component> listeners = null;
		// Registers an empty list with capacity 50 for an unseen key, so callers never receive
		// null.
		if ( s_pool_objects.TryGetValue(pool_key, out listeners) == false)
		{
			listeners = new List<Component>(50);
			s_pool_objects[pool_key] = listeners;
		}

		return listeners;
	}


	///-------------------------------------------------------------------------------------------------
	/// LOAD HELPERS
	///-------------------------------------------------------------------------------------------------
	private static T load_async<T>(ResourceID resource_id, string path) where T : Object
	{
		ResourceRequest resource_request = null;
		// The first call for an id starts LoadAsync and stores the request; later calls poll that
		// same request.
		if (s_requests.TryGetValue(resource_id.ID, out resource_request) == false)
		{
			resource_request = Resources.LoadAsync<T>(path);
			s_requests[resource_id.ID] = resource_request;
		}

		if (resource_request == null || resource_request.isDone == false)
		{
			return null;
		}

		// After completion the entry is removed, so a later call starts a new load for this id.
		s_requests.Remove(resource_id.ID);
		return resource_request.asset as T;	
	}


	private static T load_from_asset_bundle<T>(ResourceID resource_id, string path) where T : Object
	{
		var              asset_bundle = AssetBundleManager.get_asset_bundle(resource_id.AssetBundleType);
		// A missing bundle returns null, and load then falls back to Resources.
		if (asset_bundle == null)
		{
			return null;
		}
		
		T loaded_resource = null;
		// The asset name inside the bundle is the recorded path plus the extension recorded for
		// this id.
		string full_path = path + ResourceRecords.Instance.get_extension(resource_id.ID);

		if (resource_id.IsLoadedAsync)
		{
			AssetBundleRequest bundle_request = null;
			if (s_bundle_requests.TryGetValue(resource_id.ID, out bundle_request) == false)
			{
				bundle_request = asset_bundle.LoadAssetAsync<T>(full_path);
				s_bundle_requests[resource_id.ID] = bundle_request;
			}

			// Once the request is done, its entry is cleared, so a later call starts a fresh load.
			if (bundle_request != null && bundle_request.isDone)
			{
				s_bundle_requests.Remove(resource_id.ID);
				loaded_resource = bundle_request.asset as T;
			}
		}
		else
		{
			loaded_resource = asset_bundle.LoadAsset<T>(full_path);
		}

		return loaded_resource;
	}
}
