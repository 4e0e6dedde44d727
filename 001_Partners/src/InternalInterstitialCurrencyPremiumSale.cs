    /*
     * Shows the premium currency sale popup as an internal interstitial when the base checks pass,
     * the network is connected, the sale is available and the persisted TimeCanShow has been
     * reached. show subscribes a get-currency click listener and a dismiss listener, opens the
     * popup, then sets TimeCanShow to now plus the A/B cooldown before calling the base show. The
     * click listener reports one click and removes itself. The dismiss listener reacts only to
     * this popup type and ends the interstitial.
     */
    using System.Diagnostics;
    using Diagnostics = System.Diagnostics; // NOTE: Need this to get around UnityEngine.Debug confusion!
    
    using UnityEngine;
    
    public class InternalInterstitialCurrencyPremiumSale : InternalInterstitialPopupBase
    {
	    public override string Identifier { get { return "PopupCurrencyPremiumSale"; } }

	    private const string SAVE_KEY_TIME_CAN_SHOW = "InternalInterstitialCurrencyPremiumSale::TimeCanShow";
	    public static double TimeCanShow
	    {
		    get { return SaveSystem.get_double(SAVE_KEY_TIME_CAN_SHOW); }
		    private set { SaveSystem.set_double(SAVE_KEY_TIME_CAN_SHOW, value); }
	    }

	    /// <summary>
	    /// Not clamped, so the result is negative once showing is allowed; for example, TimeCanShow
	    /// 500 at CurrentTime 520 gives -20.
	    /// </summary>
	    public static float SecondsUntilCanShow { get { return (float)(TimeCanShow - Main.CurrentTime); } }

	    // DEBUG
	    [Diagnostics.Conditional("UNITY_EDITOR")]
	    [Diagnostics.Conditional("DEBUG")]
	    public static void debug_show_early(double seconds, bool ignore_conditions = false)
	    {
		    TimeCanShow = Main.CurrentTime + seconds;
	    }

	    // PUBLIC INTERFACE

	    // InternalInterstitialBase - Override

	    public override bool can_show()
	    {
		    // Base class requirements
		    if (!base.can_show())
			    return false;

		    // Need Internet connection!
		    if (!NetworkStateManager.isConnected)
			    return false;

		    // Sale available?
		    if (!CurrencyPremiumSale.IsAvailable)
			    return false;

		    // Else we're good!
		    return (Main.CurrentTime >= TimeCanShow);
	    }

	    public override void show(string placement_alias, string placement_id)
	    {
		    PopupCurrencyPremiumSale.on_get_currency_click_event += on_get_currency_click_listener;
		    PopupBase.on_popup_dismiss_event += on_popup_dismiss_listener;

		    PopupManager.show<PopupCurrencyPremiumSale>(UIShowSource.InternalInterstitial);

		    // Set when the popup opens, so the cooldown runs from the moment it was shown, not
		    // from when it closes.
		    TimeCanShow = Main.CurrentTime + ABVariables.CURRENCY_PREMIUM_SALE_INTERSTITIAL_COOLDOWN.Value;
		    base.show(placement_alias, placement_id);
	    }

	    // PRIVATE METHODS

	    private void on_get_currency_click_listener()
	    {
		    PopupCurrencyPremiumSale.on_get_currency_click_event -= on_get_currency_click_listener;
		    on_click("GetCurrencyButton");
	    }

	    private void on_popup_dismiss_listener(PopupBase popup)
	    {
		    if (!(popup is PopupCurrencyPremiumSale))
			    return;

		    PopupCurrencyPremiumSale.on_get_currency_click_event -= on_get_currency_click_listener;
		    PopupBase.on_popup_dismiss_event -= on_popup_dismiss_listener;
		    dismiss();
	    }

    }
