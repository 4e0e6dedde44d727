/*
 * Abstract serializable base for sortable definitions. Subclasses supply a unique id and a sort
 * weight, and editor_validate copies DisplayName into a serialized field that EditorDisplayName
 * reads back.
 */
using UnityEngine;

[System.Serializable]
public abstract class DefinitionBase : ISortable
{
	public const string						DELETE_ME						= "DELETE_ME";


	[HideInInspector]
	[SerializeField]
	protected string						m_editor_display_name																									= string.Empty;



	public virtual string DisplayName
	{
		get { return "TODO"; }
	}


	public string EditorDisplayName
	{
		get { return m_editor_display_name; }
	}


	/// <summary>
	/// The Conditional attribute removes calls to this method unless UNITY_EDITOR is defined, so
	/// player builds only see the value that was serialized.
	/// </summary>
	[System.Diagnostics.ConditionalAttribute("UNITY_EDITOR")]
	public virtual void editor_validate()
	{
		m_editor_display_name = DisplayName;
	}


	public abstract string UniqueID
	{
		get;
	}

	public abstract int SortWeight
	{
		get;
		set;
	}
}
