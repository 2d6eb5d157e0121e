/*
 * Bends a platform along a circular arc around center. Positions slerp from the start radius
 * vector to the end one, and each endpoint's normal is the part of its radius that is
 * perpendicular to the direction from coneCenter.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PlatformNodeArc : PlatformNode 
{
	public Vector3 center = new Vector3(-300, -300, 0);
	public Vector3 coneCenter = new Vector3(-600, 0, 0);

	/// <summary>
	/// Keeps the radius and the swept angle, turns the start radius to be perpendicular to local
	/// forward, moves center to match, and rotates the start radius by the same angle to get the
	/// new end point.
	/// </summary>
	public override void SetStartTangent(Vector3 worldForward, Vector3 worldUp)
	{
		Vector3 centerToP0 = controls[0] - center;
		Vector3 centerToP1 = controls[1] - center;

		float angle = Vector3.Angle(centerToP0, centerToP1);
		float rad = centerToP0.magnitude;

		Vector3 forward = Vector3.forward;
		Vector3.OrthoNormalize(ref forward, ref centerToP0);

		center = controls[0] - centerToP0 * rad;

		Vector3 centerToP1b = Quaternion.AngleAxis(angle, Vector3.Cross(centerToP0, forward)) * 
			(controls[0] - center);
		Vector3 p1 = centerToP1b + center;

		controls[1] = p1;

		normals[0] = transform.InverseTransformVector(worldUp);
	}

	protected override float GetLength()
	{
		Vector3 centerToP0 = controls[0] - center;
		Vector3 centerToP1 = controls[1] - center;

		float rad = centerToP0.magnitude;
		float angle = Vector3.Angle(centerToP0, centerToP1);

		// Arc length from degrees: a radius of 10 over 90° gives 2π·10·90/360 ≈ 15.71.
		return 2 * Mathf.PI * rad * angle / 360f;
	}

	protected override Vector3 CalculatePosition(float t)
	{
		Vector3 centerToP0 = controls[0] - center;
		Vector3 centerToP1 = controls[1] - center;

		return Vector3.Slerp(centerToP0, centerToP1, t) + center;
	}

	protected override Vector3 CalculateTangent(float t)
	{
		Vector3 curveP = CalculatePosition(t);
		Vector3 centerToTestP = curveP - center;
		Vector3 chord = controls[1] - controls[0];

		// The chord, made perpendicular to the radius at the sampled point, gives the direction of
		// travel there.
		Vector3.OrthoNormalize(ref centerToTestP, ref chord);

		return chord;
	}

	protected override Vector3 CalculateNormal(float t)
	{
		for (int i = 0; i < 2; i++)
		{
			Vector3 centerToP = controls[i] - center;
			Vector3 coneToP = controls[i] - coneCenter;

			Vector3.OrthoNormalize(ref coneToP, ref centerToP);

			normals[i] = centerToP;
		}

		return Vector3.Slerp(normals[0], normals[1], t);
	}
}
