//****************************************************************************
/// <summary>
/// Types of coupon.
/// </summary>
public enum CouponType
{
	/// <summary>
	/// Invalid is -1, so BOGO is zero and Discount is one; keep this order wherever values are
	/// stored.
	/// </summary>
	Invalid = -1,				/// Invalid number to help catch errors
	BOGO,						/// A type that doubles the product the player is buying as a Buy One Get One
	Discount					/// A type that has a sale percentage off the product being purchases
}
