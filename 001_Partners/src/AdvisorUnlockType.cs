/// <summary>
/// Unlock kinds with explicit values; festival members start at 10, leaving a gap after 2.
/// </summary>
public enum AdvisorUnlockType
{
	Invalid = -1,
    Gacha = 0,
    GoldEmpire = 1,
    Tournament = 2,
    FestivalEaster = 10,
    FestivalEasterGacha = 11,
    FestivalSummer = 12,
    FestivalSummerGacha = 13,
}
