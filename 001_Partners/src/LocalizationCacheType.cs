//****************************************************************************
/// <summary>
/// Values the UI caches for localized labels (UILocalize.s_cache). UIManager fills them when the
/// language, lineage, festival or league changes.
/// </summary>
public enum LocalizationCacheType
{
	/// <summary>
	/// Zero, so an unset parameter slot has no cached value and reads as empty.
	/// </summary>
	None,
	FESTIVAL_NAME,
	FESTIVAL_NAME_PLURAL,
	PRESTIGE_NAME,
	PRESTIGE_NAME_PLURAL,
	SOFT_CURRENCY_NAME,
	SOFT_CURRENCY_NAME_PLURAL,
	FESTIVAL_TYPE,
	INCOME_MULTIPLIER,
	KINGDOM_TYPE,
	LINEAGE_TYPE,
	LEAGUE_NAME
}
