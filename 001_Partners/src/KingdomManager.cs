/*
 * Maps lineages (Earth, Space, Jungle) to their kingdoms, currencies and lineage-switch kingdoms,
 * and tracks how far the player has progressed in each lineage. Most of the logic is static and
 * reads the save system, statistics and the building manager; the singleton instance only holds
 * the inspector-set definition lists, which Awake copies into KingdomDefinitionsLineage. setup
 * must run before any call that reaches s_save_keys_max_kingdom_type (fetch_max_kingdoms,
 * set_active_lineage, the purchase listener), because that method is the only one that fills it.
 * The per-lineage furthest kingdom is cached lazily in s_max_kingdom_types_lineage and kept in
 * step with the save whenever a house purchase goes further or a lineage is entered for the first
 * time.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Diagnostics;

public class KingdomManager : MonoBehaviourSingleton<KingdomManager>
{
    public const string SAVE_KEY_ACTIVE_LINEAGE = "KingdomManager::ActiveLineage";
    /// <summary>
    /// Format string filled with a lineage name in setup, giving one save key per lineage.
    /// </summary>
    public const string SAVE_KEY_MAX_KINGDOM_UNLOCKED = "KingdomManager::MaxKingdomUnlocked{0}";

    public static event System.Action<KingdomType> on_kingdom_progression_event;    // Called when the player progresses farther in the game
    public static event System.Action<LineageType, LineageType> on_lineage_changed_event;
    
    [SerializeField] List<KingdomDefinitionLineage> m_kingdom_definitions;
    [SerializeField] List<LineageDefinition> m_lineage_definitions;

    /// <summary>
    /// Kingdoms of each lineage in play order; first() and last() give the entry and final
    /// kingdoms, and IndexOf gives a kingdom's position within its lineage.
    /// </summary>
    public static readonly Dictionary<LineageType, List<KingdomType>> KINGDOMS = new Dictionary<LineageType, List<KingdomType>>()
    {
        { LineageType.Invalid, new List<KingdomType>{ KingdomType.Invalid } },
        { LineageType.Earth, new List<KingdomType>{ KingdomType.DustValley, KingdomType.MotoCity, KingdomType.CapitalistHill, KingdomType.MoneyWood, KingdomType.Tapan, KingdomType.TycoonIsland } },
        { LineageType.Space, new List<KingdomType>{ KingdomType.SkyForceOne, KingdomType.Moonwaukee, KingdomType.Marstropolis, KingdomType.PortEuropa, KingdomType.SpaceVegas, KingdomType.HomeworldZeta } },
        { LineageType.Jungle, new List<KingdomType>{ KingdomType.RioDeBonobo, KingdomType.Bananarock, KingdomType.Apelantis, KingdomType.Bananalot, KingdomType.Gorillondon, KingdomType.Chimpopolis } },
    };

    public static readonly Dictionary<LineageType, PlayerResourceType> CURRENCY_PRESTIGE = new Dictionary<LineageType, PlayerResourceType>()
    {
        { LineageType.Invalid, PlayerResourceType.Invalid },
        { LineageType.Earth, PlayerResourceType.CurrencyPrestigeA },
        { LineageType.Space, PlayerResourceType.CurrencyPrestigeB },
        { LineageType.Jungle, PlayerResourceType.CurrencyPrestigeC }
    };

    public static readonly Dictionary<LineageType, PlayerResourceType> CURRENCY_SOFT = new Dictionary<LineageType, PlayerResourceType>()
    {
        { LineageType.Invalid, PlayerResourceType.Invalid },
        { LineageType.Earth, PlayerResourceType.CurrencySoftA },
        { LineageType.Space, PlayerResourceType.CurrencySoftB },
        { LineageType.Jungle, PlayerResourceType.CurrencySoftC }
    };

    public static readonly Dictionary<LineageType, PlayerResourceType> INCOME_MULTIPLIER = new Dictionary<LineageType, PlayerResourceType>()
    {
        { LineageType.Invalid, PlayerResourceType.Invalid },
        { LineageType.Earth, PlayerResourceType.IncomeMultiplierA },
        { LineageType.Space, PlayerResourceType.IncomeMultiplierB },
        { LineageType.Jungle, PlayerResourceType.IncomeMultiplierC }
    };

    /// <summary>
    /// Filled in Awake from the serialized groups; a lineage that is unavailable or has no
    /// definitions has no entry.
    /// </summary>
    public static Dictionary<LineageType, List<KingdomDefinition>> KingdomDefinitionsLineage { get; private set; }
    
    public static LineageType ActiveLineage
    {
        // Falls back to Earth when nothing has been saved yet.
        get { return (LineageType)SaveSystem.get_enum<LineageType>(SAVE_KEY_ACTIVE_LINEAGE, LineageType.Earth); }
        private set { SaveSystem.set_enum<LineageType>(SAVE_KEY_ACTIVE_LINEAGE, value); }
    }
    public static KingdomType ActiveLineageKingdomFirst
    {
        get { return (KingdomType)(KINGDOMS[ActiveLineage].first()); }
    }
    public static KingdomType ActiveLineageKingdomFinal
    {
        get { return (KingdomType)(KINGDOMS[ActiveLineage].last()); }
    }
    public static PlayerResourceType ActiveCurrencyPrestige
    {
        get { return CURRENCY_PRESTIGE[ActiveLineage]; }
    }
    public static PlayerResourceType ActiveCurrencySoft
    {
        get { return CURRENCY_SOFT[ActiveLineage]; }
    }
    public static PlayerResourceType ActiveIncomeMultipler
    {
        get { return INCOME_MULTIPLIER[ActiveLineage]; }
    }

    public static LineageType FinalLineage
    {
        // The highest lineage available, read from an AB-test value that is converted through
        // get_lineage_type(string), so "A", "B" or "C" work as well as enum names.
        get { return KingdomManager.get_lineage_type(ABVariables.LINEAGE_MAX_AVAILABLE.Value); }
    }
    public static bool IsActiveLineageFinal
    {
        get { return is_final_lineage(ActiveLineage); }
    }
    
    public static KingdomType get_kingdom_type(FranchiseType franchise_type)
    {
        // Integer division groups every four consecutive franchise values under one kingdom value,
        // e.g. franchise value 9 gives kingdom value 2.
        return (KingdomType)((int)franchise_type / 4);
    }

    public static KingdomType get_kingdom_type(string kingdom_type_string)
    {
        if (string.IsNullOrEmpty(kingdom_type_string))
        {
            return KingdomType.Invalid;
        }

        try
        {
            // Parsing ignores case; any value Enum.Parse rejects (including a number-like string
            // it cannot map) lands in the empty catch and gives Invalid.
            return (KingdomType)System.Enum.Parse(typeof(KingdomType), kingdom_type_string, true);
        }
        catch (System.Exception) { }

        return KingdomType.Invalid;
    }

    public static LineageType get_lineage_type(PlayerResourceType player_resource_type)
    {
        switch (player_resource_type)
        {
            case PlayerResourceType.CurrencyPrestigeA: return LineageType.Earth;
            case PlayerResourceType.CurrencyPrestigeB: return LineageType.Space;
            case PlayerResourceType.CurrencyPrestigeC: return LineageType.Jungle;
            case PlayerResourceType.CurrencySoftA: return LineageType.Earth;
            case PlayerResourceType.CurrencySoftB: return LineageType.Space;
            case PlayerResourceType.CurrencySoftC: return LineageType.Jungle;
            case PlayerResourceType.IncomeMultiplierA: return LineageType.Earth;
            case PlayerResourceType.IncomeMultiplierB: return LineageType.Space;
            case PlayerResourceType.IncomeMultiplierC: return LineageType.Jungle;
            default: return LineageType.Invalid;
        }
    }

    public static LineageType get_lineage_type(FranchiseType franchise_type)
    {
        if (franchise_type == FranchiseType.Invalid)
        {
            return LineageType.Invalid;
        }

        KingdomType kingdom_type = get_kingdom_type(franchise_type);

        return get_lineage_type(kingdom_type);
    }

    /// <summary>
    /// Kingdom values 0–5 belong to Earth, 6–11 to Space and 12–17 to Jungle; each lineage-switch
    /// kingdom counts toward the lineage it leaves, so RocketToSpace is Earth and PortalToJungle is
    /// Space.
    /// </summary>
    public static LineageType get_lineage_type(KingdomType kingdom_type)
    {
        if (((int)kingdom_type >= 0 && (int)kingdom_type <= 5) || kingdom_type == KingdomType.RocketToSpace) 
        {
            return LineageType.Earth;
        }
        if (((int)kingdom_type >= 6 && (int)kingdom_type <= 11) || kingdom_type == KingdomType.PortalToJungle) 
        {
            return LineageType.Space;
        }
        if ((int)kingdom_type >= 12 && (int)kingdom_type <= 17)
        {
            return LineageType.Jungle;
        }

        return LineageType.Invalid;
    }

    public static LineageType get_lineage_type(string lineage_type_string)
    {
        if (string.IsNullOrEmpty(lineage_type_string))
        {
            return LineageType.Invalid;
        }

        // HACK "A", "B", and "C" were intended for ab test config files. They are currently living on.
        if (lineage_type_string == "A") { return LineageType.Earth; }
        if (lineage_type_string == "B") { return LineageType.Space; }
        if (lineage_type_string == "C") { return LineageType.Jungle; }

        try
        {
            return (LineageType)System.Enum.Parse(typeof(LineageType), lineage_type_string, true);
        }
        catch (System.Exception) { }
        
        return LineageType.Invalid;
    }

    /// <summary>
    /// The lineage-switch kingdom that leads into the given lineage; Earth is where play begins, so
    /// it has none.
    /// </summary>
    public static KingdomType get_transition_to(LineageType lineage_type)
    {
        switch (lineage_type)
        {
            case LineageType.Invalid:   return KingdomType.Invalid;
            case LineageType.Earth:     return KingdomType.Invalid;
            case LineageType.Space:     return KingdomType.RocketToSpace;
            case LineageType.Jungle:    return KingdomType.PortalToJungle;
            default:                    return KingdomType.Invalid;
        }
    }

    /// <summary>
    /// The lineage-switch kingdom that leads out of the given lineage; Jungle has none.
    /// </summary>
    public static KingdomType get_transition_away(LineageType lineage_type)
    {
        switch (lineage_type)
        {
            case LineageType.Invalid:   return KingdomType.Invalid;
            case LineageType.Earth:     return KingdomType.RocketToSpace;
            case LineageType.Space:     return KingdomType.PortalToJungle;
            case LineageType.Jungle:    return KingdomType.Invalid;
            default:                    return KingdomType.Invalid;
        }
    }

    /// <summary>
    /// The switch kingdom out of a lineage is placed one past its last kingdom: RocketToSpace gives
    /// 6 for Earth's six kingdoms. A kingdom not listed for its lineage gives -1 from IndexOf.
    /// </summary>
    public static int get_index_in_lineage(KingdomType kingdom_type)
    {
        LineageType lineage_type = get_lineage_type(kingdom_type);

        if (kingdom_type == get_transition_away(lineage_type)) { return KINGDOMS[lineage_type].Count; }

        return KINGDOMS[lineage_type].IndexOf(kingdom_type);
    }

    public static int get_house_index(KingdomType kingdom_type)
    {
        // Allots five house slots per kingdom position, e.g. MotoCity (index 1) gives 5 and
        // RocketToSpace (index 6) gives 30.
        return get_index_in_lineage(kingdom_type) * 5;
    }

    /// <summary>
    /// A later lineage counts as unlocked once it is available and a house was bought either in the
    /// kingdom that leads into it or in its own first kingdom.
    /// </summary>
    public static bool is_lineage_unlocked(LineageType lineage_type)
    {
        if (lineage_type == LineageType.Earth) 
        {
            return true;
        }
        if (!is_lineage_available(lineage_type))
        {
            return false;
        }

        KingdomType kingdom_type = get_transition_to(lineage_type);
        if (Statistics.get_num_house_purchases(kingdom_type) > 0)
        {
            return true;
        }

        return Statistics.get_num_house_purchases(KINGDOMS[lineage_type].first()) > 0;
    }

    public static bool is_lineage_available(LineageType lineage_type)
    {
        if (lineage_type == LineageType.Invalid)
        {
            return false;
        }
        if (lineage_type == LineageType.Earth)
        {
            return true;
        }
        // Relies on the declaration order of LineageType: every lineage up to and including
        // FinalLineage is available.
        return lineage_type <= KingdomManager.FinalLineage;
    }

    public static bool is_final_lineage(LineageType lineage_type)
    {
        return lineage_type == KingdomManager.FinalLineage;
    }
    
    public static bool is_transition(KingdomType kingdom_type)
    {
        // Lineage-switch kingdoms use values 101 through 199.
        return (int)kingdom_type >= 101 && (int)kingdom_type < 200;
    }

    public static void setup()
    {
        // Subscribes to building purchases so progression is tracked from this point on.
        add_listeners();
        // A saved lineage that the current AB value no longer allows is replaced by Earth.
        if (!is_lineage_available(ActiveLineage)) 
        {
            ActiveLineage = LineageType.Earth;
        }

        // Starts at index 1, skipping the first entry of the lineage list, just as
        // fetch_max_kingdoms and get_max_kingdom_unlocked do.
        for (int index = 1; index < EnumList.LINEAGE_TYPE.Length; ++index)
        {
            LineageType lineage_type = EnumList.LINEAGE_TYPE[index];
            s_save_keys_max_kingdom_type[lineage_type] = string.Format(SAVE_KEY_MAX_KINGDOM_UNLOCKED, EnumCache.LINEAGE_TYPE[lineage_type]);
            
            if (lineage_type == LineageType.Earth)
            {
                // For Earth, the value under the key without a lineage suffix is patched into
                // Earth's key with CopyOld.
                SaveSystem.patch_int("KingdomManager::MaxKingdomUnlocked", s_save_keys_max_kingdom_type[LineageType.Earth], SavePatchType.CopyOld);
            }

            // The value stored under the key built from the DEPRECATED_LINEAGE_TYPE name is then
            // patched into the current key with the Max patch type.
            SaveSystem.patch_int(string.Format(SAVE_KEY_MAX_KINGDOM_UNLOCKED, EnumCache.DEPRECATED_LINEAGE_TYPE[lineage_type]), s_save_keys_max_kingdom_type[lineage_type], SavePatchType.Max);
        }
    }

    /// <summary>
    /// Linear search through every lineage's definitions; returns null for a kingdom with no
    /// definition or one stripped as debug-only. KingdomDefinitionsLineage must already be built by
    /// Awake.
    /// </summary>
    public static KingdomDefinition get_kingdom_definition(KingdomType kingdom_type)
    {
        foreach (KeyValuePair<LineageType, List<KingdomDefinition>> kvp in KingdomDefinitionsLineage)
        {
            List<KingdomDefinition> definition_list = kvp.Value;

            for (int index = 0; index < definition_list.Count; ++index)
            {
                if (definition_list[index].KingdomType == kingdom_type)
                {
                    return definition_list[index];
                }
            }
        }

        return null;
    }

    public static bool is_kingdom_unlocked(KingdomType kingdom_type)
    {
        LineageType lineage_type = get_lineage_type(kingdom_type);
        if (!is_lineage_unlocked(lineage_type))
        {
            return false;
        }

        // A lineage's first kingdom needs no house of its own; every other kingdom needs a
        // purchased house.
        if (kingdom_type == (KingdomType)KINGDOMS[lineage_type].first())
        {
            return true;
        }
        
        BuildingHouse house = BuildingManager.get_house(kingdom_type);
        return house != null && house.IsPurchased;
    }
    
    /// <summary>
    /// Returns the furthest kingdom of the highest lineage that has any progress at all, e.g. Earth
    /// at TycoonIsland and Space at Moonwaukee gives Moonwaukee. Lineages whose furthest kingdom is
    /// Invalid are skipped.
    /// </summary>
    public static KingdomType get_max_kingdom_unlocked()
    {
        if (s_max_kingdom_types_lineage == null)
        {
            fetch_max_kingdoms();
        }

        LineageType max_lineage_type = LineageType.Invalid;
        KingdomType max_kingdom_type = KingdomType.Invalid;
        for (int index = 1; index < EnumList.LINEAGE_TYPE.Length; ++index)
        {
            LineageType lineage_type = EnumList.LINEAGE_TYPE[index];
            KingdomType max_kingdom_type_of_lineage = get_max_kingdom_unlocked(lineage_type);

            // The lineage comparison keeps only a lineage that comes after the one already chosen.
            if (max_kingdom_type_of_lineage == KingdomType.Invalid || lineage_type <= max_lineage_type)
            {
                continue;
            }

            max_lineage_type = lineage_type;
            max_kingdom_type = max_kingdom_type_of_lineage;
        }

        return max_kingdom_type;
    }
    
    public static KingdomType get_max_kingdom_unlocked(LineageType lineage_type)
    {
        // The cache is built on first use from the save and from purchased houses.
        if (s_max_kingdom_types_lineage == null)
        {
            fetch_max_kingdoms();
        }

        if (!s_max_kingdom_types_lineage.ContainsKey(lineage_type))
        {
            return KingdomType.Invalid;
        }

        return s_max_kingdom_types_lineage[lineage_type];
    }
    
    public static int get_max_kingdom_unlocked_index(LineageType lineage_type)
    {
        KingdomType max_kingdom_type = get_max_kingdom_unlocked(lineage_type);
        // Converts through the lineage index, so a switch kingdom maps one past the last kingdom,
        // as in get_index_in_lineage.
        return get_index_in_lineage(max_kingdom_type);
    }
    
    public static string get_kingdom_sprite_name(KingdomType kingdom_type)
    {
        KingdomDefinition definition = get_kingdom_definition(kingdom_type);
        return definition != null ? definition.SpriteName : string.Empty;
    }
    
    public static SoundType get_lineage_music(LineageType lineage_type)
    {
        // Looks up the serialized list on the singleton instance, so the instance must exist; a
        // lineage with no definition gives SoundType.Invalid.
        LineageDefinition definition = MonoBehaviourSingleton<KingdomManager>.Data.m_lineage_definitions.Find(x => x.LineageType == lineage_type);
        return definition != null ? definition.Music : SoundType.Invalid;
    }
    
    public static string get_lineage_sprite_name(LineageType lineage_type)
    {
        LineageDefinition definition = MonoBehaviourSingleton<KingdomManager>.Data.m_lineage_definitions.Find(x => x.LineageType == lineage_type);
        return definition != null ? definition.SpriteName : string.Empty;
    }
    
    public static string get_lineage_texture_name(LineageType lineage_type)
    {
        LineageDefinition definition = MonoBehaviourSingleton<KingdomManager>.Data.m_lineage_definitions.Find(x => x.LineageType == lineage_type);
        return definition != null ? definition.TextureName : string.Empty;
    }
    
    /// <summary>
    /// Adds up the income of every franchise in the kingdom, skipping null entries.
    /// </summary>
    public static double get_income_per_second(KingdomType kingdom_type)
    {
        double income = 0.0;
        List<BuildingFranchise> franchises = BuildingManager.get_franchises(kingdom_type);
        for (int i = 0; i < franchises.Count; i++)
        {
            BuildingFranchise franchise = franchises[i];
            if (franchise != null) 
            {
                income += franchise.IncomePerSecond;
            }

            // Caps the sum at 1e308, just below double.MaxValue (about 1.8e308), so further
            // additions can no longer overflow to infinity; the loop stops at that point.
            if (income > 1e308)
            {
                income = 1e308;
                break;
            }
        }
        return income;
    }

    /// <summary>
    /// Looks at the kingdom before the last definition and returns true once a house has been
    /// bought there; with one definition it uses that one, and with none it asks the statistics
    /// about Invalid. Indexing KingdomDefinitionsLineage throws for a lineage that Awake left out.
    /// </summary>
    public static bool has_final_kingdom_been_unlocked(LineageType lineage_type)
    {
        KingdomType previousKingdom = KingdomType.Invalid;
        var kingdomDefinitions = KingdomDefinitionsLineage[lineage_type];
        if (kingdomDefinitions.Count == 1)
        {
            previousKingdom = kingdomDefinitions[0].KingdomType;
        }
        else if (kingdomDefinitions.Count > 1)
        {
            previousKingdom = kingdomDefinitions[kingdomDefinitions.Count - 2].KingdomType;
        }

        return Statistics.get_num_house_purchases(previousKingdom) > 0;
    }

    /// <summary>
    /// Switching to Invalid or to the lineage that is already active does nothing and raises no
    /// event.
    /// </summary>
    public static void set_active_lineage(LineageType lineage_type)
    {
        if (lineage_type == LineageType.Invalid || lineage_type == ActiveLineage)
            return;

        LineageType previous_lineage_type = ActiveLineage;
        // The new lineage is saved before the starter-building check, so code run by
        // create_starter_buildings already sees it as active.
        ActiveLineage = lineage_type;
        // A lineage with no recorded progress is being entered for the first time: its starter
        // buildings are created and its first kingdom is recorded as the furthest, both in the
        // cache (non-null after the call above) and in the save.
        if (get_max_kingdom_unlocked(lineage_type) == KingdomType.Invalid)
        {
            BuildingManager.create_starter_buildings(lineage_type);
            KingdomType kingdom_type_first = KINGDOMS[lineage_type].first();
            s_max_kingdom_types_lineage[lineage_type] = kingdom_type_first;
            SaveSystem.set_enum<KingdomType>(s_save_keys_max_kingdom_type[lineage_type], kingdom_type_first);
        }

        // Listeners receive the previous lineage and then the new one.
        if (on_lineage_changed_event != null) 
        { 
            on_lineage_changed_event(previous_lineage_type, lineage_type); 
        }
    }

    #region Editor

    public override void editor_validate()
    {
        // empty on purpose
    }

    /// <summary>
    /// Marked Conditional, so calls to this overload are removed from builds that do not define
    /// UNITY_EDITOR.
    /// </summary>
    [Conditional("UNITY_EDITOR")]
    public void editor_validate(bool validate_filenames)
    {
        if (validate_filenames)
        {
            GameHelperTycoon.set_asset_database_dirty();
        }

        m_lineage_definitions.ForEach(x => x.editor_validate());

        m_lineage_definitions.Sort((x, y) => x.LineageType.CompareTo(y.LineageType));

        m_kingdom_definitions.Sort((x, y) => x.LineageType.CompareTo(y.LineageType));

        // Every group pulls in the entries belonging to its lineage from every other group; the
        // pass below then removes from each group whatever does not match its lineage, which moves
        // misplaced definitions to the right group.
        for (int ctr = 0; ctr < m_kingdom_definitions.Count; ++ctr)
        {
            for (int ctr2 = 0; ctr2 < m_kingdom_definitions.Count; ++ctr2)
            {
                if (m_kingdom_definitions[ctr] != m_kingdom_definitions[ctr2])
                {
                    m_kingdom_definitions[ctr].Definitions.AddRange(m_kingdom_definitions[ctr2].Definitions.FindAll(x => x.LineageType == m_kingdom_definitions[ctr].LineageType));
                }
            }
        }

        for (int ctr = 0; ctr < m_kingdom_definitions.Count; ++ctr)
        {
            // Also drops entries whose UniqueID is "DELETE_ME", and then sorts each group by
            // kingdom value.
            m_kingdom_definitions[ctr].Definitions.RemoveAll(x => x.LineageType != m_kingdom_definitions[ctr].LineageType || x.UniqueID == "DELETE_ME");
            m_kingdom_definitions[ctr].Definitions.Sort((x, y) => x.KingdomType.CompareTo(y.KingdomType));
        }

        if (validate_filenames)
        {
            // Renames asset prefixes to the current naming scheme, e.g. "MHouse_" to "M_House_".
            GameHelperTycoon.rename_all_assets("_City_", "Kingdom_");
            GameHelperTycoon.rename_all_assets("_Kingdom_", "Kingdom_");
            GameHelperTycoon.rename_all_assets("MFranchise_", "M_Franchise_");
            GameHelperTycoon.rename_all_assets("MHouse_", "M_House_");
            GameHelperTycoon.rename_all_assets("MKingdom_", "M_Kingdom_");
            GameHelperTycoon.rename_all_assets("TFranchise_", "T_Franchise_");
            GameHelperTycoon.rename_all_assets("THouse_", "T_House_");
            GameHelperTycoon.rename_all_assets("TKingdom_", "T_Kingdom_");
        }
    }

    #endregion

    #region Private

    /// <summary>
    /// Seeds each lineage from its saved value (default DustValley for Earth and Invalid for the
    /// others), then raises it to the highest unlocked kingdom value found in that lineage.
    /// Kingdoms that map to Invalid are never unlocked, because Invalid is not available, so the
    /// missing Invalid key is never reached.
    /// </summary>
    static void fetch_max_kingdoms()
    {
        if (s_max_kingdom_types_lineage == null)
        {
            s_max_kingdom_types_lineage = new Dictionary<LineageType, KingdomType>();
        }

        for (int index = 1; index < EnumList.LINEAGE_TYPE.Length; ++index)
        {
            LineageType lineage_type = EnumList.LINEAGE_TYPE[index];
            s_max_kingdom_types_lineage[lineage_type] = SaveSystem.get_enum<KingdomType>(s_save_keys_max_kingdom_type[lineage_type], lineage_type == LineageType.Earth ? KingdomType.DustValley : KingdomType.Invalid);
        }

        for (int index = 1; index < EnumList.KINGDOM_TYPE.Length; ++index)
        {
            KingdomType kingdom_type = EnumList.KINGDOM_TYPE[index];
            if (kingdom_type == KingdomType.ComingSoon || !is_kingdom_unlocked(kingdom_type))
            {
                continue;
            }

            LineageType lineage_type = get_lineage_type(kingdom_type);
            // Compares plain enum values, so within a lineage a higher value means further along,
            // and a purchased lineage-switch house (value above 100) counts as the furthest point
            // of the lineage it leaves.
            s_max_kingdom_types_lineage[lineage_type] = (KingdomType)Mathf.Max((int)kingdom_type, (int)s_max_kingdom_types_lineage[lineage_type]);
        }
    }

    static void add_listeners()
    {
        BuildingBase.on_building_purchase_event += on_building_purchase_listener;
    }

    /// <summary>
    /// Only house purchases in a kingdom beyond the current furthest one for that lineage move
    /// progress forward; the cache and the save are updated together before the event fires.
    /// </summary>
    static void on_building_purchase_listener(BuildingBase building, BuildingBase.UpgradeInfo upgrade_info)
    {
        if (building.BuildingType != BuildingType.House)
        {
            return;
        }

        if (building.KingdomType <= get_max_kingdom_unlocked(building.LineageType))
        {
            return;
        }

        s_max_kingdom_types_lineage[building.LineageType] = building.KingdomType;
        SaveSystem.set_enum<KingdomType>(s_save_keys_max_kingdom_type[building.LineageType], building.KingdomType);

        if (on_kingdom_progression_event != null)
        {
            on_kingdom_progression_event(building.KingdomType);
        }
    }

    protected override void Awake()
    {
        base.Awake();

        // Release builds drop debug-only kingdoms before they are published. A later group with
        // the same lineage replaces an earlier one, and empty groups are left out, so lookups must
        // handle missing lineages.
        KingdomDefinitionsLineage = new Dictionary<LineageType, List<KingdomDefinition>>(m_kingdom_definitions.Count);
        for (int ctr = 0; ctr < m_kingdom_definitions.Count; ++ctr)
        {
            KingdomDefinitionLineage definition = m_kingdom_definitions[ctr];
            if (!is_lineage_available(definition.LineageType))
            {
                continue;
            }
            if (DebugManager.IsReleaseBuild)
            {
                definition.Definitions.RemoveAll(x => x.IsDebugOnly);
            }

            if (definition.Definitions.Count > 0)
            {
                KingdomDefinitionsLineage[definition.LineageType] = definition.Definitions;
            }
        }
    }

    /// <summary>
    /// Stays null until fetch_max_kingdoms runs; callers check for null and build it on demand.
    /// </summary>
    static Dictionary<LineageType, KingdomType> s_max_kingdom_types_lineage = null;
    /// <summary>
    /// Empty until setup fills one key per lineage.
    /// </summary>
    static Dictionary<LineageType, string> s_save_keys_max_kingdom_type = new Dictionary<LineageType,string>();

    #endregion
}
