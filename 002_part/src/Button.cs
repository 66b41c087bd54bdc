/*
 * A click sends the stored parameter to the named method on the target, after first selecting this
 * button's index if it is a menu button. Hovering selects a menu button only while
 * MainMenu.mouseFree is true.
 */
using UnityEngine;

public class Button : MonoBehaviour {
	
	public GameObject targetGO;
	public string callFunction;
	public string parameter;
	public bool menuButton = false;
	public int buttonIndex = 0;
	
	private Vector3 bigScale;
	private Vector3 origScale = new Vector3(3.2f, 1.8f, 1);
	private float scaling = 1.2f;
	
	void Start () {
		bigScale = origScale*scaling;
	}
	
	void OnMouseDown () {
		if(menuButton == true){
			targetGO.SendMessage("SelectButton", buttonIndex);
		}
		targetGO.SendMessage(callFunction, parameter);
	}
	
	void OnMouseEnter () {
		if(menuButton == true && MainMenu.mouseFree == true){
			targetGO.SendMessage("SelectButton", buttonIndex);
		}
	}
	
	void OnMouseExit () {
	}
}
