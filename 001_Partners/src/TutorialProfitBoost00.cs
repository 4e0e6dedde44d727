/*
 * First profit boost step. It highlights the profit boost toast and dismisses once
 * PopupProfitBoost opens. Kingdom progression and the heartbeat run the same checks. The tutorial
 * shows only on the map, with no cooldown, the toast active, at least two Earth houses bought, and
 * the player unable to pay the activation price for the active lineage. Players who have already
 * used a boost skip all three steps.
 */
using UnityEngine;

public class TutorialProfitBoost00 : TutorialInteractionHighlight
{
    public static void register()
    {
        if (TutorialManager.has_completed<TutorialProfitBoost00>())
        {
            return;
        }

        KingdomManager.on_kingdom_progression_event += on_kingdom_progression_listener;
        TutorialManager.on_tutorial_heartbeat_event += on_tutorial_heartbeat_listener;
    }

    protected override void on_dismiss_start()
    {
        base.on_dismiss_start();

        PopupBase.on_popup_show_event -= on_popup_show_listener;
    }

    protected override void add_listeners()
    {
        base.add_listeners();

        PopupBase.on_popup_show_event += on_popup_show_listener;
    }

    protected override Transform fetch_widget_transform()
    {
        ToastProfitBoost toast = UIManager.Toaster.get<ToastProfitBoost>();
        UIHelper.restore_buttons(toast);

        return toast.transform;
    }

    private void on_popup_show_listener(PopupBase popup)
    {
        // Opening the profit boost popup ends this step, and TutorialProfitBoost01 listens for
        // that dismissal.
        if (popup is PopupProfitBoost)
        {
            dismiss();
        }
    }

    private static void on_kingdom_progression_listener(KingdomType kingdom_type)
    {
        unsubscribe_and_show();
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

        if (TutorialManager.is_on_cooldown())
        {
            return;
        }

        if (!UIManager.Toaster.is_active<ToastProfitBoost>())
        {
            return;
        }

        // If the Houses are not built on Dust Valley
        if (BuildingManager.get_purchased_count(BuildingType.House, LineageType.Earth) < 2)
        {
            // With only one house bought this returns and both listeners are kept, so a later
            // progression event or heartbeat tries again.
            return;
        }

        // If we can already afford the boost, the tutorial is not needed right now
        if (PlayerResourceManager.has_amount(ProfitBoostManager.get_activation_price(KingdomManager.ActiveLineage)))
        {
            return;
        }

        // Both listeners are removed only once every check has passed, so from here the tutorial
        // is either shown or skipped, never tried again.
        KingdomManager.on_kingdom_progression_event -= on_kingdom_progression_listener;
        TutorialManager.on_tutorial_heartbeat_event -= on_tutorial_heartbeat_listener;

        // If the player has already used a profit boost, skip entirely
        if (Statistics.NumProfitBoost > 0)
        {
            TutorialManager.skip<TutorialProfitBoost00>();
            TutorialManager.skip<TutorialProfitBoost01>();
            TutorialManager.skip<TutorialProfitBoost02>();
            return;
        }

        // Finally show the tutorial
        TutorialManager.show<TutorialProfitBoost00>();
    }
}
