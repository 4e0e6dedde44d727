/*
 * Names palettes: Invalid is -1, then Default 0, Gold 1 and Platinum 2.
 */
using UnityEngine;

public enum PaletteType
{
    Invalid = -1,
    Default,
    Gold,
    Platinum
}
