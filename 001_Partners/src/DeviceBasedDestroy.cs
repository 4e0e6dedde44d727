/*
 * In the editor only, Awake destroys its own GameObject when the serialized test flag or the
 * static test flag is set; on devices Awake does nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class DeviceBasedDestroy : MonoBehaviour
{
	[SerializeField]
	private List<UnityEngine.iOS.DeviceGeneration> m_black_listed_iphones;
	[SerializeField]
	private bool m_test_in_editor;
	
	private static bool TEST_IN_EDITOR = false;
	
	private void Awake()
	{
		if(Application.isEditor)
		{
			if(m_test_in_editor || TEST_IN_EDITOR)
			{
				Destroy(gameObject);
				return;
			}
		}
	}
}
