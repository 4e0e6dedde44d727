/*
 * Holds build and product metadata as a Unity ScriptableObject asset and exposes each serialized
 * field through a read-only property. The static Instance getter loads the asset from Resources on
 * first access and caches it.
 */
using UnityEngine;

using System;

/////////////////////////////////////////////////////////////
///  This is the App Info
/////////////////////////////////////////////////////////////
public class AppInfo : ScriptableObject 
{
	////////////////////////////////////////////////////////////
	// CONST
	////////////////////////////////////////////////////////////
	public const string APP_INFO_PATH = "Assets/Resources/AppInfo.asset";
	/// <summary>
	/// Resources.Load takes a path relative to a Resources folder with no extension, so this name
	/// points at the same asset as APP_INFO_PATH.
	/// </summary>
	public const string APP_INFO_FILENAME = "AppInfo";
	
	////////////////////////////////////////////////////////////
	// C#
	////////////////////////////////////////////////////////////
	[SerializeField] private float m_version;						
	/// <summary>
	/// These are set in the Inspector on the asset; no code here writes them.
	/// </summary>
	[SerializeField] private string m_version_string;				
	[SerializeField] private int m_revision;						
	[SerializeField] private string m_revision_string;				
	[SerializeField] private string m_build_suffix;			
	[SerializeField] private string m_product_name;					
	[SerializeField] private string m_product_name_suffix;				

	
	/////////////////////////////////////////////////////////////
	///  properties
	/////////////////////////////////////////////////////////////
	public float Version{ get{ return m_version; } }
	public string VersionString{ get{ return m_version_string; } }
	public int Revision{ get{ return m_revision; } }
	public string RevisionString{ get{ return m_revision_string; } }
	public string BuildSuffix{ get{ return m_build_suffix; } }
	public string ProductName{ get{ return m_product_name; } }
	public string ProductNameSuffix{ get{ return m_product_name_suffix; } }
	
	/////////////////////////////////////////////////////////////
	///	singleton
	/////////////////////////////////////////////////////////////
	private static AppInfo s_instance = null;
	public static AppInfo Instance{ 
		get{
			
		    if( s_instance == null ){
				// If no AppInfo asset is found, or it has another type, the as-cast gives null, so
				// Instance returns null and loading is retried on the next access.
				s_instance = Resources.Load( APP_INFO_FILENAME ) as AppInfo;
			}
			
			return s_instance;
		}
	}
}
