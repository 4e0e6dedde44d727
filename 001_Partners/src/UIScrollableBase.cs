using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Vertical list of WidgetScrollable rows laid out top to bottom in the grid, one row per data item.
/// Rows already under the grid are used first, more are instantiated from the row prefab. Scrolling moves
/// the scroll view transform; the row nearest the view's centre is the closest one.
/// </summary>
public class UIScrollableBase : MonoBehaviour
{
	#region Events

	public event Action OnDragStarted = null;
	public event Action OnStoppedMoving = null;

	#endregion

	#region Fields

	[SerializeField] private UIPanel m_panel = null;
	[SerializeField] private Transform m_scroll_view = null;
	[SerializeField] private Transform m_grid = null;
	[SerializeField] private GameObject m_widget_prefab = null;
	[SerializeField] private float m_cell_height = 100f;
	[SerializeField] private float m_scroll_speed = 4000f;

	private UIBase m_owner = null;
	private ISortable[] m_data = new ISortable[0];
	private List<WidgetScrollable> m_widgets = new List<WidgetScrollable>();
	private WidgetScrollable[] m_widgets_active = new WidgetScrollable[0];
	private WidgetScrollable m_closest_widget = null;
	private bool m_is_input_available = true;
	private bool m_is_dragging = false;
	private int m_frame_moved = -1;
	private bool m_is_stop_pending = false;

	#endregion

	#region Properties

	public ISortable[] Data { get { return m_data; } }
	public WidgetScrollable[] Widgets { get { return m_widgets_active; } }
	public WidgetScrollable ClosestWidget { get { return m_closest_widget; } }
	public ISortable ClosestData { get { return m_data.Length == 0 ? null : m_data[ScrollIndex]; } }
	public float CellHeight { get { return m_cell_height; } }
	public UIPanel Panel { get { return m_panel; } }
	public Transform GridTransform { get { return m_grid; } }
	public Transform ScrollViewTransform { get { return m_scroll_view != null ? m_scroll_view : GridTransform; } }

	// True while the rows are dragged, or were moved or rebuilt this frame or the last.
	public bool IsMoving { get { return m_is_dragging || Time.frameCount - m_frame_moved <= 1; } }

	// Index of the row nearest the view's centre.
	public int ScrollIndex
	{
		get { return m_data.Length == 0 ? 0 : Mathf.Clamp(Mathf.RoundToInt(Offset / m_cell_height), 0, m_data.Length - 1); }
	}

	// Distance scrolled from the first row, in the scroll view's local units.
	private float Offset { get { return ScrollViewTransform.localPosition.y; } }
	private float MaxOffset { get { return Mathf.Max(0, m_data.Length - 1) * m_cell_height; } }

	#endregion

	#region Public Methods

	public void setup(UIBase owner)
	{
		m_owner = owner;

		// Without a grid the rows get their own, so other children of the owner never count as rows.
		if (m_grid == null)
		{
			m_grid = new GameObject("Grid").transform;
			GameHelper.add_child_to_parent(m_grid, transform);
		}

		// The rows move with the scroll view only when it holds the grid; otherwise the grid itself scrolls.
		Transform holder = m_grid;
		while (holder != null && holder != m_scroll_view) { holder = holder.parent; }
		if (holder == null) { m_scroll_view = null; }

		// Rows placed under the grid in the prefab are the first ones reused.
		Transform grid = GridTransform;
		for (int i = 0; i < grid.childCount; ++i)
		{
			WidgetScrollable widget = grid.GetChild(i).GetComponent<WidgetScrollable>();
			if (widget != null && !m_widgets.Contains(widget)) { m_widgets.Add(widget); }
		}
	}

	public void toggle_additional_input(bool available)
	{
		m_is_input_available = available;
	}

	// Replaces the rows and returns to the first one.
	public void rebuild(ISortable[] data)
	{
		StopAllCoroutines();
		populate(data);
		set_offset(0f, true);
		update_closest_widget();
	}

	// Replaces the rows and keeps the scroll position.
	public void update_data(ISortable[] data)
	{
		populate(data);
		set_offset(Offset, true);
		update_closest_widget();
	}

	public void refresh()
	{
		for (int i = 0; i < m_widgets_active.Length; ++i)
		{
			m_widgets_active[i].refresh();
		}
	}

	public WidgetScrollable get_widget(int index)
	{
		return (index >= 0 && index < m_widgets_active.Length) ? m_widgets_active[index] : null;
	}

	public WidgetScrollable get_widget(ISortable data)
	{
		return get_widget(index_of(data));
	}

	public Coroutine snap_to_index(int index)
	{
		StopAllCoroutines();
		set_offset(index * m_cell_height, true);
		update_closest_widget();
		// A jump reports OnStoppedMoving once the rows have settled, after the caller's own centring.
		m_is_stop_pending = true;
		return null;
	}

	// Unknown or null data leaves the position unchanged.
	public Coroutine snap_to_data(ISortable data)
	{
		int index = index_of(data);
		return index < 0 ? null : snap_to_index(index);
	}

	public Coroutine scroll_to_data(ISortable data)
	{
		int index = index_of(data);
		return index < 0 ? null : scroll_to(index * m_cell_height, null, true);
	}

	// Scrolls so the target sits at the view's centre.
	public Coroutine center_on_transform(Transform target, bool animated, Action callback = null)
	{
		float scale = ScrollViewTransform.lossyScale.y;
		float delta = (target.position.y - transform.position.y) / (scale == 0f ? 1f : scale);
		float offset = Offset - delta;

		if (animated)
		{
			return scroll_to(offset, callback, false);
		}

		StopAllCoroutines();
		set_offset(offset, false);
		update_closest_widget();
		if (callback != null) { callback(); }
		return null;
	}

	/// <summary>
	/// Moves the rows by dy (positive goes back towards the first row). Returns false when
	/// restrict_within_bounds kept the list from moving at all. The closest row is only followed when
	/// update_closest is set.
	/// </summary>
	public bool move_scroll_view_transform(float dy, bool update_closest, bool restrict_within_bounds)
	{
		float offset = Offset - dy;
		if (restrict_within_bounds)
		{
			offset = Mathf.Clamp(offset, 0f, MaxOffset);
			if (Mathf.Approximately(offset, Offset)) { return false; }
		}

		set_offset(offset, false);
		if (update_closest) { update_closest_widget(); }
		return true;
	}

	#endregion

	#region NGUI Messages

	private void LateUpdate()
	{
		if (!m_is_stop_pending || IsMoving) { return; }

		m_is_stop_pending = false;
		on_stopped(null, true);
	}

	private void OnDragStart()
	{
		if (!m_is_input_available || (m_owner != null && m_owner.IsInputDisabled)) { return; }

		StopAllCoroutines();
		m_is_dragging = true;
		if (OnDragStarted != null) { OnDragStarted(); }
	}

	private void OnDrag(Vector2 delta)
	{
		if (!m_is_dragging) { return; }

		move_scroll_view_transform(-delta.y, true, true);
	}

	// A drag ends on the nearest row.
	private void OnDragEnd()
	{
		if (!m_is_dragging) { return; }

		m_is_dragging = false;
		update_closest_widget();
		scroll_to(ScrollIndex * m_cell_height, null, true);
	}

	#endregion

	#region Private Methods

	private int index_of(ISortable data)
	{
		return data == null ? -1 : Array.IndexOf(m_data, data);
	}

	private void populate(ISortable[] data)
	{
		m_data = data ?? new ISortable[0];

		Transform grid = GridTransform;
		while (m_widgets.Count < m_data.Length && m_widget_prefab != null)
		{
			GameObject obj = GameObject.Instantiate(m_widget_prefab) as GameObject;
			GameHelper.add_child_to_parent(obj.transform, grid);
			WidgetScrollable widget = obj.GetComponent<WidgetScrollable>();
			if (widget == null) { Destroy(obj); break; }
			m_widgets.Add(widget);
		}

		int count = Mathf.Min(m_data.Length, m_widgets.Count);
		m_widgets_active = new WidgetScrollable[count];

		for (int i = 0; i < m_widgets.Count; ++i)
		{
			WidgetScrollable widget = m_widgets[i];
			if (i >= count)
			{
				NGUITools.SetActive(widget.gameObject, false);
				continue;
			}

			m_widgets_active[i] = widget;
			NGUITools.SetActive(widget.gameObject, true);
			widget.transform.localPosition = new Vector3(0f, -i * m_cell_height, 0f);
			widget.populate(m_data[i]);
		}
	}

	private void set_offset(float offset, bool clamp)
	{
		if (clamp) { offset = Mathf.Clamp(offset, 0f, MaxOffset); }

		Transform scroll_view = ScrollViewTransform;
		Vector3 position = scroll_view.localPosition;
		scroll_view.localPosition = new Vector3(position.x, offset, position.z);
		m_frame_moved = Time.frameCount;
	}

	private void update_closest_widget()
	{
		m_closest_widget = get_widget(ScrollIndex);
	}

	// Only a scroll the player or a list jump started reports OnStoppedMoving; centring on a transform
	// is what its listeners do in answer, so it stays quiet.
	private Coroutine scroll_to(float offset, Action callback, bool notify)
	{
		StopAllCoroutines();

		if (!gameObject.activeInHierarchy)
		{
			set_offset(offset, true);
			update_closest_widget();
			on_stopped(callback, notify);
			return null;
		}

		return StartCoroutine(scroll_coroutine(Mathf.Clamp(offset, 0f, MaxOffset), callback, notify));
	}

	private IEnumerator scroll_coroutine(float target, Action callback, bool notify)
	{
		while (!Mathf.Approximately(Offset, target))
		{
			float step = m_scroll_speed * Time.deltaTime;
			float offset = Offset;
			set_offset(Mathf.Abs(target - offset) <= step ? target : offset + Mathf.Sign(target - offset) * step, false);
			update_closest_widget();
			yield return null;
		}

		on_stopped(callback, notify);
	}

	private void on_stopped(Action callback, bool notify)
	{
		if (callback != null) { callback(); }
		if (notify && OnStoppedMoving != null) { OnStoppedMoving(); }
	}

	#endregion
}
