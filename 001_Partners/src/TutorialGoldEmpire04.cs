using UnityEngine;

/*==========================================================================================
 
 Worldwide - Gold Empire
 WHEN - Once the player has upgraded to the next tier.
 WHAT - Highlight the footer to tell the user that is their goal.
 ==========================================================================================*/
public class TutorialGoldEmpire04 : TutorialInteractionHighlight
{
    public static void register()
    {
        if (TutorialManager.has_completed<TutorialGoldEmpire04>())
            return;

        TutorialBase.on_tutorial_dismiss_event += on_tutorial_dismiss_listener;
    }

    #region Helpers
    protected override void on_dismiss_start()
    {
        base.on_dismiss_start();
        BuildingFranchise.on_franchise_gilded_tier_event -= on_franchise_gilded_tier_listener;
    }

    protected override void add_listeners()
    {
        base.add_listeners();
        BuildingFranchise.on_franchise_gilded_tier_event += on_franchise_gilded_tier_listener;
    }

    protected override Transform fetch_widget_transform()
    {
        // Relies on TutorialGoldEmpire03 having set Widget before this step shows.
        return TutorialGoldEmpire03.Widget.transform;
    }
    #endregion

    #region Event Callbacks
    private void on_franchise_gilded_tier_listener(BuildingFranchise franchise, TierType tier_type)
    {
        // Reaching gold or platinum tier ends the step, as the goal it points at is already met.
        if (tier_type == TierType.Gold || tier_type == TierType.Platinum) // User buys another upgrade without following the next tutorial.
            dismiss();
    }

    private static void on_tutorial_dismiss_listener(TutorialBase tutorial)
    {
        if (tutorial is TutorialGoldEmpire03)
            unsubscribe_and_show();
    }
    #endregion

    #region Helpers
    private static void unsubscribe_and_show()
    {
        TutorialBase.on_tutorial_dismiss_event -= on_tutorial_dismiss_listener;
        TutorialManager.show<TutorialGoldEmpire04>();
    }
    #endregion
}
