// Stand-in for the Unity engine: an animation clip asset (only its length and wrap mode; no curves).
namespace UnityEngine
{
	public class AnimationClip : Object
	{
		[SerializeField] private float m_length;
		[SerializeField] private WrapMode m_wrap_mode = WrapMode.Default;

		public float length => m_length;
		public WrapMode wrapMode { get { return m_wrap_mode; } set { m_wrap_mode = value; } }
	}
}
