// Stand-in for the BuildCircleMesh ring-mesh script: keeps the ring's values (segments, radii, end angle); brings a MeshFilter and MeshRenderer.
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class BuildCircleMesh : MonoBehaviour {
	public int elements, count;
	public float innerRadius, circleWidth;
	public float endAngle = 360;
}
