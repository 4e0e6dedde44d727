using UnityEngine;

//****************************************************************************
/// <summary>
/// Number format.
/// </summary>
public enum NumberFormat
{
	/// <summary>
	/// Default is zero, so it is also the default value.
	/// </summary>
	Default,			/// Default number format.
	Scientific,			/// Scientific number format.
	AA,					/// AA number format.
	Amillion			/// Amillion number format.
}; 
