using UnityEngine;

/// <summary>
/// Names visual effects starting at 1, so the default value 0 matches no member.
/// </summary>
public enum VisualEffectType
{
    Invalid = -1,

    TapInterface = 1,
    MidasTap = 2,
    BuildingUpgradeMulti = 3,
    BuildingUpgradeSingle = 4,
    WorldObjectSwap = 10,
}
