/*
 * Base for scrollable widgets whose subclasses supply data, population and refresh. Center falls
 * back to this transform when unset.
 */
using UnityEngine;

public abstract class WidgetScrollable : MonoBehaviour
{
	[SerializeField]
	private Transform m_center;
	
	public Transform Center { get { return m_center != null ? m_center : transform; } }
	
	public abstract ISortable Data { get; }
	
	public abstract void populate(object data);
	
	public abstract void refresh();
}
