using UnityEngine;

/// <summary>
/// Sort toggle of the advisor lists: the sort type it stands for, ascending or descending.
/// </summary>
public class WidgetAdvisorSortToggle : UIToggleTriState
{
	[SerializeField] private AdvisorSortType m_sort_type = AdvisorSortType.Owned;

	public AdvisorSortType SortType { get { return m_sort_type; } }
}
