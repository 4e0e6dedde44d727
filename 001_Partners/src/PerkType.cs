using UnityEngine;

/// <summary>
/// Names perk kinds. The DEPRECATED members take the even values 0, 2, 4 and 6, and Income,
/// Maturation, UpgradeCost and TapIncome take the odd values 1, 3, 5 and 7.
/// </summary>
public enum PerkType
{
    Invalid	= -1,
    DEPRECATED_A = 0,
    DEPRECATED_B = 2,
    DEPRECATED_C = 4,
    DEPRECATED_D = 6,
    Income = 1,
    Maturation = 3,
    UpgradeCost = 5,
    TapIncome = 7,
    /// <summary>
    /// TapCritPotency implicitly takes 8, one past TapIncome. The members after it count up from
    /// there, so PerkRequirement ends at 26.
    /// </summary>
    TapCritPotency,
    TapCritFrequency,
    TapPremiumFrequency,
    LuckyEventPotency,
    PrestigePotency,
    MilestoneCost,
    CurrencyPrestigePotency,
    AdvisorPassiveBonus,
    GoldEmpireMilestoneCost,
    GoldEmpireProductPrice,
    PerkCost,
    TapCrateKeyFrequency,
    TapGoldEmpireFrequency,
    TapFestivalFrequency,
    RewardCrateCurrencyFestival,
    RewardCrateCurrencyGoldEmpire,
    RewardCrateProductPrice,
    GachaProductPrice,
    PerkRequirement
}
