/*
 * Shapes a platform as a straight segment between two control points, with the normal blended from
 * start to end.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PlatformNodeLine : PlatformNode 
{
	public override void SetStartTangent(Vector3 worldForward, Vector3 worldUp)
	{
		float length = Vector3.Distance(controls[0], controls[1]);

		// Keeps the segment's length but points it along the given world forward, converted into
		// local space.
		controls[1] = controls[0] + 
			transform.InverseTransformVector(worldForward.normalized * length);

		normals[0] = transform.InverseTransformVector(worldUp);
	}
		
	protected override Vector3 CalculatePosition(float t)
	{
		return Vector3.Lerp(controls[0], controls[1], t);
	}

	protected override Vector3 CalculateTangent(float t)
	{
		return controls[1] - controls[0];
	}

	protected override Vector3 CalculateNormal(float t)
	{
		return Vector3.Slerp(normals[0], normals[1], t);
	}

	protected override float GetLength()
	{
		return Vector3.Distance(controls[1], controls[0]);
	}
}
