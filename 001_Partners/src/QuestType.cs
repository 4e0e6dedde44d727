using UnityEngine;

/// <summary>
/// Names quest kinds. The members up to InviteFriends are implicit, so their value follows the line
/// order, running 0 to 15.
/// </summary>
public enum QuestType {
	Invalid = -1,

	AcceptLuckyEvents = 0,
    AcceptLuckyEventsMaturationIncome,
    AcceptLuckyEventsTapCrit,

	AcquireAdvisors,
    AcquireCurrencyPrestigeA,
    AcquireTapIncomeA,

	BuyHouses,

    BuyPerksA,

	CriticalTaps,
	PremiumTaps,

	SendGifts,
	TapHouse,

	UpgradeFranchise,

	AcquireCrateKeys,

	SpendCurrencyPremium,
    InviteFriends,

    /// <summary>
    /// The B variants take 50 to 52 and the C variants 60 to 62, so they stay clear of the implicit
    /// block above.
    /// </summary>
    AcquireCurrencyPrestigeB = 50,

    AcquireTapIncomeB = 51,

    BuyPerksB = 52,

    AcquireCurrencyPrestigeC = 60,

    AcquireTapIncomeC = 61,

    BuyPerksC = 62
}
