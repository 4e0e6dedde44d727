using UnityEngine;

/// <summary>
/// Names product tiers. Zero through Six equal their names, and VanillaA through VanillaC continue
/// at 7 to 9.
/// </summary>
public enum ProductTier {
    Zero = 0,
    One,
    Two,
    Three,
    Four,
    Five,
    Six,
    VanillaA,
    VanillaB,
    VanillaC
}
