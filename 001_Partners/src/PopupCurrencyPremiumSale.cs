/*
 * Shows the premium currency sale popup once when it is flagged pending and displays the
 * configured call-to-action text. A countdown runs from the sale's remaining seconds, and the
 * popup dismisses itself when the countdown completes. Its button opens the shop at the sale link.
 */
using System;
using UnityEngine;

public class PopupCurrencyPremiumSale : PopupBase
{
	[SerializeField] private UILabel m_label_description;
	public static event Action on_get_currency_click_event;
	public static bool Pending { get; set; }
	
	
	public new static bool show_if_pending()
	{
		if (!Pending)
		{
			return false;
		}
		PopupManager.show<PopupCurrencyPremiumSale>();
		Pending = false;
		return true;
	}
	
	public void on_get_currency_click()
	{
		// The popup is dismissed before the shop opens, and listeners are notified afterwards.
		dismiss();
		ScreenManager.show<ScreenShop>(ABVariables.SHOP_HYPERLINK_SALE_CURRENCY_PREMIUM.Value, UIShowSource.PopupCurrencyPremiumSaleButton);
		if (on_get_currency_click_event != null)
		{
			on_get_currency_click_event();
		}
	}
	
	protected override void on_show_start()
	{
		base.on_show_start();
		UIHelper.set_value(m_label_description, ABVariables.CURRENCY_PREMIUM_SALE_CTA.Value);
		StartCoroutine(timer_coroutine());
	}
	
	protected override void fetch_seconds()
	{
		m_seconds = CurrencyPremiumSale.SecondsRemaining;
	}
	
	protected override void on_timer_complete()
	{
		base.on_timer_complete();
		dismiss();
	}
}
