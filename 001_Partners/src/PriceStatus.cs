using UnityEngine;

/// <summary>
/// Names price outcomes. Affordable is 0, so default values read as affordable.
/// </summary>
public enum PriceStatus
{
    Invalid = -1,
    Affordable = 0,
    NotAffordable
}
