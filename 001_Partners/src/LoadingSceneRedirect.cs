/*
 * In the editor, when the loading scene has not been shown yet, Awake destroys every other
 * GameObject at once and loads build index 0. Otherwise the component just removes itself.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingSceneRedirect : MonoBehaviour
{
    private void Awake()
    {
		if(LoadingSceneLogic.LoadingSceneShown || !Application.isEditor)
		{
			GameHelper.destroy_component(this);
			return;
		}
        
        GameObject[] all_objects = FindObjectsOfType(typeof(GameObject)) as GameObject[];
        for(int i = 0, length = all_objects.Length;i < length;i++)
        {
        	if(all_objects[i] == gameObject) continue;
        	DestroyImmediate(all_objects[i]);
        }
        SceneManager.LoadScene(0);
    }
}
