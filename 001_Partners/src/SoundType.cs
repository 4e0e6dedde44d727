using UnityEngine;

/// <summary>
/// Names sound cues in numeric blocks: generic buttons start at 0, UI at 50, events at 100,
/// currency at 200, looting at 300 and music at 1000. Every member has an explicit value, so
/// inserting a line never shifts another sound's number. Invalid is -1, and nothing maps to values
/// that fall between blocks.
/// </summary>
public enum SoundType
{
    Invalid = -1,

    // Generic - 0
    ButtonAccept00          = 0,
    ButtonAccept01          = 1,
    ButtonAccept02          = 2,
    ButtonAccept03          = 3,

    /// <summary>
    /// The button groups step by tens, which leaves room such as 4 to 9 after ButtonAccept03.
    /// </summary>
    ButtonDismiss00         = 10,
    ButtonUnavailable       = 20,
    ButtonPowerUpToggle     = 30,

    // UI - 50     
    UIMapTap                = 50,
    UIProductionCycle       = 51,
    UIBuildMilestone        = 52,
    UIRapidUpgrade          = 53,
    UIUpgrade               = 54,
	UIToasterSlide			= 55,
    UIAdvisorWheelBeep      = 56,
    UIAdvisorWheelPop       = 57,
    UIUpgradePay            = 58,
    UIPremiumSpend          = 59,
	UIPremiumPurchase		= 60,
    UIAdvisorWheelReveal    = 61,

    UIBuzzer                = 62,

    UIRewardCrateOpen       = 63,

    UISacrificeBizbot       = 64,

    UIAdvisorSwap           = 65,
    UIAdvisorSelect         = 66,

    UIFastTravelLocalClose  = 67,
    UIFastTravelLocalOpen   = 68,
    UIFastTravelLineageClose= 69,
    UIFastTravelLineageOpen = 70,

    /// <summary>
    /// The numbered reveals take 71 to 75 and are separate from UIAdvisorWheelReveal at 61.
    /// </summary>
    UIAdvisorWheelReveal1   = 71,
    UIAdvisorWheelReveal2   = 72,
    UIAdvisorWheelReveal3   = 73,
    UIAdvisorWheelReveal4   = 74,
    UIAdvisorWheelReveal5   = 75,

    UICheckBoxSlam          = 76,
    UIAdvisorCollectedSlam  = 77,

    UIAdvisorLevelUp        = 78,

    UIFillProfitBoostMeter  = 79,

    UIGildedPaletteReveal   = 80,

    // Event - 100
	EventCurrencyPremium00	= 100,
    /// <summary>
    /// The event sounds run consecutively from 100 to 108.
    /// </summary>
    EventActivateBizbots    = 101,
    EventRocketBlastOff     = 102,
    EventLuckyAppear        = 103,
    EventLuckyOpen          = 104,
    EventLuckyCollect       = 105,
    EventLuckyFlyoff        = 106,
    EventPrestigeChoir      = 107,
    EventStarGateOpen       = 108,

    // Currency - 200
    CurrencyCashFlyoffLanding       = 200,
    CurrencyCashFlyoff              = 201,
    CurrencyCashFlyoffChimes        = 202,
    CurrencyCashCritical            = 203,
    CurrencyMidasFlyoff             = 204,
    CurrencyMidasTapHouse           = 205,

    /// <summary>
    /// CurrencyPremiumFlyoff starts a second currency run at 210, which leaves 206 to 209 unused.
    /// </summary>
    CurrencyPremiumFlyoff           = 210,

	// Looting - 300
    LootCurrencyPremium00	= 300,

    // Music - 1000
    MusicTitle              = 1000,
    /// <summary>
    /// The music tracks run consecutively from 1000 to 1003.
    /// </summary>
    MusicMap                = 1001,
    MusicSpace              = 1002,
    MusicMonkey             = 1003,
}
