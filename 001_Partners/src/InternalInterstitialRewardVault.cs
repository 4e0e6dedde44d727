/// <summary>
/// Shows the reward vault popup as an internal interstitial to online players who have reached the
/// offer-wall level requirement, once the saved cooldown has passed. show subscribes to offer-wall
/// clicks and popup dismissal, opens the popup and pushes the cooldown forward by a fixed amount.
/// An offer-wall click from the vault popup is reported once as an OfferWallButton click.
/// Dismissing the popup unhooks both handlers and ends the interstitial.
/// </summary>
public class InternalInterstitialRewardVault : InternalInterstitialPopupBase {
	private const string SAVE_KEY_TIME_CAN_SHOW = "InternalInterstitialRewardVault::TimeCanShow";

	#region Interstitial

	public override string Identifier {
		get { return "PopupRewardVault"; }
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

	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	[System.Diagnostics.Conditional("DEBUG")]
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

		if(PlayerManager.Level < ABVariables.OFFER_WALL_INTTERSTITIAL_REQUIRED_LEVEL.Value) {
			return false;
		}

		if(SecondsUntilCanShow > 0.0) {
			return false;
		}

		return true;
	}

	public override void show(string placement_alias, string placement_id) {
		UIBase.on_offer_wall_clicked_event += on_offer_wall_clicked_listener;
		PopupBase.on_popup_dismiss_event += on_popup_dismiss_listener;

		PopupManager.show<PopupRewardVault>(UIShowSource.InternalInterstitial);

		// Unlike the other interstitials here, the cooldown is a fixed 86400.0 rather than an A/B
		// variable.
		TimeCanShow = Main.CurrentTime + 86400.0;

		base.show(placement_alias, placement_id);
	}

	#endregion	// API

	#region Helpers

	private void on_offer_wall_clicked_listener(UIBase ui) {
		// The offer-wall event is raised on UIBase for any UI, so clicks from other screens are
		// ignored and leave the handler attached.
		if(ui is PopupRewardVault) {
			UIBase.on_offer_wall_clicked_event -= on_offer_wall_clicked_listener;
			on_click("OfferWallButton");
			return;
		}
	}

	private void on_popup_dismiss_listener(PopupBase popup) {
		if(popup is PopupRewardVault) {
			// The offer-wall handler is removed here too, in case the player never clicked it.
			UIBase.on_offer_wall_clicked_event -= on_offer_wall_clicked_listener;
			PopupBase.on_popup_dismiss_event -= on_popup_dismiss_listener;
			dismiss();
			return;
		}
	}

	#endregion  // Helpers
}
