using UnityEngine;

/// <summary>
/// Names spending kinds: Advisor is 0, Shop is 1 and Misc jumps to 50.
/// </summary>
public enum ProductSpendingType {
    Invalid = -1,
    Advisor,
    Shop,
    Misc = 50,
}
