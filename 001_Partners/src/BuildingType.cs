//****************************************************************************
/// <summary>
/// Building type.
/// </summary>
public enum BuildingType
{
	/// <summary>
	/// Invalid is pinned to -1 so that Franchise starts at zero and House follows at one.
	/// </summary>
	Invalid = -1,				/// Invalid building type.
	Franchise,					/// Franchise building type.
	House						/// House building type.
}
