using UnityEngine;

/// <summary>
/// Names product sources. Invalid is -1 and Gacha through GoldEmpire count 0 to 6.
/// </summary>
public enum ProductSource
{
	Invalid = -1,

    Gacha,
    IAP,
    Interstitial,
    Shop,    
    Pack,    
    CrateKey,
    GoldEmpire,
}
