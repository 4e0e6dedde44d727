using UnityEngine;

/// <summary>
/// Names upgrade modes. One is 0 and default, Max is 1 and Auto is 2.
/// </summary>
public enum UpgradeMode
{
    One = 0,
    Max,
    Auto
}
