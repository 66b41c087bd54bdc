/*
 * Assigns render queues upward from 0, 20 and 30 to three material groups in array order. Group
 * two stays below group three only while it has ten or fewer materials.
 */
using UnityEngine;

public class RenderOrder : MonoBehaviour
{
	public Material [] materialOrder1;
	public Material [] materialOrder2;
	public Material [] materialOrder3;
	
	void Start (){
		for (int i=0; i<materialOrder1.Length; i++){
			materialOrder1[i].renderQueue = i;
		}
		
		for (int i=0; i<materialOrder2.Length; i++){
			materialOrder2[i].renderQueue = 20 + i;
		}
		
		for (int i=0; i<materialOrder3.Length; i++){
			materialOrder3[i].renderQueue = 30 + i;
		}
	}
}
