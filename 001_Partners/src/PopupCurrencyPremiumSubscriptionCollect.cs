/*
 * Popup for the premium-currency subscription showing days remaining and a countdown to midnight.
 * When a daily collection is available, it collects it and plays premium-currency and VIP flyoffs,
 * blocking input until they finish. Callers set Pending and PendingSource; show_if_pending opens
 * the popup once and clears both. refresh runs on show, when the midnight timer completes and
 * after a purchase of this same subscription offer, and restarts the timer coroutine each time.
 */
using UnityEngine;

using System;

public class PopupCurrencyPremiumSubscriptionCollect : PopupBase
{
	[SerializeField] private GameObject m_display_expired;
	[SerializeField] private GameObject m_display_timer;
	
	[SerializeField] private UILabel m_label_currency_premium;
	[SerializeField] private UILabel m_label_days_remaining;
	[SerializeField] private UILabel m_label_renew;
	[SerializeField] private UILabel m_label_vip;
	[SerializeField] private UISprite m_progress_bar;
	
	[SerializeField] private Transform m_flyoff_origin_currency_premium;
	[SerializeField] private Transform m_flyoff_origin_vip;
	
	[SerializeField] private WidgetProductIAP m_widget_product_subscription;

	private ProductIAPSubscription m_product;

	public static UIShowSource PendingSource { get; set; }
	public static bool Pending { get; set; }

	/// <summary>
	/// Shows the popup ONLY if a currency premium subscription collection is pending.
	/// </summary>	
	public static bool show_if_pending()
	{
		if(!Pending)
			return false;

		PopupManager.show<PopupCurrencyPremiumSubscriptionCollect>(PendingSource);

		// Cleared after opening, so later calls do nothing until Pending is set again.
		PendingSource = UIShowSource.Untracked;
		Pending = false;
		
		return true;
	}

	protected override void on_show_start()
	{
		base.on_show_start();
		
		m_product = ProductManager.get_product(ProductIAPSubscription.Variant.CurrencyPremiumA);
		m_widget_product_subscription.populate(m_product);

		refresh();
	}
	
	protected override void add_listeners()
	{
		base.add_listeners();
		IAPHelper.on_purchase_successful_event += on_purchase_successful_listener;
	}

	/// <summary>
	/// Fetches the number of seconds until midnight from main.
	/// This will be displayed on the popup until its hit 0 seconds.
	/// </summary>	
	protected override void fetch_seconds()
	{
		// The base timer counts down from this value.
		m_seconds = Main.SecondsUntilMidnight;
	}

	/// <summary>
	/// Updates the progress bar based on the remaining seconds.
	/// </summary>	
	protected override void on_timer_changed()
	{
		base.on_timer_changed();

		// Fraction of the day left, e.g. 21600 seconds to midnight gives 0.25.
		m_progress_bar.fillAmount = (float)(Main.SecondsUntilMidnight / 86400d);
	}

	protected override void on_timer_complete()
	{
		base.on_timer_complete();
		refresh();
	}

	private void refresh()
	{
		double amount = CurrencyPremiumSubscription.AmountPerDay;

		UIHelper.set_loc(m_label_days_remaining, "PHRASE_DAYS_REMAINING", CurrencyPremiumSubscription.DaysRemaining.ToString("N0"));
		UIHelper.set_loc(m_label_renew, "DESCRIPTION_PRODUCT_CURRENCY_PREMIUM_SUBSCRIPTION_RENEW", StringDefinitions.build_string(PlayerResourceType.CurrencyPremium, amount, 0, 2, true));
		
		// The expired display is set from the timer display's new activeSelf, so exactly one of
		// the two is active.
		NGUITools.SetActive(m_display_timer, (CurrencyPremiumSubscription.DaysRemaining > 0));
		NGUITools.SetActive(m_display_expired, !m_display_timer.activeSelf);

		// Restart the coroutine to fetch midnight
		StartCoroutine(timer_coroutine());
		
		// With nothing to collect, only the status labels are refreshed and the reward labels are
		// hidden.
		if(!CurrencyPremiumSubscription.CanCollect)
		{
			NGUITools.SetActive(m_label_currency_premium, false);
			NGUITools.SetActive(m_label_vip, false);
			return;
		}
		NGUITools.SetActive(m_label_currency_premium, true);
		NGUITools.SetActive(m_label_vip, true);

		UIHelper.set_loc(m_label_currency_premium, "DESCRIPTION_YOU_GOT", StringDefinitions.build_string(PlayerResourceType.CurrencyPremium, amount, 0, 2, true));
		UIHelper.set_value(m_label_vip, PlayerResourceType.VIP, amount, 1, 2, true);

		// amount was read before collect runs, so the labels and flyoffs use the daily amount as
		// it stood before collection.
		CurrencyPremiumSubscription.collect();
		
		disable_input(this);
		// Flyoffs start after the show tweens, with VIP 0.5 s later; input returns after the
		// longer of the two.
		float fly_off_offset = UIHelper.get_duration(m_show_tweens);
		float fly_off_duration = FlyoffManager.show_popup_resource_flyoffs(this, PlayerResourceType.CurrencyPremium, amount, fly_off_offset, m_flyoff_origin_currency_premium);
		fly_off_duration = Math.Max(fly_off_duration, FlyoffManager.show_popup_resource_flyoffs(this, PlayerResourceType.VIP, amount, fly_off_offset + 0.5f, m_flyoff_origin_vip));
		enable_input(this, fly_off_duration);
	}

	private void on_purchase_successful_listener(IAPOffer offer)
	{
		// Make sure the offer is the same one as what m_product has.
		if(m_product == null || ((ProductIAPSubscription)m_product).Offer != offer)
			return;
			
		refresh();
		
		// After a matching purchase, the currency label shows the extension text even when nothing
		// was collected.
		NGUITools.SetActive(m_label_currency_premium, true);
		UIHelper.set_loc(m_label_currency_premium, "DESCRIPTION_SUBSCRIPTION_EXTENDED");
	}
}
