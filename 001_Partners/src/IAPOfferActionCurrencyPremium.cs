/*
 * Offer action granting premium currency. The amount comes from the offer's string value and is
 * reported as the consumable count.
 */
using UnityEngine;

[IAPOfferActionName("CurrencyPremium")]
public class IAPOfferActionCurrencyPremium : IAPOfferActionConsumable
{
	[SerializeField]
	private int m_amount;

	public override bool initialize(string val)
	{
		int result = 0;
		// Rejects text that is not an int and any value of zero or less, logging a warning and
		// leaving m_amount unchanged.
		if (!int.TryParse(val, out result) || result <= 0)
		{
			Debug.LogWarning(name + " was given an invalid value: " + val);
			return false;
		}
		m_amount = result;
		return true;
	}

	public override void unlock_from_purchase()
	{
	}

	public override int get_num_consumables()
	{
		return m_amount;
	}
}
