/*
 * Shows economy and advisor statistics for the active lineage, filling every label from the
 * managers and Statistics on each refresh, which runs when the screen starts to show. Three
 * helpers scan the unlocked advisors to pick the one with the most activation time, the one with
 * the least, and the most recently unlocked; each returns null when no advisor is unlocked, and
 * the labels then read LABEL_NONE.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScreenStats : ScreenBase
{
    #region Inspector
    [SerializeField] private UILabel m_label_income_per_second = null;
    [SerializeField] private UILabel m_label_num_franchises_current = null;
    [SerializeField] private UILabel m_label_currency_prestige = null;
    [SerializeField] private UILabel m_label_currency_prestige_value = null;
    [SerializeField] private UILabel m_label_currency_prestige_bonus = null;
    [SerializeField] private UILabel m_label_currency_prestige_bonus_value = null;
    [SerializeField] private UILabel m_label_income_earned = null;
    [SerializeField] private UILabel m_label_num_franchises_purchased = null;
    [SerializeField] private UILabel m_label_income_per_second_max = null;
    [SerializeField] private UILabel m_label_franchise_level_max = null;
    [SerializeField] private UILabel m_label_kingdom_max = null;
    [SerializeField] private UILabel m_label_income_per_second_kingdom = null;
    [SerializeField] private UILabel m_label_num_houses_purchased = null;
    [SerializeField] private UILabel m_label_num_advisors = null;
    [SerializeField] private UILabel m_label_advisor_most_recent = null;
    [SerializeField] private UILabel m_label_advisor_favorite = null;
    [SerializeField] private UILabel m_label_advisor_least_favorite = null;
    #endregion

    #region Events
    public void on_achievements_click()
    {
        // Dismisses this screen before opening achievements.
        dismiss();
        ScreenManager.show<ScreenAchievements>();
    }
    #endregion

    #region Show & Refresh
    public override void refresh()
    {
        base.refresh();

        // All lookups below use the active lineage, and its soft and prestige currencies are
        // picked from per-lineage tables.
        LineageType lineage = KingdomManager.ActiveLineage;
        PlayerResourceType currency = KingdomManager.CURRENCY_SOFT[lineage];
        PlayerResourceType prestige = KingdomManager.CURRENCY_PRESTIGE[lineage];

        UIHelper.set_value(m_label_income_per_second, currency, BuildingManager.IncomePerSecond, 0, 2);
        UIHelper.set_value(m_label_num_franchises_current, BuildingManager.get_purchased_count(BuildingType.Franchise, lineage));
        // The prestige headers use the plural display name of that lineage's prestige currency.
        UIHelper.set_loc(m_label_currency_prestige, "PHRASE_CURRENT_PRESTIGE_CURRENCY", 
            StringDefinitions.DISPLAY_NAMES_PLAYER_RESOURCE_PLURAL[prestige]);
        UIHelper.set_value(m_label_currency_prestige_value, prestige, PlayerResourceManager.get_amount(prestige), 0, 2);
        UIHelper.set_loc(m_label_currency_prestige_bonus, "PHRASE_CURRENT_PRESTIGE_CURRENCY_BONUS", 
            StringDefinitions.DISPLAY_NAMES_PLAYER_RESOURCE_PLURAL[prestige]);
        UIHelper.set_percent(m_label_currency_prestige_bonus_value, PlayerManager.get_prestige_income_bonus(lineage), 0);
        UIHelper.set_value(m_label_income_earned, currency, Statistics.get_num_acquired(currency), 0, 2);
        UIHelper.set_value(m_label_num_franchises_purchased, Statistics.get_num_purchases(lineage, BuildingType.Franchise));
        UIHelper.set_value(m_label_income_per_second_max, currency, BuildingManager.MaxIncomePerSecond, 0, 2);

        FranchiseType franchise_type = Statistics.get_max_level_franchise_type(lineage);
        // Shows LABEL_NONE when no franchise type is recorded; otherwise it shows the text "level;
        // franchise name".
        if (franchise_type == FranchiseType.Invalid)
        {
            UIHelper.set_loc(m_label_franchise_level_max, "LABEL_NONE");
        }
        else
        {
            UIHelper.set_value(m_label_franchise_level_max, System.String.Format("{0}; {1}", Statistics.get_max_level_franchise(lineage), StringDefinitions.DISPLAY_NAMES_FRANCHISE[franchise_type]));
        }

        UIHelper.set_value(m_label_kingdom_max, StringDefinitions.DISPLAY_NAMES_KINGDOM[KingdomManager.get_max_kingdom_unlocked(lineage)]);
        // The kingdom comes from Statistics, but its income per second is read live from
        // KingdomManager.
        KingdomType kingdom_type = Statistics.get_max_income_per_second_kingdom_type(lineage);
        double kingdom_income_per_second = KingdomManager.get_income_per_second(kingdom_type);
        string kingdom_value_string = StringDefinitions.build_string(currency, kingdom_income_per_second, 0, 2);
        UIHelper.set_value(m_label_income_per_second_kingdom, System.String.Format("{0}; {1}", kingdom_value_string, StringDefinitions.DISPLAY_NAMES_KINGDOM[kingdom_type]));
        UIHelper.set_value(m_label_num_houses_purchased, Statistics.get_num_purchases(lineage, BuildingType.House));

        UIHelper.set_value(m_label_num_advisors, AdvisorManager.NumAdvisorsUnlocked);

        AdvisorBase most_recent_advisor = get_newest_advisor();
        UIHelper.set_value(m_label_advisor_most_recent, most_recent_advisor != null ? most_recent_advisor.DisplayName : Localization.Get("LABEL_NONE"));

        AdvisorBase favorite_advisor = get_favorite_advisor();
        UIHelper.set_value(m_label_advisor_favorite, favorite_advisor != null ? favorite_advisor.DisplayName : Localization.Get("LABEL_NONE"));

        AdvisorBase least_favorite_advisor = get_least_favorite_advisor();
        // Reads LABEL_NONE when the least favorite is the favorite. For example, with one unlocked
        // advisor both helpers return it, so only the favorite label names it.
        UIHelper.set_value(m_label_advisor_least_favorite, least_favorite_advisor != null && least_favorite_advisor != favorite_advisor ? 
            least_favorite_advisor.DisplayName : Localization.Get("LABEL_NONE"));
    }

    protected override void on_show_start()
    {
        base.on_show_start();

        refresh();
    }
    #endregion

    /// <summary>
    /// Picks the unlocked advisor with the most SecondsActivated. The comparison is strict, so on a
    /// tie the earlier advisor in the list stays.
    /// </summary>
    private AdvisorBase get_favorite_advisor()
    {
        AdvisorBase favorite = null;

        List<AdvisorBase> advisors = AdvisorManager.Advisors;
        for(int i = 0, count = advisors.Count; i < count; i++) 
        {
            AdvisorBase advisor = advisors[i];
            if(!advisor.IsUnlocked)
            {
                continue;
            }

            if(favorite == null)
            {
                favorite = advisor;
            }
            else if(advisor.SecondsActivated > favorite.SecondsActivated)
            {
                favorite = advisor;
            }
        }

        return favorite;
    }

    /// <summary>
    /// Picks the unlocked advisor with the fewest SecondsActivated. A tie goes to the smaller
    /// TimeUnlocked; if both values tie, the earlier advisor in the list stays.
    /// </summary>
    private AdvisorBase get_least_favorite_advisor()
    {
        AdvisorBase least_favorite = null;

        List<AdvisorBase> advisors = AdvisorManager.Advisors;
        for(int i = 0, count = advisors.Count; i < count; i++) 
        {
            AdvisorBase advisor = advisors[i];
            if(!advisor.IsUnlocked)
            {
                continue;
            }

            if(least_favorite == null)
            {
                least_favorite = advisor;
            }
            else if(advisor.SecondsActivated < least_favorite.SecondsActivated)
            {
                least_favorite = advisor;
            }
            else if(advisor.SecondsActivated == least_favorite.SecondsActivated && advisor.TimeUnlocked < least_favorite.TimeUnlocked)
            {
                least_favorite = advisor;
            }
        }

        return least_favorite;
    }

    /// <summary>
    /// Picks the unlocked advisor with the largest TimeUnlocked; on a tie the earlier advisor in
    /// the list stays.
    /// </summary>
    private AdvisorBase get_newest_advisor()
    {
        AdvisorBase recent_advisor = null;

        List<AdvisorBase> advisors = AdvisorManager.Advisors;
        for(int i = 0, count = advisors.Count; i < count; i++) 
        {
            AdvisorBase advisor = advisors[i];
            if(!advisor.IsUnlocked)
            {
                continue;
            }

            if(recent_advisor == null)
            {
                recent_advisor = advisor;
            }
            else if(advisor.TimeUnlocked > recent_advisor.TimeUnlocked)
            {
                recent_advisor = advisor;
            }
        }

        return recent_advisor;
    }
}
