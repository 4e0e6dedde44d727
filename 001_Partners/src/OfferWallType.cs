//****************************************************************************
/// <summary>
/// Types of OfferWall available.
/// </summary>
public enum OfferWallType
{
	/// <summary>
	/// Invalid is -1, so Tapjoy is zero and IronSource is one.
	/// </summary>
	Invalid = -1,		/// Defines all the Offer Walls we can switch between
	Tapjoy,				/// Tapjoy Offer wall type
	IronSource,			/// IronSource Offerwall type
}
