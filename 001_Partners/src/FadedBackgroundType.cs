//****************************************************************************
/// <summary>
/// Types of faded input background.
/// </summary>
public enum FadedBackgroundType
{
	/// <summary>
	/// None is zero, which makes it the default value when this type is left unset.
	/// </summary>
	None,		/// No faded background.
	Popup,		/// Popup background.
	World,		/// World background.
	Tutorial,	/// Tutorial background.
	Loading		/// Loading background.
}
