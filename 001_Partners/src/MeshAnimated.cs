/*
 * Pooled wrapper around an animated mesh that exposes its serialized Animation, a projectile
 * launch point and its own transform, which it caches in Awake. return_to_pool deactivates the
 * object before handing it back to the resource manager. PoolResourceInt is plain storage that the
 * pool can read and set.
 */
using UnityEngine;

public class MeshAnimated : MonoBehaviour, IPoolResource
{
	#region Serialize Properties

	[SerializeField] private Animation m_animation_cached = null;

	[SerializeField] private Transform m_transform_projectile_launch_cached = null;

	#endregion Serialize Properties

	#region IPoolResource

	public int PoolResourceInt { get; set; }

	#endregion IPoolResource

	#region Properties

	public Transform Transform
	{
		get { return m_transform; }
		set { m_transform = value; }
	}

	public Animation Animation
	{
		get { return m_animation_cached; }
	}

	public Transform ProjectileLaunchTransform
	{
		get { return m_transform_projectile_launch_cached; }
	}

	#endregion Properties

	#region Members

	private Transform m_transform = null;

	#endregion Members

	public void return_to_pool()
	{
		// The object is deactivated before it goes back to the pool, so a pooled instance is never
		// left active.
		gameObject.SetActive(false);

		ResourceManager.return_to_pool(this);
	}

	#region Unit API

	private void Awake()
	{
		m_transform = transform;
	}

	#endregion Unit API
}
