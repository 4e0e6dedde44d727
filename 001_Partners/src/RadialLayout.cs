/*
 * Editor tool that lays copies of the first child evenly around a circle. It deletes every other
 * child and clones the first one until there are m_count copies. It then names each copy with the
 * prefix and a two-digit index, resets its transform and turns it about Z by an equal share of 360
 * degrees. Optionally it moves each copy's collider onto a named layer.
 */
using System.Diagnostics;
using UnityEngine;

public class RadialLayout : MonoBehaviour
{
	[SerializeField][Range(4f, 90f)] private int m_count;
	[SerializeField] private bool m_clockwise;
	[SerializeField] private string m_prefix;
	[SerializeField] private string m_collision_layer;

	private Transform m_transform;

	#region Init
	/// <summary>
	/// Calls to this method are compiled out of builds that do not define UNITY_EDITOR.
	/// </summary>
	[Conditional("UNITY_EDITOR")]
	public void editor_refresh()
	{
		if (m_transform == null)
		{
			m_transform = this.transform;
		}

		//DELETE PREVIOUS
		int count = m_transform.childCount;
		// Index 1 is destroyed on every pass because the remaining children shift down after each
		// immediate destroy. The count is read before the loop starts.
		for (int i = 1; i < count; i++)
		{
			DestroyImmediate(m_transform.GetChild(1).gameObject);
		}

		//CLONE ORIGINAL BUBBLE
		for (int i = 1; i < m_count; i++)
		{
			GameHelper.clone(m_transform.GetChild(0), true);
		}

		//RE-POSITION
		for (int i = 0; i < m_count; i++)
		{
			Transform child = m_transform.GetChild(i).transform;
			child.name = m_prefix + i.ToString("00");
			child.localPosition = Vector3.zero;
			child.localScale = Vector3.one;
			child.rotation = Quaternion.identity;
			// The angle is divided by the current child count. With 8 children, child 3 turns 3 *
			// 360 / 8 = 135 degrees, or -135 when clockwise.
			child.Rotate(0f, 0f, i * 360f / m_transform.childCount * (m_clockwise ? -1 : 1));
			
			if (string.IsNullOrEmpty(m_collision_layer))
			{
				continue;
			}
			
			Collider collider = child.GetComponentInChildren<Collider>();
			if (collider != null)
			{
				collider.gameObject.layer = LayerMask.NameToLayer(m_collision_layer);
			}
		}
	}
	#endregion
}
