//****************************************************************************
/// <summary>
/// Describes all the ways that we can acquire a coupon.
/// </summary>
public enum CouponSource
{
	/// <summary>
	/// Invalid is -1, so the real sources start at zero; appending keeps the existing values
	/// unchanged.
	/// </summary>
	Invalid = -1, 	/// This should never happen
	Advisor,	   	/// The player receives a coupon as an advisor bonus
	Debug,		   	/// The player received a debug coupon
	IAP,		   	/// The player receives a coupon as a direct result of an IAP purchase
	RewardCrate	   	/// The player receives a coupon from the reward crate
}
