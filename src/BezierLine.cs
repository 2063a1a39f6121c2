/*
 * Stores a chain of cubic Bezier segments in parallel arrays and evaluates points on them. With n
 * points there are n-1 segments, and 2*(n-1) control points at tangents[2i] and tangents[2i+1].
 * GetSegment copies one segment out into a BezierSegment, and ApplaySegment writes an edited one
 * back at its index. In the editor, the selected line is drawn as straight pieces, with the
 * current segment in green.
 */
using UnityEngine;
using System;

public class BezierLine : MonoBehaviour {

	[HideInInspector]
	public int current_segment_id;
	public UIRoot root;
	[SerializeField]
	public Vector3[] points = new Vector3[]{};
	[SerializeField]
	public int[] segments_per_line = new int[]{};
	[SerializeField]
	public Vector3[] tangents = new Vector3[]{};

	void Awake() {

	}

	/// <summary>
	/// On an empty line the first call also inserts an origin point, so AddPoint(p) yields points
	/// [0, p], one segment of 50 steps and two control points offset by (1,1) from each end.
	/// </summary>
	public void AddPoint(Vector3 point) {
		if(points.Length == 0) {
			Array.Resize<Vector3>(ref points, 1);
			points[0] = Vector3.zero;
		}
		int n = points.Length;
		Array.Resize<Vector3>(ref points, n+1);

		n += 1;
		Array.Resize<int>(ref segments_per_line, n-1);
		Array.Resize<Vector3>(ref tangents, (n-2)*2 + 2);
		points[points.Length - 1] = point;
		segments_per_line[segments_per_line.Length - 1] = 50;
		tangents[tangents.Length-2] = points[points.Length - 2] + new Vector3(1,1);
		tangents[tangents.Length-1] = points[points.Length - 1] + new Vector3(1,1);
	}

	/// <summary>
	/// Returns null for indices past the last segment; negative indices are not checked.
	/// </summary>
	public BezierSegment GetSegment(int idx) {
		if(idx >= segments_per_line.Length)
			return null;
		return new BezierSegment() {
			index = idx,
			point1 = points[idx],
			point2 = points[idx+1],
			tangent1 = tangents[idx*2],
			tangent2 = tangents[idx*2+1],
			segments_per_line = segments_per_line[idx]
		};
	}

	public void SetCurrentSegment(int i) {
		current_segment_id = i;
	}

	public void ApplaySegment(BezierSegment bs) {
		int i = bs.index;
		points[i] = bs.point1;
		points[i+1] = bs.point2;
		tangents[i*2] = bs.tangent1;
		tangents[i*2+1] = bs.tangent2;
		segments_per_line[i] = bs.segments_per_line;
	}

	/// <summary>
	/// Standard cubic Bezier: t=0 gives point1 and t=1 gives point2, and t=0.5 weights the points
	/// by 0.125 and the control points by 0.375.
	/// </summary>
	public Vector3 Evaluate(float t, BezierSegment segment) {
		return (1.0f - t) * (1.0f -t) * (1.0f - t) * segment.point1 + 
				3.0f * t * (1.0f - t) * (1.0f - t) * segment.tangent1 + 
				3.0f * t * t * (1.0f - t) * segment.tangent2 + 
				t * t * t * segment.point2;
	}

	public void OnDrawGizmosSelected()
	{
		for(int i = 0; i < segments_per_line.Length; i++) {
			Gizmos.color = (i == current_segment_id) ? Color.green : Color.blue;
			BezierSegment s = GetSegment(i);
			// A segment of 50 steps is drawn as 49 lines, with t stepping by 1/49; drawn points
			// are scaled by 0.6 and shifted by (400, 240).
			for(int j = 1; j < s.segments_per_line; j++) {

				float t1 = (j-1.0f) / (float)(s.segments_per_line-1);
				float t2 = (j) / (float)(s.segments_per_line-1);

				Vector3 p1 = Evaluate(t1, s)*.6f;
				p1.x += 400;
				p1.y += 240;
				Vector3 p2 = Evaluate(t2 ,s)*.6f;
				p2.x += 400;
				p2.y += 240;
				Gizmos.DrawLine(p1, p2);
			}
		}
	}
}

public class BezierSegment {
	public int index;
	
	public Vector3 point1;
	public Vector3 tangent1;

	public Vector3 point2;
	public Vector3 tangent2;

	public int segments_per_line;
}
