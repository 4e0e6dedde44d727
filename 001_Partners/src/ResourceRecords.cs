/*
 * ScriptableObject, loaded from Resources by name, that maps integer resource ids to paths and
 * file extensions. Instance loads it lazily and, in play mode, copies the list into a dictionary
 * used for path lookups; outside play mode get_path scans the serialized list instead. find_id and
 * get_extension always scan the list.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;


public class ResourceRecords : ScriptableObject
{
	[System.Serializable]
	private class ResourceMetaData
	{
		[SerializeField]
		private string							m_path;							// path to file
		[SerializeField]
		private string					m_file_extension;		// file extension
		[SerializeField]
		private int								m_id;							// unique int


		public ResourceMetaData(int id, string path, string file_extension)
		{
			ID                               = id;
			Path                             = path;
			FileExtension                    = file_extension;
		}

		public string Path
		{
			get { return m_path; }
			set { m_path = value; }
		}


		public string FileExtension
		{
			get { return m_file_extension; }
			set { m_file_extension = value; }
		}


		public int ID
		{
			get { return m_id; }
			private set { m_id = value; }
		}
	}




	private const string									ASSET_FILE_NAME				= "ResourceRecords";
	private const string									TEMPORARY_PATH				= "/temp/";


	private static ResourceRecords 						s_instance					= null;
	[SerializeField]
	private List<ResourceMetaData>							m_resources;


	/// <summary>
	/// Filled by init, and only in play mode.
	/// </summary>
	private Dictionary<int, string>							m_resource_dictionary		= new Dictionary<int, string>();







	public static ResourceRecords Instance
	{
		get
		{
			if (s_instance == null)
			{
				// The asset is loaded once; if it is missing, each access tries the load again and
				// logs an error.
				s_instance = Resources.Load(ASSET_FILE_NAME) as ResourceRecords;
				if (s_instance == null)
				{
					Debug.LogError("ResourceRecords.asset does not exists!");
				}
				else if (Application.isPlaying)
				{
					s_instance.init();
				}
			}

			return s_instance;
		}
	}



	public string get_path(ResourceID resource_id)
	{
		if (resource_id == null || resource_id.IsValid == false)
		{
			return null;
		}

		return get_path(resource_id.ID);
	}


	public string get_path(int id)
	{
		// Play mode reads the dictionary built on the first Instance access, so later changes to
		// the list are not seen here. Unknown ids give null.
		if (Application.isPlaying)
		{
			string path = null;
			if (m_resource_dictionary.TryGetValue(id, out path))
			{
				return path;
			}
		}
		else
		{
			ResourceMetaData meta = m_resources.FirstOrDefault(r => r.ID== id);
			if (meta != null)
			{
				return meta.Path;
			}
		}

		return null;
	}


	public int find_id(string filename)
	{
		filename = filename.ToLower();
		// Case-insensitive suffix match where the first match wins and -1 means none; e.g. "Foo"
		// matches a path ending in "items/bigfoo".
		ResourceMetaData meta = m_resources.FirstOrDefault(r => r.Path.ToLower().EndsWith(filename));
		if (meta != null)
		{
			return meta.ID;
		}

		return -1;
	}


	
	public string get_extension(int id)
	{
		ResourceMetaData meta = m_resources.FirstOrDefault(r => r.ID== id);
		if (meta != null)
		{
			return meta.FileExtension;
		}
		
		return null;
	}




	private void init()
	{
		for (int i = m_resources.Count, j = 0; j < i; ++j)
		{
			ResourceMetaData meta = m_resources[j];
			// A duplicate id overwrites the earlier entry here, while the list scans return the
			// first match.
			m_resource_dictionary[meta.ID] = meta.Path;
		}
	}
}
