using UnityEngine;
using System.Collections.Generic;

// A class to implement 2D triangulation functionality.
public class Triangulate {
	// returns a list containing triangle indices for a vector2 array, using the snip algorithm	
	// 1st parameter: an array of vector2 points defining the concave polygon
	// 2nd parameter: receives the triangle indices if triangulation is successful
	// 3rd parameter: set to true if the polygon vertices are defined counter clockwise
	// returns: true on success, false on failure (fewer than 3 points, or no ear could be clipped)
    public static bool Process(ref List<Vector2> contour, ref List<int> result, out bool counterClockwise)  
	{
		counterClockwise = false;

        int n = contour.Count;
        
		if (n < 3) 
		{
			return false; 
		}

        List<int> V = new List<int>();

        // V lists contour indices in counterclockwise order; clockwise input is reversed so Snip's
        // convexity test works either way.
        if (0f < Area(ref contour)) 
        {
			counterClockwise = true;
			for (int v = 0; v < n; v++)
			{
                V.Add(v);
			}
        } 
		else 
		{
			for (int v = 0; v < n; v++)
			{
                V.Add((n - 1) - v);
			}
        }

        int nv = n;
        // Guard: after 2*nv tries with no ear clipped (e.g. a self-intersecting outline) give up.
        // It resets after each clip.
        int count = 2 * nv;
        int count2 = 0;

        for (int v = nv - 1; nv > 2; ) 
        {
            if ((count--) <= 0) return false;

			int u = v;
			if (nv <= u) u = 0;
			v = u + 1; 
			if (nv <= v) v = 0;
			int w = v + 1; 
			if (nv <= w) w = 0;

			if (Snip(ref contour, u, v, w, nv, ref V)) 
            {
				int a = V[u]; int b = V[v]; int c = V[w];
				// Indices go in c, b, a order, the reverse of V's order. Result is appended to and
				// never cleared; success adds n-2 triangles.
				result.Add(c);
				result.Add(b);
				result.Add(a);
                count2++;
				// Drop vertex v from V by shifting the rest left.
				for (int s = v, t = v + 1; t < nv; s++, t++) V[s] = V[t]; nv--;
				count = 2 * nv;
			}
        }

        return true;
    }

	// gets the signed area of the polygon
	public static float Area(ref List<Vector2> contour)
	{
		int n = contour.Count;
		
		float A = 0.0f;
		
		int p = n - 1;

		for (int q = 0; q < n; p = q++)
		{
			// Shoelace sum, doubled. Example: square (0,0),(1,0),(1,1),(0,1) gives 2, area 1,
			// positive meaning counterclockwise.
			A += contour[p].x * contour[q].y - contour[q].x * contour[p].y;
		}
		
		return (A * 0.5f);
	}

	public static bool InsideTriangle(float Ax, float Ay, float Bx, float By, float Cx, float Cy, float Px, float Py)
	{
		float ax, ay, bx, by, cx, cy, apx, apy, bpx, bpy, cpx, cpy;
		float cCROSSap, bCROSScp, aCROSSbp;

		ax = Cx - Bx; ay = Cy - By;
		bx = Ax - Cx; by = Ay - Cy;
		cx = Bx - Ax; cy = By - Ay;
		apx = Px - Ax; apy = Py - Ay;
		bpx = Px - Bx; bpy = Py - By;
		cpx = Px - Cx; cpy = Py - Cy;

		aCROSSbp = ax * bpy - ay * bpx;
		cCROSSap = cx * apy - cy * apx;
		bCROSScp = bx * cpy - by * cpx;

		// A point lying on an edge counts as inside.
		return ((aCROSSbp >= 0.0f) && (bCROSScp >= 0.0f) && (cCROSSap >= 0.0f));
	}

	public static bool Snip(ref List<Vector2> contour, int u, int v, int w, int n, ref List<int> V)
	{
		int p;
		float Ax, Ay, Bx, By, Cx, Cy, Px, Py;

		Ax = contour[V[u]].x; Ay = contour[V[u]].y;
		Bx = contour[V[v]].x; By = contour[V[v]].y;
		Cx = contour[V[w]].x; Cy = contour[V[w]].y;

		// Rejects reflex or near-flat corners, whose cross product is below EPSILON.
		if (EPSILON > (((Bx - Ax) * (Cy - Ay)) - ((By - Ay) * (Cx - Ax)))) return false;

		for (p = 0; p < n; p++)
		{
			if ((p == u) || (p == v) || (p == w)) continue;
			Px = contour[V[p]].x; Py = contour[V[p]].y;
			if (InsideTriangle(Ax, Ay, Bx, By, Cx, Cy, Px, Py)) return false;
		}

		return true;
	}

	private static float EPSILON = 0.0000000001f;
}
