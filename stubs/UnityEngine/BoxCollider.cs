// Stand-in for the Unity engine: a box-shaped 3D collider.
namespace UnityEngine
{
	public class BoxCollider : Collider
	{
		[SerializeField] private Vector3 m_size = Vector3.one;

		public Vector3 size { get { return m_size; } set { m_size = value; } }
	}
}
