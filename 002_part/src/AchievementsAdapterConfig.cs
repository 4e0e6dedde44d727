/*
 * Loads the AchievementsAdapterConfig asset from a Resources folder on first access and caches it
 * as a shared instance. Its serialized list of achievement adapters is exposed through a read-only
 * wrapper that reflects later changes to the list.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

using UnityEngine;


public class AchievementsAdapterConfig : ScriptableObject
{
    public const string ASSET_FILE_NAME = "AchievementsAdapterConfig";
    public const string ASSET_FILE_PATH = "Assets/Resources/AchievementsAdapterConfig.asset";

    [SerializeField] private List<AchievementsAdapterBase> m_achievements_adapters = new List<AchievementsAdapterBase>();


    #region Singleton

    static private AchievementsAdapterConfig s_instance = null;
    static public AchievementsAdapterConfig Instance
    {
        get
        {
            // If no asset is found, the load returns null and is tried again on the next access,
            // so the adapter list cannot be read until the asset exists.
            if (s_instance == null)
                s_instance = Resources.Load(ASSET_FILE_NAME) as AchievementsAdapterConfig;

            return s_instance;
        }
    }

    #endregion
    // Properties
    static public ReadOnlyCollection<AchievementsAdapterBase> AchievementsAdapters { get { return new ReadOnlyCollection<AchievementsAdapterBase>(Instance.m_achievements_adapters); } }
}
