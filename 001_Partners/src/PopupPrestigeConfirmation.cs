/*
 * On show, the popup prices the prestige for the active lineage and shows the income bonus for the
 * resulting total. The no-reset price label is shown only when the prestige product exists. Cancel
 * and reset dismiss straight away. No-reset dismisses only once the price can be paid.
 */
using UnityEngine;

/// <summary>
/// Confirms a prestige: shows the prestige currency the player would get and the income bonus it
/// brings. Reset prestiges for free and resets the kingdoms; no-reset buys the prestige currency
/// with premium currency and keeps them.
/// </summary>
public class PopupPrestigeConfirmation : PopupBase
{
	#region Fields

	[SerializeField] private GameObject m_display_exchange;
	[SerializeField] private UIButton m_button_claim;
	[SerializeField] private UILabel m_label_amount;
	[SerializeField] private UILabel m_label_income_bonus;
	[SerializeField] private UILabel m_label_price_no_reset;

	#endregion

	#region Properties

	/// <summary>
	/// Both fall back to the popup's own transform when the reference is unassigned, so callers
	/// always get a non-null transform.
	/// </summary>
	public Transform DisplayExchangeTransform { get { return m_display_exchange != null ? m_display_exchange.transform : transform; } }
	public Transform ButtonClaimTransform { get { return m_button_claim != null ? m_button_claim.transform : transform; } }

	/// <summary>
	/// Looked up on every read, so a click and the show step each see the current product; null is
	/// treated as no no-reset option.
	/// </summary>
	private ProductShop ProductNoReset { get { return ProductManager.get_product(ProductShop.Variant.CurrencyPrestige); } }

	#endregion

	#region Button Events

	public void on_reset_click()
	{
		dismiss();
		PlayerManager.perform_prestige(true);
	}

	public void on_no_reset_click()
	{
		ProductShop product = ProductNoReset;
		if (product == null) { return; }

		// The price is checked before dismissing, so a player who can't pay gets the
		// not-enough-currency popup while this one stays open.
		if (!PlayerResourceManager.has_amount(product.Price))
		{
			PopupManager.show<PopupNotEnoughCurrency>(product.Price, UIShowSource.PopupPrestigeConfirmationButtonNoReset);
			return;
		}

		dismiss();
		product.finalize_purchase(ProductSource.Shop);
	}

	public void on_cancel_click()
	{
		dismiss();
	}

	#endregion

	#region Protected Methods

	protected override void on_show_start()
	{
		base.on_show_start();

		LineageType lineage_type = KingdomManager.ActiveLineage;
		PlayerResourceType currency_prestige = KingdomManager.ActiveCurrencyPrestige;
		double amount = PlayerManager.get_potential_currency_prestige(lineage_type);
		// The bonus is for the total held after the prestige: holding 40 and earning 10 shows the
		// bonus for 50.
		double amount_after = PlayerResourceManager.get_amount(currency_prestige) + amount;

		UIHelper.set_value(m_label_amount, StringDefinitions.build_string(currency_prestige, amount));
		UIHelper.set_percent(m_label_income_bonus, PlayerManager.get_prestige_income_bonus(lineage_type, amount_after));

		ProductShop product = ProductNoReset;
		NGUITools.SetActive(m_label_price_no_reset, product != null);
		if (product != null)
		{
			UIHelper.set_value(m_label_price_no_reset, StringDefinitions.build_string(product.Price));
		}
	}

	#endregion
}
