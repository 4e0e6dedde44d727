/*
 * Wraps DownloadManager behind a fixed set of AssetBundleType values, mapping each type to a
 * bundle id and each asset path prefix to a type. setup attaches event handlers, initializes the
 * download manager and arms a timed fallback that loads cached bundles. Once the download system
 * reports ready, cached bundles are loaded and listed bundles that are missing or outdated are
 * downloaded. Load, download and init failures set IsForceManifest, which makes the next forced
 * download fetch the server manifest first. s_pending_asset_bundle_type carries that request until
 * the manifest event replays it.
 */
using System.Collections.Generic;
using System;

using UnityEngine;

public static class AssetBundleManager
{
    /// <summary>
    /// Delay in seconds handed to GameHelper.wait_to_call in setup, so cached bundles are also
    /// requested on a timer and not only from the ready event.
    /// </summary>
    private static float LOAD_CACHE_BUNDLES_TIMEOUT = 10f;
    /// <summary>
    /// Retry count passed to every download_bundle call here.
    /// </summary>
    private static int RETRY_COUNT = 3;

    /// <summary>
    /// Bundle ids as DownloadManager knows them. Lookups index this map directly, so a type without
    /// an entry would throw KeyNotFoundException.
    /// </summary>
    private static readonly Dictionary<AssetBundleType, string> ASSET_BUNDLE_ID = new Dictionary<AssetBundleType, string>
    {
        { AssetBundleType.Invalid,          "invalid" },
        { AssetBundleType.FestivalEaster,   "festival_easter" },
        { AssetBundleType.FestivalSummer,   "festival_summer" },
        { AssetBundleType.Tournaments,      "tournaments" },
    };

    /// <summary>
    /// Invalid has no prefix here, so get_asset_bundle_type yields Invalid only as its fallback.
    /// </summary>
    private static readonly Dictionary<AssetBundleType, string> ASSET_BUNDLE_PATH = new Dictionary<AssetBundleType, string>
    {        
        { AssetBundleType.FestivalEaster,   "Assets/DLC/Festivals/Easter" },
        { AssetBundleType.FestivalSummer,   "Assets/DLC/Festivals/Summer" },
        { AssetBundleType.Tournaments,      "Assets/DLC/Tournaments" },
    };

    public static event Action on_can_use_mobile_data_changed = null;

    /// <summary>
    /// Type whose forced download waits for a fresh server manifest; Invalid means nothing is
    /// waiting.
    /// </summary>
    private static AssetBundleType s_pending_asset_bundle_type = AssetBundleType.Invalid;
    private static bool s_can_use_mobile_data = true;
    /// <summary>
    /// Set once cached bundles were requested, so whichever of the timer or the ready handler runs
    /// second does nothing.
    /// </summary>
    private static bool s_is_cache_loaded = false;

    public static bool CanUseMobileData
    {
        get { return s_can_use_mobile_data; }
        // Raises the event on every assignment, including one that keeps the same value.
        set
        {
            s_can_use_mobile_data = value;

            if (on_can_use_mobile_data_changed != null)
                on_can_use_mobile_data_changed();
        }
    }

    public static void setup()
    {
        // Handlers are attached before initialize runs, so ready or failure events raised during
        // initialization already have a listener.
        add_listeners();               

        DownloadManager.Instance.initialize();        

        GameHelper.wait_to_call(DownloadManager.Instance, load_cached_bundles, LOAD_CACHE_BUNDLES_TIMEOUT, false);
    }

    /// <summary>
    /// Returns the type of the first prefix that path starts with. For example,
    /// "Assets/DLC/Tournaments/Cup.prefab" gives Tournaments. No prefix here begins another, so map
    /// order doesn't change the result. path must not be null.
    /// </summary>
    public static AssetBundleType get_asset_bundle_type(string path)
    {
        foreach (KeyValuePair<AssetBundleType, string> item in ASSET_BUNDLE_PATH)
        {
            if (path.StartsWith(item.Value))
                return item.Key;
        }
        return AssetBundleType.Invalid;
    }

    /// <summary>
    /// Loads the bundle first when it isn't loaded yet, then returns whatever get_loaded_bundle
    /// reports for the id.
    /// </summary>
    public static AssetBundle get_asset_bundle(AssetBundleType asset_bundle_type)
    {
        if (asset_bundle_type == AssetBundleType.Invalid)
            return null;

        string bundle_id = ASSET_BUNDLE_ID[asset_bundle_type];

        if (!DownloadManager.Instance.is_bundle_loaded(bundle_id))
        {
            DownloadManager.Instance.load_bundle(bundle_id);
        }

        AssetBundle asset_bundle = DownloadManager.Instance.get_loaded_bundle(bundle_id);

        return asset_bundle;
    }

    public static bool is_valid(AssetBundleType asset_bundle_type, string asset_path)
    {
        return (asset_bundle_type != AssetBundleType.Invalid && !string.IsNullOrEmpty(asset_path));
    }

    /// <summary>
    /// The asset path only has to be non-empty; it plays no part in the disk check.
    /// </summary>
    public static bool is_available_on_disk(AssetBundleType asset_bundle_type, string asset_path)
    {        
        if (!is_valid(asset_bundle_type, asset_path))
            return false;

        return DownloadManager.Instance.is_bundle_downloaded(ASSET_BUNDLE_ID[asset_bundle_type]);
    }

    public static bool is_available_on_disk(AssetBundleType asset_bundle_type)
    {
        if (asset_bundle_type == AssetBundleType.Invalid)
            return false;

        return DownloadManager.Instance.is_bundle_downloaded(ASSET_BUNDLE_ID[asset_bundle_type]);
    }

    public static void delete_asset_bundle(AssetBundleType asset_bundle_type)
    {
        if (asset_bundle_type == AssetBundleType.Invalid)
            return;

        string bundle_id = ASSET_BUNDLE_ID[asset_bundle_type];

        // A loaded bundle is unloaded before its files are deleted.
        if (DownloadManager.Instance.is_bundle_loaded(bundle_id))
            DownloadManager.Instance.unload_bundle(bundle_id, true);
        
        DownloadManager.Instance.delete_bundle(bundle_id);
    }

    // force download bundle, requesting the server manifest first if needed
    public static void force_download_asset_bundle(AssetBundleType asset_bundle_type)
    {        
        // Clearing first means a replayed request that reaches the download branch leaves nothing
        // pending.
        s_pending_asset_bundle_type = AssetBundleType.Invalid;

        string bundle_id = ASSET_BUNDLE_ID[asset_bundle_type];
        List<string> bundle_ids = DownloadManager.Instance.available_bundle_ids;


        // Goes through the manifest when an earlier failure set IsForceManifest or the manifest
        // doesn't list this id. on_new_manifest_downloaded_listner then calls this method again
        // with the stored type.
        if (DownloadManager.Instance.IsForceManifest || !bundle_ids.Contains(bundle_id))
        {
            s_pending_asset_bundle_type = asset_bundle_type;

            DownloadManager.Instance.force_download_server_manifest();
        }
        else
        {
            // The existing copy is removed so the bundle is fetched fresh.
            delete_asset_bundle(asset_bundle_type);

            DownloadManager.Instance.download_bundle(bundle_id, false, true, true, RETRY_COUNT);
        }        
    }

    private static void auto_download_asset_bundles()
    {
        // Debug skip asset bundle
        if (ABVariables.DEBUG_SKIP_ASSET_BUNDLES.Value)
            return;

        List<string> bundle_ids = DownloadManager.Instance.available_bundle_ids;

        foreach (KeyValuePair<AssetBundleType, string> item in ASSET_BUNDLE_ID)
        {
            string bundle_id = item.Value;
            // Skips the Invalid entry, empty ids and ids the server manifest doesn't offer.
            if (string.IsNullOrEmpty(bundle_id) || item.Key == AssetBundleType.Invalid || !bundle_ids.Contains(bundle_id))
                continue;

            if (!DownloadManager.Instance.is_bundle_downloaded(bundle_id))
            {
                DownloadManager.Instance.download_bundle(bundle_id, false, true, true, RETRY_COUNT);
            }
            else if (DownloadManager.Instance.has_new_version(bundle_id))
            {
                // An outdated copy is deleted and downloaded again.
                delete_asset_bundle(item.Key);

                DownloadManager.Instance.download_bundle(bundle_id, false, true, true, RETRY_COUNT);
            }
        }
    }

    private static void load_cached_bundles()
    {
        if (s_is_cache_loaded)
            return;

        List<string> bundle_ids = DownloadManager.Instance.cached_bundle_ids;
        for (int i = 0; i < bundle_ids.Count; i++)
        {
            // Starts async loads for every id DownloadManager reports as cached.
            DownloadManager.Instance.load_bundle_async(bundle_ids[i]);            
        }        

        s_is_cache_loaded = true;
    }
    private static void add_listeners()
    {
        DownloadManager.on_bundle_download_failed_event += on_bundle_download_failed_listener;
        DownloadManager.on_bundle_load_failed_event += on_bundle_load_failed_listener;
        DownloadManager.on_new_manifest_downloaded_event += on_new_manifest_downloaded_listner;
        DownloadManager.on_system_ready_event += on_system_ready_listener;
        DownloadManager.on_system_init_failed_event += on_system_init_failed_listener;
    }

    private static void on_bundle_load_failed_listener(string bundle_id)
    {
        // A failure flags the manifest for refresh before the next forced download.
        DownloadManager.Instance.IsForceManifest = true;
    }

    private static void on_bundle_download_failed_listener(string bundle_id, DownloadManager.ErrorStatus error_status)
    {
        DownloadManager.Instance.IsForceManifest = true;
    }

    private static void on_new_manifest_downloaded_listner()
    {
        if (s_pending_asset_bundle_type != AssetBundleType.Invalid)
            force_download_asset_bundle(s_pending_asset_bundle_type);
    }

    private static void on_system_ready_listener()
    {
        // Both init handlers are removed, so only the first of ready or init-failed is handled.
        DownloadManager.on_system_ready_event -= on_system_ready_listener;
        DownloadManager.on_system_init_failed_event -= on_system_init_failed_listener;

        load_cached_bundles();
        auto_download_asset_bundles();
    }

    private static void on_system_init_failed_listener()
    {
        DownloadManager.on_system_ready_event -= on_system_ready_listener;
        DownloadManager.on_system_init_failed_event -= on_system_init_failed_listener;

        DownloadManager.Instance.IsForceManifest = true;
    }
}
