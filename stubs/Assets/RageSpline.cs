// Stand-in for the RageSpline vector-shape asset: keeps a spline's points (as RageSplinePoint, in local space), its fill and colours; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public interface IRageSpline {
	void ClearPoints();
	void AddPointWorldSpace(int index, Vector3 position, Vector3 inCtrl, Vector3 outCtrl, float width, bool natural);
	void SetPointWorldSpace(int index, Vector3 position, Vector3 inCtrl, Vector3 outCtrl, float width, bool natural);
	void SetVertexCount(int count);
	void SetFill(RageSpline.Fill fill);
	void SetFillColor1(Color color);
	void SetFillColor2(Color color);
	void SetAntialiasingWidth(float width);
	void RefreshMesh();
}

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class RageSpline : MonoBehaviour, IRageSpline {
	public enum Fill { Solid }

	public List<RageSplinePoint> points = new List<RageSplinePoint>();
	public int vertexCount;
	public Fill fill;
	public Color fillColor1, fillColor2;
	public float antialiasingWidth;

	// Positions and control points given in world space are kept relative to the spline's transform.
	RageSplinePoint Local(Vector3 position, Vector3 inCtrl, Vector3 outCtrl, float width, bool natural) {
		return new RageSplinePoint(transform.InverseTransformPoint(position), transform.InverseTransformPoint(inCtrl), transform.InverseTransformPoint(outCtrl), width, natural);
	}

	public void ClearPoints() { points.Clear(); }
	public void AddPointWorldSpace(int index, Vector3 position, Vector3 inCtrl, Vector3 outCtrl, float width, bool natural) { points.Insert(index, Local(position, inCtrl, outCtrl, width, natural)); }
	public void SetPointWorldSpace(int index, Vector3 position, Vector3 inCtrl, Vector3 outCtrl, float width, bool natural) { points[index] = Local(position, inCtrl, outCtrl, width, natural); }
	public void SetVertexCount(int count) { vertexCount = count; }
	public void SetFill(Fill fill) { this.fill = fill; }
	public void SetFillColor1(Color color) { fillColor1 = color; }
	public void SetFillColor2(Color color) { fillColor2 = color; }
	public void SetAntialiasingWidth(float width) { antialiasingWidth = width; }
	// No mesh is built: the kept points are the shape.
	public void RefreshMesh() { }
}
