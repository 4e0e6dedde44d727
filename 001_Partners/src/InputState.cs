//****************************************************************************
/// <summary>
/// Input states.
/// </summary>
public enum InputState
{
	/// <summary>
	/// None is zero, so it is also the default state.
	/// </summary>
	None,		/// No input state.
	NewTouch,	/// New touch state.
	Hold,		/// Hold state.
	Drag,		/// Drag state.
	SwipeRelease,/// Swipe - release state.
	Release		/// Release state.
}
