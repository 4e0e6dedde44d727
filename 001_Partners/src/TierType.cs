using UnityEngine;

/// <summary>
/// Names tiers Bronze 0 to Platinum 3, and None and Global sit at 10 and 11.
/// </summary>
public enum TierType {
    Invalid = -1,

    Bronze      = 0,

    Silver      = 1,

    Gold        = 2,

    Platinum    = 3,

    None        = 10,

    Global      = 11
}
