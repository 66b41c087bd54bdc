/*
 * Sends this trigger's lines to the NarText object once the Player enters, outside race mode. With
 * narTimer 0 the first line goes out on entry. Otherwise the player must stay longer than narTimer
 * seconds first. The NextLine chain then sends each later line timeBetweenLines seconds apart, and
 * all steps share currentLine.
 */
using UnityEngine;
using System.Collections;

public class NarTextTrigger : MonoBehaviour {
	
	private GameObject narText;
	private float colTimer = 0.0f;
	
	public string[] lines;

	private int currentLine = 0;
	public bool entered = false;
	public bool oneShot = true;
	private bool shown = false;
	
	public float narTimer= 0.0f;
	public int timeBetweenLines = 1;
	
	// Use this for initialization
	void Start () 
	{
		narText = GameObject.Find("NarText");
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	void OnTriggerEnter(Collider other)
	{
		colTimer = 0.0f;
		if(!entered && !(oneShot && shown) && !MainScript.raceMode && other.tag == "Player")
		{
			entered = true;
			// lines must hold at least one string, since index 0 is read here.
			if(narTimer==0)
			{
				AddLine(lines[currentLine]);
				
				if(currentLine < lines.Length-1)
				{
					currentLine++;
					StartCoroutine(NextLine(lines[currentLine]));
				}
			}
			
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		if(!oneShot && !MainScript.raceMode && other.tag == "Player")
		{
			entered = false;
			currentLine = 0;
		}
		
	}
	
	void OnTriggerStay(Collider other)
	{
		if(narTimer > 0 && other.tag == "Player")
		{
			// colTimer restarts at 0 on each entry. With narTimer 2, the line fires once more than
			// 2 seconds of stay have built up.
			colTimer += Time.fixedDeltaTime;
			if(colTimer > narTimer && entered)
			{
				entered = false;
				shown = true;
				AddLine(lines[currentLine]);
				
				if(currentLine < lines.Length - 1)
				{
					currentLine++;
					StartCoroutine(NextLine(lines[currentLine]));
				}
			}
		}
	}
	
	void AddLine(string text)
	{
		narText.SendMessage("AddLine", text);
	}
	
	IEnumerator NextLine(string text)
	{
		yield return new WaitForSeconds(timeBetweenLines);
		AddLine(text);
		
		if(currentLine < lines.Length -1)
		{
			currentLine++;
			StartCoroutine("NextLine", lines[currentLine]);
		}
		
	}
	
	
}//END class NarTextTrigger
