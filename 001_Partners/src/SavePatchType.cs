using UnityEngine;

/// <summary>
/// Names save patch rules. CopyOld is 0 and default, and Or is 5.
/// </summary>
public enum SavePatchType
{
    CopyOld = 0,
    Addative,
    Max,
    Min,
    And,
    Or,
}
