/*
 * Shop button for a festival crate product. It shows default or variation visuals from an AB flag
 * and picks its tracking source from the crate tier. After a matching purchase it opens the reward
 * flow with a random reward drawn from the crate. When the price can't be afforded, it shows the
 * not-enough-currency popup, whose callback retries purchase.
 */
using UnityEngine;

public class WidgetProductFestivalCrate : WidgetProductBase
{
	#region Variables
	[SerializeField] private UITweener m_tween_affordable;
	[SerializeField] private GameObject[] m_display_default;
	[SerializeField] private GameObject[] m_display_variation;
	#endregion

	#region Properties
	public override UIShowSource ProductShowSource
	{
		get
		{
			// Bronze, Silver and Gold map to their own popup sources; any other tier is reported
			// as Untracked.
			switch (Product.TierType)
			{
			case TierType.Bronze:	return UIShowSource.PopupFestivalCratesButtonBronze;
			case TierType.Silver:	return UIShowSource.PopupFestivalCratesButtonSilver;
			case TierType.Gold:		return UIShowSource.PopupFestivalCratesButtonGold;
			}

			return UIShowSource.Untracked;
		}
	}
	public ProductFestivalCrate Product { get { return Data as ProductFestivalCrate; } }
	public UITweener TweenAffordable { get { return m_tween_affordable; } }
	#endregion

	public override void populate(object data)
	{
		base.populate(data);

		NGUITools.SetActive(m_display_default, !ABVariables.FESTIVAL_UI_VARIATION_FESTIVAL_CRATES.Value);
		NGUITools.SetActive(m_display_variation, ABVariables.FESTIVAL_UI_VARIATION_FESTIVAL_CRATES.Value);
	}

	#region Overrides
	public override bool is_product_valid(ProductBase product) { return product is ProductFestivalCrate; }

	public override void on_purchase_click()
	{
		if (PlayerResourceManager.has_amount(Product.Price))
			purchase();
		else
		{
			PopupManager.show<PopupNotEnoughCurrency>(Product.Price, ProductShowSource);
			PopupNotEnoughCurrency.Callback = purchase;
		}
	}

	protected override void purchase()
	{
		// Removing before adding keeps exactly one subscription, even if purchase runs more than
		// once, such as after the currency popup callback.
		ProductBase.on_purchased_event -= on_purchased_listener;
		ProductBase.on_purchased_event += on_purchased_listener;
		base.purchase();
	}
	#endregion

	#region Event Listeners
	private void on_purchased_listener(ProductBase product, ProductSource source)
	{
		// Ignores purchases of other products, or of this product from a different
		// m_product_source.
		if (product != Product || source != m_product_source)
			return;

		// Detaches before granting, so each purchase yields a single reward.
		ProductBase.on_purchased_event -= on_purchased_listener;
		PopupManager.handle_reward(Product.get_random_reward(), true, ProductShowSource);
	}
	#endregion
}
