//****************************************************************************
/// <summary>
/// States for the background music.
/// </summary>
public enum MusicState
{
	/// <summary>
	/// Stopped is zero, so it is the default state.
	/// </summary>
	Stopped,	/// Stopped state.
	Playing,	/// Playing state.
	Paused,		/// Paused state.
	FadingIn,	/// Fading in state.
	FadingOut,	/// Fading out state.
	/// <summary>
	/// The ducking states run in the order Ducking, Ducked, Lifting.
	/// </summary>
	Ducking,    /// Ducking state - Lowering music while other audio plays
	Ducked,     /// Ducked state - Music finishes playing at reduced volume
	Lifting,    /// Lifting state - Gradually returns music volume back to normal
}
