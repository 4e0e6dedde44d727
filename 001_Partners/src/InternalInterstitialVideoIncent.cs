/*
 * Offers premium currency for watching a video, as an internal interstitial. can_show needs the
 * saved cooldown to have passed, the offer enabled, a connection and enough time since the
 * player's latest purchase, offer-wall visit or video. It also needs a minimum level and a cached
 * video, unless running in the editor or caching is not required. show opens the popup with the
 * reward, records the placement alias, saves the next allowed time and reports a watch or decline
 * click once each. Dismissal removes all three handlers and ends the interstitial.
 */
using UnityEngine;

public class InternalInterstitialVideoIncent : InternalInterstitialPopupBase {
	private const string SAVE_KEY_TIME_CAN_SHOW = "InternalInterstitialVideoIncent::TimeCanShow";

	/// <summary>
	/// Placement alias passed to the most recent show; it is set only there and is null before any
	/// show.
	/// </summary>
	public static string LastPlacementAlias {
		get; private set;
	}

	#region Interstitial

	public override string Identifier {
		get { return "PopupVideoIncent"; }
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

		if(SecondsUntilCanShow > 0.0) {
			return false;
		}

		// The time check uses the latest of three timestamps: with purchase 100, offer wall 300
		// and video 250, the latest is 300, and at CurrentTime 1000 with a cooldown of 600, 700 >
		// 600 passes. The same A/B cooldown also sets TimeCanShow in show. The editor skips the
		// video cache check.
		return ABVariables.VIDEO_INCENT_CURRENCY_PREMIUM_AVAILABLE.Value &&
			NetworkStateManager.isConnected &&
			Main.CurrentTime - System.Math.Max(ProductManager.LastPurchaseTime, System.Math.Max(IncentivizeManager.LastTimeOfferWall, IncentivizeManager.LastTimeVideo)) > ABVariables.VIDEO_INCENT_CURRENCY_PREMIUM_COOLDOWN.Value &&
			PlayerManager.Level >= ABVariables.VIDEO_INCENT_CURRENCY_PREMIUM_REQUIRED_LEVEL.Value &&
			(Application.isEditor || !ABVariables.VIDEO_CACHE_REQUIRED.Value || AdSystem.has_cached_incentivized("default_video"));
	}

	public override void show(string placement_alias, string placement_id) {
		PopupBase.on_popup_dismiss_event += on_popup_dismiss_listener;
		PopupVideoIncent.on_decline_click_event += on_decline_click_listener;
		PopupVideoIncent.on_watch_click_event += on_watch_click_listener;

		// The reward shown in the popup is the A/B amount of premium currency.
		PlayerResourceChangeData reward = new PlayerResourceChangeData(PlayerResourceType.CurrencyPremium, ABVariables.VIDEO_INCENT_CURRENCY_PREMIUM_AMOUNT.Value);

		PopupManager.show<PopupVideoIncent>(reward, UIShowSource.InternalInterstitial);

		LastPlacementAlias = placement_alias;

		TimeCanShow = Main.CurrentTime + ABVariables.VIDEO_INCENT_CURRENCY_PREMIUM_COOLDOWN.Value;

		base.show(placement_alias, placement_id);
	}

	#endregion	// API

	#region Helpers

	/// <summary>
	/// The decline and watch handlers each remove only themselves, so a decline followed by a watch
	/// in one showing is still reported.
	/// </summary>
	private void on_decline_click_listener() {
		PopupVideoIncent.on_decline_click_event -= on_decline_click_listener;
		on_click("DeclineButton");
	}

	private void on_watch_click_listener() {
		PopupVideoIncent.on_watch_click_event -= on_watch_click_listener;
		on_click("WatchButton");
	}

	private void on_popup_dismiss_listener(PopupBase popup) {
		if(popup is PopupVideoIncent) {
			// All three handlers are removed because any of them may still be attached when the
			// popup closes.
			PopupBase.on_popup_dismiss_event -= on_popup_dismiss_listener;
			PopupVideoIncent.on_decline_click_event -= on_decline_click_listener;
			PopupVideoIncent.on_watch_click_event -= on_watch_click_listener;
			dismiss();
			return;
		}
	}

	#endregion  // Helpers
}
