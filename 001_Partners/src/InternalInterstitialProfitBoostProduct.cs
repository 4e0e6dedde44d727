/// <summary>
/// Offers a purchasable premium-currency product tied to profit boost, as an internal interstitial,
/// when the active lineage has no boost running. can_show runs the guards and then resolves the
/// product, so it must run before show, which hands the resolved s_product to the popup. Product
/// packs come from a per-lineage A/B string and are built into a list once; the product for price
/// tier Zero is picked from that list on each check. A purchase click is reported once, and
/// dismissal unhooks both listeners and ends the interstitial.
/// </summary>
public class InternalInterstitialProfitBoostProduct : InternalInterstitialPopupBase {
	private const string SAVE_KEY_TIME_CAN_SHOW = "InternalInterstitialProfitBoostProduct::TimeCanShow";
	/// <summary>
	/// Product chosen by the last assign_product call and passed to the popup in show; it is null
	/// when no product matches the tier.
	/// </summary>
	private static ProductIAPCurrencyPremium s_product;

	#region Interstitial

	public override string Identifier {
		get { return "PopupProfitBoostProduct"; }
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
		// Resolves the product as well, so a debug-forced show has a product to display.
		assign_product();
	}

	/// <summary>
	/// The pack list is built only the first time, from the lineage active then; later calls reuse
	/// it and only repeat the tier lookup.
	/// </summary>
	private static void assign_product() {
		if(s_products == null) {
			ABVariableString product_packs_ab_variable = GameHelperTycoon.get_abv_string(ABVariables.PROFIT_BOOST_INTERSTITIAL_PRODUCT_PACKS, KingdomManager.ActiveLineage);
			s_products = ProductManager.build_list_product_iap_currency_premium(product_packs_ab_variable);
		}

		PriceTier price_tier = ProductManager.get_price_tier(ProductTier.Zero);
		s_product = ProductIAPCurrencyPremium.get_product(s_products, price_tier);
	}

	private static System.Collections.Generic.List<ProductIAPCurrencyPremium> s_products = null;

	public override bool can_show() {
		if(!base.can_show()) {
			return false;
		}

		if(!NetworkStateManager.isConnected) {
			return false;
		}

		// Any remaining boost time blocks the offer, unlike InternalInterstitialProfitBoost, which
		// allows a short remainder.
		if(ProfitBoostManager.get_seconds_remaining(KingdomManager.ActiveLineage) > 0.0) {
			return false;
		}

		if(SecondsUntilCanShow > 0.0) {
			return false;
		}

		assign_product();
		// With no matching product there is nothing to sell, so the interstitial is not shown.
		return s_product != null;
	}

	public override void show(string placement_alias, string placement_id) {
		WidgetProductIAP.on_purchase_click_event += on_purchase_click_listener;
		PopupBase.on_popup_dismiss_event += on_popup_dismiss_listener;

		PopupManager.show<PopupProfitBoostProduct>(s_product, UIShowSource.InternalInterstitial);

		TimeCanShow = Main.CurrentTime + ABVariables.PROFIT_BOOST_INTERSTITIAL_PRODUCT_COOLDOWN.Value;

		base.show(placement_alias, placement_id);
	}

	#endregion	// API

	#region Helpers

	/// <summary>
	/// One-shot: the first purchase click during a showing is reported, and later ones are not.
	/// </summary>
	private void on_purchase_click_listener(WidgetProductIAP product) {
		WidgetProductIAP.on_purchase_click_event -= on_purchase_click_listener;
		on_click("PurchaseButton");
	}

	private void on_popup_dismiss_listener(PopupBase popup) {
		if(popup is PopupProfitBoostProduct) {
			WidgetProductIAP.on_purchase_click_event -= on_purchase_click_listener;
			PopupBase.on_popup_dismiss_event -= on_popup_dismiss_listener;
			dismiss();
			return;
		}
	}

	#endregion  // Helpers
}
