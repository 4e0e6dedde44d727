//****************************************************************************
/// <summary>
/// Types of lucky event data.
/// </summary>
public enum LuckyEventType
{
	Invalid = -1,			/// Invalid lucky event type.
	CurrencySoft = 0,		/// Currency soft type.
	CurrencyPremium,		/// Currency premium type.
	/// <summary>
	/// The value three is set explicitly, so two is unused and the later entries run from three to
	/// ten.
	/// </summary>
	MaturationIncome = 3,   /// Maturation income type.
	TapIncome,              /// Tap income type.
	TapCrit,                /// Tap crit type.
	TokenPrestige,          /// Token prestige type.
	TokenGachaBronze,       /// Token gacha bronze type.
	TokenGachaSilver,       /// Token gacha silver type.
	TokenGachaGold,	        /// Token gacha gold type.
    TokenProfitBoost,       /// Token profit boost type.
}
