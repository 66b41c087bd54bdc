/*
 * After StartMove, slides the object along direction per second until its local y reaches maxY; a
 * maxY of zero disables movement.
 */
using UnityEngine;

public class Move : MonoBehaviour
{
	public Vector3 direction;
	private bool move;
	public float maxY;
	
	void Update (){
		if (move == true && maxY != 0){
			if (transform.localPosition.y < maxY){
				transform.localPosition += direction * Time.deltaTime;
			}
		}
	}
	
	public void StartMove (){
		move = true;
	}
}
