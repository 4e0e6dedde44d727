using UnityEngine;

/// <summary>
/// Names sort keys. None is 0 and default, and Weight is 3.
/// </summary>
public enum SortType
{
	None,
	DisplayName,
	UniqueID,
	Weight,
}
