/*
 * Holds an attached object as a child of this transform and spins it around the local Y axis each
 * frame by the set speed; init first destroys any earlier children and copies this object's layer
 * onto the new one.
 */
using UnityEngine;

public class WidgetIcon3D : MonoBehaviour
{
	[SerializeField] private float m_rotation_speed = 0f;

	private Transform m_transform = null;

	public float RotationSpeed
	{
		get { return m_rotation_speed; }
		set { m_rotation_speed = value; }
	}

	public void init(GameObject obj)
	{
		clear();

		if (obj == null)
		{
			return;
		}

		GameHelper.add_child_to_parent(obj.transform, m_transform);
		NGUITools.SetLayer(obj, gameObject.layer);

		var renderers = obj.GetComponentsInChildren<SpriteRenderer>();
		// Lowers each sprite's sorting order by one, so it draws one step below the order it
		// arrived with.
		foreach (var renderer in renderers) { --renderer.sortingOrder; }
	}

	public void clear()
	{
		// The transform is cached here, so Update does nothing until init or clear has run once.
		if (m_transform == null)
		{
			m_transform = transform;
		}

		foreach (Transform child in m_transform)
		{
			Destroy(child.gameObject);
		}
	}

	private void Update()
	{
		if (m_transform == null || m_rotation_speed == 0f)
		{
			return;
		}

		m_transform.Rotate(0, m_rotation_speed, 0);
	}
}
