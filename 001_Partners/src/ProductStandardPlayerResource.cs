/*
 * Exchanges a serialized price for a serialized resource amount. A gift skips both the charge and
 * the grant of Amount, and then only base.finalize_purchase runs.
 */
using UnityEngine;

public class ProductStandardPlayerResource : ProductStandard
{
	public enum Variant
	{
		Invalid                  = -1,

		GoldEmpireSoft           = 1,
		GoldEmpirePremiumOne     = 2,
		GoldEmpirePremiumTwo     = 3,

		FestivalSoft             = 10,
		FestivalPremiumOne       = 11,
		FestivalPremiumTwo       = 12,
	}

	[SerializeField] private PlayerResourceChangeData m_amount;
	[SerializeField] private Variant m_variant = Variant.Invalid;

	public Variant ProductVariant { get { return m_variant; }}
	public PlayerResourceChangeData Amount { get { return m_amount; } protected set { m_amount = value; }}

	public override void finalize_purchase(ProductSource source, bool is_gift = false)
	{
		if(finalize_purchase_price(source, is_gift) == false)
		{
			return;
		}
		// Only paid purchases add Amount; gifts skip it.
		if(is_gift == false)
		{
			PlayerResourceManager.add_amount(Amount, transpose_source(source));
		}
		base.finalize_purchase(source, is_gift);
	}
}
