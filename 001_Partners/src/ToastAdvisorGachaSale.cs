/*
 * Advertises an advisor gacha sale with its remaining time, limited by a dismissal time kept in
 * the save system. Clicking the toast or letting its display time run out records a dismissal.
 * After that the toast is relevant again only once the configured off time has passed, unless the
 * sale has a minute or less left.
 */
using System.Collections;
using UnityEngine;

public class ToastAdvisorGachaSale : ToastBase
{
    private const string SAVE_KEY_TIME_DISMISSED = "ToastAdvisorGachaSale::TimeDismissed";

    [SerializeField] UILabel m_label_timer;

    /// <summary>
    /// Kept under its own save key, so the cooldown carries over between sessions.
    /// </summary>
    private double TimeDismissed
    {
        get { return SaveSystem.get_double(SAVE_KEY_TIME_DISMISSED); }
        set { SaveSystem.set_double(SAVE_KEY_TIME_DISMISSED, value); }
    }

    public override void on_click()
    {
        base.on_click();
        TimeDismissed = Main.CurrentTime;
        PopupManager.show<PopupAdvisorGachaSale>(UIShowSource.ToastAdvisorGachaSale);
    }
    public override bool is_relevant()
    {
        AdvisorGachaSale.check_requirements();
        if(!AdvisorGachaSale.IsAvailable)
        {
            return false;
        }
        // While its own countdown is running, the toast stays relevant whatever the cooldown says.
        if(m_remaining_wait > 0f)
        {
            return true;
        }
        if(AdvisorGachaSale.SecondsRemaining <= 60d)
        {
            return true;
        }
        return Main.CurrentTime - TimeDismissed >= ABVariables.ADVISOR_GACHA_SALE_TOAST_TIME_OFF.Value;
    }
    public override void show()
    {
        base.show();
        UIHelper.set_timer(m_label_timer, AdvisorGachaSale.SecondsRemaining);
    }
    protected override int fetch_priority()
    {
        return ABVariables.TOAST_PRIORITY_ADVISOR_GACHA_SALE.Value;
    }
    protected override void on_show_tweens_finished()
    {
        base.on_show_tweens_finished();
        // In the sale's last minute the toast stays until the sale ends; for example, 42 seconds
        // left gives a 42 second wait. Otherwise it uses the configured on time.
        m_remaining_wait = AdvisorGachaSale.SecondsRemaining <= 60d? (float)AdvisorGachaSale.SecondsRemaining : ABVariables.ADVISOR_GACHA_SALE_TOAST_TIME_ON.Value;
        StartCoroutine(waiting_coroutine());
    }
    protected override IEnumerator on_wait()
    {
        // Refreshes the timer label, and once the remaining wait reaches zero or below it stores
        // the current time so the off time starts.
        UIHelper.set_timer(m_label_timer, AdvisorGachaSale.SecondsRemaining);
        if(m_remaining_wait <= 0f)
        {
            TimeDismissed = Main.CurrentTime;
        }
        yield break;
    }
}
