/*
 * Highlights the claim button on the prestige confirmation popup right after TutorialPrestige03 is
 * dismissed. A static listener, added at registration and removed on its first match, shows the
 * step. Once it is shown, instance listeners for prestige start, popup show and popup dismiss each
 * close it, so starting the prestige or any popup change ends the highlight.
 */
using UnityEngine;

public class TutorialPrestige04 : TutorialInteractionHighlight
{
	#region Static Methods

	public static void register()
	{
		if (TutorialManager.has_completed<TutorialPrestige04>())
		{
			return;
		}

		TutorialBase.on_tutorial_dismiss_event += on_tutorial_dismiss_listener;
	}

	protected override void on_dismiss_start()
	{
		base.on_dismiss_start();

		// Unhooks the instance listeners added in add_listeners so a dismissed step no longer
		// reacts to popup or prestige events.
		PlayerManager.on_player_prestige_start_event -= on_player_prestige_start_listener;
		PopupBase.on_popup_dismiss_event -= on_popup_dismiss_listener;
		PopupBase.on_popup_show_event -= on_popup_show_listener;
	}

	protected override void add_listeners()
	{
		base.add_listeners();

		PlayerManager.on_player_prestige_start_event += on_player_prestige_start_listener;
		PopupBase.on_popup_show_event += on_popup_show_listener;
		PopupBase.on_popup_dismiss_event += on_popup_dismiss_listener;
	}

	private void on_player_prestige_start_listener(bool reset)
	{
		dismiss();
	}

	private void on_popup_dismiss_listener(PopupBase popup)
	{
		dismiss();
	}

	private void on_popup_show_listener(PopupBase popup)
	{
		dismiss();
	}

	protected override Transform fetch_widget_transform()
	{
		PopupPrestigeConfirmation popup_prestige = PopupManager.get<PopupPrestigeConfirmation>();
		if (popup_prestige == null)
		{
			return null;
		}

		return popup_prestige.ButtonClaimTransform;
	}

	private static void on_tutorial_dismiss_listener(TutorialBase tutorial)
	{
		if (tutorial is TutorialPrestige03)
		{
			unsubscribe_and_show();
		}
	}

	private static void unsubscribe_and_show()
	{
		// No extra condition: this step is shown unconditionally once TutorialPrestige03 is
		// dismissed.
		TutorialBase.on_tutorial_dismiss_event -= on_tutorial_dismiss_listener;

		TutorialManager.show<TutorialPrestige04>();
	}
	#endregion
}
