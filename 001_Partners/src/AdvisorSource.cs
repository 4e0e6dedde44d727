/// <summary>
/// Advisor origins; Invalid is -1, and the others count up from Debug at 0.
/// </summary>
public enum AdvisorSource
{
	Invalid = -1,
    Debug = 0,
	Festival = 1,
    GachaBronze,
    GachaSilver,
    GachaGold,
	GoldEmpire,
    Pack,
    Shop,
    Tournament,
}
