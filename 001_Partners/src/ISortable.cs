using UnityEngine;

//****************************************************************************
/// <summary>
/// Creates a common interface for objects that need to be comparable.
/// </summary>
public interface ISortable 
{
	string DisplayName {get;}	/// Readable version of this object.
	string UniqueID {get;}		/// The unique identifier for this object.
	/// <summary>
	/// The weight is an integer used for ordering, and it has no documented range.
	/// </summary>
	int SortWeight {get;}
}
