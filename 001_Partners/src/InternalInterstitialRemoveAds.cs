/// <summary>
/// Offers the remove-ads product as an internal interstitial to online players who have bought no
/// in-app product, while interstitials are enabled and the player meets two level thresholds.
/// can_show checks those guards and the saved cooldown, then resolves the product. show passes that
/// product to the popup, saves the next allowed time and waits for a purchase click or dismissal.
/// The product is looked up once from an A/B pack variant for the active lineage and kept for later
/// checks.
/// </summary>
public class InternalInterstitialRemoveAds : InternalInterstitialPopupBase {
	private const string SAVE_KEY_TIME_CAN_SHOW = "InternalInterstitialRemoveAds::TimeCanShow";
	/// <summary>
	/// Cached remove-ads product; it stays null until a lookup succeeds, so a failed lookup is
	/// retried on the next can_show.
	/// </summary>
	private static ProductIAPCurrencyPremium s_product = null;

	#region Interstitial

	public override string Identifier {
		get { return "PopupRemoveAds"; }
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
		assign_product();
	}

	private static void assign_product() {
		// Once set, the product is kept even if the active lineage changes later.
		if(s_product == null) {
			string product_variant = GameHelperTycoon.get_string(ABVariables.REMOVE_ADS_PACK, KingdomManager.ActiveLineage);
			s_product = ProductManager.get_product(ProductIAPCurrencyPremium.get_product_vairant(product_variant));
		}
	}

	public override bool can_show() {
		if(!base.can_show()) {
			return false;
		}

		if(!NetworkStateManager.isConnected) {
			return false;
		}

		// Any earlier in-app purchase, not only this product, stops the offer.
		if(ProductManager.HasPurchasedProductIAP) {
			return false;
		}

		if(!ABVariables.INTERSTITIALS_ENABLED.Value) {
			return false;
		}

		// Both level thresholds must be met: with REMOVE_ADS_REQUIRED_LEVEL 5 and
		// INTERSTITIALS_REQUIRED_LEVEL_EXTERNAL 8, a level 6 player passes this check but is
		// blocked by the next.
		if(PlayerManager.Level < ABVariables.REMOVE_ADS_REQUIRED_LEVEL.Value) {
			return false;
		}

		if(PlayerManager.Level < ABVariables.INTERSTITIALS_REQUIRED_LEVEL_EXTERNAL.Value) {
			return false;
		}

		if(SecondsUntilCanShow > 0.0) {
			return false;
		}

		assign_product();
		return s_product != null;
	}

	public override void show(string placement_alias, string placement_id) {
		WidgetProductIAP.on_purchase_click_event += on_purchase_click_listener;
		PopupBase.on_popup_dismiss_event += on_popup_dismiss_listener;

		// s_product was resolved by can_show or debug_show_early, which must run first.
		PopupManager.show<PopupRemoveAds>(s_product, UIShowSource.InternalInterstitial);

		TimeCanShow = Main.CurrentTime + ABVariables.REMOVE_ADS_INTERSTITIAL_COOLDOWN.Value;

		base.show(placement_alias, placement_id);
	}

	#endregion	// API

	#region Helpers

	private void on_purchase_click_listener(WidgetProductIAP product) {
		WidgetProductIAP.on_purchase_click_event -= on_purchase_click_listener;
		on_click("PurchaseButton");
	}

	private void on_popup_dismiss_listener(PopupBase popup) {
		if(popup is PopupRemoveAds) {
			// Unhooks the purchase handler as well, since it is still attached if nothing was
			// bought.
			WidgetProductIAP.on_purchase_click_event -= on_purchase_click_listener;
			PopupBase.on_popup_dismiss_event -= on_popup_dismiss_listener;
			dismiss();
			return;
		}
	}

	#endregion  // Helpers
}
