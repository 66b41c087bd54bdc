/*
 * Builds and animates one image. SetPopBoard creates a second tagged GameObject with a GUITexture
 * sized from the screen, then FadeIn raises its alpha and, when duration is positive, waits and
 * fades it out again. EndPopBoard starts FadeOut instead. Both fades destroy this object and the
 * image object once alpha reaches 0.
 */
using UnityEngine;
using System.Collections;

public class PopBoardHelper : MonoBehaviour {

	int height;
	int width;
	
	public float posX;
	public float posY;
	public float size = 1.0f;
	public float aspect = 1.0f;
	
	GameObject pbGO;
	MeshFilter pbMF;
	MeshRenderer pbMR;
	GUITexture pbGT;
	
	public float fadeInTime;
	public float fadeOutTime;
	public float duration;
	
	public Texture texture;
	public bool isMovie;
	
	float timeHelper;
	
	public void SetPopBoard(){
		pbGO = new GameObject("PopBoard");
		pbGO.tag = "popboard";
		pbGT = pbGO.AddComponent("GUITexture") as GUITexture;
		if(texture == null){
			pbGT.texture = Resources.Load("popboard") as Texture2D;
		}
		else{
			pbGT.texture = texture;
		}
		
		float numPx = Camera.mainCamera.pixelWidth*Camera.mainCamera.pixelHeight;
		// Side of a square with the screen's pixel area, scaled by size; e.g. 1920x1080 gives
		// sqrt(2073600)=1440, size 0.5 gives width 720 and aspect 1.5 gives height 480.
		width = (int)(Mathf.Sqrt(numPx)*size);
		height = (int)(width/aspect);

		pbGT.pixelInset = new Rect(-width/2, -height/2, width, height);
		
		pbGO.transform.position = new Vector3(posX, posY, 0.0f);
		// Zero scale leaves pixelInset alone to set the on-screen size.
		pbGO.transform.localScale = new Vector3(0.0f, 0.0f, 1.0f);
		
		pbGT.color = new Color(0.5f, 0.5f, 0.5f, 0.0f);
		
		pbGO.layer = 1;
		
		StartCoroutine(FadeIn());
		
		if(isMovie){
			MovieTexture movie = texture as MovieTexture;
			pbGT.texture = movie;
			movie.Play();
			movie.loop = true;
		}
	}
	
	public IEnumerator FadeIn(){
		timeHelper = Time.time;
			while(pbGT.color.a<0.5f){
				// Lerp clamps its fraction to 1, so alpha reaches 0.5 once fadeInTime has passed
				// and the loop ends.
				pbGT.color = new Color(0.5f, 0.5f, 0.5f, Mathf.Lerp(0.0f, 0.5f, ((Time.time-timeHelper)/fadeInTime)));
				yield return null;
			}
		
		if(duration > 0){
			yield return new WaitForSeconds(duration);
			timeHelper = Time.time;
			while(pbGT.color.a > 0.0f){
				pbGT.color = new Color(0.5f, 0.5f, 0.5f, Mathf.Lerp(0.5f, 0.0f, ((Time.time-timeHelper)/fadeOutTime)));
				yield return null;
			}
			GameObject.Destroy(this.gameObject);
			GameObject.Destroy(pbGO);
		}
		
	}
	
	public IEnumerator FadeOut(){
		timeHelper = Time.time;
			while(pbGT.color.a > 0.0f){
				pbGT.color = new Color(0.5f, 0.5f, 0.5f, Mathf.Lerp(0.5f, 0.0f, ((Time.time-timeHelper)/fadeOutTime)));
				yield return null;
			}
		GameObject.Destroy(this.gameObject);
		GameObject.Destroy(pbGO);
	}
	
	public void EndPopBoard(){
		StartCoroutine(FadeOut());
	}
}
