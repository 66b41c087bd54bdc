/*
 * Sets draw order by render queue. At start each group gets its own copy of the material with a
 * queue of 10 times its index, so later groups draw after earlier ones; zSort moves a set of
 * objects to a given queue.
 */
using UnityEngine;

public class zSorting : MonoBehaviour {

	public GameObject[] zRageSplineGroup;

	public Material rageSplineMaterial;


	// Use this for initialization
	void Start () 
	{
		for(int i = 0; i < zRageSplineGroup.Length; i++)
		{
			Material tempMaterial = new Material(rageSplineMaterial);
			// Group 3 gets queue 30; the gaps of 10 leave room for values zSort can place between
			// groups.
			tempMaterial.renderQueue = i*10;

			Renderer[] tempRenderers = zRageSplineGroup[i].GetComponentsInChildren<Renderer>();

			foreach(Renderer r in tempRenderers)
			{
				r.material = tempMaterial;
			}

		}
	}

	public void zSort(GameObject[] GO, int zDepth)
	{
		// The first object's material instance, with its new queue, is shared by every object in
		// the array.
		Material tempMaterial = GO[0].renderer.material;
		tempMaterial.renderQueue = zDepth;

		for(int m = 0; m < GO.Length; m++)
		{
			GO[m].renderer.material = tempMaterial;
		}
	}

	// Update is called once per frame
	void Update () 
	{
	}
}
