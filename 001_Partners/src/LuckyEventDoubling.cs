//****************************************************************************
/// <summary>
/// Lucky Event Doubling.
/// </summary>
public enum LuckyEventDoubling
{
	/// <summary>
	/// None is zero, and it is the default value.
	/// </summary>
	None,						/// No doubling available.
	CurrencyPremium,			/// Double with premium currency.
	IncentVideo					/// Double with video.
}
