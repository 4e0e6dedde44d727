//****************************************************************************
/// <summary>
/// Types of kingdom decoration.
/// </summary>
public enum DecorationType
{
	Invalid = -1,		/// Invalid decoration type.
	AdvisorGachaBronze, /// Advisor gacha bronze type.
	AdvisorGachaSilver, /// Advisor gacha silver type.
	AdvisorGachaGold,	/// Advisor gacha gold type.
	Banner,				/// Banner type.
	CrateBronze,		/// Crate - bronze type.
	CrateSilver,		/// Crate - silver type.
	CrateGold,			/// Crate - gold type.
	Currency,			/// Currency type.
	/// <summary>
	/// The value eleven is set explicitly, leaving nine and ten unused; DisplayPreview, Outfit and
	/// Product follow at twelve to fourteen.
	/// </summary>
	DisplayNewContent = 11,	/// Display new content type.
	DisplayPreview,		/// Display new preview type.
	Outfit,				/// Outfit type.
	Product,			/// Product type.
	/// <summary>
	/// Decorations begin at fifty so that entries added above cannot shift their values.
	/// </summary>
	Decoration_00 = 50,	/// Decoration 00.
	Decoration_01 = 51,	/// Decoration 01.
	Decoration_02 = 52,	/// Decoration 02.
	Decoration_03 = 53,	/// Decoration 03.
	Decoration_04 = 54	/// Decoration 04.
}
