/*
 * Toast offering a VIP reward for watching a video. It shows while an incent is available, a
 * reward can be fetched, and the video cooldown has passed since the last dismissal. The reward is
 * fetched in is_relevant and cached. On click it is passed to the video popup and then cleared, so
 * the next relevance check fetches a fresh one.
 */
using UnityEngine;

using System.Collections;

public class ToastVIPVideo : ToastBase
{
    private const string SAVE_KEY_TIME_DISMISSED = "ToastVIPVideo::TimeDismissed";

    [SerializeField] private UILabel m_label;

    private RewardPlayerResource m_incent_reward;

    private double TimeDismissed
    {
        get { return SaveSystem.get_double(SAVE_KEY_TIME_DISMISSED); }
        set { SaveSystem.set_double(SAVE_KEY_TIME_DISMISSED, value); }
    }

    public override void on_click()
    {
        base.on_click();

        TimeDismissed = Main.CurrentTime;
        PopupManager.show<PopupVideoVIP>(m_incent_reward);

        m_incent_reward = null;
    }

    public override bool is_relevant()
    {
        if (!VIPManager.IsIncentAvailable)
            return false;

        // Fetches only when nothing is cached; the label key depends on whether the reward grants
        // VIP points or VIP time.
        if (m_incent_reward == null)
        {
            m_incent_reward = VIPManager.get_incent_reward();
            if (m_incent_reward != null)
                UIHelper.set_loc(m_label, m_incent_reward.PlayerResourceType == PlayerResourceType.VIP ? "LABEL_VIP_POINTS_FREE" : "LABEL_VIP_TIME_FREE");
        }

        return m_incent_reward != null && Main.CurrentTime - TimeDismissed >= ABVariables.VIDEO_VIP_TOAST_TIME_OFF.Value;
    }

    protected override int fetch_priority()
    {
        return ABVariables.TOAST_PRIORITY_VIP_VIDEO.Value;
    }

    protected override void on_show_tweens_finished()
    {
        base.on_show_tweens_finished();

        m_remaining_wait = ABVariables.VIDEO_VIP_TOAST_TIME_ON.Value;

        StartCoroutine(waiting_coroutine());
    }

    protected override IEnumerator on_wait()
    {
        // Timing out counts as a dismissal and restarts the cooldown.
        if (m_remaining_wait <= 0f)
            TimeDismissed = Main.CurrentTime;

        yield break;
    }
}
