/*
 * Combines an advisor's serialized definition data (rarity, unlock type, perks, portrait, weights)
 * with its saved progress, which is read from and written to SaveSystem on every access. setup()
 * builds the save keys from the unique id, so it must run before any count, level or time property
 * is used. increment_count adds copies, recomputes the level through AdvisorManager, refreshes the
 * level thresholds and raises a static event. on_activate and on_deactivate track when and how
 * long the advisor is active. Static comparers order advisor lists, get_total_value folds perk
 * values into one bonus, and editor-only methods keep numeric ids unique and derive lineage and
 * simplified names.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;


[Serializable]
public class AdvisorBase : DefintionLineageSpecific, IWeightedObject
{
    /// <summary>
    /// Largest configured sort weight that stays inside its group in SortWeight, because each group
    /// is WEIGHT_MAX + 1 wide.
    /// </summary>
    public const int WEIGHT_MAX = 100000;

    /// <summary>
    /// setup() appends the unique id and a suffix, so the id "proto_advisor_007" gives keys such as
    /// "Advisor::proto_advisor_007Count".
    /// </summary>
    private const string SAVE_KEY_PREFIX = "Advisor::";


    /// <summary>
    /// Filled by editor_validate from the display name using get_display_name_simplified.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    private string m_display_name_simplified;

    /// <summary>
    /// Cache for NumericID; editor_validate sets it to null to force it to be derived again from a
    /// new unique id.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    private string m_numeric_id;

    [SerializeField]
    private AdvisorRarity m_rarity;

    [SerializeField]
    private AdvisorUnlockType m_unlock_type = AdvisorUnlockType.Invalid;

    [SerializeField]
    private string m_unique_id;

    [SerializeField]
    private string m_display_name;

    [SerializeField]
    private string m_flavor_text;

    [SerializeField]
    private int m_sort_weight;

    [SerializeField]
    private int m_weight;

    [SerializeField]
    private bool m_debug_only = false;

    [SerializeField]
    private bool m_is_hidden = false;

    [SerializeField]
    private ResourceID m_portrait_id;

    [SerializeField]
    private AdvisorPerk[] m_perks;

    /// <summary>
    /// Built by setup(); these keys hold the activation, deactivation and unlock times and the
    /// accumulated active seconds.
    /// </summary>
    private string m_save_key_time_activated;
    private string m_save_key_time_deactivated;
    private string m_save_key_time_unlocked;
    private string m_save_key_seconds_activated;

    /// <summary>
    /// Editor-only search start for the next free three-digit id; editor_clear_id_lookup resets it
    /// to 0.
    /// </summary>
    private static int s_unused_id = 0;
    /// <summary>
    /// Cache for MinAffectedKingdom. ComingSoon marks it as not yet computed and is also the
    /// starting value that the minimum search lowers from.
    /// </summary>
    private KingdomType m_min_affected_kingdom = KingdomType.ComingSoon;

    // Definition properties

    public override string UniqueID
    {
        get { return m_unique_id; }
    }


    public override string DisplayName
    {
        get { return m_display_name; }
    }


    /// <summary>
    /// Groups by active state, ownership and rarity, with ties broken by the configured sort weight.
    /// </summary>
    public override int SortWeight
    {
        // Example: an inactive, unlocked advisor of rarity 3 with sort weight 40 gives (2 + 0) * 5
        // = 10, then 13, then 13 * 100001 = 1300013, then 1300053.
        get
        {
            // Active advisors start at 0 and inactive ones at 2, and a locked advisor adds 1, so
            // there are four groups numbered 0 to 3.
            int sort_weight = AdvisorManager.is_active(this) ? 0 : 2;
            sort_weight += IsUnlocked ? 0 : 1;
            sort_weight *= 5;   // Multiply by enough space for the 5 rarities
            sort_weight += (int) m_rarity;
            sort_weight *= WEIGHT_MAX + 1;  // +1 so WEIGHT_MAX works as a max sort weight
            sort_weight += m_sort_weight;
            return sort_weight;
        }

        // Assignments are ignored because the value is always computed.
        set { }
    }


    /// <summary>
    /// Active lineage this advisor is contributing to.
    /// </summary>
    public LineageType ActiveLineage
    {
        // Set by on_activate, and reset to Invalid by setup and on_deactivate.
        get;
        private set;
    }


    public int CurrentCount
    {
        // Read from the save on every access and defaults to 0. Any value above 0 counts as
        // unlocked.
        get { return SaveSystem.get_int(SaveKeyCount, 0); }
        private set { SaveSystem.set_int(SaveKeyCount, value); }
    }


    /// <summary>
    /// Only increment_count raises this, and only for gacha sources, so the total CurrentCount can
    /// exceed the gacha and shop counts combined.
    /// </summary>
    public int CurrentCountGacha
    {
        get { return SaveSystem.get_int(SaveKeyCountGacha, 0); }
        private set { SaveSystem.set_int(SaveKeyCountGacha, value); }
    }


    public int CurrentCountShop
    {
        get { return SaveSystem.get_int(SaveKeyCountShop, 0); }
        private set { SaveSystem.set_int(SaveKeyCountShop, value); }
    }


    /// <summary>
    /// String describing how this advisor can be unlocked if the advisor can't be found.
    /// </summary>
    public string DescriptionUnavailable
    {
        get
        {
            // The offset is cast to a kingdom index below. For example, a minimum kingdom of 7
            // with a variable value of 2 points at kingdom 5. The checks run in a fixed priority:
            // hidden, gold empire, tournament, own lineage locked, then this offset.
            int advisorCitiesPastAnnounced = (int) MinAffectedKingdom - ABVariables.ADVISOR_CITIES_PAST_ADVISOR_AVAILABLE.Value;
            if (IsHidden)
            {
                return Localization.Get("DESCRIPTION_LOCKED_KEEP_PLAYING");
            }
            if (UnlockType == AdvisorUnlockType.GoldEmpire)
            {
                return Localization.Get("DESCRIPTION_LOCKED_GOLD_EMPIRE");
            }
            if (UnlockType == AdvisorUnlockType.Tournament)
            {
                return Localization.Get("DESCRIPTION_LOCKED_TOURNAMENT");
            }
            if (LineageType != LineageType.Invalid && !KingdomManager.is_lineage_unlocked(LineageType))
            {
                return Localization.Format("DESCRIPTION_LOCKED_LINEAGE", StringDefinitions.DISPLAY_NAMES_LINEAGE[LineageType]);
            }
            // An offset of zero or less falls through to the generic keep-playing text.
            if (advisorCitiesPastAnnounced > 0)
            {
                KingdomType kingdom_type = (KingdomType) advisorCitiesPastAnnounced;
                LineageType lineage_type = KingdomManager.get_lineage_type(kingdom_type);
                // If the lineage of that kingdom is still locked, the lineage name is shown in
                // place of the kingdom name.
                if (lineage_type != LineageType.Invalid &&
                    !KingdomManager.is_lineage_unlocked(lineage_type))
                {
                    return Localization.Format("DESCRIPTION_LOCKED_LINEAGE", StringDefinitions.DISPLAY_NAMES_LINEAGE[lineage_type]);
                }
                return Localization.Format("DESCRIPTION_LOCKED_HOUSE", StringDefinitions.DISPLAY_NAMES_KINGDOM[kingdom_type]);
            }
            return Localization.Get("DESCRIPTION_LOCKED_KEEP_PLAYING");
        }
    }


    public string DisplayNameSimplified
    {
        get { return m_display_name_simplified; }
    }

    /// <summary>
    /// The festival this advisor is tied to. Will be Festival.Invalid if not tied to any festival.
    /// </summary>
    public FestivalType FestivalType
    {
        get
        {
            // The plain festival unlock type and its gacha variant both map to the same festival.
            switch (m_unlock_type)
            {
                case AdvisorUnlockType.FestivalEaster:
                case AdvisorUnlockType.FestivalEasterGacha:
                    return FestivalType.Easter;
                case AdvisorUnlockType.FestivalSummer:
                case AdvisorUnlockType.FestivalSummerGacha:
                    return FestivalType.Summer;
                default:
                    return FestivalType.Invalid;
            }
        }
    }

    public string FlavorText
    {
        get { return m_flavor_text; }
    }


    public bool IsAvailable
    {
        get
        {
            // An owned advisor is always available. Otherwise its lineage must be unlocked, and
            // its minimum kingdom may be at most the variable's count past the highest unlocked
            // kingdom. For example, with kingdom 4 unlocked and a value of 2, kingdoms up to 6
            // qualify.
            if (IsUnlocked)
            {
                return true;
            }
            if (LineageType != LineageType.Invalid &&
                !KingdomManager.is_lineage_unlocked(LineageType))
            {
                return false;
            }
            return ((int) MinAffectedKingdom <= (int) KingdomManager.get_max_kingdom_unlocked(LineageType) + ABVariables.ADVISOR_CITIES_PAST_ADVISOR_AVAILABLE.Value);
        }
    }


    public bool IsDebugOnly
    {
        get { return m_debug_only; }
    }


    public bool IsGacha
    {
        get
        {
            // Only the two festival gacha types and the plain gacha type count as gacha.
            switch (m_unlock_type)
            {
                case AdvisorUnlockType.FestivalEasterGacha:
                case AdvisorUnlockType.FestivalSummerGacha:
                case AdvisorUnlockType.Gacha:
                    return true;
                default:
                    return false;
            }
        }
    }


    public bool IsHidden
    {
        get { return m_is_hidden; }
    }


    public bool IsMaxLevel
    {
        get { return Level >= AdvisorManager.AdvisorMaxLevel; }
    }


    public bool IsUnlocked
    {
        get { return CurrentCount > 0; }
    }


    public bool IsTournament
    {
        get { return m_unlock_type == AdvisorUnlockType.Tournament; }
    }


    public int Level
    {
        // Stored, not derived; increment_count recomputes it from CurrentCount through
        // AdvisorManager.get_level.
        get { return SaveSystem.get_int(SaveKeyLevel, 0); }
        private set { SaveSystem.set_int(SaveKeyLevel, value); }
    }


    public int LevelGacha
    {
        // Accumulates the level gained by gacha copies; LevelShop does the same for shop copies.
        get { return SaveSystem.get_int(SaveKeyLevelGacha, 0); }
        private set { SaveSystem.set_int(SaveKeyLevelGacha, value); }
    }


    public int LevelShop
    {
        get { return SaveSystem.get_int(SaveKeyLevelShop, 0); }
        private set { SaveSystem.set_int(SaveKeyLevelShop, value); }
    }


    /// <summary>
    /// The progress of the advisor between the level requirements.
    /// 0 = at current level requirement, 1 = at next level requirement
    /// </summary>
    public float LevelProgress
    {
        get
        {
            // Uses the thresholds cached by update_requirements. For example, with a current
            // requirement of 10, a next requirement of 20 and 14 copies, the result is (14 - 10) /
            // 10 = 0.4.
            if (Level == 0 || IsMaxLevel)
            {
                return 0;
            }
            return (CurrentCount - LevelRequirementCurrent) / ((float) (LevelRequirementNext - LevelRequirementCurrent));
        }
    }

    /// <summary>
    /// These three thresholds stay 0 until update_requirements runs from setup or increment_count.
    /// </summary>
    public int LevelRequirementCurrent
    {
        get;
        private set;
    }


    public int LevelRequirementNext
    {
        get;
        private set;
    }

    public int LevelRequirementPrevious
    {
        get;
        private set;
    }


    public KingdomType MinAffectedKingdom
    {
        get
        {
            // Computed lazily from the perks and then cached. A franchise perk uses the kingdom of
            // its franchise and stays ComingSoon if no franchise is found; any other perk uses its
            // own KingdomType.
            if (m_min_affected_kingdom != KingdomType.ComingSoon)
            {
                return m_min_affected_kingdom;
            }
            for (int i = 0; i < m_perks.Length; ++i)
            {
                KingdomType kingdom_type = KingdomType.ComingSoon;
                if (m_perks[i].FranchiseType != FranchiseType.Invalid)
                {
                    BuildingFranchise franchise = BuildingManager.get_franchise(m_perks[i].FranchiseType);
                    if (franchise != null)
                    {
                        kingdom_type = franchise.KingdomType;
                    }
                }
                else
                {
                    kingdom_type = m_perks[i].KingdomType;
                }
                if ((int) kingdom_type < (int) m_min_affected_kingdom)
                {
                    m_min_affected_kingdom = kingdom_type;
                }
            }
            // If the lowest kingdom found belongs to an earlier lineage than the advisor's own,
            // the result is raised to that lineage's first kingdom.
            if (LineageType != LineageType.Invalid &&
                (int) KingdomManager.get_lineage_type(m_min_affected_kingdom) < (int) LineageType)
            {
                // Clamp to the first kingdom of this advisor's lineage.
                m_min_affected_kingdom = KingdomManager.KINGDOMS[LineageType].first();
            }
            return m_min_affected_kingdom;
        }
    }


    public string NumericID
    {
        get
        {
            // Replace removes every occurrence, so "proto_advisor_012" becomes "advisor_012" and
            // then "012".
            if (string.IsNullOrEmpty(m_numeric_id))
            {
                m_numeric_id = m_unique_id.Replace("proto_", string.Empty).Replace("advisor_", string.Empty);
            }
            return m_numeric_id;
        }
    }


    public AdvisorPerk[] Perks
    {
        get { return m_perks; }
    }


    public ResourceID PortraitID
    {
        get
        {
            return m_portrait_id;
        }
    }


    public AdvisorRarity Rarity
    {
        get
        {
            return m_rarity;
        }
    }


    /// <summary>
    /// Saved seconds spent active plus the time of the current activation, if active.
    /// </summary>
    public double SecondsActivated
    {
        get
        {
            // Adds the running time of the current activation to the saved total. Math.Max stops a
            // clock earlier than TimeActivated from subtracting time.
            double total_seconds_activated = SaveSystem.get_double(m_save_key_seconds_activated, 0d);

            if (AdvisorManager.is_active(this))
            {
                total_seconds_activated += Math.Max(0, Main.CurrentTime - TimeActivated);
            }

            return total_seconds_activated;
        }
    }


    public double TimeUnlocked
    {
        // -1 is the sentinel for "never". increment_count writes this when the count reaches
        // exactly 1.
        get { return SaveSystem.get_double(m_save_key_time_unlocked, -1.0d); }
        private set { SaveSystem.set_double(m_save_key_time_unlocked, value); }
    }


    public double TimeActivated
    {
        // -1 means no activation is in progress. on_activate only writes this while it is -1, so
        // activating again keeps the original start time.
        get { return SaveSystem.get_double(m_save_key_time_activated, -1.0d); }
        private set { SaveSystem.set_double(m_save_key_time_activated, value); }
    }


    public double TimeDeactivated
    {
        get { return SaveSystem.get_double(m_save_key_time_deactivated, -1.0d); }
        private set { SaveSystem.set_double(m_save_key_time_deactivated, value); }
    }


    public AdvisorUnlockType UnlockType
    {
        get { return m_unlock_type; }
    }


    public int Weight
    {
        get { return m_weight; }
    }

    // ---------------------
    public string SaveKeyCount { get; private set; }
    /// <summary>
    /// The public save keys are assigned in setup() from the unique id.
    /// </summary>
    public string SaveKeyCountGacha { get; private set; }
    public string SaveKeyCountShop { get; private set; }

    public string SaveKeyLevel { get; private set; }
    public string SaveKeyLevelGacha { get; private set; }
    public string SaveKeyLevelShop { get; private set; }

    // Static data members

    private static Dictionary<string, AdvisorBase> s_unique_ids = null;

    // Static methods

    public static AdvisorSource transpose_source(ProductSource product_source)
    {
        // Only Shop and Pack have advisor equivalents; every other source maps to Invalid.
        switch (product_source)
        {
            case ProductSource.Shop:
                return AdvisorSource.Shop;
            case ProductSource.Pack:
                return AdvisorSource.Pack;
            default:
                return AdvisorSource.Invalid;
        }
    }


    /// <summary>
    /// Compares two advisors by their sort type, bumping the given perk type to the top of the list.
    /// </summary>
    public static int compare(AdvisorBase a, AdvisorBase b, AdvisorSortType sort_type, PerkType perk_type, bool ascending)
    {
        // Advisors that have the perk always come first, and among them the order is always
        // ascending. The ascending flag only reverses the order of advisors without the perk, by
        // swapping the arguments.
        bool a_has = a.has_perk_type(perk_type);
        bool b_has = b.has_perk_type(perk_type);
        if (a_has && b_has)
        {
            return compare(a, b, sort_type);
        }
        if (a_has)
        {
            return -1;
        }
        if (b_has)
        {
            return 1;
        }
        return ascending ? compare(a, b, sort_type) : compare(b, a, sort_type);
    }


    /// <summary>
    /// Compares two advisors by their sort type, returning [-1, 0, 1].
    /// </summary>
    public static int compare(AdvisorBase a, AdvisorBase b, AdvisorSortType sort_type)
    {
        // Each sort type falls back through a chain: activation date, owned and perk fall back to
        // rarity, and rarity falls back to display name.
        if (a.Equals(b))
        {
            return 0;
        }

        int cmp = 0;
        switch (sort_type)
        {
            case AdvisorSortType.ActivationDate:
                // Ties, such as two advisors that were never activated, fall back to rarity.
                cmp = compare_by_activation_date(a, b);
                if (cmp == 0)
                {
                    return compare(a, b, AdvisorSortType.Rarity);
                }
                return cmp;

            case AdvisorSortType.Owned:
                // 1. Owned
                if (a.IsUnlocked != b.IsUnlocked)
                {
                    return a.IsUnlocked ? -1 : 1;   // owned beats not owned
                }
                // 2. Then rarity
                return compare(a, b, AdvisorSortType.Rarity);

            // Ties in perk count, type and target fall back to rarity.
            case AdvisorSortType.Perk:
                cmp = compare_by_perk(b, a); // descending
                if (cmp == 0)
                {
                    return compare(a, b, AdvisorSortType.Rarity);
                }
                return cmp;

            // The arguments are swapped so that higher rarity sorts first; equal rarity falls
            // through to display name.
            case AdvisorSortType.Rarity:
                // 1. Rarity
                cmp = b.Rarity.CompareTo(a.Rarity);
                if (cmp == 0)
                {
                    return compare(a, b, AdvisorSortType.DisplayName);
                }
                return cmp;

            case AdvisorSortType.DisplayName:
                // If either name is null, the switch breaks with cmp still 0, so the pair counts
                // as equal.
                if (a.DisplayName != null && b.DisplayName != null)
                {
                    return a.DisplayName.CompareTo(b.DisplayName);
                }
                break;
        }
        return cmp;
    }


    [Conditional("UNITY_EDITOR")]
    public static void editor_clear_id_lookup()
    {
        // editor_cache_id_lookup and editor_validate use the dictionary without creating it, so
        // this runs before them. Because of Conditional, calls are dropped outside the editor.
        if (s_unique_ids == null) {
            s_unique_ids = new Dictionary<string, AdvisorBase>();
        }
        s_unique_ids.Clear();
        s_unused_id = 0;
    }


    [Conditional("UNITY_EDITOR")]
    public static void editor_cache_id_lookup(List<AdvisorBase> advisors)
    {
        // The first advisor with a given numeric id keeps it. Later duplicates are skipped here
        // and renumbered by editor_validate.
        for (int i = 0; i < advisors.Count; ++i)
        {
            AdvisorBase advisor = advisors[i];
            if (s_unique_ids.ContainsKey(advisor.NumericID))
            {
                continue;
            }
            s_unique_ids[advisor.NumericID] = advisor;
        }
    }


    public static string get_display_name_simplified(string display_name)
    {
        // For example, "Old Man's Cart" becomes "OldMansCart" before diacritics are removed.
        display_name = display_name.Replace(" ", string.Empty)
            .Replace("'", string.Empty)
            .Replace(".", string.Empty)
            .Replace("-", string.Empty)
            .Replace(",", string.Empty)
            .Replace("\"", string.Empty);
        display_name = GameHelperTycoon.remove_diacritics(display_name);
        return display_name;
    }


    /// <summary>
    /// Arguments: the advisor, whether the level changed, whether the level was 0 before the
    /// increment, and the source of the copies.
    /// </summary>
    public static event Action<AdvisorBase, bool, bool, AdvisorSource> on_advisor_count_changed_event;

    [Conditional("UNITY_EDITOR")]
    public void editor_validate(bool validate_filenames)
    {
        // When another advisor owns this numeric id, the first free three-digit id is taken. For
        // example, if "000" and "001" are registered, this becomes proto_advisor_002. Clearing
        // m_numeric_id makes NumericID yield "002".
        if (s_unique_ids[NumericID] != this)
        {
            while (s_unique_ids.ContainsKey(s_unused_id.ToString("000")))
            {
                s_unused_id++;
            }
            m_unique_id = "proto_advisor_" + s_unused_id.ToString("000");
            m_numeric_id = null;
        }
        s_unique_ids[NumericID] = this;
        // Editor label such as "[002] " followed by the display name.
        m_editor_display_name = string.Format("[{0}] {1}", this.NumericID, this.DisplayName);

        m_display_name_simplified = get_display_name_simplified(DisplayName);

        // The lineage comes from the perks; when several perks name a franchise or kingdom, the
        // last one wins.
        for (int i = 0; i < m_perks.Length; ++i)
        {
            AdvisorPerk perk = m_perks[i];
            if (perk.FranchiseType != FranchiseType.Invalid)
            {
                m_lineage_type = KingdomManager.get_lineage_type(perk.FranchiseType);
            }
            else if (perk.KingdomType != KingdomType.Invalid)
            {
                m_lineage_type = KingdomManager.get_lineage_type(perk.KingdomType);
            }
        }

        if (!validate_filenames)
        {
            return;
        }
        // Renames the assets named "Advisor" plus the numeric id to "Advisor" plus the simplified
        // display name.
        string new_name = "Advisor" + m_display_name_simplified;
        GameHelperTycoon.rename_all_assets("Advisor" + NumericID, new_name);
    }


    public bool has_perk_type(PerkType perk_type)
    {
        for (int i = 0; i < m_perks.Length; ++i)
        {
            if (m_perks[i].PerkType == perk_type)
            {
                return true;
            }
        }
        return false;
    }


    /// <summary>
    /// Summation or product of all perks of the asked type and about the targeted tier and franchise type.
    /// </summary>
    public double get_total_value(PerkType perk_type, LineageType lineage_type,
        KingdomType kingdom_type = KingdomType.Invalid,
        BuildingDefinitionFranchise franchise_definition = null,
        TierType tier_type = TierType.Invalid)
    {
        // An Invalid perk type returns 0 even for multiplicative types. Otherwise the total starts
        // at the identity for its operation: 0 for addition and 1 for multiplication.
        if (perk_type == PerkType.Invalid)
        {
            return 0.0;
        }
        bool addition = PerkBase.is_additive(perk_type);
        double total = addition ? 0.0d : 1.0d;
        // An advisor without a lineage applies to every lineage.
        if (LineageType != LineageType.Invalid && lineage_type != LineageType)
        {
            return total; // advisors only effect their lineage (addition 0, multiplication 1)
        }
	    for (int i = 0; i < m_perks.Length; ++i)
	    {
            AdvisorPerk perk = m_perks[i];
		    if (!perk.is_relevant(perk_type, kingdom_type, franchise_definition, tier_type))
		    {
			    continue;
		    }
		    // The value is taken at the current Level. A reduction perk contributes its
		    // complement, so multiplying 1.2 by a 0.1 reduction gives 1.2 * 0.9 = 1.08.
		    double value =  perk.get_value(Level);
		    if (perk.IsReduction)
		    {
			    value = 1 - value;
		    }
		    if (addition)
		    {
			    total += value;
		    }
		    else
		    {
			    total *= value;
		    }
        }
        return total;
    }


    public void on_activate(LineageType lineage_type)
    {
        // On a lineage mismatch, neither ActiveLineage nor the activation time is touched.
        if (LineageType != LineageType.Invalid &&
            LineageType != lineage_type)
        {
            return; // disallow mixing the advisors of one lineage's advisor lists
        }

        if (TimeActivated == -1.0d)
        {
            TimeActivated = Main.CurrentTime;
        }
        ActiveLineage = lineage_type;
    }


    public void on_deactivate(bool update_times)
    {
        // With update_times false, only the lineage is cleared. TimeActivated keeps its value, and
        // a later on_activate keeps that start time.
        ActiveLineage = LineageType.Invalid;

        if (!update_times) {
            return;
        }

        // The time of this activation is added to the saved total before the deactivation time is
        // written; TimeActivated is then reset to the -1 sentinel.
        double seconds_activated = SaveSystem.get_double(m_save_key_seconds_activated, 0d) + Math.Max(0, Main.CurrentTime - TimeActivated);
        SaveSystem.set_double(m_save_key_seconds_activated, seconds_activated);
        TimeDeactivated = Main.CurrentTime;
        TimeActivated = -1.0d;
    }


    public void increment_count(int delta, AdvisorSource source)
    {
        if (delta <= 0)
        {
            // Copies are never removed here; some unlocked advisors may end up with -1 copies, which this ignores.
            return;
        }
        // The old level is captured before the count changes, so the level difference can be
        // reported and attributed.
        int old_level = Level;
        CurrentCount += delta;
        // The range check relies on the gacha sources being consecutive from GachaBronze to
        // GachaGold. Sources other than gacha and Shop, such as Pack, only raise the total count.
        if (source >= AdvisorSource.GachaBronze &&
            source <= AdvisorSource.GachaGold)
        {
            CurrentCountGacha += delta;
        }
        else if (source == AdvisorSource.Shop)
        {
            CurrentCountShop += delta;
        }
        // The thresholds must be refreshed after the level changes, or LevelProgress would use
        // stale values.
        Level = AdvisorManager.get_level(UnlockType, CurrentCount);
        update_requirements();

        // The unlock time is recorded only when the count becomes exactly 1.
        if (CurrentCount == 1)
        {
            TimeUnlocked = Main.CurrentTime;
        }
        int level_change = Level - old_level;
        // The level gained is credited to the gacha or shop level using the same source test as
        // the counts.
        if (level_change != 0)
        {
            if (source >= AdvisorSource.GachaBronze &&
                source <= AdvisorSource.GachaGold)
            {
                LevelGacha += level_change;
            }
            else if (source == AdvisorSource.Shop)
            {
                LevelShop += level_change;
            }
        }
        if (on_advisor_count_changed_event != null)
        {
            on_advisor_count_changed_event(this, level_change != 0, old_level == 0, source);
        }
    }


    public void setup()
    {
        // The save keys are rebuilt from m_unique_id, so they follow any id that editor_validate
        // has assigned.
        ActiveLineage = LineageType.Invalid;

        string base_save_prefix = SAVE_KEY_PREFIX + m_unique_id;
        SaveKeyCount = base_save_prefix + "Count";
        SaveKeyCountGacha = base_save_prefix + "CountGacha";
        SaveKeyCountShop = base_save_prefix + "CountShop";
        SaveKeyLevel = base_save_prefix + "Level";
        SaveKeyLevelGacha = base_save_prefix + "LevelGacha";
        SaveKeyLevelShop = base_save_prefix + "LevelShop";
        m_save_key_time_activated = base_save_prefix + "DateActivated";
        m_save_key_time_deactivated = base_save_prefix + "DateDeactivated";
        m_save_key_time_unlocked = base_save_prefix + "DateUnlocked";
        m_save_key_seconds_activated = base_save_prefix + "SecondsActivated";

        // Each perk receives the advisor's lineage.
        for (int i = 0; i < m_perks.Length; ++i) {
            m_perks[i].LineageType = LineageType;
        }

        update_requirements();
    }


    public void update_requirements()
    {
        // For example, Level 3 asks AdvisorManager for the thresholds of levels 3, 4 and 2.
        LevelRequirementCurrent = AdvisorManager.get_level_requirement(Level);
        LevelRequirementNext = AdvisorManager.get_level_requirement(Level + 1);
        LevelRequirementPrevious = AdvisorManager.get_level_requirement(Level - 1);
    }


    private static int compare_by_activation_date(AdvisorBase a, AdvisorBase b)
    {
        // An active advisor compares greater than an inactive one, and two active advisors order
        // by activation start. Among inactive advisors, those with a deactivation time compare
        // greater; the -1 sentinel fails the > 0 test.
        bool a_active = AdvisorManager.is_active(a);
        bool b_active = AdvisorManager.is_active(b);
        if (a_active && b_active)
        {
            return a.TimeActivated.CompareTo(b.TimeActivated);
        }
        if (a_active)
        {
            return 1;
        }
        if (b_active)
        {
            return -1;
        }
        if (a.TimeDeactivated > 0 && b.TimeDeactivated > 0)
        {
            return a.TimeDeactivated.CompareTo(b.TimeDeactivated);
        }
        if (a.TimeDeactivated > 0)
        {
            return 1;
        }
        if (b.TimeDeactivated > 0)
        {
            return -1;
        }
        return 0;
    }


    private static int compare_by_perk(AdvisorBase a, AdvisorBase b)
    {
        // compare(...) calls this with the arguments swapped, so advisors with more perks sort
        // first.
        int cmp = a.Perks.Length.CompareTo(b.Perks.Length); // perk count is primary
        if (cmp != 0)
        {
            return cmp;
        }
        if (a.Perks.Length == 0)
        {
            return 0; // no perks - equal
        }
        AdvisorPerk a_perk = a.Perks[0];
        AdvisorPerk b_perk = b.Perks[0];
        if (a.Perks.Length == 1)
        {
            // A perk type missing from SORT_ORDER_PERK_TYPE gets index -1, which places it before
            // every listed type.
            cmp = Array.IndexOf<PerkType>(AdvisorPerk.SORT_ORDER_PERK_TYPE, a_perk.PerkType).CompareTo(Array.IndexOf<PerkType>(AdvisorPerk.SORT_ORDER_PERK_TYPE, b_perk.PerkType)); // perk type sort order is secondary
            if (cmp != 0)
            {
                return cmp;
            }
        }
        else // several perks, so compare their largest ones
        {
            a_perk = a.get_max_affecting_perk();
            b_perk = b.get_max_affecting_perk();
        }
        return AdvisorPerk.compare_by_target(a_perk, b_perk); // then by perk target
    }


    private AdvisorPerk get_max_affecting_perk()
    {
        // Ties keep the earliest perk. The method returns null for an advisor without perks, but
        // compare_by_perk only calls it for advisors with two or more perks.
        AdvisorPerk max = null;
        for (int i = 0; i < Perks.Length; ++i)
        {
            if (max == null ||
                AdvisorPerk.compare_by_target(Perks[i], max) > 0)
            {
                max = Perks[i];
            }
        }
        return max;
    }
}
