/*
 * Definition keyed by a serialized ResourceID: the resource's integer ID serves both as the sort
 * weight and, as text, as the unique id.
 */
using UnityEngine;
using System;




[System.Serializable]
public class DefinitionResourceID : DefinitionBase
{
	[SerializeField]
	private ResourceID							m_resource_id;

	public override string UniqueID
	{
		get
		{
			return m_resource_id.ID.ToString();
		}
	}


	public override int SortWeight
	{
		get
		{
			return m_resource_id.ID;
		}

		set
		{

		}
	}

	public ResourceID ResourceID
	{
		get { return m_resource_id; }
	}
}
