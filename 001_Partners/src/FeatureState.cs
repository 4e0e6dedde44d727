//****************************************************************************
/// <summary>
/// State of the active feature.
/// </summary>
public enum FeatureState
{
	Invalid = -1,	/// Invalid state.
	/// <summary>
	/// Preview is set to zero on purpose, so a default FeatureState reads as Preview rather than
	/// Invalid.
	/// </summary>
	Preview = 0,	/// Preview state.
	Active,			/// State is active.
	Scoring,		/// State is scoring.
	Concluding		/// State is concluding.
}
