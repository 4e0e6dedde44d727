/*
 * Decides whether the starter pack popup may open as an internal interstitial and opens it for
 * StarterPack.Product. can_show requires the base checks, a network connection, an available
 * starter pack, a minimum level and an elapsed saved cooldown. show subscribes to the product
 * widget's purchase-click event and the shared dismiss event before opening the popup, then
 * restarts the cooldown. A click reports "PurchaseButton". Dismissing this popup type removes both
 * subscriptions and dismisses the interstitial.
 */
using System;

public class InternalInterstitialStarterPack : InternalInterstitialPopupBase
{
	private const string SAVE_KEY_TIME_CAN_SHOW = "InternalInterstitialStarterPack::TimeCanShow";

	public InternalInterstitialStarterPack() { }

	public override string Identifier { get { return "PopupStarterPack"; } }

	public static double TimeCanShow
	{
		get { return SaveSystem.get_double(SAVE_KEY_TIME_CAN_SHOW, 0.0); }
		set { SaveSystem.set_double(SAVE_KEY_TIME_CAN_SHOW, value); }
	}
	
	public static double SecondsUntilCanShow { get { return Math.Max(0, TimeCanShow - Main.CurrentTime); } }
	
	/// <summary>
	/// Calls are kept only when DEBUG or UNITY_EDITOR is defined; the cooldown then ends the given
	/// number of seconds from now.
	/// </summary>
	[System.Diagnostics.Conditional("DEBUG"), System.Diagnostics.Conditional("UNITY_EDITOR")]
	public static void debug_show_early(double seconds, bool ignore_conditions = false)
	{
		TimeCanShow = Main.CurrentTime + seconds;
	}

	public override bool can_show()
	{
		if(!base.can_show())
			return false;

		if(!NetworkStateManager.isConnected)
			return false;
			
		if(!StarterPack.IsAvailable)
			return false;
			
		if(PlayerManager.Level < ABVariables.STARTER_PACK_REQUIRED_LEVEL.Value)
			return false;
			
		if(SecondsUntilCanShow > 0)
			return false;

		return true;
	}
	
	public override void show(string placement_alias, string placement_id)
	{
		WidgetProductIAP.on_purchase_click_event += on_purchase_click_listener;
		PopupBase.on_popup_dismiss_event += on_popup_dismiss_listener;

		PopupManager.show<PopupStarterPack>(StarterPack.Product, UIShowSource.InternalInterstitial);

		// The cooldown starts at show time, not at dismissal.
		TimeCanShow = Main.CurrentTime + ABVariables.STARTER_PACK_POPUP_COOLDOWN.Value;

		base.show(placement_alias, placement_id);
	}

	private void on_purchase_click_listener(WidgetProductIAP product)
	{
		// Removes only the click subscription; the dismiss subscription stays until the popup
		// closes.
		WidgetProductIAP.on_purchase_click_event -= on_purchase_click_listener;
		on_click("PurchaseButton");
	}

	private void on_popup_dismiss_listener(PopupBase popup)
	{
		// The dismiss event fires for every popup, so it is filtered by type here.
		if(!(popup is PopupStarterPack))
			return;

		WidgetProductIAP.on_purchase_click_event -= on_purchase_click_listener;
		PopupBase.on_popup_dismiss_event -= on_popup_dismiss_listener;
		dismiss();
	}
}
