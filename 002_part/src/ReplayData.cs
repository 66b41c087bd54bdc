/*
 * Stores a replay as parallel arrays: the x, y and z of each Vector3, with z kept as a rotation,
 * plus one state string per frame. GetReplayTransform builds a new Vector3 array from these, while
 * GetReplayExtra returns the stored state array itself.
 */
using UnityEngine;

[System.Serializable]
public class ReplayData 
{
    public ReplayData(Vector3[] posInfo, string[] states) {
		positionX = new float[posInfo.Length];
		positionY = new float[posInfo.Length];
		rotationZ = new float[posInfo.Length];
		state = new string[posInfo.Length];
        
		for (int i=0; i<posInfo.Length; i++){
			positionX[i] = posInfo[i].x;
			positionY[i] = posInfo[i].y;
			rotationZ[i] = posInfo[i].z;
			// states needs at least as many entries as posInfo.
			state[i] = states[i];
		}
		
    }
	
	public Vector3[] GetReplayTransform() {
		
		Vector3[] tmpReplayTransform = new Vector3[positionX.Length];
		for (int i=0; i<tmpReplayTransform.Length; i++){
		tmpReplayTransform[i].x = positionX[i];
		tmpReplayTransform[i].y = positionY[i];
		tmpReplayTransform[i].z = rotationZ[i];
		}
		
		
		return tmpReplayTransform;
    }
	
	public string[] GetReplayExtra() {
	return state;
	}
	
	public string [] state;
	public float [] positionX;
	public float [] positionY;
	public float [] rotationZ;
}
