using UnityEngine;

/// <summary>
/// Untracked is 0, so a show with no source set counts as untracked.
/// </summary>
public enum UIShowSource
{
    /// <summary>
    /// Values are implicit from 0, so a new source goes at the end or every stored or reported
    /// value after it shifts.
    /// </summary>
    Untracked = 0,
    GameNotificaion,
    HUDBottomAdvisorSlot,
    HUDBottomAdvisorSwap,    
    HUDBottomButtonShop,
    HUDTopButtonCurrencyPremium,
    HUDTopButtonCurrencySoft,
    InternalInterstitial,
    /// <summary>
    /// The gacha button names carry the currency and the bundle size.
    /// </summary>
    PopupAdvisorGachaButtonSoftOneFive,
    PopupAdvisorGachaButtonPremiumOneFive,
    PopupAdvisorGachaButtonPremiumThreeFive,
    PopupAdvisorGachaSaleButton,
    PopupAdvisorProductAvailableButton,
    PopupProductCouponButton,
	PopupCurrencyPremiumButtonShop,
    PopupCurrencyPremiumSaleButton,
    PopupDailyGiftButtonCollect,
    PopupFacebookInviteButtonCollect,
    PopupFestivalCratesButtonBronze,
    PopupFestivalCratesButtonSilver,
    PopupFestivalCratesButtonGold,
    PopupLuckyEventButtonCurrencyPremium,
    PopupProfitBoostButtonActivate,
    PopupMidasTapButtonBuy,
    PopupNotEnoughCurrencyButtonExchange,
    PopupNotEnoughCurrencyButtonPremiumFree,
    PopupNotEnoughCurrencyButtonPremium,
    PopupNotEnoughCrateKeyButtonCrateKey,
    PopupPrestigeConfirmationButtonNoReset,
    PopupPrestigeConfirmationButtonReset,
    PopupRebuildButtonPurchase,
    PopupRewardButtonClaim,
    PopupTournamentPrestigeConfirm,
    PopupTournamentStateButtonAdvisors,
    PopupTournamentStateButtonClaim,
    PopupTournamentStateButtonRewards,
    PopupVideoIncentButtonClaim,
    ScreebAdvisorCollectionButtonGetMore,
    ScreenAdvisorSelectionButtonGetMore,
    ScreenFacebookInboxButtonCrateKey,
    ScreenFestivalLauncherButtonAdvisorGacha,
    ScreenFestivalObjectivesButtonClaim,    
    ScreenMenuButtonAdvisorGacha,    
    ScreenMenuButtonShop,
    ScreenQuestsButtonCollect,
    ScreenQuestsButtonCompleteNow,
    ScreenQuestsButtonRefresh,
    ScreenRewardCratesButtonCrateKey,
    ScreenRewardCratesButtonBronze,
    ScreenRewardCratesButtonSilver,
    ScreenRewardCratesButtonGold,
    /// <summary>
    /// Advisor shop buttons One to Six are consecutive values.
    /// </summary>
    ScreenShopButtonAdvisorOne,
    ScreenShopButtonAdvisorTwo,
    ScreenShopButtonAdvisorThree,
    ScreenShopButtonAdvisorFour,
    ScreenShopButtonAdvisorFive,
    ScreenShopButtonAdvisorSix,
    ScreenShopButtonCurrencyPremium,
    ScreenShopButtonActivateBizbots,
	ScreenShopButtonMidasTap,
    ScreenShopButtonCurrencySoftOne,
    ScreenShopButtonCurrencySoftTwo,
    /// <summary>
    /// Income multiplier shop buttons One to Eight are consecutive values.
    /// </summary>
    ScreenShopButtonIncomeMultiplierOne,
    ScreenShopButtonIncomeMultiplierTwo,
    ScreenShopButtonIncomeMultiplierThree,
    ScreenShopButtonIncomeMultiplierFour,
    ScreenShopButtonIncomeMultiplierFive,
    ScreenShopButtonIncomeMultiplierSix,
    ScreenShopButtonIncomeMultiplierSeven,
    ScreenShopButtonIncomeMultiplierEight,
    ScreenTournamentLauncherButtonAdvisors,
    ScreenTournamentLauncherButtonEnroll,
    ScreenTournamentLauncherButtonRewards,
    ScreenTournamentLeaderboardButtonAdvisors,
    ScreenTournamentLeaderboardButtonRewards,
    ScreenTournamentRewardsButtonAdvisors,
    ToastAdvisorGacha,
    ToastAdvisorGachaSale,
    ToastDailyGift,
	ToastMidasTap,
    ToastProductCoupon,
    ToastShopOffer,
    ToastShopPackStatus,    
    ToastStarterPack,
    ToastTournamentTimer,
    WidgetMapBuildingInfoButtonPurchase,
    WidgetMapBuildingInfoButtonUpgrade,
}
