using UnityEngine;

/// <summary>
/// Names player resources. Every member has an explicit value, so reordering the lines keeps the
/// numbers. Currencies, tokens, VIP and festival currencies sit in separate numeric blocks, and the
/// DEPRECATED members hold 0, 8 and 9.
/// </summary>
public enum PlayerResourceType
{
    Invalid			        = -1,
    DEPRECATED_A            = 0,
    CurrencyPremium		    = 1,
    CurrencyPrestigeA	    = 2,
    CurrencySoftA		    = 3,
    CrateKey                = 4,
    CurrencyPrestigeB       = 5,
    CurrencySoftB		    = 6,
    CurrencyGoldEmpire      = 7,
    DEPRECATED_B            = 8,
    DEPRECATED_C            = 9,
    IncomeMultiplierA	    = 10,
    IncomeMultiplierB	    = 11,
    /// <summary>
    /// The gacha tokens sit at 20 to 22 and the other tokens at 30 to 32, which leaves 12 to 19 and
    /// 23 to 29 unassigned.
    /// </summary>
    TokenGachaBronze        = 20,
    TokenGachaSilver        = 21,
    TokenGachaGold          = 22,
    TokenPrestige           = 30,
    TokenProfitBoost        = 31,
    TokenQuest              = 32,
    VIP                     = 40,
    VIPTime                 = 41,
    /// <summary>
    /// The C set of prestige, soft and income multiplier sits at 50 to 52, apart from the A and B
    /// members.
    /// </summary>
    CurrencyPrestigeC       = 50,
    CurrencySoftC           = 51,
    IncomeMultiplierC       = 52,
    CurrencyFestivalEaster  = 100,
    CurrencyFestivalSummer  = 101,
}
