using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class CameraMovement : MonoBehaviour {
	public GameObject target;
	public float rate=5f;
	
	//custom camera properties:
	//2D OrthoSize
	public float orthoSize=14.28f; //Default Cam Height=900 Width=1429
	
	//Setting:
	private float zoomFactor=5f;
	private float standardZoom=14f;
	public float offset;
	private float offsetSmoothness=2f;
	public Vector3 extraOffset; //keeps track of the offset we're currently using
	private Vector3 setExtraOffset=Vector3.zero; //keeps track of the offset we want to transition to
		private Vector3 presetExtraOffset=Vector3.zero;
		private Vector3 oldExtraOffset=Vector3.zero;
		private float offsetTimer=100f;
	
	//Parallax objects
	public GameObject[] pLayer;
	public float[] pLayerRate;
	public float[] pLayerRateY;
	public float[] pLayerOffset;
	public float[] pLayerOffsetY;

	private Vector3 initCameraPos;
	void Start () {	
		initCameraPos=Camera.main.transform.position;
		//Put the GUI objects on the layer that the GUI camera renders
		GameObject backGUI=GameObject.Find("GUI");
			ChangeLayerRecursively(backGUI,10);
		GameObject frontGUI=GameObject.Find("GUIMENU");
			ChangeLayerRecursively(frontGUI,10);
		
		//ortho camera for GUI
		GameObject OrthoCamGO=new GameObject("OrthoCamGUI");
		Camera OrthoCam=OrthoCamGO.AddComponent<Camera>();
		OrthoCamGO.transform.parent=transform;	
		OrthoCamGO.transform.localPosition=Vector3.zero;
		OrthoCam.orthographic=true;
		OrthoCam.orthographicSize=14.28f;
		// Layer 10 matches the GUI objects moved above; depth-only clearing at depth 3 draws them
		// over the main view.
		OrthoCam.cullingMask=1<<10;
		OrthoCam.clearFlags=CameraClearFlags.Depth;
		OrthoCam.farClipPlane=30f;
		OrthoCam.nearClipPlane=.3f;
		OrthoCam.depth=3f;
		AspectRatioCS aspectRatio=OrthoCamGO.AddComponent<AspectRatioCS>();

		Camera.main.farClipPlane=500f;
		Camera.main.nearClipPlane=6f;
		
		if(Application.loadedLevelName=="AIR"){ //Stops camera from zooming in as far for this level
			standardZoom=17f;
			zoomFactor=8f;
		}		
	}
	
	private void ChangeLayerRecursively(GameObject GO, int layer){
		GO.layer=layer;
		foreach(Transform child in GO.GetComponentsInChildren<Transform>()){
			child.gameObject.layer=layer;
		}
	}
	
	void Update () {
		//gradually set our extraOffset to what it should be if we need to:
		if(setExtraOffset!=presetExtraOffset){
			// A new target offset restarts the blend from the current offset, so changing it
			// mid-transition continues smoothly instead of jumping.
			offsetTimer=0;
			presetExtraOffset=setExtraOffset;
			oldExtraOffset=extraOffset;
		}
		if(offsetTimer<offsetSmoothness){
			// offsetTimer/offsetSmoothness runs 0 to 1; with smoothness 2, one second in gives the
			// halfway point.
			extraOffset=Vector3.Lerp(oldExtraOffset, setExtraOffset, offsetTimer/offsetSmoothness);
			offsetTimer+=Time.deltaTime;
		}
		else
			extraOffset=setExtraOffset;
		
		//set camera position:
		Vector3 from = new Vector3(target.transform.position.x+target.rigidbody.velocity.x,target.transform.position.y+target.rigidbody.velocity.y/2f, transform.position.z) + extraOffset;
		// The aim point leads the target by its full x velocity and half its y velocity; at 100
		// fps each frame closes 2% of the gap.
		transform.position = Vector3.Lerp(transform.position, from, Time.deltaTime * 2f);

		//set camera zoom:
		if(!zooming){
			// Target size grows with speed: standardZoom 14, zoomFactor 5 and speed 10 give 16.
			// Dividing deltaTime by 6 makes zoom changes slow.
			camera.orthographicSize = Mathf.Lerp(camera.orthographicSize, standardZoom+target.rigidbody.velocity.magnitude/zoomFactor, Time.deltaTime/6f);
		} else {
			camera.orthographicSize = Mathf.Lerp(camera.orthographicSize, zoomTakeOver, Time.deltaTime/6f);
		}
		
		//set Parallax-objects
		for(int i=0;i<pLayer.Length;i++){
			// The two minus signs cancel, so a layer follows the camera by pLayerRate: 1 keeps it
			// fixed on screen, 0 leaves it still in the world.
			float pLayerX= -transform.position.x*-pLayerRate[i]+pLayerOffset[i];
			// Vertical parallax is measured from the starting camera height, so each layer starts
			// at its Y offset. Every pLayer array must be at least pLayer.Length long.
			float pLayerY= (transform.position.y-initCameraPos.y)*pLayerRateY[i]+pLayerOffsetY[i];
			pLayer[i].transform.position=new Vector3(pLayerX, pLayerY, pLayer[i].transform.position.z);
		}
	}
	
	public void SetTarget(GameObject myTarget){
		target=myTarget;
	}
	
	//Can be used from outside with the SendMessage-function:
	public void CameraZoomForSeconds(Vector2 zoom){
		// SendMessage passes one argument, so x is the zoom size and y the duration in seconds.
		StartCoroutine(ZoomForSeconds(zoom.x, zoom.y));
	}
	
	//The custom zoom function:
	private float zoomTakeOver=0;
	private bool zooming=false;
	public IEnumerator ZoomForSeconds(float zoom, float time){
		zooming=true;
		zoomTakeOver=zoom;
		yield return new WaitForSeconds(time);
		// This clears zooming even if another zoom started while waiting.
		zooming=false;
	}
	
	//Can also be used from outside
	public void StartZoom(float zoom){
		// Zero means no zoom, so the current state is kept.
		if(zoom!=0){
			zooming=true;
			zoomTakeOver=zoom;
		}
	}
	
	public void EndZoom(){
		zooming=false;
	}

	//Functions that smoothly move to an extra offset (z holds the transition time) and back
	public void StartOffset(Vector3 myOffset){
		setExtraOffset=new Vector3(myOffset.x, myOffset.y, 0);
		offsetSmoothness=myOffset.z;
	}
	
	public void StopOffset(){
		setExtraOffset=Vector3.zero;
	}
}
