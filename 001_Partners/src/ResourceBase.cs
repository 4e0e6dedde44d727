/*
 * A pooled Unity component identified by its serialized ResourceID. Returning it deactivates the
 * object before ResourceManager takes it back.
 */
using UnityEngine;

public class ResourceBase : MonoBehaviour, IPoolResource
{
	[SerializeField] protected ResourceID m_resource_id;
	/// <summary>
	/// The setter discards assignments, so this always reports the id's number.
	/// </summary>
	public int PoolResourceInt { get { return m_resource_id.ID; } set { } }
	public ResourceID ResourceID { get { return m_resource_id; } }

	public virtual void return_to_pool()
	{
		this.gameObject.SetActive(false);
		ResourceManager.return_to_pool(this);
	}
}
