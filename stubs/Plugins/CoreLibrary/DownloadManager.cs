// Stand-in for the maker's shared library: DownloadManager, the asset bundle downloader. The bundle
// server is a local folder named by the setting GAME_BUNDLES_DIR (default
// <Application.persistentDataPath>/../bundle-server): each "<id>.bundle" file there is an offered
// bundle, and a file newer than the downloaded copy is a new version. Downloads are copied to
// <persistentDataPath>/AssetBundles. Without the folder the system fails to start, as it does offline.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class DownloadManager : MonoBehaviour
{
	public enum ErrorStatus
	{
		None,
		NotFound,
		WriteFailed,
	}

	private const string EXTENSION = ".bundle";

	public static event Action<string, AssetBundle> on_bundle_load_succeeded_event;
	public static event Action<string> on_bundle_load_failed_event;
	public static event Action<string, ErrorStatus> on_bundle_download_failed_event;
	public static event Action on_new_manifest_downloaded_event;
	public static event Action on_system_ready_event;
	public static event Action on_system_init_failed_event;

	private readonly List<string> m_available_bundle_ids = new List<string>();
	private readonly Dictionary<string, AssetBundle> m_loaded_bundles = new Dictionary<string, AssetBundle>();
	private int m_num_downloads;

	public static DownloadManager Instance { get { return Singleton<DownloadManager>.Instance; } }

	#region Properties
	// Set when the manifest must be fetched again before the next forced download.
	public bool IsForceManifest { get; set; }
	public bool IsBusy { get { return m_num_downloads > 0; } }
	public List<string> available_bundle_ids { get { return new List<string>(m_available_bundle_ids); } }

	public List<string> cached_bundle_ids
	{
		get
		{
			List<string> ids = new List<string>();
			foreach (string file in Directory.GetFiles(CacheFolder, "*" + EXTENSION))
				ids.Add(Path.GetFileNameWithoutExtension(file));
			ids.Sort(StringComparer.Ordinal);
			return ids;
		}
	}

	private static string ServerFolder
	{
		get
		{
			string folder = Environment.GetEnvironmentVariable("GAME_BUNDLES_DIR");
			return string.IsNullOrEmpty(folder) ? Path.Combine(Application.persistentDataPath, "..", "bundle-server") : folder;
		}
	}

	private static string CacheFolder
	{
		get { string folder = Path.Combine(Application.persistentDataPath, "AssetBundles"); Directory.CreateDirectory(folder); return folder; }
	}

	private static string server_path(string id) { return Path.Combine(ServerFolder, id + EXTENSION); }
	private static string cache_path(string id) { return Path.Combine(CacheFolder, id + EXTENSION); }
	#endregion

	#region Manifest
	// Reads the manifest on the next frame and reports ready, or init failed without a server.
	public void initialize()
	{
		next_frame(() =>
		{
			if (read_manifest())
				raise(on_system_ready_event);
			else
				raise(on_system_init_failed_event);
		});
	}

	public void force_download_server_manifest()
	{
		next_frame(() =>
		{
			if (read_manifest())
				raise(on_new_manifest_downloaded_event);
		});
	}

	private bool read_manifest()
	{
		if (!Directory.Exists(ServerFolder))
		{
			Debug.Log("DownloadManager: no bundle server at " + ServerFolder);
			return false;
		}
		m_available_bundle_ids.Clear();
		foreach (string file in Directory.GetFiles(ServerFolder, "*" + EXTENSION))
			m_available_bundle_ids.Add(Path.GetFileNameWithoutExtension(file));
		m_available_bundle_ids.Sort(StringComparer.Ordinal);
		IsForceManifest = false;
		return true;
	}
	#endregion

	#region Downloads
	public bool is_bundle_downloaded(string id)
	{
		return File.Exists(cache_path(id));
	}

	public bool has_new_version(string id)
	{
		return is_bundle_downloaded(id) && File.Exists(server_path(id)) && File.GetLastWriteTimeUtc(server_path(id)) > File.GetLastWriteTimeUtc(cache_path(id));
	}

	// Copies the bundle from the server on the next frame, trying again up to retry_count times; when
	// load_after_download is set a finished download is loaded too.
	public void download_bundle(string id, bool is_priority, bool load_after_download, bool allow_mobile_data, int retry_count)
	{
		m_num_downloads++;
		StartCoroutine(download_coroutine(id, load_after_download, Math.Max(0, retry_count)));
	}

	private IEnumerator download_coroutine(string id, bool load_after_download, int retries)
	{
		ErrorStatus status = ErrorStatus.NotFound;
		for (int attempt = 0; attempt <= retries && status != ErrorStatus.None; attempt++)
		{
			yield return null;
			status = copy_from_server(id);
		}
		m_num_downloads--;

		if (status != ErrorStatus.None)
		{
			Debug.Log("DownloadManager: download of " + id + " failed: " + status);
			if (on_bundle_download_failed_event != null)
				on_bundle_download_failed_event(id, status);
		}
		else if (load_after_download)
			load_bundle(id);
	}

	private ErrorStatus copy_from_server(string id)
	{
		if (!File.Exists(server_path(id)))
			return ErrorStatus.NotFound;
		try
		{
			File.Copy(server_path(id), cache_path(id), true);
			File.SetLastWriteTimeUtc(cache_path(id), File.GetLastWriteTimeUtc(server_path(id)));
			return ErrorStatus.None;
		}
		catch (IOException)
		{
			return ErrorStatus.WriteFailed;
		}
	}

	public void delete_bundle(string id)
	{
		if (is_bundle_downloaded(id))
			File.Delete(cache_path(id));
	}
	#endregion

	#region Loading
	public bool is_bundle_loaded(string id)
	{
		return id != null && m_loaded_bundles.ContainsKey(id);
	}

	public AssetBundle get_loaded_bundle(string id)
	{
		AssetBundle bundle;
		return id != null && m_loaded_bundles.TryGetValue(id, out bundle) ? bundle : null;
	}

	// Loads a downloaded bundle; reports success or failure through the events.
	public void load_bundle(string id)
	{
		if (is_bundle_loaded(id))
			return;
		if (!is_bundle_downloaded(id))
		{
			if (on_bundle_load_failed_event != null)
				on_bundle_load_failed_event(id);
			return;
		}
		AssetBundle bundle = new AssetBundle();
		bundle.name = id;
		m_loaded_bundles[id] = bundle;
		if (on_bundle_load_succeeded_event != null)
			on_bundle_load_succeeded_event(id, bundle);
	}

	public void load_bundle_async(string id)
	{
		next_frame(() => load_bundle(id));
	}

	public void unload_bundle(string id, bool unload_all_loaded_objects)
	{
		AssetBundle bundle = get_loaded_bundle(id);
		if (bundle == null)
			return;
		m_loaded_bundles.Remove(id);
		bundle.Unload(unload_all_loaded_objects);
	}
	#endregion

	private void next_frame(Action action)
	{
		StartCoroutine(next_frame_coroutine(action));
	}

	private static IEnumerator next_frame_coroutine(Action action)
	{
		yield return null;
		action();
	}

	private static void raise(Action handler)
	{
		if (handler != null)
			handler();
	}
}
