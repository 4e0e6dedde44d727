using System;

/// <summary>
/// Base for screens holding a UIScrollableBase list; subclasses supply the rows through fetch_data().
/// </summary>
public abstract class ScreenScrollable : ScreenBase
{
	#region Fields

	protected UIScrollableBase m_scrollable_base;

	#endregion

	#region Properties

	// True while the list holds no rows or its rows are moving, so what sits at the centre may change.
	public bool IsScrollableDirty
	{
		get { return IsScrollableEmpty || m_scrollable_base.IsMoving; }
	}

	private bool IsScrollableEmpty
	{
		get { return m_scrollable_base == null || m_scrollable_base.Data == null || m_scrollable_base.Data.Length == 0; }
	}

	#endregion

	#region Abstract

	protected abstract ISortable[] fetch_data();

	#endregion

	#region Protected Methods

	protected override void toggle_additional_input(bool available)
	{
		if (m_scrollable_base != null)
		{
			m_scrollable_base.toggle_additional_input(available);
		}
	}

	// An empty list is always rebuilt; a rebuild keeps the scroll position. on_complete runs after either.
	protected void refresh_scrollable_base(bool is_data_dirty = false, Action on_complete = null)
	{
		if (IsScrollableEmpty)
		{
			is_data_dirty = true;
		}

		if (is_data_dirty)
		{
			int scroll_index = m_scrollable_base.ScrollIndex;
			m_scrollable_base.rebuild(fetch_data());
			m_scrollable_base.snap_to_index(scroll_index);
		}
		else
		{
			m_scrollable_base.refresh();
		}

		if (on_complete != null)
		{
			on_complete();
		}
	}

	#endregion

	#region Unity

	protected override void Awake()
	{
		base.Awake();

		m_scrollable_base = gameObject.GetComponent<UIScrollableBase>();
		if (m_scrollable_base == null)
		{
			m_scrollable_base = gameObject.AddComponent<UIScrollableBase>();
		}
		m_scrollable_base.setup(this);
	}

	#endregion
}
