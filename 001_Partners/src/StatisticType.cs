using UnityEngine;

/// <summary>
/// Names tracked statistics in numeric blocks: taps from 0, acquisition from 20, per-house
/// purchases from 100, currency from 200, gilding at 600 and misc from 1000. Every member is
/// explicit, so values stay fixed if lines move, and Invalid is -1.
/// </summary>
public enum StatisticType
{
    Invalid = -1,

	// Taps - 0
	Taps = 0,
	TapCritical = 1,
	TapCurrencySoft = 2,
	TapCurrencyGoldEmpire = 3,
    TapCrateKey = 4,

	// Acquisition - 20
    CollectedLuckyEvents = 20,
	SwappedAdvisors = 21,
    /// <summary>
    /// UnlockedAdvisors is 30 and BuildingAdvisors is 32, which leaves 22 to 29 and 31 unused.
    /// </summary>
    UnlockedAdvisors = 30,
    BuildingAdvisors = 32,

	PurchasedHouses = 40,
    PurchasedFranchises = 41,
	
	UpgradedHouses = 42,
    UpgradedFranchises = 43,
    CurrentHighestLevelFranchise = 44,

	UpgradedFood = 50,
	UpgradedShopping = 51,
    UpgradedEntertainment = 52,
	UpgradedIndustrial = 53,
	UpgradedPublic = 54,
	UpgradedCommerce = 55,

	// Per House Acquisistion - 100
    PurchasedHouseA = 100,
	/// <summary>
	/// The house letters map in order, so PurchasedHouseA is 100 and PurchasedHouseI is 108.
	/// </summary>
	PurchasedHouseB = 101,
	PurchasedHouseC = 102,
	PurchasedHouseD = 103,
	PurchasedHouseE = 104,
	PurchasedHouseF = 105,
	PurchasedHouseG = 106,
	PurchasedHouseH = 107,
	PurchasedHouseI = 108,

	// Currency - 200
	AcquiredCurrencyPremium = 200,
	/// <summary>
	/// The four currencies repeat across the acquired, spent, current and max rows with the same
	/// last digit. Premium is 200, 300, 400 and 500, while CurrentIncomeSoft at 404 has no match in
	/// the other rows.
	/// </summary>
	AcquiredCurrencyPrestige = 201,
	AcquiredCurrencySoft = 202,
	AcquiredIncomeMultiplier = 203,	

	SpentCurrencyPremium = 300,
	SpentCurrencyPrestige = 301,
	SpentCurrencySoft = 302,
	SpentIncomeMultiplier = 303,

	CurrentCurrencyPremium = 400,
	CurrentCurrencyPrestige = 401,
	CurrentCurrencySoft = 402,
	CurrentIncomeMultiplier = 403,
	CurrentIncomeSoft = 404,

	MaxCurrencyPremium = 500,
	MaxCurrencyPrestige = 501,
	MaxCurrencySoft = 502,
	MaxIncomeMultiplier = 503,

	GildedFranchise = 600,
    GildedTierGold = 601,
    GildedTierPlatinum = 602,

	// Misc - 1000
	NumVideosCompleted = 1000,
	/// <summary>
	/// SecondsInGame jumps to 1100, one hundred past NumVideosCompleted, and the later counters
	/// follow it consecutively.
	/// </summary>
	SecondsInGame = 1100,
	SecondsSinceInstall = 1101,
    NumQuestsComplete = 1102,
    NumRewardCrates = 1103,
    NumRewardsCratesGold = 1104,
}
