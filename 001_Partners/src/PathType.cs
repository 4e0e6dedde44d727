using UnityEngine;

/// <summary>
/// Names path kinds. Bezier is 0, so it is the default value.
/// </summary>
public enum PathType
{
    Bezier,
    Linear,
    LinearUniform
}
