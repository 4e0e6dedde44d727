/*
 * Decides whether the Midas tap popup may open as an internal interstitial and opens it. Each
 * check in can_show must pass: the base checks, a minimum player level, a Midas tier below the
 * maximum and an elapsed saved cooldown. show subscribes to the popup's purchase-click event and
 * the shared popup-dismiss event, opens the popup and restarts the cooldown. The listeners then
 * report the click, or unsubscribe both and dismiss.
 */
using System;

public class InternalInterstitialMidasTap : InternalInterstitialPopupBase
{
	private const string SAVE_KEY_TIME_CAN_SHOW = "InternalInterstitialMidasTap::TimeCanShow";

	public InternalInterstitialMidasTap() { }

	public override string Identifier { get { return "PopupMidasTap"; } }

	public static double TimeCanShow
	{
		// Absolute time on the Main.CurrentTime clock; it reads 0.0 until first saved.
		get { return SaveSystem.get_double(SAVE_KEY_TIME_CAN_SHOW, 0.0); }
		set { SaveSystem.set_double(SAVE_KEY_TIME_CAN_SHOW, value); }
	}
	
	/// <summary>
	/// Clamped at zero, e.g. TimeCanShow 100 at CurrentTime 130 gives 0, not -30.
	/// </summary>
	public static double SecondsUntilCanShow { get { return Math.Max(0, TimeCanShow - Main.CurrentTime); } }

	[System.Diagnostics.Conditional("UNITY_EDITOR"), System.Diagnostics.Conditional("DEBUG")]
	public static void debug_show_early(double seconds, bool ignore_conditions = false)
	{
		TimeCanShow = Main.CurrentTime + seconds;
	}
	
	public override bool can_show()
	{
		if(!base.can_show())
			return false;

		if(PlayerManager.Level < ABVariables.MIDAS_TAP_REQUIRED_LEVEL.Value)
			return false;

		if(TapManager.MidasTierCurrent >= TapManager.MidasTierMax)
			return false;
			
		if(SecondsUntilCanShow > 0)
			return false;

		return true;
	}
	
	public override void show(string placement_alias, string placement_id)
	{
		PopupMidasTap.on_purchase_click_event += on_purchase_click_listener;
		PopupBase.on_popup_dismiss_event += on_popup_dismiss_listener;

		PopupManager.show<PopupMidasTap>(UIShowSource.InternalInterstitial);

		// The cooldown is measured from when the popup opens, not from when it closes.
		TimeCanShow = Main.CurrentTime + ABVariables.MIDAS_TAP_POPUP_COOLDOWN.Value;

		base.show(placement_alias, placement_id);
	}

	private void on_purchase_click_listener()
	{
		PopupMidasTap.on_purchase_click_event -= on_purchase_click_listener;
		on_click("PurchaseButton");
	}

	private void on_popup_dismiss_listener(PopupBase popup)
	{
		// Every popup raises this event, so dismissals of other popups are ignored.
		if(!(popup is PopupMidasTap))
			return;

		PopupMidasTap.on_purchase_click_event -= on_purchase_click_listener;
		PopupBase.on_popup_dismiss_event -= on_popup_dismiss_listener;
		dismiss();
	}
}
