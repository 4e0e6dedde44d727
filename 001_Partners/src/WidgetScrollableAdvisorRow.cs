/*
 * Shows one row of the advisor collection. WidgetData holds the row number and one advisor slot
 * per column, and populate hands each column widget its advisor, or null for a column with no
 * advisor.
 */
using UnityEngine;

/// <summary>
/// One row of ScreenAdvisorCollection: up to one advisor per column.
/// </summary>
public class WidgetScrollableAdvisorRow : WidgetScrollable
{
	#region Classes

	public class WidgetData : ISortable
	{
		public WidgetData(int row, int num_columns)
		{
			Row = row;
			// The array starts with every slot null, and slots left unfilled stay empty.
			Advisors = new AdvisorBase[num_columns];
		}

		public int Row { get; private set; }
		public AdvisorBase[] Advisors { get; private set; }

		/// <summary>
		/// The row number serves as name, ID and sort weight, so rows sort in row order.
		/// </summary>
		public string DisplayName { get { return Row.ToString(); } }
		public string UniqueID { get { return Row.ToString(); } }
		public int SortWeight { get { return Row; } }
	}

	#endregion

	#region Fields

	[SerializeField] private WidgetScrollableAdvisorCollection[] m_widgets_advisor = new WidgetScrollableAdvisorCollection[0];

	private WidgetData m_data;

	#endregion

	#region Properties

	public override ISortable Data { get { return m_data; } }

	#endregion

	#region Public Methods

	public override void populate(object data)
	{
		m_data = data as WidgetData;
		NGUITools.SetActive(gameObject, m_data != null);

		for (int i = 0; i < m_widgets_advisor.Length; ++i)
		{
			// A column past the data's length, or any column when the data is null, gets null,
			// which hides that column's widget: 4 widgets with 3 columns leave widget 3 hidden.
			m_widgets_advisor[i].populate(m_data != null && i < m_data.Advisors.Length ? m_data.Advisors[i] : null);
		}
	}

	public override void refresh()
	{
		// Refreshes every column, even when the row has no data.
		for (int i = 0; i < m_widgets_advisor.Length; ++i)
		{
			m_widgets_advisor[i].refresh();
		}
	}

	#endregion
}
