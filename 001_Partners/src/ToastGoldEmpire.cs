/*
 * Follows the active gold empire notice and opens its offer popup on click. It is limited by a
 * saved dismissal time, which a click or the end of the configured on time records.
 */
using System.Collections;
using UnityEngine;

public class ToastGoldEmpire : ToastBase
{
    private const string SAVE_KEY_TIME_DISMISSED = "ToastGoldEmpire::TimeDismissed";

    private double TimeDismissed
    {
        get { return SaveSystem.get_double(SAVE_KEY_TIME_DISMISSED); }
        set { SaveSystem.set_double(SAVE_KEY_TIME_DISMISSED, value); }
    }

    public override void on_click()
    {
        base.on_click();
        TimeDismissed = Main.CurrentTime;
        PopupManager.show<PopupCurrencyGoldEmpireOffer>();
    }
    public override bool is_relevant()
    {
        if(!NoticeManager.is_notice_active(NoticeType.GoldEmpire))
        {
            return false;
        }
        // Kept relevant during its own countdown, so the cooldown check cannot hide it
        // mid-display.
        if(m_remaining_wait > 0f)
        {
            return true;
        }
        // For example, with an off time of 600 and a dismissal at 2000, the toast returns from
        // 2600.
        return Main.CurrentTime - TimeDismissed >= ABVariables.GOLD_EMPIRE_TOAST_TIME_OFF.Value;
    }
    protected override void on_show_tweens_finished()
    {
        base.on_show_tweens_finished();
        m_remaining_wait = ABVariables.GOLD_EMPIRE_TOAST_TIME_ON.Value;
        StartCoroutine(waiting_coroutine());
    }
    protected override IEnumerator on_wait()
    {
        if(m_remaining_wait <= 0f)
        {
            // A timeout counts as a dismissal.
            TimeDismissed = Main.CurrentTime;
        }
        yield break;
    }
}
