using UnityEngine;

/// <summary>
/// Names tournament server actions with implicit values in line order, from
/// TournamentDebugCalculate 0 to TournamentPostIncome 8.
/// </summary>
public enum RESTfulActionType
{
    TournamentDebugCalculate,
    TournamentDebugCreate,
    TournamentDebugEnd,
    TournamentDebugReset,
    TournamentGetLeaderboard,
    TournamentGetPercentile,
    TournamentGetState,
    TournamentEnroll,
    TournamentPostIncome,
}
