/*
 * Base for pooled world objects that provides cached-transform accessors, a tap animation played
 * on the animated mesh, and a shader brightness toggle on child mesh renderers. Awake caches the
 * transform and every child MeshRenderer, including inactive ones. A brightness change either sets
 * the "_Brightness" float at once or fades it over half a second in a coroutine. Returning to the
 * pool stops any playing animation first.
 */
using System.Collections;
using UnityEngine;

public class WorldObjectBase : ResourceBase
{
	private const float BRIGHTEN_DURATION = 0.5f;

	#region Serialize Property

	[SerializeField] private AnimationControllerSimple m_animation_tap = null;

	#endregion Serialize Property

	#region Properties

	public virtual Animation Animation
	{
		// The animated mesh field is never assigned in this class, so Animation stays null until a
		// subclass sets it.
		get { return m_mesh_animated != null ? m_mesh_animated.Animation : null; }
	}

	public Transform Transform
	{
		get
		{
			// The getter caches the transform lazily. ScreenPosition and Parent read the field
			// directly, so they depend on Awake having cached it.
			if (m_transform == null)
			{
				m_transform = transform;
			}

			return m_transform;
		}
	}
	
	public Vector3 LocalPosition
	{
		get { return Transform.localPosition; }
		set { Transform.localPosition = value; }
	}
	
	public Vector3 Position
	{
		get { return Transform.position; }
		set { Transform.position = value; }
	}
	
	public Quaternion Rotation
	{
		get { return Transform.rotation; }
		set { Transform.rotation = value; }
	}
	
	public Vector3 Scale
	{
		get { return Transform.localScale; }
		set { Transform.localScale = value; }
	}
	
	public Vector2 ScreenPosition
	{
		get { return GameHelperTycoon.screen_position(m_transform); }
	}

	public Transform Parent
	{
		get { return m_transform.parent; }
		set { m_transform.parent = value; }
	}
	
	#endregion Properties

	#region Members

	protected MeshRenderer[] m_meshes = null;
	protected MeshAnimated m_mesh_animated = null;
	protected Transform m_transform = null;
	protected bool m_flipped = false;

	private float m_brightness = 0f;
	private Coroutine m_brightness_coroutine = null;

	#endregion Members

	public override void return_to_pool()
	{
		if (Animation != null)
		{
			Animation.Stop();
		}

		base.return_to_pool();
	}

	public virtual void on_tap()
	{
		if (m_animation_tap == null || Animation == null)
		{
			return;
		}

		// The tap animation uses its default duration and no callback, and its return value is
		// ignored.
		m_animation_tap.play_animation(Animation);
	}

	public void set_brightness(bool is_bright, bool instant)
	{
		// Inactive objects cannot start coroutines, so they take the instant path too. Any running
		// fade is cancelled and the value snaps to 0 or 1.
		if (instant || !gameObject.activeInHierarchy)
		{
			if (m_brightness_coroutine != null)
			{
				StopCoroutine(m_brightness_coroutine);
				m_brightness_coroutine = null;
			}

			m_brightness = (is_bright ? 1f : 0f);

			for (int i = 0; i < m_meshes.Length; ++i)
			{
				// Accessing material gives each renderer its own material instance, so brightness
				// is set per object.
				m_meshes[i].material.SetFloat("_Brightness", m_brightness);
			}
		}
		else if (m_brightness_coroutine == null)
		{
			// A fade starts only from the opposite end. A request made during a running fade is
			// ignored, so that fade finishes in its original direction.
			if ((is_bright && m_brightness == 0f) || (!is_bright && m_brightness == 1f))
			{
				m_brightness_coroutine = StartCoroutine(brightness_coroutine(is_bright));
			}
		}
	}

	private IEnumerator brightness_coroutine(bool is_bright)
	{
		float time = 0f;

		while (time < BRIGHTEN_DURATION)
		{
			yield return null;

			time += Time.deltaTime;

			// After 0.25 s the brightness is 0.25 / 0.5 = 0.5, or 1 - 0.5 when dimming. The clamp
			// makes the last frame land exactly on 1 or 0.
			m_brightness = Mathf.Clamp01(time / BRIGHTEN_DURATION);

			if (!is_bright)
			{
				m_brightness = 1f - m_brightness;
			}

			for (int i = 0; i < m_meshes.Length; ++i)
			{
				m_meshes[i].material.SetFloat("_Brightness", m_brightness);
			}
		}

		// Clearing the handle lets the next set_brightness call start a new fade.
		m_brightness_coroutine = null;
	}

	#region Unity API

	protected virtual void Awake()
	{
		m_transform = transform;
		// Renderers are collected once here, so renderers added later never receive brightness
		// updates.
		m_meshes = GetComponentsInChildren<MeshRenderer>(includeInactive: true);
	}

	#endregion Unity API
}
