//****************************************************************************
/// <summary>
/// Interstitial placement.
/// </summary>
public enum InterstitialPlacement
{
	/// <summary>
	/// The values run from zero with no explicit numbers, so inserting a placement renumbers all
	/// the ones after it.
	/// </summary>
	Debug,							/// Debug - placement used for iron source debugging.
	AdvisorSwap,					/// Advisor swap - placement for when when changing advisors.
	BuyHouse,						/// Buy house - placement for when buying house.
	GameStart,						/// Game start - placement for game start.
    /// <summary>
    /// GameQuit sits between GameStart and Idle, so it takes the next implicit value after
    /// GameStart.
    /// </summary>
    GameQuit,                       /// Game quit - placement for game quit.
    Idle,							/// Idle - placement for whenIdle.
	LuckyEventAdDeclined,			/// Lucky event - placement for when ad is declined.
	LuckyEventLumpSum,				/// Lucky event - placement for lump sum.
	LuckyEventTimer,				/// Lucky event - placement for timer.
	PopupAdvisorGachaDismiss,		/// Popup advisor gacha - placement for when dismissed.
	PopupConfirmationPremiumDismiss,/// Popup confirmation premium - placement for dismiss
	PopupNotEnoughCurrencyDismiss,	/// Popup not Enough currency - placement for dismiss.
	PopupProfitBoostDismiss,		/// Popup profit boost - placement for dismiss.
	PopupRebuildDismiss,			/// Popup rebuild - placement for dismiss.
	ScreenAchievementsShow,			/// Screens Achievements - placement for show.
	ScreenAdvisorSelectionDismiss,	/// Advisor Selection - placement for dismiss.
	ScreenMenuDismiss,				/// Menu - placement for dismiss.
	ScreenPrestigeDismiss,			/// Screen prestige - placement for dismiss.
	ScreenSettingsDismiss,			/// Screen Settings - placement for dismiss.
	ScreenShopDismiss,				/// Screen shop - placement for dismiss.
	ScreenStatsShow,				/// Stats - placement for show
	ToastHouse,						/// Toast house - placement for toast
	/// <summary>
	/// Add new placements after this last entry, so that existing values do not shift.
	/// </summary>
	ToastLuckyEvent,					/// Toast lucky event - placement for toast.
	None							/// None - no placement; its alias is the default one.
}
