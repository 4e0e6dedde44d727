/*
 * Sends the player to the prestige screen, labelled with the plural name of the active prestige
 * currency. It needs the configured flag on, plus either a past Earth prestige or the finished
 * prestige tutorial. A premature prestige or the saved dismissal cooldown hides it, except while
 * its own countdown is running.
 */
using System.Collections;
using UnityEngine;

public class ToastPrestige : ToastBase
{
    private const string SAVE_KEY_TIME_DISMISSED = "ToastPrestige::TimeDismissed";

    [SerializeField] UILabel m_label;

    private double TimeDismissed
    {
        get { return SaveSystem.get_double(SAVE_KEY_TIME_DISMISSED); }
        set { SaveSystem.set_double(SAVE_KEY_TIME_DISMISSED, value); }
    }

    public override void on_click()
    {
        base.on_click();
        TimeDismissed = Main.CurrentTime;
        ScreenManager.show<ScreenPrestige>();
    }
    public override bool is_relevant()
    {
        if(!ABVariables.PRESTIGE_TOAST_AVAILABLE.Value)
        {
            return false;
        }
        // Players with no Earth prestige who have not finished the tutorial never see it.
        if(Statistics.get_num_prestiges(LineageType.Earth) == 0 && !TutorialManager.has_completed<TutorialPrestige00>())
        {
            return false;
        }
        // Checked before the premature test, so a toast already on screen is not hidden
        // mid-countdown.
        if(m_remaining_wait > 0f)
        {
            return true;
        }
        if(PlayerManager.is_prestige_premature())
        {
            return false;
        }
        return Main.CurrentTime - TimeDismissed >= ABVariables.PRESTIGE_TOAST_TIME_OFF.Value;
    }
    public override void show()
    {
        base.show();
        UIHelper.set_value(m_label, StringDefinitions.DISPLAY_NAMES_PLAYER_RESOURCE_PLURAL[KingdomManager.ActiveCurrencyPrestige]);
    }
    protected override void on_show_tweens_finished()
    {
        base.on_show_tweens_finished();
        m_remaining_wait = ABVariables.PRESTIGE_TOAST_TIME_ON.Value;
        StartCoroutine(waiting_coroutine());
    }
    protected override IEnumerator on_wait()
    {
        if(m_remaining_wait <= 0f)
        {
            // A timeout counts as a dismissal, just like a click.
            TimeDismissed = Main.CurrentTime;
        }
        yield break;
    }
}
