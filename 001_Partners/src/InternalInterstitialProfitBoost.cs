/// <summary>
/// Offers the profit boost popup as an internal interstitial when the active lineage's boost is
/// close to running out. can_show compares the boost's remaining seconds with an A/B trigger and
/// checks the saved cooldown. show listens for boost changes and popup dismissal, opens the popup
/// and saves the next allowed time. A boost turning active while the popup is open is reported as a
/// PurchaseButton click, and dismissal unhooks both listeners and ends the interstitial.
/// </summary>
public class InternalInterstitialProfitBoost : InternalInterstitialPopupBase {
	private const string SAVE_KEY_TIME_CAN_SHOW = "InternalInterstitialProfitBoost::TimeCanShow";

	#region Interstitial

	public override string Identifier {
		get { return "PopupProfitBoost"; }
	}

	#endregion	// Interstitial

	#region API

	public static double TimeCanShow {
		get { return SaveSystem.get_double(SAVE_KEY_TIME_CAN_SHOW, 0.0); }
		set { SaveSystem.set_double(SAVE_KEY_TIME_CAN_SHOW, value); }
	}

	public static double SecondsUntilCanShow {
		get { return System.Math.Max(0.0, TimeCanShow - Main.CurrentTime); }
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

		// Shows only when the remaining boost time is at or below the trigger: with a trigger of
		// 600, 300 seconds left passes and 900 blocks. No network check is made here.
		if(ProfitBoostManager.get_seconds_remaining(KingdomManager.ActiveLineage) > ABVariables.PROFIT_BOOST_INTERSTITIAL_TRIGGER.Value) {
			return false;
		}

		if(SecondsUntilCanShow > 0.0) {
			return false;
		}

		return true;
	}

	public override void show(string placement_alias, string placement_id) {
		ProfitBoostManager.on_profit_boost_changed_event += on_profit_boost_changed_listener;
		PopupBase.on_popup_dismiss_event += on_popup_dismiss_listener;

		PopupManager.show<PopupProfitBoost>(UIShowSource.InternalInterstitial);

		TimeCanShow = Main.CurrentTime + ABVariables.PROFIT_BOOST_INTERSTITIAL_COOLDOWN.Value;

		base.show(placement_alias, placement_id);
	}

	#endregion	// API

	#region Helpers

	/// <summary>
	/// The first change event of any kind removes this handler, but only an activation is reported
	/// as a purchase.
	/// </summary>
	private void on_profit_boost_changed_listener(LineageType lineage_Type, bool is_active, PlayerResourceChangeData cost) {
		ProfitBoostManager.on_profit_boost_changed_event -= on_profit_boost_changed_listener;
		if(is_active) {
			on_click("PurchaseButton");
		}
	}

	private void on_popup_dismiss_listener(PopupBase popup) {
		if(popup is PopupProfitBoost) {
			// Also drops the boost handler in case no change event arrived while the popup was
			// open.
			ProfitBoostManager.on_profit_boost_changed_event -= on_profit_boost_changed_listener;
			PopupBase.on_popup_dismiss_event -= on_popup_dismiss_listener;
			dismiss();
			return;
		}
	}

	#endregion  // Helpers
}
