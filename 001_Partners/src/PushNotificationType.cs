using UnityEngine;

/// <summary>
/// Names push notification kinds. Invalid is -1 and the rest count from ChurnIncentivized 0 to
/// VersionUpdate 9.
/// </summary>
public enum PushNotificationType
{
    Invalid = -1,
    ChurnIncentivized = 0,
    ChurnSale,
    ChurnSocial,
    ChurnStandard,
    CurrencyPremiumSale,
    CurrencyPremiumRefund,
    EventCTA,
    EventStart,
    EventWarning,    
    VersionUpdate,
}
