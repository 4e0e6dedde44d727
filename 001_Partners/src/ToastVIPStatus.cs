/*
 * VIP toast with three layouts. While the VIP manager reports a new level it shows an unlock or
 * level-up announcement; otherwise it shows a countdown during the last hour of VIP time.
 * is_relevant picks the cooldown for the current situation, show picks the matching mode and
 * activates its display, and on_show_tweens_finished takes that mode's on-screen time. Dismissal
 * times are saved as doubles and compared against Main.CurrentTime.
 */
using UnityEngine;

using System.Collections;

public class ToastVIPStatus : ToastBase
{
    public enum Mode
    {
        LevelUp,
        Unlocked,

        Timer
    }

    private const string SAVE_KEY_TIME_DISMISSED = "ToastVIPStatus::TimeDismissed";

    [SerializeField] private GameObject m_display_level_up;
    [SerializeField] private GameObject m_display_timer;
    [SerializeField] private GameObject m_display_unlocked;

    [SerializeField] private UILabel m_label_timer;

    private double TimeDismissed
    {
        get { return SaveSystem.get_double(SAVE_KEY_TIME_DISMISSED); }
        set { SaveSystem.set_double(SAVE_KEY_TIME_DISMISSED, value); }
    }

    public Mode CurrentMode { get; private set; }

    public override void on_click()
    {
        base.on_click();

        TimeDismissed = Main.CurrentTime;

        ScreenManager.show<ScreenVIP>();
    }

    public override bool is_relevant()
    {
        if (!VIPManager.IsNewLevel)
        {
            // Without a new level, the timer layout needs between 1 and 3600 seconds of VIP left;
            // with 4000 seconds or with 0 seconds the toast is not relevant.
            if (VIPManager.SecondsRemaining > 60 * 60 ||
                VIPManager.SecondsRemaining <= 0)
                return false;
        }

        float cooldown = float.MaxValue;
        // Level 1 counts as the first unlock rather than a level-up, so it has its own cooldown
        // value.
        if (VIPManager.IsNewLevel)
            cooldown = VIPManager.Level == 1 ? ABVariables.VIP_TOAST_UNLOCKED_TIME_OFF.Value : ABVariables.VIP_TOAST_LEVEL_UP_TIME_OFF.Value;
        else
            cooldown = ABVariables.VIP_TOAST_TIMER_TIME_OFF.Value;

        return Main.CurrentTime - TimeDismissed >= cooldown;
    }

    public override void show()
    {
        base.show();

        if (VIPManager.IsNewLevel)
            CurrentMode = VIPManager.Level == 1 ? Mode.Unlocked : Mode.LevelUp;
        else
            CurrentMode = Mode.Timer;


        // Exactly one of the three displays is active for any mode.
        NGUITools.SetActive(m_display_level_up, CurrentMode == Mode.LevelUp);
        NGUITools.SetActive(m_display_timer, CurrentMode == Mode.Timer);
        NGUITools.SetActive(m_display_unlocked, CurrentMode == Mode.Unlocked);
    }

    protected override int fetch_priority()
    {
        return ABVariables.TOAST_PRIORITY_VIP_STATUS.Value;
    }

    protected override void on_show_tweens_finished()
    {
        base.on_show_tweens_finished();

        switch (CurrentMode)
        {
            case Mode.LevelUp:
                m_remaining_wait = ABVariables.VIP_TOAST_LEVEL_UP_TIME_ON.Value;
                break;

            case Mode.Timer:
                m_remaining_wait = ABVariables.VIP_TOAST_TIMER_TIME_ON.Value;
                break;

            case Mode.Unlocked:
                m_remaining_wait = ABVariables.VIP_TOAST_UNLOCKED_TIME_ON.Value;
                break;
        }

        StartCoroutine(waiting_coroutine());
    }

    protected override IEnumerator on_wait()
    {
        // Refreshes the countdown label each time the wait step runs, so the timer text follows
        // the remaining VIP time while the toast is up.
        UIHelper.set_timer(m_label_timer, VIPManager.SecondsRemaining);


        // Timing out counts as a dismissal and restarts the cooldown.
        if (m_remaining_wait <= 0f)
            TimeDismissed = Main.CurrentTime;

        yield break;
    }

    private void OnEnable()
    {
        // Sets the label as soon as the toast is enabled, so it shows the current time before the
        // first wait step runs.
        UIHelper.set_timer(m_label_timer, VIPManager.SecondsRemaining);
    }
}
