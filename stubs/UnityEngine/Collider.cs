// Stand-in for the Unity engine: the base of the 3D colliders (taps reach NGUI through the Player).
namespace UnityEngine
{
	public class Collider : Component
	{
		[SerializeField] private bool m_enabled = true;

		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
	}
}
