//****************************************************************************
/// <summary>
/// Types of lucky event sizes.
/// </summary>
public enum LuckyEventSize 
{
	Invalid = -1,	/// Invalid lucky event size.
	/// <summary>
	/// Small is set to zero explicitly, so a default value reads as Small.
	/// </summary>
	Small = 0,		/// Small lucky event size.
	Big				/// Big lucky event size.
}
