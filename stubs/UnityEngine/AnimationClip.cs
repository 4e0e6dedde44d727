// Stand-in for the Unity engine: an animation clip asset (its length, wrap mode and events; no curves).
namespace UnityEngine
{
	public class AnimationClip : Object
	{
		[SerializeField] private float m_length;
		[SerializeField] private WrapMode m_wrap_mode = WrapMode.Default;
		[SerializeField] private Event[] m_events = new Event[0];

		// A call the clip makes at a time of its playback: a message to the animated object, with an optional int.
		[System.Serializable]
		internal class Event { public float time; public string function; public int[] parameter = new int[0]; }

		internal Event[] events => m_events ?? new Event[0];

		public float length => m_length;
		public WrapMode wrapMode { get { return m_wrap_mode; } set { m_wrap_mode = value; } }
	}
}
