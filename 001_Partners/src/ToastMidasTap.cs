/// <summary>
/// Toast offering the next Midas tap tier while one is left and affordable; a tap opens its popup.
/// </summary>
public class ToastMidasTap : ToastBase
{
	#region ToastBase

	public override bool is_relevant()
	{
		return TapManager.MidasTierCurrent < TapManager.MidasTierMax &&
		       PlayerResourceManager.has_amount(PlayerResourceType.CurrencyPremium, TapManager.get_midas_tap_price(TapManager.MidasTierNext));
	}

	public override void on_click()
	{
		base.on_click();

		PopupManager.show<PopupMidasTap>(UIShowSource.ToastMidasTap);
	}

	#endregion
}
