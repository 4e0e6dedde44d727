//****************************************************************************
/// <summary>
/// Defines what kind of feature info popup this is.
/// </summary>
public enum FeatureInfoType
{
	/// <summary>
	/// Invalid is -1, so AdvisorSelection is zero and GoldEmpire is five.
	/// </summary>
	Invalid = -1, 			/// Invalid type.
	AdvisorSelection,		/// Advisor selection types.
	AdvisorPassiveBonus,	/// Advisor passive bonus type.
	AdvisorVerbose,			/// Advisor verbose type.
	Prestige,				/// Prestige type.
	IAP,					/// IAP type.
	GoldEmpire				/// Gold empire type.
}
