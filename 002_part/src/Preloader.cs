/*
 * Fades the camera in from brightness -100 over two seconds. It then loads levelToPreload
 * asynchronously on the first key press or after ten seconds, setting preLoadBar's x scale to ten
 * times the progress, so 0.5 gives 5.
 */
using System;
using System.Collections;
using UnityEngine;

public class Preloader : MonoBehaviour
{

	// Declare component variables
	public GameObject preLoadBar;
	AsyncOperation async;
	public String levelToPreload;
	
	// Use this for initialization
	void Start ()
	{
		MainScript.CameraFade(-100,0);
		MainScript.CameraFade(0,2);
		StartCoroutine(AutoLoad());
	}
	
	// Update is called once per frame
	void Update ()
	{
		
		// async is assigned before LoadLevel's first yield, so once loading starts, neither a key
		// press nor AutoLoad starts it again.
		if (Input.anyKeyDown && async == null){
			MainScript.CameraFade(-100,1);
			StartCoroutine("LoadLevel",levelToPreload);
		}
		
	}
	
	public IEnumerator AutoLoad(){
		
		yield return new WaitForSeconds(10);
		if (async != null) yield break;
		MainScript.CameraFade(-100,1);
		StartCoroutine("LoadLevel",levelToPreload);
	}
	
	public IEnumerator LoadLevel(string level){
		Debug.Log("Loading level");
        async = Application.LoadLevelAsync(levelToPreload);
        while (!async.isDone){
            Debug.Log(async.progress);
			preLoadBar.transform.localScale = new Vector3(async.progress*10,0.2f,1);
			yield return null;
        }
		Debug.Log("Loading Complete");
		
	}
}
