/// <summary>
/// Shows a prestige reminder popup as an internal interstitial while the player has not yet
/// prestiged on the Earth lineage. can_show requires reminders remaining, no Earth prestige, a
/// passed cooldown and the first prestige tutorial's requirements. show opens the popup and saves
/// the next allowed time from an A/B cooldown. The interstitial ends when that popup is dismissed.
/// </summary>
public class InternalInterstitialPrestigeReminder : InternalInterstitialPopupBase {
	public const double COOLDOWN = 432000.0;
	private const string SAVE_KEY_TIME_CAN_SHOW = "InternalInterstitialPrestigeReminder::TimeCanShow";

	#region Interstitial

	public override string Identifier {
		get { return "PopupPrestigeReminder"; }
	}

	#endregion	// Interstitial

	#region API

	public static double TimeCanShow {
		get { return SaveSystem.get_double(SAVE_KEY_TIME_CAN_SHOW, 0.0); }
		set { SaveSystem.set_double(SAVE_KEY_TIME_CAN_SHOW, value); }
	}

	/// <summary>
	/// Unclamped float: negative once the cooldown has passed.
	/// </summary>
	public static float SecondsUntilCanShow {
		get { return (float)(TimeCanShow - Main.CurrentTime); }
	}

	[System.Diagnostics.Conditional("DEBUG")]
	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	public static void debug_show_early(double seconds, bool ignore_conditions = false) {
		TimeCanShow = Main.CurrentTime + seconds;
	}

	public override bool can_show() {
		if(!base.can_show()) {
			return false;
		}

		// NumRemaining at zero or below stops reminders altogether, whatever the cooldown.
		if(PopupPrestigeReminder.NumRemaining <= 0) {
			return false;
		}

		if(Statistics.get_num_prestiges(LineageType.Earth) > 0) {
			return false;
		}

		if(Main.CurrentTime < TimeCanShow) {
			return false;
		}

		// The final answer comes from the tutorial's requirements once every earlier guard has
		// passed.
		return TutorialPrestige00.AreRequirementsMet;
	}

	public override void show(string placement_alias, string placement_id) {
		PopupBase.on_popup_dismiss_event += on_popup_dismiss_listener;

		PopupManager.show<PopupPrestigeReminder>(UIShowSource.InternalInterstitial);

		// The cooldown comes from an A/B variable rather than the COOLDOWN constant above.
		TimeCanShow = Main.CurrentTime + ABVariables.TUTORIAL_PRESTIGE_REMINDER_COOLDOWN.Value;

		base.show(placement_alias, placement_id);
	}

	#endregion	// API

	#region Helpers

	/// <summary>
	/// Only the dismissal of a PopupPrestigeReminder ends this interstitial; other popups closing
	/// are ignored.
	/// </summary>
	private void on_popup_dismiss_listener(PopupBase popup) {
		if(popup is PopupPrestigeReminder) {
			PopupBase.on_popup_dismiss_event -= on_popup_dismiss_listener;
			dismiss();
			return;
		}
	}

	#endregion  // Helpers
}
