using UnityEngine;

/// <summary>
/// Names redirect sources from Festival 0 to VIP 7.
/// </summary>
public enum WebRedirectSource
{
    Invalid = -1,

    Festival = 0, 
    FreeCurrencyPremium,
    FreeCrateKeys,
    LuckyEvent,
    NotEnoughCurrency,
    OfflineIncome,
    RewardCrate,
    VIP,
}
