//****************************************************************************
/// <summary>
/// Types of flyoffs that appear at various places in the game layering.
/// </summary>
public enum FlyoffDepth
{
	/// <summary>
	/// There are no explicit values, so the order fixes the numbers from zero to three.
	/// </summary>
	Maturation,	/// Flyoff is a maturation type.	
	World,		/// Flyoff is a world type.
	Screens,	/// Flyoff belongs to screens.
	Popups		/// Flyoff belongs to popups.
}
