/// <summary>
/// Asset bundle kinds with explicit values; Tournaments sits at 50, apart from festivals at 0 and
/// 1.
/// </summary>
public enum AssetBundleType
{
	Invalid = -1,
	FestivalEaster = 0,
	FestivalSummer = 1,
	Tournaments = 50,
}
