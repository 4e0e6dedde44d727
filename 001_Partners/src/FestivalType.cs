//****************************************************************************
/// <summary>
/// Festival types.
/// </summary>
public enum FestivalType
{
	/// <summary>
	/// Invalid is -1, which makes Easter zero and Summer one.
	/// </summary>
	Invalid = -1,	/// Invalid type
	Easter,			/// Easter type.
	Summer			/// Summer type.
}
