/*
 * Scales each child particle system's start size by the parent's local Y scale, or by 1 with no
 * parent. This runs on enable and whenever the parent changes.
 */
using UnityEngine;

public class ParticleSystemScaler : MonoBehaviour
{
	private Transform m_transform;
	private ParticleSystem[] m_particle_systems;
	private float[] m_start_sizes;
	
	private void rescale_particles()
	{
		if(m_particle_systems == null) return;
		
		float scale = 1;
		if(m_transform.parent != null) scale = m_transform.parent.localScale.y;
		for(int i = 0;i < m_particle_systems.Length;i++)
		{
			m_particle_systems[i].startSize = m_start_sizes[i] * scale;
		}
	}
	
	private void OnEnable()
	{
		rescale_particles();
	}
	
	private void OnTransformParentChanged()
	{
		rescale_particles();
	}
	
	private void Awake()
	{
		m_transform = transform;
		m_particle_systems = GetComponentsInChildren<ParticleSystem>(true);
		m_start_sizes = new float[m_particle_systems.Length];
		for(int i = 0;i < m_particle_systems.Length;i++)
		{
			// Sizes are captured once in Awake, so rescaling never compounds: a cached size of 2
			// under a parent scaled 0.5 becomes 1.
			m_start_sizes[i] = m_particle_systems[i].startSize;
		}
	}
}
