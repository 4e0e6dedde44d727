using UnityEngine;

/// <summary>
/// Names maturation effects. Long to Constant are 0 to 3, and LuckyEvent jumps to 10.
/// </summary>
public enum VisualEffectMaturationType
{
    Invalid = -1,

    Long = 0,
    Medium,
    Short,
    Constant,
    LuckyEvent = 10,
}
