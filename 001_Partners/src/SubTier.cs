using UnityEngine;

/// <summary>
/// Names sub tiers whose values equal their names. No member is 0, so default(SubTier) matches
/// none.
/// </summary>
public enum SubTier {
    Invalid = -1,

    One = 1,
    Two = 2,
    Three = 3,
    Four = 4,
    Five = 5,
    Six = 6,
    Seven = 7,
    Eight = 8,
    Nine = 9,
    Ten = 10,
}
