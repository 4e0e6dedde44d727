/// <summary>
/// Five star-count rarity tiers with underlying values 0 through 4, in ascending order.
/// </summary>
public enum AdvisorRarity
{
	OneStar,
	TwoStar,
	ThreeStar,
	FourStar,
	FiveStar,
}
