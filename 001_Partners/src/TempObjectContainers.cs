/*
 * Awake destroys every direct child that is not a listed container, then destroys the children of
 * each listed container except this transform itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class TempObjectContainers : MonoBehaviour
{
	[SerializeField]
	private List<Transform> m_manager_containers;
	
	public void destroy_objects()
	{
		foreach(Transform t in transform)
		{
			if(m_manager_containers.Contains(t)) continue;
			GameHelper.destroy_object(t);
		}
		
		foreach(Transform container in m_manager_containers)
		{
			if(container == transform) continue;
			GameHelper.destroy_children(container);
		}
	}
	
	private void Awake()
	{
		destroy_objects();
	}
}
