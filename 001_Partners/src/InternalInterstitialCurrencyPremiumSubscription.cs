/// <summary>
/// Decides when the premium-currency subscription offer may appear as an internal interstitial, and
/// shows it. can_show passes only when the base rules pass, the network is connected, the
/// subscription is available and not running, and the saved cooldown time has been reached. show
/// then opens the popup and pushes the cooldown forward. The interstitial ends when that popup is
/// dismissed.
/// </summary>
public class InternalInterstitialCurrencyPremiumSubscription : InternalInterstitialPopupBase {
	private const string SAVE_KEY_TIME_CAN_SHOW = "InternalInterstitialCurrencyPremiumSubscription::TimeCanShow";

	#region Interstitial

	public override string Identifier {
		get { return "PopupCurrencyPremiumSubscriptionOffer"; }
	}

	#endregion	// Interstitial

	#region API

	/// <summary>
	/// Absolute time before which the offer stays hidden, saved through SaveSystem so the cooldown
	/// survives restarts. It reads 0.0 when never saved, which lets the first check pass, and only
	/// this class can write it.
	/// </summary>
	public static double TimeCanShow {
		get { return SaveSystem.get_double(SAVE_KEY_TIME_CAN_SHOW, 0.0); }
		private set { SaveSystem.set_double(SAVE_KEY_TIME_CAN_SHOW, value); }
	}

	/// <summary>
	/// Not clamped: once TimeCanShow has passed the value goes negative, e.g. TimeCanShow 4600 and
	/// CurrentTime 5000 gives -400.
	/// </summary>
	public static float SecondsUntilCanShow {
		get { return (float)(TimeCanShow - Main.CurrentTime); }
	}

	/// <summary>
	/// Calls are compiled out unless DEBUG or UNITY_EDITOR is defined; this moves the cooldown so
	/// the offer can appear after the given seconds.
	/// </summary>
	[System.Diagnostics.Conditional("DEBUG")]
	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	public static void debug_show_early(double seconds, bool ignore_conditions = false) {
		TimeCanShow = Main.CurrentTime + seconds;
	}

	public override bool can_show() {
		if(!base.can_show()) {
			return false;
		}

		if(!NetworkStateManager.isConnected) {
			return false;
		}

		if(!CurrencyPremiumSubscription.IsAvailable) {
			return false;
		}

		// Any remaining subscription time means the player already has it, so the offer is
		// skipped.
		if(CurrencyPremiumSubscription.SecondsRemaining > 0) {
			return false;
		}

		if(Main.CurrentTime < TimeCanShow) {
			return false;
		}

		return true;
	}

	public override void show(string placement_alias, string placement_id) {
		PopupBase.on_popup_dismiss_event += on_popup_dismiss_listener;

		PopupManager.show<PopupCurrencyPremiumSubscriptionOffer>(UIShowSource.InternalInterstitial);

		// The cooldown is stamped when the popup opens, not when it closes: with CurrentTime 1000
		// and a cooldown of 3600, the next show is allowed from 4600.
		TimeCanShow = Main.CurrentTime + ABVariables.CURRENCY_PREMIUM_SUBSCRIPTION_INTERSTITIAL_COOLDOWN.Value;

		base.show(placement_alias, placement_id);
	}

	#endregion	// API

	#region Helpers

	private void on_popup_dismiss_listener(PopupBase popup) {
		// The dismiss event is static and fires for every popup, so only this popup type ends the
		// interstitial; the handler removes itself first, so each show reports one dismissal.
		if(popup is PopupCurrencyPremiumSubscriptionOffer) {
			PopupBase.on_popup_dismiss_event -= on_popup_dismiss_listener;
			dismiss();
			return;
		}
	}

	#endregion  // Helpers
}
