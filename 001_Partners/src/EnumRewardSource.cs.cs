/*
 * Names reward sources. Invalid is -1 and AdVideo through Tournament count up from 0 to 6.
 */
using UnityEngine;

public enum RewardSouce
{
    Invalid = -1,

    AdVideo,
    CrateKey,
    DailyGift,
    Facebook,
    Festival,
    Quest,  
    Tournament,
}
