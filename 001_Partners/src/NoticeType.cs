//****************************************************************************
/// <summary>
/// Notice Type.
/// </summary>
public enum NoticeType
{
	Invalid = -1,	/// Invalid notice type.
	/// <summary>
	/// OfferWall is fixed at zero and each later member counts up by one, so Shop is 1 and
	/// TournamentPercentile is 17; inserting a member shifts every value after it.
	/// </summary>
	OfferWall = 0,
	Shop,
	Prestige,
	Advisors,
	AdvisorGacha,
	Achievements,
	ProfitBoost,
	Tapjoy,
	RewardCrate,
	SocialFriends,
	SocialRequests,
	Quest,
	VIP,
	GoldEmpire,
	Festival,
	IronSource,
	TournamentFriendIndex,
	TournamentPercentile
}
