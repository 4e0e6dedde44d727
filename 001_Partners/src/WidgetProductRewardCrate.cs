/*
 * Shop widget for a reward crate. A purchase click buys when the player holds the price and
 * otherwise opens a not-enough-keys popup. When the purchase event for this crate and source
 * arrives, it reprices the product, refreshes, and passes a tier-based reward to the popup
 * manager.
 */
using System.Collections.Generic;
using UnityEngine;

public class WidgetProductRewardCrate : WidgetProductBase
{
	#region Variables
	[SerializeField]
	private UITweener m_tween_affordable;
	#endregion

	#region Properties
	/// <summary>
	/// Maps the crate tier to the tracking source given to the reward popup; any tier other than
	/// bronze, silver or gold falls back to Untracked.
	/// </summary>
	public override UIShowSource ProductShowSource
	{
		get
		{
			switch (Product.TierType)
			{
				case TierType.Bronze: return UIShowSource.ScreenRewardCratesButtonBronze;
				case TierType.Silver: return UIShowSource.ScreenRewardCratesButtonSilver;
				case TierType.Gold: return UIShowSource.ScreenRewardCratesButtonGold;
			}

			return UIShowSource.Untracked;
		}
	}

	public ProductRewardCrate Product
	{
		get
		{
			return Data as ProductRewardCrate;
		}
	}

	public UITweener TweenAffordable
	{
		get
		{
			return m_tween_affordable;
		}
	}
	#endregion

	#region Public Functions
	public override bool is_product_valid(ProductBase product)
	{
		return product is ProductRewardCrate;
	}

	public override void on_purchase_click()
	{
		//validation
		if (PlayerResourceManager.has_amount(Product.Price))
		{
			purchase();
		}
		else
		{
			PopupManager.show<PopupNotEnoughCrateKey>();
		}
	}
	#endregion

	#region Protected Functions
	protected override void purchase()
	{
		//unregister first for panda gold tutorial
		ProductBase.on_purchased_event -= on_purchased_listener;
		ProductBase.on_purchased_event += on_purchased_listener;
		
		base.purchase();
	}
	#endregion

	#region Private Functions
	private void on_purchased_listener(ProductBase product, ProductSource source)
	{
		//sanity check
		if (product != Product || source != m_product_source)
		{
			return;
		}
		
		ProductBase.on_purchased_event -= on_purchased_listener;
		
		//price
		Product.update_price();
		refresh();
		
		//reward
		RewardBase reward = null;

		//panda gold tutorial
		if (ABVariables.SOCIAL_TUTORIAL_CRATE_KEYS_STEP.Value && Product.PurchaseCounter == 1 && Product.TierType == TierType.Bronze)
		{
			reward = new RewardPlayerResource(PlayerResourceType.TokenGachaBronze, 1, RewardSouce.CrateKey, TierType.Bronze);
		}
		else
		{
			reward = RewardManager.get_reward(Product.TierType, RewardSouce.CrateKey, new List<PlayerResourceType>{PlayerResourceType.TokenQuest});
		}

		PopupManager.handle_reward(reward, show_animation: true, source: ProductShowSource);
	}
	#endregion
}
