/*
 * Wraps one on-screen image: it creates a GameObject holding a PopBoardHelper, copies the settings
 * into it and starts it; FadeOut later asks that helper to fade and remove itself.
 */
using UnityEngine;

public class PopBoard{

	PopBoardHelper myPB;

	public PopBoard(float myPosX, float myPosY, Texture myTex, bool isMovie, float mySize, float myAspect, float myDuration, float myFadeInTime, float myFadeOutTime){
		GameObject holder = new GameObject("PopBoard");
		myPB = holder.AddComponent("PopBoardHelper") as PopBoardHelper;
		myPB.posX = myPosX;
		myPB.posY = myPosY;
		myPB.aspect = myAspect;
		myPB.duration = myDuration;
		myPB.size = mySize;
		myPB.fadeInTime = myFadeInTime;
		myPB.fadeOutTime = myFadeOutTime;
		myPB.texture = myTex;
		myPB.isMovie = isMovie;
		// Must follow the field copies, since SetPopBoard reads them.
		holder.SendMessage("SetPopBoard");
		holder.tag = "popboard";
	}

	public void FadeOut(){
		// Another trigger may have destroyed the helper already.
		if(myPB != null)
			myPB.SendMessage("EndPopBoard");
	}
}
