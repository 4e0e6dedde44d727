/*
 * Base for pooled widgets that float over the map at the screen position of a world anchor.
 * populate binds the anchor and marks the position dirty. Update reprojects only when the position
 * is dirty or ScreenMap reports its scrollable as dirty. Subclasses overriding Awake or Update
 * must call base, since Awake caches the transform that both use.
 */
using UnityEngine;

public abstract class WidgetMapInfo : MonoBehaviour, IPoolResource
{
	protected Transform m_anchor;
	protected Transform m_transform;
	private ScreenMap m_screen;
	private bool m_is_position_dirty = false;

	#region Properties
	public int PoolResourceInt { get; set; }
	#endregion

	public virtual void populate(Transform anchor)
	{
		m_anchor = anchor;
		if (m_anchor == null)
		{
			NGUITools.SetActive(this, false);
			return;
		}

		NGUITools.SetActive(this, true);
		// Parks the widget at Vector3.down until the next Update computes its real position.
		m_transform.position = Vector3.down;
		m_is_position_dirty = true;
	}

	public virtual void return_to_pool()
	{
		NGUITools.SetActive(this, false);
		ResourceManager.return_to_pool(this);
		m_is_position_dirty = false;
	}

	#region Overrides
	protected virtual void Update()
	{
		// ScreenMap is looked up lazily and cached. Until it exists, Update returns and the dirty
		// flag stays set.
		if (m_screen == null)
			m_screen = ScreenManager.get<ScreenMap>();

		if (m_screen == null)
			return;

		if (!m_is_position_dirty && !m_screen.IsScrollableDirty)
			return;

		Vector3 screen_position = GameHelperTycoon.screen_position(m_anchor);
		if (!MathHelper.approximately(m_transform.position, screen_position))
			m_transform.position = screen_position;

		m_is_position_dirty = false;
	}

	protected virtual void Awake()
	{
		m_transform = transform;
	}
	#endregion
}
