/// <summary>
/// Shows the Facebook info popup as an internal interstitial to players who are online and not
/// logged in to Facebook, at most once per cooldown. show subscribes to the login-attempt and
/// popup-dismiss events, opens the popup and saves the next allowed time. A login attempt is
/// reported as a LoginButton click. Dismissing the popup unhooks both events and ends the
/// interstitial.
/// </summary>
public class InternalInterstitialFacebookInfo : InternalInterstitialPopupBase {
	private const string SAVE_KEY_TIME_CAN_SHOW = "InternalInterstitialFacebookInfo::TimeCanShow";

	#region Interstitial

	public override string Identifier {
		get { return "PopupFacebookInfo"; }
	}

	#endregion	// Interstitial

	#region API

	public static double TimeCanShow {
		get { return SaveSystem.get_double(SAVE_KEY_TIME_CAN_SHOW, 0.0); }
		set { SaveSystem.set_double(SAVE_KEY_TIME_CAN_SHOW, value); }
	}

	/// <summary>
	/// Clamped at zero, so it reads 0.0 once the cooldown is over, and can_show treats any positive
	/// value as still waiting.
	/// </summary>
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

		if(!NetworkStateManager.isConnected) {
			return false;
		}

		// Players already logged in are not shown the popup.
		if(GCFacebookManager.Instance.IsLoggedIn) {
			return false;
		}

		if(SecondsUntilCanShow > 0.0) {
			return false;
		}

		return true;
	}

	public override void show(string placement_alias, string placement_id) {
		GCFacebookManager.on_login_attempt_event += on_login_attempt_listener;
		PopupBase.on_popup_dismiss_event += on_popup_dismiss_listener;

		PopupManager.show<PopupFacebookInfo>(UIShowSource.InternalInterstitial);

		TimeCanShow = Main.CurrentTime + ABVariables.SOCIAL_FACEBOOK_INTERSTITIAL_COOLDOWN.Value;

		base.show(placement_alias, placement_id);
	}

	#endregion	// API

	#region Helpers

	/// <summary>
	/// One-shot: the handler unsubscribes before reporting, so repeated login attempts during one
	/// showing count once.
	/// </summary>
	private void on_login_attempt_listener() {
		GCFacebookManager.on_login_attempt_event -= on_login_attempt_listener;
		on_click("LoginButton");
	}

	private void on_popup_dismiss_listener(PopupBase popup) {
		if(popup is PopupFacebookInfo) {
			// Removes the login handler too, in case no login attempt happened; removing a handler
			// that is no longer attached has no effect.
			GCFacebookManager.on_login_attempt_event -= on_login_attempt_listener;
			PopupBase.on_popup_dismiss_event -= on_popup_dismiss_listener;
			dismiss();
			return;
		}
	}

	#endregion  // Helpers
}
