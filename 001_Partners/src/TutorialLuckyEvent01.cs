/*
 * Second lucky event tutorial. It highlights the accept button of the lucky event popup and
 * dismisses when any lucky event is accepted. It can start either when TutorialLuckyEvent00 is
 * dismissed or when a PopupLuckyEvent is shown. Both paths run the same checks and succeed only
 * when no tutorial is active, the popup is open and no incent is available.
 */
using UnityEngine;

public class TutorialLuckyEvent01 : TutorialInteractionHighlight
{
    [SerializeField] private UILabel m_label;

    public static void register()
    {
        if (TutorialManager.has_completed<TutorialLuckyEvent01>())
        {
            return;
        }

        PopupBase.on_popup_show_event += on_popup_show_listener;
        TutorialBase.on_tutorial_dismiss_event += on_tutorial_dismiss_listener;
    }

    protected override void on_show_start()
    {
        base.on_show_start();

        UIHelper.set_loc(m_label, "TUTORIAL_LUCKY_EVENT_01", Localization.Get(ABVariables.LUCKY_EVENTS_LOCALIZATION_KEY.Value));
    }

    protected override void on_dismiss_start()
    {
        base.on_dismiss_start();

        // The accept listener is added in add_listeners and removed here, so it only dismisses
        // this tutorial while it is on screen.
        LuckyEventManager.on_lucky_event_accepted_event -= on_lucky_event_accepted_listener;
    }

    protected override Transform fetch_widget_transform()
    {
        PopupLuckyEvent popup = PopupManager.get<PopupLuckyEvent>();
        if (popup == null)
        {
            return null;
        }

        Transform trans = popup.ButtonAcceptTransform;
        UIHelper.restore_buttons(trans);
        return trans;
    }

    protected override void add_listeners()
    {
        base.add_listeners();

        LuckyEventManager.on_lucky_event_accepted_event += on_lucky_event_accepted_listener;
    }

    private void on_lucky_event_accepted_listener(LuckyEvent lucky_event)
    {
        dismiss();
    }

    private static void on_popup_show_listener(PopupBase popup)
    {
        if (popup is PopupLuckyEvent)
        {
            unsubscribe_and_show();
        }
    }

    private static void on_tutorial_dismiss_listener(TutorialBase tutorial)
    {
        if (tutorial is TutorialLuckyEvent00)
        {
            unsubscribe_and_show();
        }
    }

    private static void unsubscribe_and_show()
    {
        // Until every check passes, both listeners stay subscribed, so a later popup show or
        // tutorial dismissal tries again.
        if (TutorialManager.is_any_active())
        {
            return;
        }

        if (!PopupManager.is_active<PopupLuckyEvent>())
        {
            return;
        }

        if (LuckyEventManager.IsIncentAvailable)
        {
            return;
        }

        PopupBase.on_popup_show_event -= on_popup_show_listener;
        TutorialBase.on_tutorial_dismiss_event -= on_tutorial_dismiss_listener;

        // If a lucky event was already collected, skip and flag as seen
        if (Statistics.get_num_lucky_events_collected(LineageType.Earth) > 0)
        {
            // Only collections on Earth count here, while TutorialLuckyEvent00 uses the total
            // across lineages. Both steps of the pair are skipped together.
            TutorialManager.skip<TutorialLuckyEvent00>();
            TutorialManager.skip<TutorialLuckyEvent01>();
            return;
        }


        // Finally show the tutorial
        TutorialManager.show<TutorialLuckyEvent01>();
    }
}
