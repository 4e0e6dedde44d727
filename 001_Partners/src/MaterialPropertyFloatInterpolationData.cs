/*
 * Animates one float property on a material from start to end over Duration, shaped by the curve.
 * Progress advances only on unpaused frames and stops if the material is destroyed.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class MaterialPropertyFloatInterpolationData
{
	[SerializeField]
	private string m_property_name;
	[SerializeField]
	private float m_start_value;
	[SerializeField]
	private float m_end_value;
	[SerializeField]
	private float m_duration;
	[SerializeField]
	private AnimationCurve m_curve;
	
	public string PropertyName { get { return m_property_name; } }
	public float StartValue { get { return m_start_value; } }
	public float EndValue { get { return m_end_value; } }
	public float Duration { get { return m_duration; } }
	public AnimationCurve Curve { get { return m_curve; } }
	
	public IEnumerator interpolate_coroutine(Material target)
	{
		if(target == null) yield break;
		if(Duration <= 0) yield break;
		
		float time = 0;
		float t = 0;
		while(t < 1)
		{
			if(!Main.IsPaused)
			{
				if(target == null) yield break;
				// The value is set before time advances. For example, Duration 0.5 with 0.25 s
				// frames writes at t 0 and t 0.5, then the loop ends at t 1.
				target.SetFloat(PropertyName, Mathf.Lerp(StartValue, EndValue, Curve.Evaluate(t)));
				time += Time.deltaTime;
				t = time / Duration;
			}
			yield return null;
		}
	}
}
