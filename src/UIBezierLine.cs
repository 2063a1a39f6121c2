/*
 * Renders a BezierLine as an NGUI widget built from textured quads. FillLine clears the quad lists
 * and then appends the quads for segments 0 to maxSegment-1. FillSegment appends without clearing,
 * so calling it again grows the line. Init runs lazily on the first fill to find the parent panel,
 * and OnFill hands the collected vertices, UVs and colours to NGUI.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class UIBezierLine : UITexture {
	
	private bool inited = false;
	private Vector2 u1, u2;
	
	public BezierLine line;

	private List<Vector3> quadVertices = new List<Vector3>();
	private List<Vector2> quadUVs = new List<Vector2>();
	private List<Color> quadColors = new List<Color>();

	/// <summary>
	/// The quad extends this far to each side of the curve, giving a strip 16 units wide.
	/// </summary>
	private float half_width = 8f;

	void Start () {
		transform.localScale = Vector3.one;
	}

	void Init() {
		panel = NGUITools.FindInParents<UIPanel>(gameObject);
		u1 = new Vector2(0,1);
		u2 = new Vector2(1,0);
		inited = true;
	}

	public override void MakePixelPerfect() {
	}

	public void FillSegment(BezierLine line, int segment_id) {
		if(!inited)
			Init();
		
		BezierSegment bs = line.GetSegment(segment_id);

		if(bs != null)
		{
			for (int i = 1; i < bs.segments_per_line; i++)
			{
				FillSubSegment(line, bs, i);
			}
		}
		
		// The widget is marked changed at depth 1 and then left at depth 2.
		depth = 1;
		MarkAsChanged();
		depth = 2;
	}

	public void FillLine(int maxSegment) {
		quadVertices = new List<Vector3>();
		quadUVs = new List<Vector2>();
		quadColors = new List<Color>();
		for (int j = 0; j < maxSegment; j++)
		{
			FillSegment(line, j);
		}

		depth = 1;
		MarkAsChanged();
		depth = 2;
	}

	/// <summary>
	/// A segment of 50 steps yields 49 quads; sub-segment 1 spans t from 0 to 1/49.
	/// </summary>
	public void FillSubSegment(BezierLine line, BezierSegment bs, int sub_segment_id)
	{
		if(!inited)
			Init();
		
		float t1 = (sub_segment_id-1.0f) / (float)(bs.segments_per_line-1);
		float t2 = (sub_segment_id) / (float)(bs.segments_per_line-1);

		Vector3 point1 = line.Evaluate(t1, bs);
		Vector3 point2 = line.Evaluate(t2, bs);

		// The step direction is turned by -90 and +90 degrees to put vertices on both sides of the
		// curve, in an order that goes round the quad.
		Vector3 a11 = point1 + UILineRenderer.RotateVector((point2-point1).normalized * half_width, -90f);
		Vector3 a12 = point1 + UILineRenderer.RotateVector((point2-point1).normalized * half_width, 90);

		Vector3 a21 = point2 + UILineRenderer.RotateVector((point2-point1).normalized * half_width, 90);
		Vector3 a22 = point2 + UILineRenderer.RotateVector((point2-point1).normalized * half_width, -90f);

		quadVertices.Add(a11);
		quadVertices.Add(a12);
		quadVertices.Add(a21);
		quadVertices.Add(a22);
		// The UVs map the quad's four corners to (1,0), (1,1), (0,1) and (0,0) in vertex order.
		quadUVs.Add(u2);
		quadUVs.Add(new Vector2(u2.x, u1.y));
		quadUVs.Add(u1);
		quadUVs.Add(new Vector2(u1.x, u2.y));
		quadColors.Add(Color.white);
		quadColors.Add(Color.white);
		quadColors.Add(Color.white);
		quadColors.Add(Color.white);
	}

	public override void OnFill (BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
		quadVertices.ForEach(vv => verts.Add(vv)); 
		quadUVs.ForEach(uu => uvs.Add(uu));
		quadColors.ForEach(cc => cols.Add(cc));
	}
}
