using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Posts the player's lifetime statistics to the platform leaderboards (Game Center on iOS, Google
/// Play Games elsewhere), through the adapter PopupGameSocial opens, while the player is signed in.
/// </summary>
public static class LeaderboardManager
{
#region Fields
    /// <summary>
    /// One board a statistic, named by its EnumCache name; the same global counts the platform
    /// achievements track.
    /// </summary>
    private static readonly StatisticType[] STATISTICS_POSTED = new StatisticType[] {
        StatisticType.Taps,
        StatisticType.TapCritical,
        StatisticType.PurchasedFranchises,
        StatisticType.UnlockedAdvisors,
        StatisticType.CollectedLuckyEvents,
    };

    private static LeaderboardsAdapterBase s_adapter = null;
#endregion

#region Interface
    public static void setup()
    {
        string adapter_name = Platforms.IsiOS ? "GameCenterLeaderboardsAdapter" : "GooglePlayGamesLeaderboardsAdapter";
        s_adapter = Resources.Load(adapter_name) as LeaderboardsAdapterBase;
        if (s_adapter != null)
        {
            s_adapter.init();
        }
    }

    public static void post_scores()
    {
        if (s_adapter == null || !GameSocialManager.IsLoggedIn)
        {
            return;
        }

        Dictionary<string, int> scores = new Dictionary<string, int>(STATISTICS_POSTED.Length);
        for (int i = 0; i < STATISTICS_POSTED.Length; ++i)
        {
            StatisticType statistic_type = STATISTICS_POSTED[i];
            scores[EnumCache.STATISTICS_TYPE[statistic_type]] = (int)System.Math.Min(Statistics.get_statistic(statistic_type), int.MaxValue);
        }
        s_adapter.post_score(scores);
    }
#endregion
}
