/*
 * Shown while social requests are pending and the configured off time has passed since the last
 * dismissal. A click records the dismissal and then routes the player: no connection gives the
 * no-internet popup, a logged-in user gets the inbox screen, and anyone else gets the info popup.
 */
using System.Collections;
using UnityEngine;

public class ToastInbox : ToastBase
{
    private const string SAVE_KEY_TIME_DISMISSED = "ToastInbox::TimeDismissed";

    private double TimeDismissed
    {
        get { return SaveSystem.get_double(SAVE_KEY_TIME_DISMISSED); }
        set { SaveSystem.set_double(SAVE_KEY_TIME_DISMISSED, value); }
    }

    public override void on_click()
    {
        base.on_click();
        // Recorded before the connection check, so the cooldown starts even when only the
        // no-internet popup appears.
        TimeDismissed = Main.CurrentTime;
        if(!NetworkStateManager.isConnected)
        {
            PopupManager.show<PopupNoInternet>();
            return;
        }
        if(GCFacebookManager.Instance.IsLoggedIn)
        {
            ScreenManager.show<ScreenFacebookInbox>();
        }
        else
        {
            PopupManager.show<PopupFacebookInfo>();
        }
    }
    public override bool is_relevant()
    {
        return GCFacebookManager.Instance.Requests.Count > 0 &&
                Main.CurrentTime - TimeDismissed >= ABVariables.SOCIAL_TOAST_INBOX_TIME_OFF.Value;
    }
    protected override void on_show_tweens_finished()
    {
        base.on_show_tweens_finished();
        m_remaining_wait = ABVariables.SOCIAL_TOAST_INBOX_TIME_ON.Value;
        StartCoroutine(waiting_coroutine());
    }
    protected override IEnumerator on_wait()
    {
        if(m_remaining_wait <= 0f)
        {
            // When the on time runs out, that also counts as a dismissal.
            TimeDismissed = Main.CurrentTime;
        }
        yield break;
    }
}
