/// <summary>
/// Toast counting down the premium packs on offer in the shop; a tap opens the shop.
/// </summary>
public class ToastShopPackStatus : ToastShopOffer
{
	#region ToastShopOffer

	public override bool is_relevant()
	{
		return ProductManager.IsCurrencyPremiumPackAvailable;
	}

	protected override double SecondsRemaining { get { return ProductManager.SecondsRemainingPacks; } }

	protected override UIShowSource ShowSource { get { return UIShowSource.ToastShopPackStatus; } }

	#endregion
}
