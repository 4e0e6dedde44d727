using UnityEngine;

/// <summary>
/// Names save key kinds. Other is 0 and default, and Scale is 6.
/// </summary>
public enum SaveKeyType
{
    Other = 0,
    BitArray,
    Vector3,

    Transform,
    Position,
    Rotation,
    Scale,
}
