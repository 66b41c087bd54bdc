/*
 * Holds one serializable spline point with its incoming and outgoing control points, a width
 * multiplier and a natural flag; Clone copies every field into a new point.
 */
using UnityEngine;

[System.Serializable]
public class RageSplinePoint
{
	public Vector3 point;
	public Vector3 inCtrl;
	public Vector3 outCtrl;
	public bool natural = false;
	public float widthMultiplier = 1f;
	
	public RageSplinePoint(Vector3 point, Vector3 inCtrl, Vector3 outCtrl, float width, bool natural)
	{
		this.point = point;
		this.inCtrl = inCtrl;
		this.outCtrl = outCtrl;
		widthMultiplier = width;
		this.natural = natural;
	}
	public RageSplinePoint Clone()
	{
		return new RageSplinePoint(this.point, this.inCtrl, this.outCtrl,this.widthMultiplier,this.natural);
	}
}
