using System;
using UnityEngine;

/// <summary>
/// Pooled particle effect spawned by VisualEffectsManager. The base plays its particle systems
/// once and reports completion after its life span; subclasses change how long it runs.
/// </summary>
public class VisualEffectBase : ResourceBase
{
	#region Events
	/// <summary>
	/// Raised once the effect has finished; VisualEffectsManager returns it to the pool.
	/// </summary>
	public static event Action<VisualEffectBase> on_visual_effect_complete_event;
	#endregion

	#region Serialize Fields
	[SerializeField] protected ParticleSystem[] m_particle_systems = new ParticleSystem[0];
	/// <summary>
	/// Life span set on the prefab; zero or less uses the longest particle system.
	/// </summary>
	[SerializeField] protected float m_life_span = 0f;
	#endregion

	#region Members
	protected bool m_is_playing = false;
	private Transform m_transform = null;
	#endregion

	#region Properties
	public float LifeSpan { get; protected set; }

	public Vector3 Position
	{
		get { return Transform.position; }
		set { Transform.position = value; }
	}

	public Transform Parent
	{
		get { return Transform.parent; }
		set { Transform.parent = value; }
	}

	private Transform Transform
	{
		get
		{
			if (m_transform == null)
			{
				m_transform = transform;
			}
			return m_transform;
		}
	}
	#endregion

	#region Public Methods
	/// <summary>
	/// Starts the effect just after it is taken from the pool. A positive override replaces the
	/// life span. Returns false when the effect cannot play.
	/// </summary>
	public virtual bool on_spawned(float duration_override = -1f)
	{
		float particle_length = UIHelper.play(m_particle_systems);

		if (duration_override > 0f)
		{
			LifeSpan = duration_override;
		}
		else if (m_life_span > 0f)
		{
			LifeSpan = m_life_span;
		}
		else
		{
			LifeSpan = particle_length;
		}

		m_is_playing = true;
		GameHelper.wait_to_call(this, on_complete, LifeSpan, false);

		return true;
	}
	#endregion

	#region Protected Methods
	protected void on_complete()
	{
		m_is_playing = false;

		if (on_visual_effect_complete_event != null)
		{
			on_visual_effect_complete_event(this);
		}
	}
	#endregion
}
