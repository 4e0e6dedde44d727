/*
 * Shows the lucky-event toast, which opens PopupLuckyEvent on click while an event is pending and
 * expires that event when its on-screen time runs out. setup and dismiss both run setup_cue, which
 * hides the arrow and, when the cue frequency is positive, delays the show tween and sizes the
 * cue. show may flash the cue at random and hides it after a fixed time. Once the show tweens end,
 * the countdown starts and on_wait uses it to reveal the arrow late and to expire the event at
 * zero.
 */
using System;
using System.Collections;

using UnityEngine;

public class ToastLuckyEvent : ToastBase
{
    //--------------------------------------------------------------------------
    // Members

    [SerializeField]
    private GameObject m_display_arrow = null;

    [SerializeField]
    private UILabel m_label = null;

    /// <summary>
    /// Widget flashed briefly at show time on a random share of shows; setup_cue sets its width and
    /// height to the configured diameter.
    /// </summary>
    [SerializeField]
    private UIWidget m_subliminal_cue = null;

    /// <summary>
    /// Seconds into the countdown before the arrow may appear.
    /// </summary>
    [SerializeField]
    private float m_delay_arrow = 0.0f;

    /// <summary>
    /// Remaining-wait threshold at or below which on_wait shows the arrow.
    /// </summary>
    private float m_time_arrow = 0.0f;

    //--------------------------------------------------------------------------
    // Methods

    public override void on_click()
    {
        base.on_click();
        if (is_relevant())
        {
            PopupManager.show<PopupLuckyEvent>();
            SoundManager.play_sound(SoundType.EventLuckyOpen);
        }
    }

    //--------------------------------------------------------------------------
    public override bool is_relevant()
    {
        // The checks run in order: no pending event is never relevant, a premium-currency event
        // always is, and a toast still counting down stays relevant.
        if (LuckyEventManager.PendingLuckyEventType == LuckyEventType.Invalid)
        {
            return false;
        }
        else if (LuckyEventManager.PendingLuckyEventType == LuckyEventType.CurrencyPremium)
        {
            return true;
        }
        else if (m_remaining_wait > 0.0f)
        {
            return true;
        }

        // Only in the remaining case does the soft currency of the active lineage matter: the
        // toast is hidden once that currency is at its maximum.
        var type = KingdomManager.CURRENCY_SOFT[KingdomManager.ActiveLineage];
        return (!PlayerResourceManager.is_amount_maxed(type));
    }

    //--------------------------------------------------------------------------
    public override void setup()
    {
        base.setup();
        setup_cue();
    }

    //--------------------------------------------------------------------------
    public override void show()
    {
        base.show();

        SoundManager.play_sound(SoundType.EventLuckyAppear);

        UIHelper.set_loc(m_label, "TITLE_LUCKY_EVENT", Localization.Get(ABVariables.LUCKY_EVENTS_LOCALIZATION_KEY.Value));
        // Random.value is in [0, 1], so a frequency of 0.25 shows the cue on about a quarter of
        // shows, and 0 or less never shows it.
        NGUITools.SetActive(m_subliminal_cue, (UnityEngine.Random.value < ABVariables.LUCKY_EVENTS_TOAST_CUE_FREQUENCY.Value));

        // The cue is hidden after the cue time whether or not it was turned on.
        GameHelper.wait_to_call(this, () =>
        {
            NGUITools.SetActive(m_subliminal_cue, false);
        }, ABVariables.LUCKY_EVENTS_TOAST_CUE_TIME.Value, false);
    }

    //--------------------------------------------------------------------------
    public override void dismiss(bool reset_remaining_wait = true)
    {
        base.dismiss(reset_remaining_wait);
        // Toaster can replace the show delay for franchise events, so dismiss runs setup_cue again
        // to put back the cue-based delay, which it only does when the cue frequency is positive.
        setup_cue();
    }

    //--------------------------------------------------------------------------

    protected override void on_show_tweens_finished()
    {
        base.on_show_tweens_finished();
        m_remaining_wait = ABVariables.LUCKY_EVENTS_TOAST_TIME_MAX.Value;
        // With a maximum of 30 and an arrow delay of 10, the arrow threshold is 20, so the arrow
        // appears once 10 seconds have passed.
        m_time_arrow     = m_remaining_wait - m_delay_arrow;
        StartCoroutine(waiting_coroutine());
    }

    //--------------------------------------------------------------------------
    protected override IEnumerator on_wait()
    {
        if (m_remaining_wait <= 0.0f)
        {
            // At zero the pending event is expired instead of just the toast being hidden.
            LuckyEventManager.expire_lucky_event();
            yield break;
        }
        else if (m_remaining_wait <= m_time_arrow)
        {
            // Rechecked on each call, so the arrow is hidden while any tutorial is active.
            NGUITools.SetActive(m_display_arrow, !TutorialManager.is_any_active());
        }
    }

    //--------------------------------------------------------------------------
    private void setup_cue()
    {
        NGUITools.SetActive(m_display_arrow, false);

        if (ABVariables.LUCKY_EVENTS_TOAST_CUE_FREQUENCY.Value <= 0.0f)
        {
            return;
        }

        // The show tween waits for the cue's visible time plus the cue delay.
        set_show_tween_delay(ABVariables.LUCKY_EVENTS_TOAST_CUE_DELAY.Value + ABVariables.LUCKY_EVENTS_TOAST_CUE_TIME.Value);
        m_subliminal_cue.width = m_subliminal_cue.height = ABVariables.LUCKY_EVENTS_TOAST_CUE_DIAMETER.Value;
    }
}
