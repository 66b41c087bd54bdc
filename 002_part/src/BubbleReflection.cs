/*
 * Scrolls the material's texture sideways by speed units per second.
 */
using UnityEngine;

public class BubbleReflection : MonoBehaviour {
	
	public float speed = 1;
	
	void Update () {
		GetComponent<Renderer>().material.mainTextureOffset += new Vector2(speed * Time.deltaTime, 0);
	}
}
