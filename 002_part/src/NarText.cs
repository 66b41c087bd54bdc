/*
 * Builds a fading 3D text line for each string passed to AddLine and stacks up to ten of them
 * under this object, newest at slot 0 of myLines. Each new line pushes older ones one slot down
 * the array, and each moved line is told through MoveToY to slide to its new height. A line pushed
 * past slot 9 is destroyed. Start allocates the array, so AddLine relies on Start having run.
 */
using UnityEngine;

public class NarText : MonoBehaviour {

	public GameObject[] myLines;
	public Material fontMaterial;
	public Font myFont;

	public float fontSize = 0.5f;
	public float moveYDistance = 1.0f;
	public float moveSpeed = 1.0f;
	public float zDepth = 4.0f;

	public float duration = 4.0f;
	public float fadeIn= 0.3f;
	public float fadeOut = 2.0f;

	public bool alignRight = true;
	
	// Use this for initialization
	void Start () {
		myLines = new GameObject[10];
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	public void AddLine(string myLine)
	{
		GameObject myTextInstance = new GameObject();
		
		myTextInstance.layer = 10;
		TextMesh aTextMesh = myTextInstance.AddComponent("TextMesh") as TextMesh;
		aTextMesh.font = myFont;
		
		if(alignRight)
			aTextMesh.anchor = TextAnchor.MiddleRight;
		else
			aTextMesh.anchor = TextAnchor.MiddleLeft;
		
		// A level named CREDITS overrides the alignRight choice and centres every line.
		if(Application.loadedLevelName == "CREDITS")
			aTextMesh.anchor = TextAnchor.MiddleCenter;
		
		
		myTextInstance.transform.localScale = new Vector3(fontSize, fontSize,1);
		
		// Create a new mesh renderer
		MeshRenderer aRenderer = myTextInstance.AddComponent("MeshRenderer") as MeshRenderer;
		aRenderer.material = fontMaterial;
		aTextMesh.text = myLine;
		
		// Set the parent
		myTextInstance.transform.parent = transform;
		// Every new line starts at y 0; older lines are moved up to make room for it.
		myTextInstance.transform.localPosition = new Vector3(0, 0,zDepth);
		
		// These values are copied before the item's Start runs, so its fades use them.
		NarTextItem nar = myTextInstance.AddComponent("NarTextItem") as NarTextItem;
		nar.fadeIn = fadeIn;
		nar.fadeOut = fadeOut;
		nar.duration = duration;
		nar.zDepth = zDepth;
		
		// Shift the text lines up
		for(int i=9; i>=0; i--)
		{
			if(myLines[i] != null)
			{
				
				if(i==9)
				{
					// The line in slot 9 has no slot left and is removed.
					Destroy(myLines[i]);
					continue;
				}
				else
				{
					myLines[i+1] = myLines[i];
					// With moveYDistance 1, the line moving from slot 0 to 1 targets y 1 and the
					// line moving from slot 3 to 4 targets y 4.
					myLines[i].SendMessage("MoveToY", (i+1)*moveYDistance);
				}
				
			}
		}
		
		// Set the top text line
		myLines[0] = myTextInstance;
	}
	
	public void SetDuration(float myDuration)
	{
		duration = myDuration;
	}
	
	
}//END class NarText
