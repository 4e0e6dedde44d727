/*
 * Keeps the static advisor roster, three active slots per lineage and a passive income bonus per
 * lineage, all held in static collections shared by every method. Awake groups the inspector
 * definitions by lineage, with the definition whose lineage is Invalid treated as global and
 * appended to every lineage list. setup must run after Awake: it derives the level caps, copies
 * old save keys, drops locked debug-only advisors in release builds, restores saved slots and
 * computes each bonus. At runtime activate_advisor is the path the listeners and helpers use to
 * change a slot; it saves the choice, recomputes the bonus and raises on_advisor_activated_event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AdvisorManager : MonoBehaviourSingleton<AdvisorManager>
{
    public const int SLOT_COUNT = 3;
    /// <summary>
    /// One save key per slot for each lineage, so each list must hold SLOT_COUNT entries;
    /// activate_advisor and load_active_advisors index it by lineage and slot.
    /// </summary>
    public static readonly Dictionary<LineageType, List<string>> SAVE_KEY_ACTIVE_ADVISORS = new Dictionary<LineageType, List<string>>()
    {
        { LineageType.Earth, new List<string>() { "AdvisorManager::ActiveAdvisorA0", "AdvisorManager::ActiveAdvisorA1", "AdvisorManager::ActiveAdvisorA2" }},
        { LineageType.Space, new List<string>() { "AdvisorManager::ActiveAdvisorB0", "AdvisorManager::ActiveAdvisorB1", "AdvisorManager::ActiveAdvisorB2" }},
        { LineageType.Jungle, new List<string>() { "AdvisorManager::ActiveAdvisorC0", "AdvisorManager::ActiveAdvisorC1", "AdvisorManager::ActiveAdvisorC2" }}
    };

    /// <summary>
    /// Arguments are lineage, slot, the newly placed advisor and the one it replaced; either
    /// advisor can be null when a slot is filled from empty or cleared.
    /// </summary>
    public static event Action<LineageType, int, AdvisorBase, AdvisorBase> on_advisor_activated_event;
    /// <summary>
    /// Raised by update_passive_income_bonus after every recomputation, even when the value did not
    /// change.
    /// </summary>
    public static event Action on_advisor_passive_bonus_changed_event;

    public static AdvisorGacha Gacha { get; private set; }
    public static int AdvisorCountForMaxLevel { get; private set; }
    public static int AdvisorMaxLevel { get; private set; }

    public static List<AdvisorBase> Advisors { get => s_advisors; }

    /// <summary>
    /// True as soon as any advisor has a count above one, meaning it was obtained more than once.
    /// </summary>
    public static bool HasHadDuplicate
    {
        get
        {
            for (int i = 0, iend = s_advisors.Count; i < iend; ++i)
            {
                if (s_advisors[i].CurrentCount > 1)
                {
                    return true;
                }
            }
            return false;
        }
    }

    public static int NumAdvisorsUnlocked
    {
        get
        {
            int num_advisors_unlocked = 0;
            for (int i = 0, iend = s_advisors.Count; i < iend; ++i)
            {
                if (s_advisors[i].IsUnlocked)
                {
                    ++num_advisors_unlocked;
                }
            }
            return num_advisors_unlocked;
        }
    }

    #region Static Serialized Variables
    /// <summary>
    /// Per lineage, an array of SLOT_COUNT advisors where null means an empty slot; filled by setup
    /// and changed through activate_advisor and load_active_advisors.
    /// </summary>
    static Dictionary<LineageType, AdvisorBase[]> s_active_advisors = new Dictionary<LineageType, AdvisorBase[]>(3);
    static Dictionary<LineageType, List<AdvisorBase>> s_lineage_advisors = new Dictionary<LineageType, List<AdvisorBase>>(3);
    /// <summary>
    /// Per lineage, a copy of that lineage's advisors followed by the global ones; built in Awake
    /// so the lineage-only lists are not changed by the append.
    /// </summary>
    static Dictionary<LineageType, List<AdvisorBase>> s_lineage_and_global_advisors = new Dictionary<LineageType, List<AdvisorBase>>(3);
    static Dictionary<LineageType, double> s_passive_income_bonus = new Dictionary<LineageType, double>(2);
    /// <summary>
    /// Every advisor of the available lineages plus the global ones; null until Awake runs, so any
    /// static query before then throws.
    /// </summary>
    static List<AdvisorBase> s_advisors = null;
    #endregion

    #region Editor Serialized Variables
    [SerializeField] List<double> m_level_passive_bonus;
    [SerializeField] List<int> m_level_requirements;
    [SerializeField] List<AdvisorDefinitionLineage> m_advisor_definitions;
    [SerializeField] List<ResourceID> m_default_portraits;
    #endregion
    #region Editor Serialized Accessor Functions
    /// <summary>
    /// Only Easter and Summer map to an unlock type; any other festival gives Invalid, which the
    /// counting overload turns into zero owned and zero total.
    /// </summary>
    public static AdvisorUnlockType get_unlock_type(FestivalType festival_type, bool is_gacha)
    {
        switch (festival_type)
        {
            case FestivalType.Easter:
            {
                return is_gacha ? AdvisorUnlockType.FestivalEasterGacha : AdvisorUnlockType.FestivalEaster;
            }
            case FestivalType.Summer:
            {
                return is_gacha ? AdvisorUnlockType.FestivalSummerGacha : AdvisorUnlockType.FestivalSummer;
            }
            default:
            {
                return AdvisorUnlockType.Invalid;
            }
        }
    }

    /// <summary>
    /// Looks the component up by scene object name instead of the singleton instance, so it works
    /// at edit time before Awake; returns the first match across the definitions, or null.
    /// </summary>
    public static AdvisorBase editor_get_advisor(string unique_id)
    {
        var game_object = GameObject.Find("AdvisorManager");
        if (game_object == null)
        {
            return null;
        }
        var instance = game_object.GetComponent<AdvisorManager>();
        if (instance == null)
        {
            return null;
        }

        var advisor_definitions = instance.m_advisor_definitions;
        for (int i = 0; i < advisor_definitions.Count; ++i)
        {
            var advisor = advisor_definitions[i].editor_get_advisor(unique_id);
            if (advisor != null)
            {
                return advisor; 
            }
        }
        return null;
    }
   #endregion

    /// <summary>
    /// Needs Awake to have filled s_advisors and the lineage lists; the steps below run in a fixed
    /// order that later steps rely on.
    /// </summary>
    public static void setup()
    {
        List<int> advisor_requirements = Data.m_level_requirements;
        // Index 0 of the requirements is a level too, so a list of six entries gives a max level
        // of five; AdvisorCountForMaxLevel is the sum of every entry.
        AdvisorMaxLevel = advisor_requirements.Count - 1;
        AdvisorCountForMaxLevel = 0;
        for (int i = 0; i < advisor_requirements.Count; ++i)
        {
            AdvisorCountForMaxLevel += advisor_requirements[i];
        }

        // Copies the older per-slot keys, which had no lineage, into the Earth keys so slots saved
        // before lineages existed are kept.
        SaveSystem.patch_key<string>("AdvisorManager::ActiveAdvisor0", SAVE_KEY_ACTIVE_ADVISORS[LineageType.Earth][0], SaveKeyType.Other, SavePatchType.CopyOld);
        SaveSystem.patch_key<string>("AdvisorManager::ActiveAdvisor1", SAVE_KEY_ACTIVE_ADVISORS[LineageType.Earth][1], SaveKeyType.Other, SavePatchType.CopyOld);
        SaveSystem.patch_key<string>("AdvisorManager::ActiveAdvisor2", SAVE_KEY_ACTIVE_ADVISORS[LineageType.Earth][2], SaveKeyType.Other, SavePatchType.CopyOld);

        for (int i = 0; i < s_advisors.Count; ++i)
        {
            s_advisors[i].setup();
        }

        // Locked debug-only advisors are removed from all three collections before
        // load_active_advisors runs, so a saved id pointing to one is not found there and its slot
        // is cleared.
        if (DebugManager.IsReleaseBuild)
        {
            s_advisors.RemoveAll(x => { return x.IsDebugOnly && !x.IsUnlocked; });
            foreach (var pair in s_lineage_advisors)
            {
                pair.Value.RemoveAll(x => { return x.IsDebugOnly && !x.IsUnlocked; });
            }
            foreach (var pair in s_lineage_and_global_advisors)
            {
                pair.Value.RemoveAll(x => { return x.IsDebugOnly && !x.IsUnlocked; });
            }
        }

        // The slot arrays must exist before load_active_advisors reads and writes them, and the
        // bonus entries must exist before update_passive_income_bonus adds to them.
        for (int l = 0; l < EnumList.LINEAGE_TYPE.Length; ++l)
        {
            var lineage_type = EnumList.LINEAGE_TYPE[l];
            s_active_advisors[lineage_type] = new AdvisorBase[SLOT_COUNT];
            s_passive_income_bonus[lineage_type] = 0d;
        }
        load_active_advisors();
        // Runs after loading because the passive bonus includes the perk values of the now
        // restored active advisors.
        for (int l = 0; l < EnumList.LINEAGE_TYPE.Length; ++l)
        {
            var lineage_type = EnumList.LINEAGE_TYPE[l];
            var advisors = get_advisors(lineage_type, include_global: false);
            int num_unlocked = 0;
            for (int i = 0; i < advisors.Count; ++i)
            {
                if (advisors[i].IsUnlocked)
                {
                    ++num_unlocked;
                }
            }
            Statistics.patch_num_advisors(lineage_type, num_unlocked);
            update_passive_income_bonus(lineage_type);
        }

        Gacha = new AdvisorGacha();
    }

    /// <summary>
    /// The rarity's integer value is the list index; an index outside the list is handled by
    /// value_or_default.
    /// </summary>
    public static ResourceID get_default_portrait(AdvisorRarity rarity)
    {
        return Data.m_default_portraits.value_or_default((int)rarity);
    }
    /// <summary>
    /// Levels outside the configured list add no bonus rather than throwing.
    /// </summary>
    public static double get_level_bonus(int level)
    {
        var level_passive_bonus = Data.m_level_passive_bonus;
        return level_passive_bonus.is_index_valid(level) ? level_passive_bonus[level] : 0d;
    }

    public static int get_level_requirement(int level)
    {
        var level_requirements = Data.m_level_requirements;
        return level_requirements.is_index_valid(level) ? level_requirements[level] : 0;
    }

    /// <summary>
    /// Count 0 is locked and count 1 is level 1; above that the level is the last index from 1 up
    /// whose requirement count meets. With requirements {0,1,2,4} and count 3, indices 1 and 2
    /// pass, index 3 fails and stops the walk, giving level 2.
    /// </summary>
    public static int get_level(AdvisorUnlockType advisor_unlock_type, int count)
    {
        if (count == 0) // == 0 Locked
        {
            return 0;
        }
        else if (count == 1) // == 1 Unlocked
        {
            return 1;
        }
        int level = 0;
        var level_requirements = Data.m_level_requirements;
        for (int i = 1; i < level_requirements.Count; ++i)
        {
            if (count >= level_requirements[i])
            {
                level = i;
            }
            else
            {
                break;
            }
        }
        return level;
    }

    /// <summary>
    /// Invalid ignores include_global and returns the global list stored under Invalid by Awake;
    /// empty lists for missing lineages come from Awake as well.
    /// </summary>
    public static List<AdvisorBase> get_advisors(LineageType lineage_type, bool include_global)
    {
        if (lineage_type == LineageType.Invalid)
        {
            return s_lineage_advisors[LineageType.Invalid];
        }

        return include_global ? s_lineage_and_global_advisors[lineage_type] : s_lineage_advisors[lineage_type];
    }

    /// <summary>
    /// Collects unlocked advisors having the perk that are not already in one of this lineage's
    /// slots; an advisor active in another lineage can still be returned.
    /// </summary>
    public static List<AdvisorBase> get_inactive_advisors(LineageType lineage_type, PerkType perk_type, bool include_global)
    {
        List<AdvisorBase> result = new List<AdvisorBase>(SLOT_COUNT);
        var advisors = get_advisors(lineage_type, include_global: include_global);
        for (int i = 0; i < advisors.Count; ++i)
        {
            var advisor = advisors[i];
            if (advisor.has_perk_type(perk_type) && advisor.IsUnlocked && !is_active(advisor, lineage_type))
            {
                result.Add(advisor);
            }
        }
        return result;
    }

    /// <summary>
    /// Returns the first slot that is empty or whose occupant lacks the perk, so an occupied slot
    /// counts as replaceable for that perk; -1 when every slot holds an advisor with it.
    /// </summary>
    public static int get_inactive_index(LineageType lineage_type, PerkType perk_type)
    {
        for (int i = 0; i < s_active_advisors[lineage_type].Length; ++i)
        {
            var active_advisor = s_active_advisors[lineage_type][i];
            if (active_advisor == null || !active_advisor.has_perk_type(perk_type))
            {
                return i;
            }
        }

        // No free slot.
        return -1;
    }

    public static AdvisorBase get_advisor(string unique_id)
    {
        return GameHelperTycoon.get_advisor(s_advisors, unique_id);
    }

    public static AdvisorBase get_active_advisor(LineageType lineage_type, int slot)
    {
        // An invalid lineage or out-of-range slot gives null, the same as an empty slot.
        return (lineage_type == LineageType.Invalid || !s_active_advisors[lineage_type].is_index_valid(slot)) ? null : s_active_advisors[lineage_type][slot];
    }

    public static int get_num_active_advisors(LineageType lineage_type)
    {
        if (lineage_type == LineageType.Invalid)
        {
            return 0;
        }

        int num_active_advisors = 0;
        for (int i = 0; i < s_active_advisors[lineage_type].Length; ++i)
        {
            num_active_advisors += (s_active_advisors[lineage_type][i] == null) ? 0 : 1;
        }

        return num_active_advisors;
    }

    /// <summary>
    /// Counts across every lineage's slots, not just one lineage.
    /// </summary>
    public static int get_num_active_advisors(PerkType perk_type)
    {
        if (perk_type == PerkType.Invalid)
        {
            return 0;
        }

        int num_active_advisors = 0;
        foreach (var pair in s_active_advisors)
        {
            var active_advisors = pair.Value;
            for (int i = 0; i < active_advisors.Length; ++i)
            {
                if (active_advisors[i] != null && active_advisors[i].has_perk_type(perk_type))
                {
                    ++num_active_advisors;
                }
            }
        }
        return num_active_advisors;
    }

    public static void get_num_advisors_unlocked(LineageType lineage_type, bool include_global, out int num_owned, out int num_total)
    {
        num_owned = 0; num_total = 0;
        if (lineage_type == LineageType.Invalid)
        {
            return;
        }

        var advisors = get_advisors(lineage_type, include_global: include_global);
        num_total = advisors.Count;
        for (int i = 0; i < num_total; ++i)
        {
            num_owned += advisors[i].IsUnlocked ? 1 : 0;
        }
    }

    /// <summary>
    /// The outputs are reset before the call only because out parameters must be assigned; the
    /// inner overload assigns them again.
    /// </summary>
    public static void get_num_advisors_unlocked(FestivalType festival_type, bool is_gacha, out int num_owned, out int num_total)
    {
        num_owned = 0; num_total = 0;
        get_num_advisors_unlocked(get_unlock_type(festival_type, is_gacha), out num_owned, out num_total);
    }

    public static void get_num_advisors_unlocked(AdvisorUnlockType unlock_type, out int num_owned, out int num_total)
    {
        num_owned = 0; num_total = 0;
        if (unlock_type == AdvisorUnlockType.Invalid)
        {
            return;
        }

        for (int i = 0, iend = s_advisors.Count; i < iend; ++i)
        {
            var advisor = s_advisors[i];
            if (advisor.UnlockType == unlock_type)
            {
                num_owned += advisor.IsUnlocked ? 1 : 0;
                ++num_total;
            }
        }
    }

    /// <summary>
    /// Owned over total for advisors whose rarity lies in the inclusive range; three of four gives
    /// 0.75, and an empty range gives 0 instead of dividing by zero.
    /// </summary>
    public static float get_percent_owned(LineageType lineage_type, AdvisorRarity rarity_min, AdvisorRarity rarity_max, bool include_global)
    {
        var advisors = get_advisors(lineage_type, include_global: include_global);
        int num_advisors_owned = 0;
        int num_advisors_total = 0;
        for (int i = 0, iend = advisors.Count; i < iend; ++i)
        {
            var advisor = advisors[i];
            if (advisor.Rarity >= rarity_min &&
                advisor.Rarity <= rarity_max)
            {
                num_advisors_owned += advisor.IsUnlocked ? 1 : 0;
                ++num_advisors_total;
            }
        }
        return (num_advisors_total > 0) ? (float) num_advisors_owned / num_advisors_total : 0f;
    }

    public static bool is_every_advisor_maxed(PlayerResourceType player_resource_type)
    {
        switch (player_resource_type)
        {
            case PlayerResourceType.TokenGachaBronze:
            case PlayerResourceType.TokenGachaSilver:
            {
                return is_every_advisor_maxed(AdvisorRarity.ThreeStar, AdvisorRarity.FiveStar);
            }
            case PlayerResourceType.TokenGachaGold:
            {
                return is_every_advisor_maxed(AdvisorRarity.ThreeStar, AdvisorRarity.FiveStar);
            }
            default:
            {
                return false;
            }
        }
    }

    public static bool is_every_advisor_maxed(TierType tier_type)
    {
        switch (tier_type)
        {
            case TierType.Bronze: case TierType.Silver:
            {
                return is_every_advisor_maxed(AdvisorRarity.ThreeStar, AdvisorRarity.FiveStar);
            }
            case TierType.Gold:
            {
                return is_every_advisor_maxed(AdvisorRarity.ThreeStar, AdvisorRarity.FiveStar);
            }
            default:
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Checks every advisor in the inclusive rarity range and returns true if none is below max
    /// level, including when none match.
    /// </summary>
    public static bool is_every_advisor_maxed(AdvisorRarity rarity_min, AdvisorRarity rarity_max)
    {
        for (int i = 0, iend = s_advisors.Count; i < iend; ++i)
        {
            var advisor = s_advisors[i];
            if (advisor.Rarity >= rarity_min &&
                advisor.Rarity <= rarity_max &&
                !advisor.IsMaxLevel)
            {
                return false;
            }
        }
        return true;
    }

    // advisor can be null.
    public static bool is_active(AdvisorBase advisor)
    {
        if (advisor == null)
        {
            return false;
        }

        // Compares by reference across every lineage's slots, so this reports whether the advisor
        // is placed anywhere.
        for (int i = 0; i < EnumList.LINEAGE_TYPE.Length; ++i)
        {
            var lineage_type = EnumList.LINEAGE_TYPE[i];
            var active_advisors = s_active_advisors[lineage_type];
            for (int j = 0; j < active_advisors.Length; ++j)
            {
                if (ReferenceEquals(advisor, active_advisors[j]))
                {
                    return true;
                }
            }
        }

        return false;
    }

    // advisor can be null.
    public static bool is_active(AdvisorBase advisor, LineageType lineage_type)
    {
        if (advisor == null)
        {
            return false;
        }

        var active_advisors = s_active_advisors[lineage_type];
        for (int i = 0; i < active_advisors.Length; ++i)
        {
            if (ReferenceEquals(advisor, active_advisors[i]))
            {
                return true;
            }
        }

        return false;
    }

    // advisor can be null.
    public static void activate_advisor(LineageType lineage_type, int slot, AdvisorBase advisor)
    {
        if (lineage_type == LineageType.Invalid)
        {
            return;
        }
        if (!s_active_advisors[lineage_type].is_index_valid(slot))
        {
            return;
        }
        if (advisor != null && !advisor.IsUnlocked)
        {
            return;
        }
        if (advisor != null && advisor.LineageType != LineageType.Invalid && advisor.LineageType != lineage_type)
        {
            return;
        }
        if (is_active(advisor))
        {
            return;
        }

        var prev_advisor = s_active_advisors[lineage_type][slot];
        // The slot is cleared before the old advisor's on_deactivate runs, and the new advisor's
        // on_activate runs before it is stored.
        if (prev_advisor != null)
        {
            s_active_advisors[lineage_type][slot] = null;
            prev_advisor.on_deactivate(update_times: true);
        }
        if (advisor != null)
        {
            advisor.on_activate(lineage_type);
        }
        s_active_advisors[lineage_type][slot] = advisor;
        // Stores the id, or an empty string for a cleared slot, which load_active_advisors reads
        // back as empty.
        SaveSystem.set_string(SAVE_KEY_ACTIVE_ADVISORS[lineage_type][slot], (advisor != null) ? advisor.UniqueID : string.Empty);
        // Recomputed here because the passive bonus includes the AdvisorPassiveBonus perk of the
        // lineage's active advisors.
        update_passive_income_bonus(lineage_type);

        on_advisor_activated_event?.Invoke(lineage_type, slot, advisor, prev_advisor);
    }

    public static void activate_all_possible(LineageType lineage_type)
    {
        // Candidates are unlocked advisors of this lineage or global ones that are not active
        // anywhere.
        List<AdvisorBase> candidates = new List<AdvisorBase>(100);
        for (int i = 0; i < s_advisors.Count; ++i)
        {
            var advisor = s_advisors[i];
            if (!advisor.IsUnlocked) { }
            else if (advisor.LineageType != lineage_type && advisor.LineageType != LineageType.Invalid) { }
            else if (is_active(advisor)) { }
            else
            { 
                candidates.Add(advisor);
            }
        }
        SortingHelper.sort(candidates, SortType.Weight, ascending: true);
        // Fills slots from 0 upward, replacing any current occupant, until all SLOT_COUNT slots
        // are processed or the candidates run out; activate_advisor may still refuse one.
        for (int i = 0; i < SLOT_COUNT && candidates.Count > 0; ++i)
        {
            var advisor = candidates.pop();
            activate_advisor(lineage_type, i, advisor);
        }
    }

    public static double get_total_value(PerkType perk_type, LineageType lineage_type, KingdomType kingdom_type = KingdomType.Invalid, BuildingDefinitionFranchise franchise_definition = null, TierType tier_type = TierType.Invalid)
    {
        if (perk_type == PerkType.Invalid)
        {
            return 0d;
        }

        // Additive perks start from 0 and sum, the others start from 1 and multiply, so with no
        // active advisors the result is the neutral value.
        bool is_additive = PerkBase.is_additive(perk_type);
        double total_value = is_additive ? 0d : 1d;

        // + 1 to skip LineageType.Invalid
        int lt_first = (lineage_type == LineageType.Invalid) ? 0 : (int)lineage_type + 1;
        // Indexes LINEAGE_TYPE with the enum value plus one; for a lineage with value 1 this reads
        // only index 2. Invalid walks the first Length - 1 entries instead.
        int lt_range = (lineage_type == LineageType.Invalid) ? EnumList.LINEAGE_TYPE.Length - 1 : 1;
        for (int i = lt_first, iend = lt_first + lt_range; i < iend; ++i)
        {
            lineage_type = EnumList.LINEAGE_TYPE[i];
            for (int j = 0; j < s_active_advisors[lineage_type].Length; ++j)
            {
                var advisor = s_active_advisors[lineage_type][j];
                if (advisor == null)
                {
                    continue;
                }
                double advisor_value = s_active_advisors[lineage_type][j].get_total_value(perk_type, lineage_type, kingdom_type, franchise_definition, tier_type);
                if (is_additive)
                {
                    total_value += advisor_value;
                }
                else
                {
                    total_value *= advisor_value;
                }
            }
        }

        // Income is scaled by one plus the passive bonus of the lineage_type variable, which the
        // loop above has set to the last lineage it read.
        if (perk_type == PerkType.Income)
        {
            total_value *= (get_passive_income_bonus(lineage_type) + 1d);
        }

        return total_value;
    }

    public static double get_passive_income_bonus(LineageType lineage_type)
    {
        return (lineage_type == LineageType.Invalid) ? 0d : s_passive_income_bonus[lineage_type];
    }

    // DEBUG ONLY! NOT INTENDED FOR RETAIL USE!
    [System.Diagnostics.Conditional("UNITY_EDITOR"), System.Diagnostics.Conditional("DEBUG")]
    public static void debug_unlock_all()
    {
        for (int i = 0; i < s_advisors.Count; ++i)
        {
            if (!s_advisors[i].IsUnlocked)
            {
                s_advisors[i].increment_count(1, AdvisorSource.Debug);
            }
        }
    }

    // DEBUG ONLY! NOT INTENDED FOR RETAIL USE!
    [System.Diagnostics.Conditional("UNITY_EDITOR"), System.Diagnostics.Conditional("DEBUG")]
    public static void debug_level_up_all()
    {
        for (int i = 0; i < s_advisors.Count; ++i)
        {
            if (!s_advisors[i].IsMaxLevel)
            {
                // Adds the gap between the next and current level requirement, at least one; with
                // requirements 4 and 2 it adds 2.
                int count_to_add = Mathf.Max(1 /*Just in case if(a == b) instead of if(a>=b) */, s_advisors[i].LevelRequirementNext - s_advisors[i].LevelRequirementCurrent);
                s_advisors[i].increment_count(count_to_add, AdvisorSource.Debug);
            }
        }
    }
    // UNITY EDITOR

    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    public void editor_sort(SortType sort_type)
    {
        for (int i = 0; i < m_advisor_definitions.Count; ++i)
        {
            var advisor_definition = m_advisor_definitions[i];
            // Sorts each definition's list in place in descending order.
            SortingHelper.sort(advisor_definition.Advisors, sort_type, ascending: false);
        }
    }

    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    public void editor_sort_rarity()
    {
        for (int i = 0; i < m_advisor_definitions.Count; ++i)
        {
            var advisor_definition = m_advisor_definitions[i];
            advisor_definition.Advisors.Sort((x, y) =>
            {
                return AdvisorBase.compare(x, y, AdvisorSortType.Rarity, PerkType.Invalid, ascending: false);
            });
        }
    }

    /// <summary>
    /// The parameterless override does nothing; the work is in the overload taking
    /// validate_filenames.
    /// </summary>
    public override void editor_validate()
    {
        // Do nothing
    }

    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    public void editor_validate(bool validate_filenames)
    {
        if (validate_filenames)
        {
            GameHelperTycoon.set_asset_database_dirty();
        }

        // First pass copies into each definition the advisors of every other definition whose
        // lineage matches it, so misplaced entries gather in the right list. The lambdas capture
        // i, which is safe here because FindAll and RemoveAll run at once.
        for (int i = 0; i < m_advisor_definitions.Count; ++i)
        {
            for (int j = 0; j < m_advisor_definitions.Count; ++j)
            {
                if (!ReferenceEquals(m_advisor_definitions[i], m_advisor_definitions[j]))
                {
                    m_advisor_definitions[i].Advisors.AddRange(m_advisor_definitions[j].Advisors.FindAll(x => { return x.LineageType == m_advisor_definitions[i].LineageType; }));
                }
            }
        }
        // Second pass drops entries whose lineage does not match their definition, including those
        // just copied out, and any with the id DELETE_ME.
        for (int i = 0; i < m_advisor_definitions.Count; ++i)
        {
            m_advisor_definitions[i].Advisors.RemoveAll(x => { return x.LineageType != m_advisor_definitions[i].LineageType || x.UniqueID == "DELETE_ME"; });
        }
    }

    #region Private Functions
    /// <summary>
    /// Resets then sums the level bonus of every unlocked advisor in s_advisors, regardless of
    /// lineage, then adds the unlocked count times the lineage's AdvisorPassiveBonus total. Two
    /// unlocked advisors with level bonuses 0.1 and 0.2 and a perk total of 0.05 give 0.3 + 2 *
    /// 0.05 = 0.4.
    /// </summary>
    static void update_passive_income_bonus(LineageType lineage_type)
    {
        if (lineage_type == LineageType.Invalid)
        {
            return;
        }

        s_passive_income_bonus[lineage_type] = 0d;
        int num_owned = 0;
        for (int i = 0; i < s_advisors.Count; ++i)
        {
            if (s_advisors[i].IsUnlocked)
            {
                s_passive_income_bonus[lineage_type] += get_level_bonus(s_advisors[i].Level);
                ++num_owned;
            }
        }
        s_passive_income_bonus[lineage_type] += num_owned * get_total_value(PerkType.AdvisorPassiveBonus, lineage_type);

        on_advisor_passive_bonus_changed_event?.Invoke();
    }

    /// <summary>
    /// Subscribed from Awake, before setup; the listeners rely on setup having created the slot
    /// arrays.
    /// </summary>
    static void add_listeners()
    {
        AdvisorBase.on_advisor_count_changed_event += on_advisor_count_changed_listener;
        KingdomManager.on_lineage_changed_event += on_lineage_changed_listener;
    }

    static void load_active_advisors()
    {
        // Starts at index 1, skipping the first entry of LINEAGE_TYPE.
        for (int l = 1; l < EnumList.LINEAGE_TYPE.Length; ++l)
        {
            var lineage_type = EnumList.LINEAGE_TYPE[l];
            for (int i = 0; i < SLOT_COUNT; ++i)
            {
                // Any advisor already in the slot is deactivated first without updating times, so
                // calling this again does not leave stale activations.
                if (s_active_advisors[lineage_type][i] != null)
                {
                    s_active_advisors[lineage_type][i].on_deactivate(false);
                }
                string advisor_id = SaveSystem.get_string(SAVE_KEY_ACTIVE_ADVISORS[lineage_type][i], string.Empty);
                if (string.IsNullOrEmpty(advisor_id))
                {
                    SaveSystem.set_string(SAVE_KEY_ACTIVE_ADVISORS[lineage_type][i], string.Empty);
                    s_active_advisors[lineage_type][i] = null;
                }
                else
                {
                    var advisor = s_advisors.Find(x => { return x.UniqueID == advisor_id; });
                    // An id no longer in s_advisors, or an advisor of another lineage, clears both
                    // the slot and its save key so the bad entry is not read again.
                    if (advisor == null || (advisor.LineageType != LineageType.Invalid && advisor.LineageType != lineage_type))
                    {
                        SaveSystem.set_string(SAVE_KEY_ACTIVE_ADVISORS[lineage_type][i], string.Empty);
                        s_active_advisors[lineage_type][i] = null;
                    }
                    else
                    {
                        s_active_advisors[lineage_type][i] = advisor;
                        advisor.on_activate(lineage_type);
                    }
                }
            }
        }
    }
    #endregion

    #region Event Listeners
    /// <summary>
    /// The bonus is recomputed for the active lineage on every count change. The changed advisor is
    /// then offered to the first empty slot of the active lineage; activate_advisor refuses it if
    /// locked or already active, so repeated changes do not place it twice.
    /// </summary>
    static void on_advisor_count_changed_listener(AdvisorBase advisor, bool is_new_level, bool is_new_unlock, AdvisorSource source)
    {
        update_passive_income_bonus(KingdomManager.ActiveLineage);
        if (advisor.LineageType != LineageType.Invalid && advisor.LineageType != KingdomManager.ActiveLineage)
        {
            return;
        }

        // Array.IndexOf with null finds the first empty slot, or -1 when every slot is filled.
        int advisor_slot = System.Array.IndexOf(s_active_advisors[KingdomManager.ActiveLineage], null);
        if (advisor_slot >= 0)
        {
            activate_advisor(KingdomManager.ActiveLineage, advisor_slot, advisor);
        }
    }

    /// <summary>
    /// Fills empty slots of the new lineage in slot order from its lineage-plus-global list.
    /// </summary>
    static void on_lineage_changed_listener(LineageType previous_lineage_type, LineageType new_lineage_type)
    {
        var advisors = get_advisors(new_lineage_type, include_global: true);
        // The cursor is shared across slots, so each candidate is tried once; it advances even
        // when activate_advisor refuses, and a slot with an occupant is skipped without moving it.
        int advisor_id = 0;
        for (int i = 0; i < SLOT_COUNT; ++i)
        {
            while (advisor_id < advisors.Count && s_active_advisors[new_lineage_type][i] == null)
            {
                var advisor = advisors[advisor_id];
                if (advisor.IsUnlocked && !is_active(advisor))
                {
                    activate_advisor(new_lineage_type, i, advisors[advisor_id]);
                }
                ++advisor_id;
            }
        }
    }
    #endregion

    #region MonoBehaviourSingleton
    protected override void Awake()
    {
        base.Awake();
        // Listeners are attached before the lists exist; they only read them when events fire.
        add_listeners();

        // setup
        int count = 0;
        List<AdvisorBase> advisors_global = null;
        // Separate Global Advisors and add current lineage Advisors
        for (int i = 0; i < m_advisor_definitions.Count; ++i)
        {
            var advisor_definition = m_advisor_definitions[i];
            // The global definition is not skipped: it is also stored under Invalid in
            // s_lineage_advisors and counted, so global advisors end up in s_advisors and
            // get_advisors(Invalid) returns them.
            if (advisor_definition.LineageType == LineageType.Invalid)
            {
                advisors_global = advisor_definition.Advisors;
            }
            else if (!KingdomManager.is_lineage_available(advisor_definition.LineageType))
            {
                continue;
            }
            s_lineage_advisors[advisor_definition.LineageType] = advisor_definition.Advisors;
            count += advisor_definition.Advisors.Count;
        }
        // Initialize Advisor List
        s_advisors = new List<AdvisorBase>(count);

        // advisors_global must have been set by a definition with lineage Invalid, since AddRange
        // throws on a null collection.
        foreach (var pair in s_lineage_advisors)
        {
            s_advisors.AddRange(pair.Value);

            if (pair.Key != LineageType.Invalid)
            {
                // A new list is made so appending the global advisors leaves the lineage-only list
                // in s_lineage_advisors unchanged.
                s_lineage_and_global_advisors[pair.Key] = new List<AdvisorBase>(pair.Value);
                s_lineage_and_global_advisors[pair.Key].AddRange(advisors_global);
            }
        }

        // Initialize Dictionaries
        for (int l = 0; l < EnumList.LINEAGE_TYPE.Length; ++l)
        {
            // Every lineage gets at least an empty list, so get_advisors and the loops in setup
            // never hit a missing key.
            var lineage_type = EnumList.LINEAGE_TYPE[l];
            if (!s_lineage_advisors.ContainsKey(lineage_type))
            {
                s_lineage_advisors[lineage_type] = new List<AdvisorBase>();
            }
            if (!s_lineage_and_global_advisors.ContainsKey(lineage_type))
            {
                s_lineage_and_global_advisors[lineage_type] = new List<AdvisorBase>();
            }
        }
    }
    #endregion
}
