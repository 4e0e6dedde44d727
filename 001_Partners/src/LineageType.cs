//****************************************************************************
/// <summary>
/// Types of lineage. 
/// </summary>
public enum LineageType
{
	/// <summary>
	/// Invalid is -1, so Earth is zero, Space is one and Jungle is two.
	/// </summary>
	Invalid = -1,	/// Invalid lineage type.
	Earth,			/// Earth lineage type.
	Space,			/// Space lineage type.
	Jungle			/// Jungle lineage type.
}
