/*
 * Shows a coupon badge for one premium-currency product. populate checks the current coupon
 * against the product, picks the BOGO or discount display, fills the price and description labels,
 * and starts a countdown label. If a check fails, the whole widget is hidden and CouponType stays
 * Invalid.
 */
using UnityEngine;
using System.Collections;

public class WidgetProductCoupon : MonoBehaviour
{
	[SerializeField] private GameObject m_display_coupon_bogo = null;
	[SerializeField] private GameObject m_display_coupon_discount = null;
	[SerializeField] private UILabel m_label_timer = null;
	[SerializeField] private UILabel m_label_price_discount = null;
	[SerializeField] private UILabel[] m_label_price_default = null;
	[SerializeField] private UILabel[] m_label_description = null;

	public CouponType CouponType { get; private set; }

	public void populate(ProductIAPCurrencyPremium product_premium)
	{
		// Stopping coroutines first keeps a repeat populate from running two timers on the same
		// label.
		StopAllCoroutines();
		CouponType = CouponType.Invalid;

		if (product_premium == null || !ProductCoupon.IsAvailable)
		{
			NGUITools.SetActive(gameObject, false);	
			return;
		}

		// BOGO matches on the product variant, while discount compares the product itself with the
		// coupon's discount product.
		if (ProductCoupon.CouponType == CouponType.BOGO && product_premium.ProductVariant == ProductCoupon.Target)
		{
			CouponType = CouponType.BOGO;
			NGUITools.SetActive(gameObject, true);
			NGUITools.SetActive(m_display_coupon_discount, false);
			NGUITools.SetActive(m_display_coupon_bogo, true);
		}
		else if (ProductCoupon.CouponType == CouponType.Discount && product_premium == ProductCoupon.DiscountProduct)
		{
			CouponType = CouponType.Discount;
			NGUITools.SetActive(gameObject, true);
			NGUITools.SetActive(m_display_coupon_bogo, false);
			NGUITools.SetActive(m_display_coupon_discount, true);
		}
		else
		{
			NGUITools.SetActive(gameObject, false);	
			return;
		}
		
		// The coupon's target product supplies the normal price in both cases; under a discount it
		// appears beside the discounted price.
		var main = ProductManager.get_product(ProductCoupon.Target);
		if (ProductCoupon.CouponType == CouponType.Discount)
		{
			UIHelper.set_value(m_label_price_discount, ProductCoupon.DiscountProduct.DisplayPrice);
			UIHelper.set_loc(m_label_price_default, "LABEL_AMOUNT_SALE", main.DisplayPrice);
			// The percent text is a fixed "50" passed to the localized format, not worked out from
			// the two prices.
			UIHelper.set_value(m_label_description, string.Format("{0}\n{1}",
				StringDefinitions.build_string(PlayerResourceType.CurrencyPremium,
					ProductCoupon.DiscountProduct.get_amount(PlayerResourceType.CurrencyPremium), 0, 2, true),
				Localization.Format("LABEL_PERCENT_OFF", "50")));
		}
		else
		{
			UIHelper.set_value(m_label_price_default, main.DisplayPrice);
			UIHelper.set_value(m_label_description, string.Format("{0}\n{1}",
				StringDefinitions.build_string(PlayerResourceType.CurrencyPremium,
					main.get_amount(PlayerResourceType.CurrencyPremium), 0, 2, true), Localization.Get("LABEL_COUPON_BOGO")));
		}

		StartCoroutine(timer_coroutine());
	}

	private IEnumerator timer_coroutine()
	{
		var seconds = ProductCoupon.SecondsRemaining;
		while (seconds > 0d)
		{
			// The countdown starts from the remaining seconds, read once, and drops by half a
			// second per wait; for example, 3.2 shows 2.7, 2.2 and so on down to -0.3, and then
			// the loop ends.
			seconds -= 0.5f;
			UIHelper.set_timer(m_label_timer, seconds);
			yield return UIManager.WAIT_FOR_TIMER;
		}
	}
}
