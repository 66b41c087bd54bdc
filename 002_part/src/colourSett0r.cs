/*
 * Tints each RageSpline in the list at start: the first fill colour is moodColor, brightened on
 * red, green and blue by colorDifference times the list index, and the second is secondaryColor.
 */
using UnityEngine;

public class colourSett0r : MonoBehaviour {

	public GameObject[] rageSplines;
	public Color moodColor;
	public Color secondaryColor;

	public float colorDifference;

	// Use this for initialization
	void Start ()
	{
		for(int i = 0; i < rageSplines.Length; i++)
		{
			IRageSpline iRS = rageSplines[i].GetComponent(typeof(RageSpline)) as IRageSpline;
			// With colorDifference 0.05, the entry at index 2 gets 0.1 added to each channel.
			Color tempColor = moodColor + new Color(colorDifference * i, colorDifference * i, colorDifference * i);

			iRS.SetFillColor1(tempColor);
			iRS.SetFillColor2(secondaryColor);
		}
	}

	// Update is called once per frame
	void Update ()
	{
	}
}
