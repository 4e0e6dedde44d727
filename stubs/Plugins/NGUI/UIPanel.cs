// Stand-in for NGUI: panels, the grid that lays out its children, and the scroll view. Positions are kept; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	[SerializeField] int m_depth;
	[SerializeField] float m_alpha = 1f;

	public int depth { get { return m_depth; } set { m_depth = value; } }
	public float alpha { get { return m_alpha; } set { m_alpha = Mathf.Clamp01(value); } }
}

public class UIGrid : UIWidgetContainer
{
	public enum Arrangement { Horizontal, Vertical }
	public enum Sorting { None, Alphabetic }

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = true;

	// Places the children cell by cell in child order (or by name), maxPerLine to a row (or column).
	public void Reposition()
	{
		List<Transform> children = new List<Transform>();
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform child = transform.GetChild(i);
			if (!hideInactive || child.gameObject.activeSelf) children.Add(child);
		}
		if (sorting == Sorting.Alphabetic) children.Sort((a, b) => string.CompareOrdinal(a.name, b.name));

		for (int i = 0; i < children.Count; ++i)
		{
			int line = maxPerLine > 0 ? i / maxPerLine : 0, slot = maxPerLine > 0 ? i % maxPerLine : i;
			Vector3 pos = children[i].localPosition;
			if (arrangement == Arrangement.Horizontal) { pos.x = slot * cellWidth; pos.y = -line * cellHeight; }
			else { pos.x = line * cellWidth; pos.y = -slot * cellHeight; }
			children[i].localPosition = pos;
		}
	}
}

public class UIScrollView : MonoBehaviour { }

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}
