/*
 * Base for products with one serialized price. finalize_purchase_price charges nothing for gifts
 * and otherwise returns whether the price could be removed; subclasses stop the purchase when it
 * returns false.
 */
using UnityEngine;

public abstract class ProductStandard : ProductBase
{
	[SerializeField] protected PlayerResourceChangeData m_price;

	public virtual bool IsAffectedByAdvisorPerk { get; protected set; }

	public virtual PlayerResourceChangeData Price { get { return m_price; }}

	protected bool finalize_purchase_price(ProductSource source, bool is_gift)
	{
		bool succ_remove_amount = is_gift || PlayerResourceManager.remove_amount(Price, transpose_source(source));
		return succ_remove_amount;
	}
}
