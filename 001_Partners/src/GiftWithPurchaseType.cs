//****************************************************************************
/// <summary>
/// Gift with purchase type.
/// </summary>
public enum GiftWithPurchaseType
{
	/// <summary>
	/// Invalid is -1, so Generic, Sale and Pack take the values zero to two.
	/// </summary>
	Invalid = -1,	/// Invalid gift with purchase type.
	Generic,		/// Generic  gift with purchase type.
	Sale,			/// Sale  gift with purchase type.
	Pack			/// Pack  gift with purchase type.
}
