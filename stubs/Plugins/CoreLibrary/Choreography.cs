// Stand-in for the maker's shared library: Choreography, a timed UI effect (the base of the game's
// flyoffs). play waits the show delay, places the object at its origin, shows its text, plays its
// tweens, moves it along a bezier from start to end (when given) over its duration, then finishes.
using System;
using System.Collections;
using UnityEngine;

public class Choreography : MonoBehaviour
{
	#region Options
	// Path points; unset points leave the object where the prefab or origin puts it.
	public class Bezier
	{
		public Vector3? Start;
		public Vector3? Control;
		public Vector3? End;
	}

	// Per-play settings; a negative ShowDelay keeps the prefab's delay.
	public class Options
	{
		public float ShowDelay = -1f;
		public Transform ChoreographyOrigin;
		public string Text;
		public Bezier BezierOptions = new Bezier();

		public void reset()
		{
			ShowDelay = -1f;
			ChoreographyOrigin = null;
			Text = null;
			BezierOptions = new Bezier();
		}
	}
	#endregion

	[SerializeField] protected float m_show_delay;
	[SerializeField] protected float m_duration = 1f;
	[SerializeField] protected UILabel m_label;
	[SerializeField] protected UITweener[] m_tweens = new UITweener[0];

	private Coroutine m_coroutine;

	public bool IsPlaying { get; private set; }

	#region Methods
	public virtual void play(Options options)
	{
		if (m_coroutine != null)
			StopCoroutine(m_coroutine);
		gameObject.SetActive(true);
		IsPlaying = true;
		m_coroutine = StartCoroutine(play_coroutine(options));
	}

	// Seconds from play to finish with these options (null: the prefab's own settings).
	public virtual float calculate_duration(Options options)
	{
		return get_show_delay(options) + get_duration(options);
	}

	protected float get_show_delay(Options options)
	{
		return options != null && options.ShowDelay >= 0f ? options.ShowDelay : m_show_delay;
	}

	protected float get_duration(Options options)
	{
		return Mathf.Max(m_duration, UIHelper.get_duration(m_tweens));
	}

	// Called once the show delay has passed and the object is placed.
	protected virtual void on_show() { }

	// Called at the end; false when the choreography was not playing.
	protected virtual bool on_finished()
	{
		if (!IsPlaying)
			return false;
		IsPlaying = false;
		m_coroutine = null;
		return true;
	}

	private IEnumerator play_coroutine(Options options)
	{
		float delay = get_show_delay(options);
		if (delay > 0f)
			yield return new WaitForSeconds(delay);

		Bezier bezier = options != null ? options.BezierOptions : null;
		if (options != null && options.ChoreographyOrigin != null)
			transform.position = options.ChoreographyOrigin.position;
		else if (bezier != null && bezier.Start.HasValue)
			transform.position = bezier.Start.Value;
		if (options != null && options.Text != null)
			UIHelper.set_value(m_label, options.Text);

		on_show();
		UIHelper.play(m_tweens, true, true);

		float duration = get_duration(options);
		Vector3 start = transform.position;
		for (float t = 0f; t < duration; t += Time.deltaTime)
		{
			if (bezier != null && bezier.End.HasValue)
				transform.position = point_on_path(start, bezier.Control, bezier.End.Value, t / duration);
			yield return null;
		}
		if (bezier != null && bezier.End.HasValue)
			transform.position = bezier.End.Value;
		on_finished();
	}

	private static Vector3 point_on_path(Vector3 start, Vector3? control, Vector3 end, float t)
	{
		if (!control.HasValue)
			return Vector3.Lerp(start, end, t);
		return Vector3.Lerp(Vector3.Lerp(start, control.Value, t), Vector3.Lerp(control.Value, end, t), t);
	}

	protected virtual void Awake() { }
	#endregion
}
