/*
 * Highlights the franchise widget on ScreenGoldEmpire after TutorialGoldEmpire02 is dismissed, and
 * stores it in the static Widget for TutorialGoldEmpire04. While shown, it listens for gilded
 * level changes and dismisses when the level reaches 9 or more.
 */
using UnityEngine;

/*==========================================================================================
 
 Worldwide - Gold Empire
 WHEN - Once the player has opened the tiers list.
 WHAT - Highlight the second tier.
 ==========================================================================================*/
public class TutorialGoldEmpire03 : TutorialInteractionHighlight
{
    public static WidgetGoldEmpireFranchise Widget { get; private set; }

    public static void register()
    {
        if (TutorialManager.has_completed<TutorialGoldEmpire03>())
            return;

        TutorialBase.on_tutorial_dismiss_event += on_tutorial_dismiss_listener;
    }

    #region Helpers
    protected override void on_dismiss_start()
    {
        base.on_dismiss_start();
        // Paired with add_listeners, so the gilded-level listener runs only between show and
        // dismissal.
        BuildingFranchise.on_franchise_gilded_level_event -= on_franchise_gilded_level_listener;
    }

    protected override void add_listeners()
    {
        base.add_listeners();
        BuildingFranchise.on_franchise_gilded_level_event += on_franchise_gilded_level_listener;
    }

    protected override Transform fetch_widget_transform()
    {
        ScreenGoldEmpire screen = ScreenManager.get<ScreenGoldEmpire>();
        if (screen == null)
            return null;

        // Takes the first WidgetGoldEmpireFranchise found under the screen and publishes it before
        // returning its transform.
        Widget = screen.GetComponentInChildren<WidgetGoldEmpireFranchise>();
        return Widget.transform;
    }
    #endregion

    #region Event Callbacks
    private void on_franchise_gilded_level_listener(BuildingFranchise franchise, int level)
    {
        if (level >= 9) // User buys another upgrade without following the next tutorial.
            dismiss();
    }

    private static void on_tutorial_dismiss_listener(TutorialBase tutorial)
    {
        if (tutorial is TutorialGoldEmpire02)
            unsubscribe_and_show();
    }
    #endregion

    #region Helpers
    private static void unsubscribe_and_show()
    {
        // Shown as soon as TutorialGoldEmpire02 is dismissed, with no further checks.
        TutorialBase.on_tutorial_dismiss_event -= on_tutorial_dismiss_listener;
        TutorialManager.show<TutorialGoldEmpire03>();
    }
    #endregion
}
