/*
 * Bends a platform piece along a curve that its subclass defines, and moves the piece's bones to
 * follow that curve. Setup collects the bone chain once, lets the subclass re-aim its control
 * points, and places each bone at an evenly spaced point on the curve. Link attaches a piece to
 * the end of the previous one and gives it a range of track distance along z. GetScaledValue turns
 * a track position into a curve parameter. Bake, Optimize and CombineMeshes turn the bent result
 * into static meshes.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;

[ExecuteInEditMode]
public abstract class PlatformNode : TomInGameObject
{
	private void Start()
	{
		Setup();
	}

	protected List<Transform> bones = new List<Transform>();

	/// <summary>
	/// Looks for descendants named Bone001, Bone002 and so on, up to Bone064, and stops at the
	/// first number it cannot find, so Bone001, Bone002, Bone004 gives a chain of two bones.
	/// </summary>
	void InitBones()
	{
		Transform[] components = GetComponentsInChildren<Transform>();

		int max = 64;

		bones.Clear();

		for (int i = 0; i < max; i++)
		{
			string boneName = string.Format("Bone{0:000}", i + 1);
			Transform t = System.Array.Find<Transform>(components,
					(Transform t1) => { return t1.name == boneName; });

			if (t != null)
			{
				bones.Add(t);
			}
			else
			{
				break;
			}
		}

		// A node without control points gets two controls and two normals; both controls start as
		// zero vectors, so the equality test below counts them as reset.
		if (controls == null)
		{
			controls = new Vector3[2];	
			normals = new Vector3[2];
		}

		if(bones.Count > 0)
		{
			float length = Vector3.Distance(bones[bones.Count-1].position, bones[0].position);

			// Equal endpoints mean the curve has no shape yet, so the controls are spread along
			// local forward over the distance from the first bone to the last: bones 12 apart give
			// controls[1] = controls[0] + (0, 0, 12).
			bool isReset = (controls[0] == controls[1]);

			if(isReset)
			{
				for (int i = 0; i < controls.Length; i++)
				{
					controls[i] = controls[0] + Vector3.forward * i * (length / (controls.Length-1));
				}

				ResetNormals();
			}
		}
	}

	public void ResetNormals()
	{
		for (int i = 0; i < controls.Length; i++)
		{
			normals[i] = Vector3.up;
		}
	}

	public Vector3[] controls;
    public Vector3[] normals;

	void Validate()
	{
		SetStartTangent(transform.forward, transform.up);
	}

	public void Setup()
	{
		// The bone list is built only while it is empty, and Validate re-aims the curve to this
		// transform's forward and up before any bone is sampled.
		if (bones.Count == 0) InitBones();
		Validate();

		for (int i = 0; i < bones.Count; i++)
		{
			// The bones are spaced evenly by curve parameter: five bones get t = 0, 0.25, 0.5,
			// 0.75 and 1.
			float t = (1.0f / (bones.Count - 1)) * i;

			Vector3 pos, tangent, up;
			GetPositionAndTangent(t, out pos, out tangent, out up);
			if (bones[i] != null)
			{
				bones[i].position = transform.TransformPoint(pos);
				// Each bone's local z points along the curve normal and its local y along -(up ×
				// tangent), both converted to world space.
				bones[i].rotation = Quaternion.LookRotation(
						transform.TransformDirection(up), 
						transform.TransformDirection(-Vector3.Cross(up, tangent)));
			}
		}

		// Only an empty range is filled here, starting at distance zero, so a range that Link has
		// already set is kept.
		if(bounds.size == 0)
		{
			UpdateBounds(Vector3.zero, GetLength());
		}
	}

	/// <summary>
	/// Freezes the current bone pose. Every skinned renderer that has no MeshRenderer beside it,
	/// inactive ones included, is replaced by a baked mesh with the same materials, and a
	/// MeshCollider on the same object gets that mesh too.
	/// </summary>
	public void Bake()
	{
		SkinnedMeshRenderer[] smrs = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>(true);
		foreach (SkinnedMeshRenderer smr in smrs)
		{
			// Objects that already have a MeshRenderer are skipped, so a second Bake adds no
			// duplicate components.
			if (smr.gameObject.GetComponent<MeshRenderer>() != null)
			{
				continue;
			}

			Mesh mesh = new Mesh();
			smr.BakeMesh(mesh);

			MeshRenderer mr = smr.gameObject.AddComponent<MeshRenderer>();
			MeshFilter mf = smr.gameObject.AddComponent<MeshFilter>();
			mf = smr.gameObject.GetComponent<MeshFilter>();
			mf.mesh = mesh;
			mr = smr.gameObject.GetComponent<MeshRenderer>();
			mr.sharedMaterials = smr.sharedMaterials;

			MeshCollider mc = smr.GetComponent<MeshCollider>();
			if (mc != null)
			{
				mc.sharedMesh = mesh;
			}

			DestroyImmediate(smr);
		}
	}

	public void Optimize()
	{
		Animator animator = gameObject.GetComponentInChildren<Animator>();
		if (animator == null)
		{
			// Static batching runs only when the hierarchy has no Animator.
			StaticBatchingUtility.Combine(gameObject);
		}
	}

	/// <summary>
	/// Merges the meshes of the MeshFilters found under the object into one new mesh on the object
	/// itself, hides the sources by deactivating their objects, and then activates the root.
	/// </summary>
	public static void CombineMeshes(GameObject go)
	{
		MeshFilter[] meshFilters = go.GetComponentsInChildren<MeshFilter>();
		MeshFilter mf = go.AddComponent<MeshFilter>();
		MeshRenderer mr = go.AddComponent<MeshRenderer>();

		CombineInstance[] combine = new CombineInstance[meshFilters.Length];

		List<Material> materials = new List<Material>();

		for (int i = 0; i < meshFilters.Length; i++)
		{
			MeshFilter mf1 = meshFilters[i];
			combine[i].mesh = mf1.sharedMesh;
			// Each source mesh is moved from its own local space through world space into the
			// root's local space, so the merged mesh lines up under the root's transform.
			combine[i].transform = go.transform.localToWorldMatrix.inverse * 
				mf1.transform.localToWorldMatrix;
			meshFilters[i].gameObject.SetActive(false);

			// Each child mesh stays a submesh of its own, drawn with the material of the
			// submesh it gives (its first).
			materials.Add(mf1.GetComponent<MeshRenderer>().sharedMaterial);
		}

		mf.mesh = new Mesh();
		mf.mesh.CombineMeshes(combine, false);

		Material[] new_mat = new Material[materials.Count];
		materials.CopyTo(new_mat);

		mr.sharedMaterials = new_mat;

		go.SetActive(true);
	}

	protected abstract float GetLength();

	/// <summary>
	/// A one-dimensional interval of track distance along z, and every test here compares z values
	/// only.
	/// </summary>
	public class Bounds
	{
		public float min;
		public float max;

		public Bounds()
		{
			min = max = 0f;
		}

		public Bounds(float center, float size)
		{
			min = center - size * 0.5f;
			max = center + size * 0.5f;
		}

		public float size
		{
			get
			{
				return max - min;
			}
		}

		public float center
		{
			get
			{
				return (min + max) * 0.5f;
			}
		}

		public void Encapsulate(PlatformNode p)
		{
			min = Mathf.Min(min, p.bounds.min);
			max = Mathf.Max(max, p.bounds.max);
		}

		public void SetMinMax(Vector3 m, Vector3 m2)
		{
			min = m.z;
			max = m2.z;
		}

		/// <summary>
		/// Touching ends count as overlap: 0..10 and 10..20 intersect.
		/// </summary>
		public bool Intersects(PlatformNode p)
		{
			if (min > p.bounds.max || max < p.bounds.min)
			{
				return false;
			}

			return true;
		}

		public bool Contains(Bounds b)
		{
			return (b.min >= min && b.max <= max);
		}

		public bool Contains(Vector3 p)
		{
			return (p.z >= min && p.z <= max);
		}
	}

	//the bounds of the platform, in platform space
	private Bounds bounds = new Bounds();

	//link the platform to a previous one
	public virtual void Link(PlatformNode prevNode)
	{
		//end Point of previous platform, in world space, or zero
		Vector3 prevPos = Vector3.zero;
		// If the previous range ends at 30 and this piece is 20 long, this range becomes 30..50,
		// whatever the world position. With no previous node, the piece sits at its parent's
		// origin, faces world forward and starts at zero.
		Vector3 prevTangentForward = Vector3.forward;
		Vector3 prevUp = Vector3.up;
		Vector3 prevRight = Vector3.right;

		//transform the end point of the previous platform
		if (prevNode != null)
		{
			//get end point of the platform, in platform space, which is the start of this platform
			prevNode.GetAttachTransform(out prevPos, out prevRight, out prevUp, out prevTangentForward);	
			prevPos = prevNode.transform.TransformPoint(prevPos);	//prevPos is in world space
			prevTangentForward = prevNode.transform.TransformVector(prevTangentForward);
			prevUp = prevNode.transform.TransformVector(prevUp);
			transform.position = prevPos;
		}
		else
			transform.localPosition = Vector3.zero;

		//align this local transform with the end of the previous platform
		transform.rotation = Quaternion.LookRotation(prevTangentForward, prevUp);

		//update the bones
		SetStartTangent(prevTangentForward, prevUp);

		//update the bounds' min-max
		UpdateBounds(prevNode != null ? prevNode.GetMax() : Vector3.zero, GetLength());
	}

	void OnValidate()
	{
		Setup();
	}

	public virtual float GetScaledValue(Vector3 p)
	{
		Vector3 min = GetMin();
		Vector3 max = GetMax();

		// Range 30..50 and z = 35 give 0.25; the result is not clamped, so positions outside the
		// range give values below 0 or above 1.
		return (p.z - min.z) / (max.z - min.z);
	}

	//returns a position, a tangent(forward) and normal(up) direction along the curve, in platform space
	public void GetPositionAndTangent(Vector3 platformPos, out Vector3 pos, out Vector3 tangent, out Vector3 up)
	{
		GetPositionAndTangent(GetScaledValue(platformPos), out pos, out tangent, out up);
	}

	public abstract void SetStartTangent(Vector3 worldForward, Vector3 worldUp);
 
	protected abstract Vector3 CalculatePosition(float t);
	protected abstract Vector3 CalculateTangent(float t);
	protected abstract Vector3 CalculateNormal(float t);

	void GetPositionAndTangent(float t, out Vector3 pos, out Vector3 tangent, out Vector3 up)
	{
		//local space
		pos = CalculatePosition(t);
		tangent = CalculateTangent(t);
		up = CalculateNormal(t);

		//orthonormalize the tangent and up vector
		Vector3.OrthoNormalize(ref tangent, ref up);
	}

	//get position on curve in world space, and a tangent (forward) and normal (up) vector also in world space
	public float GetTransformedPositionAndTangent(Vector3 platformPos, out Vector3 center, out Vector3 tangent, out Vector3 up)
	{
		float scaled = GetScaledValue(platformPos);
		GetTransformedPositionAndTangent(scaled, out center, out tangent, out up);
		return scaled;
	}

	void GetTransformedPositionAndTangent(float t, out Vector3 pos, out Vector3 tangent, out Vector3 up)
	{
		GetPositionAndTangent(t, out pos, out tangent, out up);
		pos = transform.TransformPoint(pos);
		tangent = transform.TransformVector(tangent);
		up = transform.TransformVector(up);
	}

	//end of platform, in platform space
	public void GetAttachTransform(out Vector3 position, out Vector3 right, out Vector3 up, out Vector3 forward)
	{
		// The curve's end, t = 1, is where the next piece attaches, with right = up × forward.
		GetPositionAndTangent(1f, out position, out forward, out up);
		right = Vector3.Cross(up, forward);
	}

	public bool Contains(Vector3 p)
	{
		return bounds.Contains(p);
	}

	protected void UpdateBounds(Vector3 min, float length)
	{
		// A minimum z of 30 and a length of 20 give the range 30..50.
		Vector3 max = min + Vector3.forward * length;
		bounds.SetMinMax(min, max);
	}

	public Vector3 GetMin()
	{
		return bounds.min * Vector3.forward;
	}

	public Vector3 GetMax()
	{
		return bounds.max * Vector3.forward;
	}
}
