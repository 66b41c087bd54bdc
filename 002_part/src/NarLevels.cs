/*
 * Runs a narrative screen. After one second it shows a title and waits five seconds, shows all
 * quote lines at once, shows the author six seconds later, and eight seconds after that loads
 * nextLevel unless videoText is set. A key press loads the level earlier, and videoText blocks
 * that too. AsyncLoader shows a percentage when loaderGO is set and otherwise loads directly.
 */
using System;
using System.Collections;
using UnityEngine;

public class NarLevels : MonoBehaviour
{

	// Declare component variables
	public String title = string.Empty;
	public String author = string.Empty;
	public string[] quote;
	public bool videoText;
	public string nextLevel = string.Empty;
	public GameObject loaderGO;
	private GameObject NarGO;
	private GameObject NarExtra;
	private GameObject NarTitle;
	private bool loading;
	
	// Use this for initialization
	void Start ()
	{
		Screen.showCursor = false;
		NarGO = GameObject.Find("NarText");
		NarExtra = GameObject.Find("NarTextExtra");
		NarTitle = GameObject.Find("NarTextTitle");
		StartCoroutine(Show());
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (Input.anyKeyDown && !videoText){
			StartCoroutine(AsyncLoader(nextLevel));
		}
	}
	
	//ASYNC LOADER
	public IEnumerator AsyncLoader (string level) {
		
		// A key press and the timeline both come here; the level loads once.
		if (loading) yield break;
		loading = true;
		if (loaderGO != null){
			
			// The loader is activated before the search below because GameObject.Find skips
			// inactive objects.
			loaderGO.SetActiveRecursively(true);
			TextMesh myTM = GameObject.Find("TM-LOADING").GetComponent<TextMesh>();
		    AsyncOperation async = Application.LoadLevelAsync(level);
			while (!async.isDone) {
				Debug.Log(async.progress);
				// The value rounds up, so a progress of 0.405 shows "LOADING: 41 %".
				myTM.text = "LOADING: " + Mathf.CeilToInt(async.progress * 100) + " %";
				yield return null;
			}
		} else { Application.LoadLevel(level);}
		
	}
	
	IEnumerator Show(){
		
			yield return new WaitForSeconds(1);
			
			if (title != string.Empty){
				NarTitle.SendMessage("AddLine",title);
				yield return new WaitForSeconds(5);
			}
			
			for (int i = 0; i < quote.Length; i++){
				NarGO.SendMessage("AddLine",quote[i]);
			}
			
			yield return new WaitForSeconds(6);
			
			if (author != string.Empty){
				NarExtra.SendMessage("AddLine",author);
			}
			
			yield return new WaitForSeconds(8);
			
			if (!videoText) {
			StartCoroutine(AsyncLoader(nextLevel));
			}
			
	}
}
