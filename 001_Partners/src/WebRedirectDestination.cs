using UnityEngine;

/// <summary>
/// Names redirect targets: OfferWall is 0 and VideoProvider is 1.
/// </summary>
public enum WebRedirectDestination
{
    Invalid = -1,

    OfferWall = 0, 
    VideoProvider,
}
