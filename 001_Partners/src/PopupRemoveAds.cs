/*
 * Remove-ads popup that adds nothing to PopupProductPack's behaviour.
 */
using UnityEngine;



public class PopupRemoveAds : PopupProductPack
{
}
