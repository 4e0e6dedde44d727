using UnityEngine;

//****************************************************************************
/// <summary>
/// This is a general interface for handling all weighted objects, so that we 
/// don't need to create duplicate functions that are looking for different 
/// classes. This  way is efficient.
/// </summary>
public interface IWeightedObject
{
	/// <summary>
	/// Weight is a read-only integer that the implementer supplies; this interface sets no bounds
	/// on it.
	/// </summary>
	int Weight {get;}
}
