using UnityEngine;

/// <summary>
/// Only the vector helper that UIBezierLine uses.
/// </summary>
public class UILineRenderer
{
	/// <summary>
	/// Turns v by angle degrees about the z axis (counter-clockwise for a positive angle).
	/// </summary>
	public static Vector3 RotateVector(Vector3 v, float angle)
	{
		float rad = angle * Mathf.Deg2Rad;
		float cos = Mathf.Cos(rad);
		float sin = Mathf.Sin(rad);
		return new Vector3(v.x * cos - v.y * sin, v.x * sin + v.y * cos, v.z);
	}
}
