/// <summary>
/// Advisor sort keys; Invalid is -1, so real keys count up from 0.
/// </summary>
public enum AdvisorSortType
{
	Invalid = -1,
	ActivationDate,
	Perk,
	Rarity,
	DisplayName,
	Owned,
}
