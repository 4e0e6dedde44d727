/*
 * Shows the current lucky event's effect and countdown on a panel that can expand. Showing the
 * toast fills the labels and expands the panel for m_expand_duration seconds. A click while
 * expanded collapses the panel, and a click while collapsed expands it again. The toast stays up
 * for the event's remaining time plus one second.
 */
using UnityEngine;

public class ToastLuckyEventTimer : ToastBase
{
    [SerializeField] UILabel m_label_timer;
    [SerializeField] UILabel m_label_effect;
    [SerializeField] UITweener[] m_tweens_expand;

    /// <summary>
    /// Seconds until the expanded panel collapses; a value at or below float.Epsilon means
    /// collapsed.
    /// </summary>
    private float m_expand_time;
    [SerializeField] float m_expand_duration = 1f;

    public override void on_click()
    {
        // A click only toggles expansion. Setting 0.01 lets the running coroutine count down and
        // play the collapse tweens itself.
        if(m_expand_time > float.Epsilon)
        {
            m_expand_time = 0.01f;
            return;
        }
        m_expand_time = m_expand_duration;
        StartCoroutine(expand_coroutine());
    }
    public override void show()
    {
        base.show();
        LuckyEventTimedEffect timed_event = LuckyEventManager.CurrentTimedEvent;
        // Without an event that has time left, the labels are not set and the panel does not
        // expand.
        if(timed_event == null || timed_event.SecondsRemaining <= 0)
        {
            return;
        }
        UIHelper.set_loc(m_label_effect, StringDefinitions.KEYS_DESCRIPTION_LUCKY_EVENT_SHORT[timed_event.LuckyEventType],
                         StringDefinitions.double_to_string(timed_event.Multiplier, 2, true));
        UIHelper.set_timer(m_label_timer, timed_event.SecondsRemaining);
        m_expand_time = m_expand_duration;
        StartCoroutine(expand_coroutine());
    }
    public override void dismiss(bool reset_remaining_wait = true)
    {
        base.dismiss(reset_remaining_wait);
        // Collapses at once. Zeroing the time also ends a running expand loop, which then plays
        // the collapse tweens too.
        if(m_expand_time > float.Epsilon)
        {
            m_expand_time = 0f;
            UIHelper.play(m_tweens_expand, false, false);
        }
    }
    public override bool is_relevant()
    {
        double time_remaining = LuckyEventManager.SecondsRemaining;
        if(time_remaining <= 0)
        {
            return false;
        }
        // Needs more time left than the show tweens take, so the toast never appears for an event
        // that is about to end.
        return time_remaining > UIHelper.get_duration(m_tweens_show);
    }
    protected override void on_show_tweens_finished()
    {
        base.on_show_tweens_finished();
        // For example, 30.4 seconds left gives a wait of 31.4 seconds.
        m_remaining_wait = (float)LuckyEventManager.CurrentTimedEvent.SecondsRemaining + 1f;
        StartCoroutine(waiting_coroutine());
    }
    protected override System.Collections.IEnumerator on_wait()
    {
        UIHelper.set_timer(m_label_timer, LuckyEventManager.SecondsRemaining);
        yield break;
    }

    private System.Collections.IEnumerator expand_coroutine()
    {
        UITweener final_tween = UIHelper.play(m_tweens_expand, true, false);
        // Stays expanded until the forward expand tweens finish, then counts m_expand_time down
        // once per frame.
        yield return new WaitForSeconds(UIHelper.get_duration(final_tween, true));
        while(m_expand_time > float.Epsilon)
        {
            yield return null;
            m_expand_time -= Time.deltaTime;
        }
        UIHelper.play(m_tweens_expand, false, false);
    }
}
