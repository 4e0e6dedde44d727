/*
 * Holds each lineage's prestige perks in two orders, by weight and by unadjusted cost, and answers
 * queries over them. setup must run before any query. It first runs the save patches, then in
 * release builds drops debug-only perks. It stores each lineage's serialized list itself as the
 * weight-sorted view, plus a copy sorted by cost. get_total_value folds active, relevant perks
 * into one modifier, while deactivate_all_perks and reactivate_previous_perks share
 * s_previous_perks to switch a lineage's active perks off and back on.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

public class PerkManager : MonoBehaviourSingleton<PerkManager>
{
    [SerializeField]
    private List<PerkDefinitionLineage> m_perks;

    /// <summary>
    /// Keyed by lineage; indexing a lineage that setup did not store throws KeyNotFoundException.
    /// </summary>
    private static Dictionary<LineageType, List<PerkPrestige>> s_lineage_perks_cost_sorted = new Dictionary<LineageType, List<PerkPrestige>>(2);
    private static Dictionary<LineageType, List<PerkPrestige>> s_lineage_perks = new Dictionary<LineageType, List<PerkPrestige>>(2);

    /// <summary>
    /// Perks switched off by the last deactivate_all_perks call, kept for
    /// reactivate_previous_perks.
    /// </summary>
    private static List<PerkPrestige> s_previous_perks = null;

    /// <summary>
    /// Returns the stored list itself, which is the serialized list, so any change a caller makes
    /// persists.
    /// </summary>
    public static List<PerkPrestige> get_perks(LineageType lineage_type)
    {
        return s_lineage_perks[lineage_type];
    }

    public static int get_num_perks(PlayerResourceType player_resource_type, bool is_active)
    {
        // Non-prestige currencies have no perks, so the count is 0.
        if (!PlayerResourceManager.is_currency_prestige(player_resource_type))
        {
            return 0;
        }

        LineageType lineage_type = KingdomManager.get_lineage_type(player_resource_type);
        return get_num_perks(lineage_type, is_active);
    }

    public static int get_num_perks(LineageType lineage_type, bool is_active)
    {
        int count = 0;

        List<PerkPrestige> perks = s_lineage_perks[lineage_type];
        for (int a = 0; a < perks.Count; a++)
        {
            if (perks[a].IsActive == is_active)
            {
                count++;
            }
        }

        return count;
    }

    /// <summary>
    /// Combines the active perks relevant to the query into one value. Reduction types start each
    /// bucket at 1 and multiply by (1 - Value); other types start at 0 and add Value. Perks fall
    /// into kingdom, franchise type, franchise category or default buckets, and each positive
    /// non-default bucket then multiplies the default result. An Invalid perk type returns 0.
    /// </summary>
    public static double get_total_value(PerkType perk_type, LineageType lineage_type, KingdomType kingdom_type = KingdomType.Invalid, BuildingDefinitionFranchise franchise_definition = null, TierType tier_type = TierType.Invalid)
    {
        if (perk_type == PerkType.Invalid)
        {
            return 0f;
        }

        bool is_reduction = PerkBase.is_reduction(perk_type);
        double default_value = is_reduction ? 1f : 0f;
        double value_multiplier = is_reduction ? 1f : 0f;
        double value_multiplier_franchise = is_reduction ? 1f : 0f;
        double value_multiplier_franchise_category = is_reduction ? 1f : 0f;

        for (int a = 0; a < s_lineage_perks[lineage_type].Count; a++)
        {
            PerkPrestige perk = s_lineage_perks[lineage_type][a];
            if (!perk.IsActive || !perk.is_relevant(perk_type, kingdom_type, franchise_definition, tier_type))
            {
                continue;
            }

            if (perk.KingdomType != KingdomType.Invalid)
            {
                value_multiplier = is_reduction ? value_multiplier * (1f - perk.Value) : value_multiplier + perk.Value;
            }
            else if (perk.FranchiseType != FranchiseType.Invalid)
            {
                value_multiplier_franchise = is_reduction ? value_multiplier_franchise * (1f - perk.Value) : value_multiplier_franchise + perk.Value;
            }
            else if (perk.FranchiseCategory != FranchiseCategory.Invalid)
            {
                value_multiplier_franchise_category = is_reduction ? value_multiplier_franchise_category * (1f - perk.Value) : value_multiplier_franchise_category + perk.Value;
            }
            else
            {
                default_value = is_reduction ? default_value * (1f - perk.Value) : default_value + perk.Value;
            }
        }

        double value = default_value;
        // When any bucket is positive, a default of 0 is replaced by 1 so the buckets still apply.
        // Example: an additive default of 0.5 with a kingdom bucket of 2 gives 1.0, and with no
        // default perks the same bucket gives 2. For reductions, a default perk of 0.2 and a
        // franchise perk of 0.5 give 0.8 × 0.5 = 0.4.
        if (value_multiplier > 0f || value_multiplier_franchise > 0f || value_multiplier_franchise_category > 0f)
        {
            value = default_value != 0f ? default_value : 1f;
        }

        if (value_multiplier > 0f)
        {
            value *= value_multiplier;
        }

        if (value_multiplier_franchise > 0f)
        {
            value *= value_multiplier_franchise;
        }

        if (value_multiplier_franchise_category > 0f)
        {
            value *= value_multiplier_franchise_category;
        }

        return value;
    }

    /// <summary>
    /// Walks the cost-sorted perks of the currency's lineage, adding the adjusted cost of each perk
    /// priced in that currency up to the first inactive one. That perk's cost is added too, plus
    /// its requirement if currency_prestige falls short, and the walk stops. Example: active perks
    /// costing 10 and 20, then an inactive one costing 50 with requirement 100, with 40 in hand
    /// give 10 + 20 + 50 + 100 = 180.
    /// </summary>
    public static double calculate_cost_purchase_all_plus_one(PlayerResourceType currency_prestige_type, double currency_prestige)
    {
        double cost = 0f;
        List<PerkPrestige> perks = s_lineage_perks_cost_sorted[KingdomManager.get_lineage_type(currency_prestige_type)];
        for (int a = 0; a < perks.Count; a++)
        {
            PerkPrestige perk = perks[a];
            if (perk.PlayerResourceType != currency_prestige_type)
            {
                continue;
            }

            // The cost is added before the active check, so active perks count toward the total as
            // well.
            cost += perk.get_cost(apply_coefficients: true).Amount;
            if (perk.IsActive)
            {
                continue;
            }

            PlayerResourceChangeData perk_requirement = perk.get_requirement(apply_coefficients: true);
            if (currency_prestige < perk_requirement.Amount)
            {
                cost += perk_requirement.Amount;
            }

            // Only the first inactive perk in cost order is included.
            break;
        }

        return cost;
    }

    /// <summary>
    /// Switches off every active perk of the currency's lineage and remembers them; a second call
    /// before reactivate_previous_perks replaces that record.
    /// </summary>
    public static void deactivate_all_perks(PlayerResourceType currency_prestige_type)
    {
        LineageType lineage_type = KingdomManager.get_lineage_type(currency_prestige_type);
        List<PerkPrestige> perks = s_lineage_perks[lineage_type];

        if (s_previous_perks == null)
        {
            s_previous_perks = new List<PerkPrestige>(s_lineage_perks[lineage_type].Count);
        }
        else
        {
            s_previous_perks.Clear();
        }

        for (int a = 0; a < perks.Count; a++)
        {
            if (perks[a].IsActive)
            {
                s_previous_perks.Add(perks[a]);
                perks[a].deactivate();
            }
        }
    }

    /// <summary>
    /// Turns the remembered perks back on with the Rebuild source and then forgets them; does
    /// nothing if deactivate_all_perks never ran.
    /// </summary>
    public static void reactivate_previous_perks()
    {
        if (s_previous_perks == null)
        {
            return;
        }

        for (int a = 0; a < s_previous_perks.Count; a++)
        {
            s_previous_perks[a].activate(PerkPrestige.ActivateSource.Rebuild);
        }

        s_previous_perks.Clear();
    }

    public static void setup()
    {
        // Save patches run before the lists are built.
        patch();

        List<PerkDefinitionLineage> perks = MonoBehaviourSingleton<PerkManager>.Data.m_perks;
        for (int a = 0; a < perks.Count; a++)
        {
            PerkDefinitionLineage perk = perks[a];
            LineageType lineage_type = perk.LineageType;
            
            if (DebugManager.IsReleaseBuild)
            {
                // Removes debug-only perks from the serialized list itself, so both views built
                // below exclude them.
                perk.Perks.RemoveAll(x => x.IsDebugOnly);
            }

            // A later definition with the same lineage replaces the lists of an earlier one.
            s_lineage_perks[lineage_type] = perk.Perks;
            // A separate copy, so sorting by cost leaves the weight order of the stored list
            // untouched.
            s_lineage_perks_cost_sorted[lineage_type] = new List<PerkPrestige>(perk.Perks);

            SortingHelper.sort(s_lineage_perks[lineage_type], SortType.Weight);
            // Sorted on unadjusted cost; List.Sort is not stable, so perks of equal cost may end
            // up in any order.
            s_lineage_perks_cost_sorted[lineage_type].Sort((x, y) => x.get_cost(apply_coefficients: false).Amount.CompareTo(y.get_cost(apply_coefficients: false).Amount));
        }
    }

    /// <summary>
    /// Calls to this method are compiled in only when UNITY_EDITOR is defined.
    /// </summary>
    [Conditional("UNITY_EDITOR")]
    public void editor_sort(SortType sort_type)
    {
        for (int a = 0; a < m_perks.Count; a++)
        {
            SortingHelper.sort(m_perks[a].Perks, sort_type);
        }
    }

    public override void editor_validate()
    {
        // Clears PerkPrestige's unique id dictionary before the regrouping below.
        PerkPrestige.editor_clear_unique_id_dictionary();

        // Each definition takes all perks of its own lineage from the other definitions; the next
        // loop then drops perks of other lineages and those whose UniqueID is "DELETE_ME", leaving
        // every perk under its own lineage.
        for (int a = 0; a < m_perks.Count; a++)
        {
            for (int b = 0; b < m_perks.Count; b++)
            {
                if (m_perks[a] != m_perks[b])
                {
                    m_perks[a].Perks.AddRange(m_perks[b].Perks.FindAll(x => x.LineageType == m_perks[a].LineageType));
                }
            }
        }

        for (int a = 0; a < m_perks.Count; a++)
        {
            m_perks[a].Perks.RemoveAll(x => x.LineageType != m_perks[a].LineageType || x.UniqueID == "DELETE_ME");
        }
    }

    /// <summary>
    /// Runs each lineage definition's own patch first; only then, and only for installs up to a
    /// fixed cutoff, does it rewrite legacy save keys.
    /// </summary>
    private static void patch()
    {
        List<PerkDefinitionLineage> lineages = MonoBehaviourSingleton<PerkManager>.Data.m_perks;
        for (int a = 0; a < lineages.Count; a++)
        {
            lineages[a].patch();
        }

        // Only patch installs from before 2/1/2017
        if (Main.InstallDate > new DateTime(2017, 2, 1))
        {
            return;
        }

        const string PERK_INDEPENDENT_YOUTH = "Perk120";
        const string PERK_YOUTH_WITHOUT_BORDERS = "Perk200";
        // If the first key is set, the second is set to true; neither key is ever cleared here.
        if (SaveSystem.get_bool(PERK_INDEPENDENT_YOUTH, false))
        {
            SaveSystem.set_bool(PERK_YOUTH_WITHOUT_BORDERS, true);
        }

        const string PERK_VAULT_STORM_RESILIENCE = "Perk0014";
        const string PERK_VAULT_STORM_COOLING = "Perk004";
        // Calls patch_bool in CopyOld mode with an older and a newer key name.
        SaveSystem.patch_bool(PERK_VAULT_STORM_RESILIENCE, PERK_VAULT_STORM_COOLING, SavePatchType.CopyOld);

        const string PERK_PRIVATIZED_PRISONS_1 = "Perk1140";
        const string PERK_PRIVATIZED_PRISONS = "Perk140";
        SaveSystem.patch_bool(PERK_PRIVATIZED_PRISONS_1, PERK_PRIVATIZED_PRISONS, SavePatchType.CopyOld);
    }
}
