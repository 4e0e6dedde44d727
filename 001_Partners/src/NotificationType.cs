//****************************************************************************
/// <summary>
/// Notification type. This is used to identify the notification and uniquely acknowledge 
/// it. Please be very careful with this, if you remove or reorder any of these
/// without upgrade code, you will break any save files that depend on them, so 
/// add to the end unless otherwise.
/// </summary>
public enum NotificationType
{
	Invalid = -1,					/// Invalid setting. This should never happen.
	/// <summary>
	/// The lapsed entries take the values zero to fourteen in order.
	/// </summary>
	PlayerLapsed00,
	PlayerLapsed01,
	PlayerLapsed02,
	PlayerLapsed03,
	PlayerLapsed04,
	PlayerLapsed05,
	PlayerLapsed06,
	PlayerLapsed07,
	PlayerLapsed08,
	PlayerLapsed09,
	PlayerLapsed10,
	PlayerLapsed11,
	PlayerLapsed12,
	PlayerLapsed13,
	PlayerLapsed14,
	/// <summary>
	/// The value is set to 100 so that the lapsed range below can grow without a clash.
	/// </summary>
	AvailableHouse = 100,			/// Is a new house available.
	AvailableAdvisor,				/// Is a new advisor available.
	AvailableFranchise,				/// Is a new franchise available.
	AvailableMilestone,				/// Is a new franchise milestone available.
	AvailablePrestige,				/// Is a new prestige perk available.
	/// <summary>
	/// From here on every value is explicit, and the header warns that saved files depend on them.
	/// </summary>
	AvailableProfitBoost = 106,		/// Is a new profit boost available.
	CurrencyPremiumSubscriptionReady = 107,	/// Premium is Max, waiting until player opens up.
	CurrencyPremiumSubscriptionExpired = 108,	/// Premium has expired.
	CurrencyPremiumSubscriptionExpiringA = 109,	/// Premium is 3 days away.
	CurrencyPremiumSubscriptionExpiringB = 110,	/// Premium is 1 day away.
	ExpiringCurrencyPremiumSale = 111,		/// Premium sale is arriving.
	ExpiringProfitBoost = 112,				/// Profit boost expiring.
	InefficientAdvisors = 113,				/// Doing it wrong.
	LeftWithoutAchievement = 114,			/// Missing out on cash.
	LeftWithoutAdvisorPurchase = 115,		/// Advisor gacha ready.
	LeftWithoutFranchise = 116,				/// Profit is boosted if you're not maxed.
	LeftWithoutHouse = 117,					/// Profit boost if you're not maxed.
	LeftWithoutLuckyEvent = 118,			/// Especially if you have to wait.
	LeftWithoutMilestone = 119,				/// Good incentive.
	LeftWithoutOfferWallRewards = 120,		/// Good incentive.
	LeftWithoutPerks = 121,					/// Decent but boring.
	/// <summary>
	/// Values 122 and 124 are left unused.
	/// </summary>
	LeftWithoutPrestige = 123,				/// Greater incentive than perks.
	LeftWithoutProfitBoost = 125,			/// Best incentive thus far.
	OfflineLuckyEvent = 126,				/// Especially if you have to wait.
	ProductCouponExpiringA = 127,			/// Product coupon expiring.
	ProductCouponExpiringB = 128,			/// Product coupon expiring, second reminder.
	VIPExpired = 129,						/// He's gone.
	VIPExpiring  = 130,						/// He's going.
	/// <summary>
	/// The tournament entries start at 140, which leaves 131 to 139 unused.
	/// </summary>
	TournamentActive = 140,			// Tournament - open for entries and earning points
	TournamentConcludingA = 141,	// Tournament - score concluding, 24 hours left
	TournamentConcludingB = 142,	// Tournament - score concluding, 24 hours + 30 mins left
	TournamentConcludingC = 143,	// Tournament - score concluding, 25 hours left
}
