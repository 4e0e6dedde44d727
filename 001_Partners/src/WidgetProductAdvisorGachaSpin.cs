/*
 * Drives the store button for one advisor gacha spin tier, showing its price, sale, timer, locked
 * and maxed-out states. refresh resets the displays, updates the product's price and chooses the
 * currency icon and purchase availability. It then hands off to set_price_text, which may override
 * availability in the maxed-out, token, time-based and sale cases. A purchase click either
 * confirms the purchase, asking first when paying premium currency, or opens the
 * not-enough-currency popup with purchase as its callback. A click on the unavailable area shows
 * one pooled locked-text popup at a time.
 */
using UnityEngine;

using System;

public class WidgetProductAdvisorGachaSpin : WidgetProductBase
{
	#region Fields

	[SerializeField] private WidgetPlayerResource m_widget_player_resource;

	[SerializeField] private GameObject[] m_icons_price_soft;
	[SerializeField] private GameObject m_icon_price_premium;

	[SerializeField] private GameObject m_display_locked;
	[SerializeField] private GameObject m_display_normal;
	[SerializeField] private GameObject m_display_maxed_out;
	[SerializeField] private GameObject m_display_timer;

	[SerializeField] private UILabel m_label_percent_off;
	[SerializeField] private UILabel m_label_price_default;

	[SerializeField] private UILabel m_label_price_sale;

	[SerializeField] private Transform m_widget_unavailable_anchor;

	private WidgetPopupTextLocked m_widget_unavailable_info;

	#endregion Fields

	#region Properties

	/// <summary>
	/// Maps the product tier to the source passed to the popups this widget opens; other tiers are
	/// untracked.
	/// </summary>
	public override UIShowSource ProductShowSource
	{
		get
		{
			switch (Product.TierType)
			{
				case TierType.Bronze:
				return UIShowSource.PopupAdvisorGachaButtonSoftOneFive;

				case TierType.Silver:
				return UIShowSource.PopupAdvisorGachaButtonPremiumOneFive;

				case TierType.Gold:
				return UIShowSource.PopupAdvisorGachaButtonPremiumThreeFive;

				default:
				return UIShowSource.Untracked;
			}
		}
	}

	public ProductAdvisorGachaSpin Product
	{
		// Null when Data is missing or is another product type.
		get { return Data as ProductAdvisorGachaSpin; }
	}

	#endregion Properties

	#region Public Methods

	public override bool is_product_valid(ProductBase product)
	{
		return product is ProductAdvisorGachaSpin;
	}

	public override void refresh()
	{
		base.refresh();

		if (Product == null)
		{
			NGUITools.SetActive(gameObject, false);
		}
		else
		{
			NGUITools.SetActive(m_display_locked, false);
			NGUITools.SetActive(m_display_maxed_out, false);

			NGUITools.SetActive(m_display_normal, true);
			NGUITools.SetActive(m_display_sale, false);
			NGUITools.SetActive(m_display_timer, false);

			NGUITools.SetActive(m_button_purchase, true);

			// The price is refreshed before anything below reads Price.
			Product.update_price();
			m_widget_player_resource.change_player_resource_type(Product.Price.PlayerResourceType);

			// Icon index i is compared with the soft currency of the lineage whose value is i, so
			// the array order must follow LineageType.
			for (int i = 0; i < m_icons_price_soft.Length; ++i)
			{
				if (m_icons_price_soft[i] != null)
				{
					m_icons_price_soft[i].SetActive(Product.Price.PlayerResourceType == KingdomManager.CURRENCY_SOFT[(LineageType)i]);
				}
			}

			if (m_icon_price_premium != null)
			{
				m_icon_price_premium.SetActive(Product.Price.PlayerResourceType == PlayerResourceType.CurrencyPremium);
			}

			// Premium prices stay purchasable whatever the balance, leaving on_purchase_click to
			// send a short balance to the not-enough-currency popup; other currencies need the
			// full amount.
			m_button_purchase.IsAvailable = true;

			if (Product.Price.PlayerResourceType != PlayerResourceType.CurrencyPremium)
			{
				m_button_purchase.IsAvailable = PlayerResourceManager.has_amount(Product.Price);
				// A soft price at or above 1e+308, close to the largest finite double, shows as
				// maxed out.
				NGUITools.SetActive(m_display_maxed_out, (Product.Price.Amount >= 1e+308));
			}

			if (AdvisorManager.is_every_advisor_maxed(Product.TierType))
			{
				NGUITools.SetActive(m_display_maxed_out, true);
			}

			// Called last because it reads m_display_maxed_out, which is set above.
			set_price_text();
		}
	}

	public override void on_purchase_click()
	{
		// The balance is checked again at click time rather than relying on refresh.
		if (PlayerResourceManager.has_amount(Product.Price))
		{
			confirm_purchase(Product.Price);
		}
		else
		{
			PopupManager.show<PopupNotEnoughCurrency>(Product.Price, ProductShowSource);
			PopupNotEnoughCurrency.Callback = purchase;
		}
	}

	public void on_unavailable_click()
	{
		// Only one locked-text popup exists at a time; clicks while it is open do nothing.
		if (m_widget_unavailable_info != null)
		{
			return;
		}

		string text = Product.DescriptionLocked;

		// With no locked description nothing is created, and the next click tries again.
		if (!string.IsNullOrEmpty(text))
		{
			m_widget_unavailable_info = ResourceManager.create<WidgetPopupTextLocked>(UIPrefabReferences.get_resrouce_id<WidgetPopupTextLocked>(), m_widget_unavailable_anchor);

			m_widget_unavailable_info.show(m_widget_unavailable_anchor, text, on_widget_unavailable_info_hide_complete);
		}
	}

	#endregion Public Methods

	#region Protected Methods

	protected override void confirm_purchase(PlayerResourceChangeData price)
	{
		if (price.PlayerResourceType != PlayerResourceType.CurrencyPremium)
		{
			purchase();
		}
		else
		{
			// Gold tier spins are described as three draws, other tiers as one.
			int count = Product.TierType == TierType.Gold ? 3 : 1;
			string desc = Localization.Format("DESCRIPTION_CONFIRM_ADVISOR_SPIN", count, StringDefinitions.build_string(price));

			PopupManager.show<PopupConfirmationPremium>(Localization.Get("TITLE_CONFIRM_ADVISOR_SPIN"), desc, ProductShowSource);
			PopupConfirmationPremium.OnConfirm = purchase;
		}
	}

	protected override void set_price_text()
	{
		base.set_price_text();

		// A maxed-out or missing product disables the button and blanks the price, overriding
		// whatever refresh set.
		if (Product == null || m_display_maxed_out.activeSelf)
		{
			m_button_purchase.IsAvailable = false;
			UIHelper.set_value(m_label_price, string.Empty);
		}
		else
		{
			UIHelper.set_value(m_label_price, Product.Price.Amount);

			// Without a resource widget, the token, time-based and sale states below are skipped.
			if (m_widget_player_resource == null)
			{
				return;
			}

			bool is_token_gacha = PlayerResourceManager.is_token_gacha(Product.Price.PlayerResourceType);

			NGUITools.SetActive(m_widget_player_resource, is_token_gacha);

			// Gacha tokens make the spin free and available.
			if (is_token_gacha)
			{
				m_button_purchase.IsAvailable = true;
				UIHelper.set_loc(m_label_price, "LABEL_FREE");
			}
			else if (Product.IsTimeBased)
			{
				// Order matters: the timer shows only when not locked and time remains, and the
				// normal display only when neither locked nor timed; the button is available only
				// in the normal state.
				NGUITools.SetActive(m_display_locked, Product.IsLocked);
				NGUITools.SetActive(m_display_timer, m_display_locked != null && !m_display_locked.gameObject.activeSelf && Product.SecondsRemaining > 0.0d);
				NGUITools.SetActive(m_display_normal, m_display_locked != null && !m_display_locked.gameObject.activeSelf && !m_display_timer.activeSelf);

				m_button_purchase.IsAvailable = m_display_normal.activeSelf;
				UIHelper.set_loc(m_label_price, "LABEL_FREE");
			}
			else if (m_display_sale != null)
			{
				// percent_off is a fraction, so 0.125 becomes 12.5 and is shown as 13 after
				// rounding up.
				double percent_off = AdvisorGachaSale.get_percent_off(Product.TierType);

				if (percent_off > 0.0d)
				{
					// A sale replaces the regular purchase button with the sale display.
					NGUITools.SetActive(m_display_sale, true);
					NGUITools.SetActive(m_button_purchase, false);

					UIHelper.set_value(m_label_price_default, AdvisorGachaSale.get_default_price(Product.TierType));
					UIHelper.set_value(m_label_price_sale, Product.Price.Amount);
					UIHelper.set_loc(m_label_percent_off, "LABEL_PERCENT_OFF", Math.Ceiling(percent_off * 100.0d).ToString("N0"));
				}
			}
		}
	}

	#endregion Protected Methods

	#region Private Methods

	private void on_widget_unavailable_info_hide_complete(WidgetPopupTextLocked widget)
	{
		// Returns the popup to the pool and clears the field so the next click can create a new
		// one.
		m_widget_unavailable_info.return_to_pool();
		m_widget_unavailable_info = null;
	}

	private void OnDisable()
	{
		// Disabling the widget also pools an open popup, so none outlives it.
		if (m_widget_unavailable_info != null)
		{
			m_widget_unavailable_info.return_to_pool();
			m_widget_unavailable_info = null;
		}
	}

	#endregion Private Methods
}
