/*
 * Reopens the daily gift popup; relevant only while the daily gift is available and the popup
 * reports it has already been shown.
 */
using UnityEngine;

public class ToastDailyGift : ToastBase
{
    public override void on_click()
    {
        base.on_click();
        PopupManager.show<PopupDailyGift>(UIShowSource.ToastDailyGift);
    }
    public override bool is_relevant()
    {
        if(!DailyGiftManager.IsAvailable)
        {
            return false;
        }
        return PopupDailyGift.HasBeenShown;
    }
    protected override int fetch_priority()
    {
        return ABVariables.TOAST_PRIORITY_DAILY_GIFT.Value;
    }
}
