/// <summary>
/// Base for popups that show a scrollable list of ISortable data supplied by the subclass through
/// fetch_data, backed by a UIScrollableBase found on the same GameObject.
/// </summary>
public abstract class PopupScrollable : PopupBase {
	protected UIScrollableBase m_scrollable_base;

	#region Abstract

	protected abstract ISortable[] fetch_data();

	#endregion	// Abstract

	#region API

	public WidgetScrollable get_widget_scrollable(ISortable data) {
		return m_scrollable_base != null ? m_scrollable_base.get_widget(data) : null;
	}

	protected override void toggle_additional_input(bool available) {
		m_scrollable_base.toggle_additional_input(available);
	}

	/// <summary>
	/// Missing or empty data forces a rebuild; otherwise the widgets are only refreshed unless
	/// is_data_dirty is set. A rebuild keeps the scroll position: at index 12 before, the list
	/// snaps back to 12 after.
	/// </summary>
	protected void refresh_scrollable_base(bool is_data_dirty = false) {
		if(m_scrollable_base.Data == null || m_scrollable_base.Data.Length == 0) {
			is_data_dirty = true;
		}

		if(!is_data_dirty) {
			m_scrollable_base.refresh();
			return;
		}

		int scroll_index = m_scrollable_base.ScrollIndex;
		m_scrollable_base.rebuild(fetch_data());
		m_scrollable_base.snap_to_index(scroll_index);
	}

	#endregion	// API

	#region Unity

	protected override void Awake() {
		base.Awake();

		// Setup scrollable list part
		m_scrollable_base = gameObject.GetComponent<UIScrollableBase>();
		// Without a UIScrollableBase component, get_widget_scrollable returns null.
		if(m_scrollable_base != null) {
			m_scrollable_base.setup(this);
		}
	}

	#endregion	// Unity
}
