/*
 * Survives scene loads and deactivates every other active GameObject. At the end of the next frame
 * it deletes the "TycoonSave" save data and all PlayerPrefs, then quits after one more frame end.
 */
using System.Collections;
using UnityEngine;

public class DebugDataWipe : MonoBehaviour
{
	private void Awake()
	{
        DontDestroyOnLoad(gameObject);
		StartCoroutine(data_wipe_coroutine());
	}
	
	private IEnumerator data_wipe_coroutine()
	{
		GameObject[] all_objects = FindObjectsOfType( typeof( GameObject ) ) as GameObject[];
		foreach ( GameObject obj in all_objects )
		{
			if (obj != gameObject)
			{
				obj.SetActive(false);
			}
		}
		
		yield return GameHelper.WAIT_FOR_END_OF_FRAME;
		
		SaveSystem.delete_all("TycoonSave");
		
		PlayerPrefs.DeleteAll();
		
		yield return GameHelper.WAIT_FOR_END_OF_FRAME;
		Application.Quit();
	}
}
