//****************************************************************************
/// <summary>
/// Categories of franchise.
/// </summary>
public enum FranchiseCategory
{
	/// <summary>
	/// Invalid is -1, so Food is zero and Commerce is five; do not reorder if these values are
	/// stored.
	/// </summary>
	Invalid = -1, 			/// Invalid franchise category.
	Food,					/// Food category.
	Shopping,				/// Shopping category.
	Entertainment,			/// Entertainment category.
	Industrial,				/// Industrial category.
	Public,					/// Public category.
	Commerce				/// Commerce category.
}
