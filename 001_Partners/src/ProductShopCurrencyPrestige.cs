/// <summary>
/// Lets the player pay premium currency for an immediate prestige in the active lineage. The price
/// is read fresh from an A/B variable, and Amount is recomputed by PlayerManager on every read, so
/// the confirm texts show the current potential prestige currency and its income bonus.
/// finalize_purchase stops if the charge fails. Otherwise it stores Amount in
/// PreviousPurchaseAmount before calling perform_prestige, so the stored value is the one taken
/// before the prestige runs.
/// </summary>
public class ProductShopCurrencyPrestige : ProductShop
{
	public double PreviousPurchaseAmount { get; private set; }

	public override PlayerResourceChangeData Price { get { return new PlayerResourceChangeData(PlayerResourceType.CurrencyPremium, ABVariables.SHOP_PRESTIGE_PRICE.Value); }}
	public override string ConfirmDescription00 { get {
		string displayname = StringDefinitions.DISPLAY_NAMES_PLAYER_RESOURCE_PLURAL[KingdomManager.ActiveCurrencyPrestige];
		return Localization.Format("DESCRIPTION_CONFIRM_PURCHASE_PRESTIGE_00", StringDefinitions.build_string(Price, 0, 2), displayname);
	}}
	public override string ConfirmDescription01 { get {
		string displayname = StringDefinitions.DISPLAY_NAMES_PLAYER_RESOURCE_PLURAL[KingdomManager.ActiveCurrencyPrestige];
		string percent_string = StringDefinitions.build_percent(PlayerManager.get_prestige_income_bonus(KingdomManager.ActiveLineage, Amount), 0);
		return Localization.Format("DESCRIPTION_CONFIRM_PURCHASE_PRESTIGE_01", percent_string, StringDefinitions.double_to_string(Amount, 2), displayname);
	}}

	public override double Amount { get { return PlayerManager.get_potential_currency_prestige(KingdomManager.ActiveLineage, true, true, true, true); }}
	public override PlayerResourceType PlayerResourceType { get { return KingdomManager.ActiveCurrencyPrestige; }}

	public override void finalize_purchase(ProductSource source, bool is_gift = false)
	{
		if(finalize_purchase_price(source, is_gift) == false)
		{
			return;
		}
		PreviousPurchaseAmount = Amount;
		PlayerManager.perform_prestige(false);
		base.finalize_purchase(source, is_gift);
	}

	public override void localize_strings()
	{
		m_display_name_localized = Localization.Format("LABEL_ACTIVATE_CURRENCY_PRESTIGE", StringDefinitions.DISPLAY_NAMES_PLAYER_RESOURCE_PLURAL[PlayerResourceType]);
		m_confirm_title = Localization.Get("TITLE_CONFIRM_PREMIUM_PRESTIGE");
	}
}
