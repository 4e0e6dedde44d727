using UnityEngine;

/// <summary>
/// Names animation event effects from BuildingUpgrade 0 to Fireworks 3.
/// </summary>
public enum VisualEffectAnimEventType
{
    Invalid = -1,

    BuildingUpgrade = 0,
    StarSplosion,
    LightRays,
    Fireworks
}
