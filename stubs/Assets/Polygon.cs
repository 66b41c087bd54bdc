// Stand-in for the Polygon mesh asset: keeps a 2D outline and the depth its collider is extruded to; brings a MeshFilter, MeshRenderer and MeshCollider.
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshCollider))]
public class Polygon : MonoBehaviour {
	public struct ColliderSettings { public float Extrude; }

	public List<Vector2> Points = new List<Vector2>();
	public ColliderSettings PolygonCollider;
}
