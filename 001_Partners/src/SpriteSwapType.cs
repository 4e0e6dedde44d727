using UnityEngine;

/// <summary>
/// Names swappable sprite parts, with one block of hundreds per body part. Invalid is 0 here, so
/// default(SpriteSwapType) is Invalid.
/// </summary>
public enum SpriteSwapType
{
    Invalid         = 0,

    MouthOpen       = 1,
    MouthClose      = 2,

    EyesOpen        = 100,
    EyesPartial     = 101,
    EyesClosed      = 102,

    Arms            = 200,

    Legs            = 300,

    Tail            = 400,

    EyeWinkOpen     = 500,
    EyeWinkPartial  = 501,
    EyeWinkClosed   = 502,

    /// <summary>
    /// The talk mouth shapes take 600 to 604, apart from MouthOpen and MouthClose at 1 and 2.
    /// </summary>
    MouthTalkAH     = 600,
    MouthTalkEEE    = 601,
    MouthTalkFFF    = 602,
    MouthTalkOH     = 603,
    MouthTalkUH     = 604,
}
