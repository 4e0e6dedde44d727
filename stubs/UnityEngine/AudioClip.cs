// Stand-in for the Unity engine: a sound asset (only its length; there is no sound data).
namespace UnityEngine
{
	public class AudioClip : Object
	{
		[SerializeField] private float m_length;

		public float length => m_length;
	}
}
