/*
 * Shows the first lucky event tutorial, which highlights the lucky event toast on the map, and
 * also tracks lucky events so the pair can be replayed. While fewer than ACCEPTED_LIMIT events
 * have been collected, register subscribes to lineage, accept and expire events even if both
 * tutorials are already completed. The heartbeat listener that shows the tutorial is added only
 * while either tutorial is incomplete. EXPIRE_LIMIT expiries in a row, with no accept or lineage
 * change in between, reset both tutorials. Once shown, the tutorial dismisses itself when the
 * toast finishes its dismiss tweens or stops being relevant.
 */
using UnityEngine;

public class TutorialLuckyEvent00 : TutorialInteractionHighlight
{
    private const int ACCEPTED_LIMIT = 20;
    private const int EXPIRE_LIMIT = 5;

    [SerializeField] private UILabel m_label;

    /// <summary>
    /// The count is held only in this static field and starts at zero. Accepts and lineage changes
    /// set it back to zero, so it counts only expiries in a row.
    /// </summary>
    private static int s_expired_counter = 0;

    public static void register()
    {
        // If over limit
        if (Statistics.get_num_lucky_events_collected() >= ACCEPTED_LIMIT)
        {
            return;
        }

        KingdomManager.on_lineage_changed_event += on_lineage_changed_listener;
        LuckyEventManager.on_lucky_event_accepted_event += on_lucky_event_accepted_listener;
        LuckyEventManager.on_lucky_event_expired_event += on_lucky_event_expired_listener;

        if (TutorialManager.has_completed<TutorialLuckyEvent00, TutorialLuckyEvent01>())
        {
            return;
        }

        TutorialManager.on_tutorial_heartbeat_event += on_tutorial_heartbeat_listener;
    }

    protected override void on_show_start()
    {
        base.on_show_start();

        UIHelper.set_loc(m_label, "TUTORIAL_LUCKY_EVENT_00", Localization.Get(ABVariables.LUCKY_EVENTS_LOCALIZATION_KEY.Value));

        UIManager.Toaster.get<ToastLuckyEvent>().set_to_ultra_priority();
    }

    protected override void on_dismiss_start()
    {
        base.on_dismiss_start();

        // This pairs with add_listeners, so the toast listener only exists while this tutorial is
        // on screen.
        ToastBase.on_dismiss_tweens_finished_event -= on_dismiss_tweens_finished_listener;
    }

    protected override void add_listeners()
    {
        base.add_listeners();

        ToastBase.on_dismiss_tweens_finished_event += on_dismiss_tweens_finished_listener;
    }

    protected override Transform fetch_widget_transform()
    {
        ToastLuckyEvent toast = UIManager.Toaster.get<ToastLuckyEvent>();
        return toast.transform;
    }

    private void on_lucky_event_available_listener(bool available)
    {
        if (!available)
        {
            dismiss();
        }
    }

    private void on_dismiss_tweens_finished_listener(ToastBase toast)
    {
        if (toast is ToastLuckyEvent)
        {
            dismiss();
        }
    }

    private void Update()
    {
        // This is a crude overwrite for safe measure considering unforseen hidden forks of logic that might hide ToastLuckyEvent
        if (!UIManager.Toaster.get<ToastLuckyEvent>().is_relevant())
        {
            dismiss();
        }
    }

    private static void on_lineage_changed_listener(LineageType previous_lineage, LineageType new_lineage)
    {
        s_expired_counter = 0;
    }

    private static void on_lucky_event_accepted_listener(LuckyEvent lucky_event)
    {
        s_expired_counter = 0;
    }

    private static void on_lucky_event_expired_listener(LuckyEvent lucky_event)
    {
        s_expired_counter += 1;
        // Example: the first four expiries return here. The fifth makes the counter 5, which is
        // not below EXPIRE_LIMIT, so the counter goes back to 0 and both tutorials are reset.
        if (s_expired_counter < EXPIRE_LIMIT)
        {
            return;
        }
        s_expired_counter = 0;

        TutorialManager.reset<TutorialLuckyEvent00>();
        TutorialManager.reset<TutorialLuckyEvent01>();
    }

    private static void on_tutorial_heartbeat_listener()
    {
        unsubscribe_and_show();
    }

    private static void unsubscribe_and_show()
    {
        // If we are not permitted to show the tutorials
        if (TutorialManager.is_ui_busy(true))
        {
            return;
        }

        if (!ScreenManager.is_active<ScreenMap>())
        {
            return;
        }

        if (!UIManager.Toaster.is_active<ToastLuckyEvent>())
        {
            return;
        }

        // The heartbeat subscription is removed before the limit check, so both the skip branch
        // and the show branch end the polling.
        TutorialManager.on_tutorial_heartbeat_event -= on_tutorial_heartbeat_listener;

        // If we're over limit
        if (Statistics.get_num_lucky_events_collected() >= ACCEPTED_LIMIT)
        {
            TutorialManager.skip<TutorialLuckyEvent00>();
            TutorialManager.skip<TutorialLuckyEvent01>();
            return;
        }

        // Finally show the tutorial
        TutorialManager.show<TutorialLuckyEvent00>();
    }
}
