/*
 * Final profit boost step. After TutorialProfitBoost01 is dismissed it highlights the activate
 * button on PopupProfitBoost. It dismisses on any profit boost change, whether the boost turns on
 * or off. It is skipped if a boost has already been used by then.
 */
using UnityEngine;

public class TutorialProfitBoost02 : TutorialInteractionHighlight
{
    public static void register()
    {
        if (TutorialManager.has_completed<TutorialProfitBoost02>())
        {
            return;
        }

        TutorialBase.on_tutorial_dismiss_event += on_tutorial_dismiss_listener;
    }

    protected override void on_dismiss_start()
    {
        base.on_dismiss_start();

        // This pairs with add_listeners, so the boost listener only reacts while this step is
        // shown.
        ProfitBoostManager.on_profit_boost_changed_event -= on_profit_boost_changed_listener;
    }

    protected override Transform fetch_widget_transform()
    {
        PopupProfitBoost popup = PopupManager.get<PopupProfitBoost>();
        if (popup == null)
        {
            return null;
        }

        Transform trans = popup.ButtonActivateTransform;
        UIHelper.restore_buttons(trans);
        return trans;
    }

    protected override void add_listeners()
    {
        base.add_listeners();

        ProfitBoostManager.on_profit_boost_changed_event += on_profit_boost_changed_listener;
    }

    private void on_profit_boost_changed_listener(LineageType lineage_type, bool is_active, PlayerResourceChangeData cost)
    {
        dismiss();
    }

    private static void on_tutorial_dismiss_listener(TutorialBase tutorial)
    {
        if (tutorial is TutorialProfitBoost01)
        {
            unsubscribe_and_show();
        }
    }

    private static void unsubscribe_and_show()
    {
        // Unsubscribing first makes this step run once. If the popup has closed by then,
        // fetch_widget_transform returns null.
        TutorialBase.on_tutorial_dismiss_event -= on_tutorial_dismiss_listener;

        // If the player has already used a profit boost, skip entirely
        if (Statistics.NumProfitBoost > 0)
        {
            TutorialManager.skip<TutorialProfitBoost02>();
            return;
        }

        // Finally show the tutorial
        TutorialManager.show<TutorialProfitBoost02>();
    }
}
