// Stand-in for NGUI: UITweener and its tweens. A tween runs its factor 0..1 over its duration in game time (or unscaled
// time), after its delay, while it is enabled, and applies the value; a "once" tween then disables itself and raises onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	/// <summary>
	/// NGUI also offers BounceIn and BounceOut, which this stub lacks.
	/// </summary>
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut }
	public enum Style { Once, Loop, PingPong }

	public static UITweener current;

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public bool ignoreTimeScale = true;
	public float delay;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float m_factor;
	float m_direction = 1f;
	float m_start_time;
	bool m_started;

	public float tweenFactor { get { return m_factor; } set { m_factor = Mathf.Clamp01(value); } }
	public float amountPerDelta { get { return (duration > 0f ? 1f / duration : 1000f) * m_direction; } }

	void Update()
	{
		float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		float time = ignoreTimeScale ? Time.unscaledTime : Time.time;
		if (!m_started) { m_started = true; m_start_time = time + delay; }
		if (time < m_start_time) return;

		m_factor += amountPerDelta * delta;
		if (style == Style.Loop && m_factor > 1f)
			m_factor -= Mathf.Floor(m_factor);
		else if (style == Style.PingPong && (m_factor > 1f || m_factor < 0f))
		{
			m_factor = m_factor > 1f ? 2f - m_factor : -m_factor;
			m_direction = -m_direction;
		}

		if (style == Style.Once && (m_factor > 1f || m_factor < 0f))
		{
			m_factor = Mathf.Clamp01(m_factor);
			Sample(m_factor, true);
			enabled = false;
			UITweener previous = current;
			current = this;
			EventDelegate.Execute(onFinished);
			current = previous;
		}
		else Sample(m_factor, false);
	}

	public void Sample(float factor, bool isFinished)
	{
		float t = Mathf.Clamp01(factor);
		// The easings here are polynomials: squared, inverse-squared and smoothstep. NGUI shapes
		// EaseIn, EaseOut and EaseInOut with sine curves, so values between 0 and 1 differ
		// slightly. For example, at 0.5 EaseIn gives 0.25 here but about 0.29 in NGUI.
		if (method == Method.EaseIn) t = t * t;
		else if (method == Method.EaseOut) t = 1f - (1f - t) * (1f - t);
		else if (method == Method.EaseInOut) t = t * t * (3f - 2f * t);
		OnUpdate(t, isFinished);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	public void Play(bool forward)
	{
		m_direction = forward ? 1f : -1f;
		enabled = true;
	}

	public void PlayForward() { Play(true); }
	public void PlayReverse() { Play(false); }

	// Back to the start of the current direction, with the delay to wait again.
	public void ResetToBeginning()
	{
		m_started = false;
		m_factor = m_direction < 0f ? 1f : 0f;
		Sample(m_factor, false);
	}

	public void SetOnFinished(EventDelegate.Callback del) { EventDelegate.Set(onFinished, del); }
	public void AddOnFinished(EventDelegate.Callback del) { EventDelegate.Add(onFinished, del); }
}

// Fades the widget or panel on the same object.
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;
	float m_value = 1f;

	public float value
	{
		get
		{
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) return w.alpha;
			UIPanel p = GetComponent<UIPanel>();
			return p != null ? p.alpha : m_value;
		}
		set
		{
			m_value = value;
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) w.alpha = value;
			UIPanel p = GetComponent<UIPanel>();
			if (p != null) p.alpha = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished) { value = Mathf.Lerp(from, to, factor); }
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Vector3 value { get { return transform.localPosition; } set { transform.localPosition = value; } }

	protected override void OnUpdate(float factor, bool isFinished) { value = Vector3.Lerp(from, to, factor); }
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	public Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }

	protected override void OnUpdate(float factor, bool isFinished) { value = Vector3.Lerp(from, to, factor); }
}

// Tints the widget on the same object.
public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;
	Color m_value = Color.white;

	public Color value
	{
		get { UIWidget w = GetComponent<UIWidget>(); return w != null ? w.color : m_value; }
		set { m_value = value; UIWidget w = GetComponent<UIWidget>(); if (w != null) w.color = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished) { value = Color.Lerp(from, to, factor); }
}
