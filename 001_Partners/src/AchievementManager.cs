/*
 * Tracks the game's achievements in two layers: in-game tiered achievements gathered from
 * per-lineage definitions, and a fixed table of social achievements reported through
 * AchievementsManager. setup must run first. It hooks the event listeners, builds and weight-sorts
 * the in-game list from lineages that are Invalid or available, and sets each entry up. It then
 * initializes AchievementsManager and starts a coroutine that calls check_achievements every 0.2
 * seconds. Social entries are registered only after a social login completes; from then on, each
 * poll made while logged in completes any entry whose statistic has reached its goal, and Master
 * of the Universe follows once every entry is complete.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AchievementManager : MonoBehaviourSingleton<AchievementManager>
{
    /// <summary>
    /// A meta-achievement outside the social table; it is registered by init_social_achievements
    /// and completed only when every table entry is complete.
    /// </summary>
    private const string ACHIEVEMENT_MASTER_OF_THE_UNIVERSE = "Master of the Universe";

    /// <summary>
    /// One social achievement, reached when the statistic it names, read for LineageType or
    /// globally, is at least GoalValue.
    /// </summary>
    private class AchievementSocial
    {
        public string Id { get; set; }
        public StatisticType StatisticType { get; set; }
        public LineageType LineageType { get; set; }
        public double GoalValue { get; set; }
    }

    private const float POLL_RATE = 0.2f;
    /// <summary>
    /// A single shared wait object, so each poll iteration does not allocate a new WaitForSeconds.
    /// </summary>
    private static readonly YieldInstruction WAIT_FOR_POLL = new WaitForSeconds(POLL_RATE);

    [SerializeField]
    private List<AchievementDefinitionLineage> m_achievement_definitions;

    /// <summary>
    /// Null until setup runs, so calling localize_strings or check_achievements before then
    /// dereferences null.
    /// </summary>
    private static List<Achievement> s_achievements = null;
    /// <summary>
    /// Set once by init_social_achievements; until then the social half of check_achievements and
    /// the completion listener do nothing.
    /// </summary>
    private static bool s_social_achievments_added = false;

    /// <summary>
    /// Recomputed from zero on every check_achievements call, counting only incomplete achievements
    /// that can currently be claimed.
    /// </summary>
    public static int NumUnclaimedAchievements { get; private set; }
    public static List<Achievement> Achievements { get { return s_achievements; } }

    /// <summary>
    /// Holds 34 social entries. An Invalid LineageType makes check_achievements read the statistic
    /// globally when Statistics supports that; for example, Tapitalism 2 completes once the global
    /// Taps count reaches 100,000.
    /// </summary>
    private static AchievementSocial[] s_achievements_social = new[] {
        // Houses
        new AchievementSocial { Id = "Wheelhouse", StatisticType = StatisticType.PurchasedHouseB, LineageType = LineageType.Earth, GoalValue = 1 },
        new AchievementSocial { Id = "Government Spending", StatisticType = StatisticType.PurchasedHouseC, LineageType = LineageType.Earth, GoalValue = 1 },
        new AchievementSocial { Id = "A-Lister", StatisticType = StatisticType.PurchasedHouseD, LineageType = LineageType.Earth, GoalValue = 1 },
        new AchievementSocial { Id = "Tapanese Empire", StatisticType = StatisticType.PurchasedHouseE, LineageType = LineageType.Earth, GoalValue = 1 },
        new AchievementSocial { Id = "Island Getaway", StatisticType = StatisticType.PurchasedHouseF, LineageType = LineageType.Earth, GoalValue = 1 },
        new AchievementSocial { Id = "Flying Fortress", StatisticType = StatisticType.PurchasedHouseG, LineageType = LineageType.Earth, GoalValue = 1 },
        new AchievementSocial { Id = "Off-Planet Banking", StatisticType = StatisticType.PurchasedHouseH, LineageType = LineageType.Earth, GoalValue = 1 },

        // Taps
        new AchievementSocial { Id = "Tapitalism 1", StatisticType = StatisticType.Taps, LineageType = LineageType.Invalid, GoalValue = 10 * 1000 },
        new AchievementSocial { Id = "Tapitalism 2", StatisticType = StatisticType.Taps, LineageType = LineageType.Invalid, GoalValue = 100 * 1000 },
        new AchievementSocial { Id = "Tapitalism 3", StatisticType = StatisticType.Taps, LineageType = LineageType.Invalid, GoalValue = 250 * 1000 },

        // Franchises
        new AchievementSocial { Id = "Brick and Mortar 1", StatisticType = StatisticType.PurchasedFranchises, LineageType = LineageType.Invalid, GoalValue = 8 },
        new AchievementSocial { Id = "Brick and Mortar 2", StatisticType = StatisticType.PurchasedFranchises, LineageType = LineageType.Invalid, GoalValue = 32 },
        new AchievementSocial { Id = "Brick and Mortar 3", StatisticType = StatisticType.PurchasedFranchises, LineageType = LineageType.Invalid, GoalValue = 96 },

        // Soft Currency
        new AchievementSocial { Id = "Fruit of Your Labor 1", StatisticType = StatisticType.MaxCurrencySoft, LineageType = LineageType.Earth, GoalValue = 1e14 },
        new AchievementSocial { Id = "Fruit of Your Labor 2", StatisticType = StatisticType.MaxCurrencySoft, LineageType = LineageType.Earth, GoalValue = 1e41 },
        new AchievementSocial { Id = "Fruit of Your Labor 3", StatisticType = StatisticType.MaxCurrencySoft, LineageType = LineageType.Earth, GoalValue = 1e107 },

        // Prestige Currency
        new AchievementSocial { Id = "Sales Program 1", StatisticType = StatisticType.MaxCurrencyPrestige, LineageType = LineageType.Earth, GoalValue = 10 },
        new AchievementSocial { Id = "Sales Program 2", StatisticType = StatisticType.MaxCurrencyPrestige, LineageType = LineageType.Earth, GoalValue = 100 },
        new AchievementSocial { Id = "Sales Program 3", StatisticType = StatisticType.MaxCurrencyPrestige, LineageType = LineageType.Earth, GoalValue = 1000 },

        // Advisors
        new AchievementSocial { Id = "Sound Advice 1", StatisticType = StatisticType.UnlockedAdvisors, LineageType = LineageType.Invalid, GoalValue = 5 },
        new AchievementSocial { Id = "Sound Advice 2", StatisticType = StatisticType.UnlockedAdvisors, LineageType = LineageType.Invalid, GoalValue = 20 },
        new AchievementSocial { Id = "Sound Advice 3", StatisticType = StatisticType.UnlockedAdvisors, LineageType = LineageType.Invalid, GoalValue = 50 },

        // Lucky Events
        new AchievementSocial { Id = "Windfall 1", StatisticType = StatisticType.CollectedLuckyEvents, LineageType = LineageType.Invalid, GoalValue = 10 },
        new AchievementSocial { Id = "Windfall 2", StatisticType = StatisticType.CollectedLuckyEvents, LineageType = LineageType.Invalid, GoalValue = 25 },
        new AchievementSocial { Id = "Windfall 3", StatisticType = StatisticType.CollectedLuckyEvents, LineageType = LineageType.Invalid, GoalValue = 100 },

        // Critical Taps
        new AchievementSocial { Id = "Tough Critic 1", StatisticType = StatisticType.TapCritical, LineageType = LineageType.Invalid, GoalValue = 100 },
        new AchievementSocial { Id = "Tough Critic 2", StatisticType = StatisticType.TapCritical, LineageType = LineageType.Invalid, GoalValue = 500 },
        new AchievementSocial { Id = "Tough Critic 3", StatisticType = StatisticType.TapCritical, LineageType = LineageType.Invalid, GoalValue = 2000 },

        // Buildings
        new AchievementSocial { Id = "No Biz Like Show Biz", StatisticType = StatisticType.UpgradedEntertainment, LineageType = LineageType.Invalid, GoalValue = 500 },
        new AchievementSocial { Id = "Public Servant", StatisticType = StatisticType.UpgradedPublic, LineageType = LineageType.Invalid, GoalValue = 1500 },
        new AchievementSocial { Id = "Sophisticated Palate", StatisticType = StatisticType.UpgradedFood, LineageType = LineageType.Invalid, GoalValue = 2500 },
        new AchievementSocial { Id = "Shopaholic", StatisticType = StatisticType.UpgradedShopping, LineageType = LineageType.Invalid, GoalValue = 3500 },
        new AchievementSocial { Id = "Wise Investments", StatisticType = StatisticType.UpgradedCommerce, LineageType = LineageType.Invalid, GoalValue = 4500 },
        new AchievementSocial { Id = "Industry Leader", StatisticType = StatisticType.UpgradedIndustrial, LineageType = LineageType.Invalid, GoalValue = 5500 },
    };

    /// <summary>
    /// Regroups achievements so each sits under the definition for its own lineage: every
    /// definition first takes the matching entries from all other definitions, then drops anything
    /// of another lineage or whose UniqueID is "DELETE_ME". For example, an entry of lineage B
    /// listed under A is added to B's list in the first pass and removed from A's in the second.
    /// </summary>
    public override void editor_validate()
    {
        for (int a = 0; a < m_achievement_definitions.Count; a++)
        {
            for (int b = 0; b < m_achievement_definitions.Count; b++)
            {
                if (m_achievement_definitions[a] != m_achievement_definitions[b])
                {
                    m_achievement_definitions[a].Achievements.AddRange(m_achievement_definitions[b].Achievements.FindAll(x => x.LineageType == m_achievement_definitions[a].LineageType));
                }
            }
        }

        // Runs only after the whole gathering pass, so no entry is removed before every other list
        // has had the chance to take it.
        for (int a = 0; a < m_achievement_definitions.Count; a++)
        {
            m_achievement_definitions[a].Achievements.RemoveAll(x => x.LineageType != m_achievement_definitions[a].LineageType || x.UniqueID == "DELETE_ME");
        }
    }

    public static void setup()
    {
        // Subscribes with +=, so calling setup a second time would register each listener again.
        add_listeners();

        s_achievements = new List<Achievement>(30);

        List<AchievementDefinitionLineage> achievement_definitions = MonoBehaviourSingleton<AchievementManager>.Data.m_achievement_definitions;
        for (int a = 0; a < achievement_definitions.Count; ++a)
        {
            AchievementDefinitionLineage achievement_definition = achievement_definitions[a];
            // Definitions with LineageType Invalid are always included; lineage-specific ones only
            // when KingdomManager reports that lineage available.
            if (achievement_definition.LineageType != LineageType.Invalid && !KingdomManager.is_lineage_available(achievement_definition.LineageType))
            {
                continue;
            }

            s_achievements.AddRange(achievement_definition.Achievements);
        }

        // The weight order fixes the order in which achievements are set up, checked and
        // localized.
        SortingHelper.sort(s_achievements, SortType.Weight);

        for (int a = 0, count = s_achievements.Count; a < count; ++a)
        {
            s_achievements[a].setup();
        }
        
        AchievementsManager.initialize();
        // The coroutine starts last, so the first check_achievements sees the complete, set-up
        // list.
        MonoBehaviourSingleton<AchievementManager>.start_coroutine(poll_achievements_coroutine());
    }

    public static void localize_strings()
    {
        for (int a = 0, count = s_achievements.Count; a < count; ++a)
        {
            s_achievements[a].localize_strings();
        }
    }

    /// <summary>
    /// Called by the poll coroutine and after every claim.
    /// </summary>
    private static void check_achievements()
    {
        NumUnclaimedAchievements = 0;

        for (int a = 0, count = s_achievements.Count; a < count; ++a)
        {
            // Completed achievements are skipped entirely, so they never add to the unclaimed
            // count.
            if (s_achievements[a].Complete)
            {
                continue;
            }

            s_achievements[a].check_tier_progress();
            if (s_achievements[a].CanClaim)
            {
                NumUnclaimedAchievements++;
            }
        }

        // Social entries are evaluated only after registration and only while the social service
        // reports a login.
        if (s_social_achievments_added && GameSocialManager.IsLoggedIn)
        {
            int num_achievements_social = s_achievements_social.Length;
            for (int a = 0; a < num_achievements_social; a++)
            {
                var achievement = s_achievements_social[a];
                // Entries that AchievementsManager already reports as completed are not evaluated
                // again.
                if (AchievementsManager.is_achievement_completed(achievement.Id))
                {
                    continue;
                }

                double stat = 0;
                // The global lookup is used only for Invalid-lineage entries whose statistic
                // Statistics supports globally; every other case, including Invalid entries with
                // unsupported statistics, uses the per-lineage call.
                if (achievement.LineageType == LineageType.Invalid && Statistics.is_statistic_supported_globaly(achievement.StatisticType))
                {
                    stat = Statistics.get_statistic(achievement.StatisticType);
                }
                else
                {
                    stat = Statistics.get_statistic(achievement.LineageType, achievement.StatisticType);
                }

                if (stat >= achievement.GoalValue)
                {
                    AchievementsManager.complete_achievement(achievement.Id);
                }
            }
        }
    }

    private static void add_listeners()
    {
        Achievement.on_achievement_claimed_event += on_achievement_claimed_listener;
        AchievementsManager.on_achievement_completed_event += on_social_achievement_completed_event;

        GameSocialManager.on_login_complete_event += on_game_social_login_complete_listener;
    }

    /// <summary>
    /// Registers every social entry with AchievementsManager, passing 1 and then 1 or 0 depending
    /// on whether the per-lineage statistic already meets its goal. It then registers Master of the
    /// Universe as 1 only if all 34 entries did. The early return makes every later login a no-op.
    /// </summary>
    private static void init_social_achievements()
    {
        if (s_social_achievments_added)
        {
            return;
        }

        int num_completed_achievements = 0;
        int num_achievements_social = s_achievements_social.Length;
        for (int a = 0; a < num_achievements_social; a++)
        {
            AchievementSocial achievement = s_achievements_social[a];
            bool completed = Statistics.get_statistic(achievement.LineageType, achievement.StatisticType) >= achievement.GoalValue;
            AchievementsManager.add_achievement(achievement.Id, 1, completed ? 1 : 0);
            if (completed)
            {
                num_completed_achievements++;
            }
        }

        // Example: with 33 of 34 entries met, Master of the Universe is registered as 0 and is
        // completed later by on_social_achievement_completed_event.
        AchievementsManager.add_achievement(ACHIEVEMENT_MASTER_OF_THE_UNIVERSE, 1, num_completed_achievements >= num_achievements_social ? 1 : 0);
        s_social_achievments_added = true;
    }

    /// <summary>
    /// Checks immediately and then every POLL_RATE seconds, with no exit condition.
    /// </summary>
    private static IEnumerator poll_achievements_coroutine()
    {
        while (true)
        {
            check_achievements();

            yield return WAIT_FOR_POLL;
        }
    }

    /// <summary>
    /// Refreshes progress and the unclaimed count at once instead of waiting up to POLL_RATE for
    /// the next poll.
    /// </summary>
    private static void on_achievement_claimed_listener(Achievement achievement, int tier)
    {
        check_achievements();
    }

    /// <summary>
    /// Runs for any completed achievement, whatever its id. It recounts the social table and
    /// completes Master of the Universe once all 34 entries are complete, and does nothing before
    /// registration.
    /// </summary>
    private static void on_social_achievement_completed_event(AchievementsManager.AchievementInfo achievement_info)
    {
        if (!s_social_achievments_added)
        {
            return;
        }

        int num_completed_shared_achievements = 0;
        int num_shared_achievements = s_achievements_social.Length;

        for (int a = 0; a < num_shared_achievements; a++)
        {
            if (AchievementsManager.is_achievement_completed(s_achievements_social[a].Id))
            {
                num_completed_shared_achievements++;
            }
        }

        if (num_completed_shared_achievements >= num_shared_achievements)
        {
            AchievementsManager.complete_achievement(ACHIEVEMENT_MASTER_OF_THE_UNIVERSE);
        }
    }

    /// <summary>
    /// Every completed login calls this, but only the first registration has any effect.
    /// </summary>
    private static void on_game_social_login_complete_listener(bool silent)
    {
        init_social_achievements();
    }
}
