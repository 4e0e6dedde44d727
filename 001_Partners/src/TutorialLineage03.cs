/*
 * Highlights the advisors display in the bottom HUD as soon as TutorialLineage02 is dismissed,
 * with no other conditions. register does nothing if this step or TutorialLineage04 is complete.
 * Dismissing this step starts TutorialLineage04.
 */
using UnityEngine;

public class TutorialLineage03 : TutorialInteractionHighlight
{
    public static void register()
    {
        if (TutorialManager.has_completed<TutorialLineage03, TutorialLineage04>())
            return;

        TutorialBase.on_tutorial_dismiss_event += on_tutorial_dismiss_listener;
    }

    protected override Transform fetch_widget_transform()
    {
        return UIManager.HUDBottom.DisplayAdvisorsTransform;
    }

    private static void on_tutorial_dismiss_listener(TutorialBase tutorial)
    {
        if (tutorial is TutorialLineage02)
            unsubscribe_and_show();
    }
    
    private static void unsubscribe_and_show()
    {
        TutorialBase.on_tutorial_dismiss_event -= on_tutorial_dismiss_listener;

		TutorialManager.show<TutorialLineage03>();
	}
}
