using UnityEngine;

/// <summary>
/// Names price tiers by position, not amount: Five is 2 and Hundred is 7.
/// </summary>
public enum PriceTier {
    One = 0,
    Two,
    Five,
    Ten,
    Twenty,
    TwentyFive,
    Fifty,
    Hundred,
}
