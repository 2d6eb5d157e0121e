// Stand-in for UnityEngine's colliders: world-space oriented boxes and spheres that Physics queries test.
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		[field: SerializeField] public bool enabled { get; set; } = true;
		[field: SerializeField] public bool isTrigger { get; set; }

		// Sweeps a sphere of radius r (0 = a ray) from o along the unit direction d up to max.
		// Returns 0 for no hit, 1 for a hit, 2 when the shape already touches it at the start.
		internal virtual int Cast(Vector3 o, Vector3 d, float r, float max, out float t, out Vector3 point, out Vector3 normal)
		{
			t = 0; point = normal = Vector3.zero;
			return 0;
		}

		internal virtual bool Overlaps(Vector3 c, float r) { return false; }

		static Vector3[] Axes(Transform tr) { return new[] { tr.right, tr.up, tr.forward }; }

		static float[] Half(Transform tr, Vector3 size)
		{
			Vector3 s = tr.lossyScale;
			return new[] { Math.Abs(size.x * s.x) * 0.5f, Math.Abs(size.y * s.y) * 0.5f, Math.Abs(size.z * s.z) * 0.5f };
		}

		// Distance from a local point to the box, and the box point closest to it.
		static float Closest(float[] p, float[] h, float[] q)
		{
			float sq = 0;
			for (int i = 0; i < 3; i++)
			{
				q[i] = Math.Clamp(p[i], -h[i], h[i]);
				sq += (p[i] - q[i]) * (p[i] - q[i]);
			}
			return (float)Math.Sqrt(sq);
		}

		static Vector3 ToWorld(Vector3[] ax, float[] v) { return ax[0] * v[0] + ax[1] * v[1] + ax[2] * v[2]; }

		// An oriented box of the given local center and size: slab test against the box grown by r,
		// which is exact for a ray, then sphere tracing to the contact of a swept sphere (faces, edges, corners).
		internal int CastBox(Vector3 center, Vector3 size, Vector3 o, Vector3 d, float r, float max, out float t, out Vector3 point, out Vector3 normal)
		{
			t = 0; point = normal = Vector3.zero;
			Vector3 c = transform.TransformPoint(center);
			Vector3[] ax = Axes(transform);
			float[] h = Half(transform, size), p0 = new float[3], dl = new float[3], q = new float[3];
			for (int i = 0; i < 3; i++) { p0[i] = Vector3.Dot(o - c, ax[i]); dl[i] = Vector3.Dot(d, ax[i]); }
			if (Closest(p0, h, q) <= r) return 2;

			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			int axis = 0;
			for (int i = 0; i < 3; i++)
			{
				float e = h[i] + r;
				if (Math.Abs(dl[i]) < 1e-9f)
				{
					if (Math.Abs(p0[i]) > e) return 0;
					continue;
				}
				float t1 = (-e - p0[i]) / dl[i], t2 = (e - p0[i]) / dl[i];
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
				if (t1 > near) { near = t1; axis = i; }
				far = Math.Min(far, t2);
			}
			if (!(near <= far) || far < 0) return 0;

			float[] p = new float[3];
			float eps = 1e-4f * (1 + r);
			t = Math.Max(near, 0);
			for (int k = 0; k < 64 && t <= max && t <= far + eps; k++)
			{
				for (int i = 0; i < 3; i++) p[i] = p0[i] + dl[i] * t;
				float dist = Closest(p, h, q) - r;
				if (r == 0 || dist <= eps)
				{
					float[] n = new float[3];
					if (r > 0) for (int i = 0; i < 3; i++) n[i] = (p[i] - q[i]) / (dist + r);
					else n[axis] = dl[axis] > 0 ? -1 : 1;
					point = c + ToWorld(ax, q);
					normal = ToWorld(ax, n);
					return 1;
				}
				t += dist;
			}
			return 0;
		}

		internal bool OverlapsBox(Vector3 center, Vector3 size, Vector3 sc, float r)
		{
			Vector3 c = transform.TransformPoint(center);
			Vector3[] ax = Axes(transform);
			float[] p = new float[3];
			for (int i = 0; i < 3; i++) p[i] = Vector3.Dot(sc - c, ax[i]);
			return Closest(p, Half(transform, size), new float[3]) <= r;
		}
	}

	public class BoxCollider : Collider
	{
		[field: SerializeField] public Vector3 center { get; set; }
		[field: SerializeField] public Vector3 size { get; set; } = Vector3.one;

		internal override int Cast(Vector3 o, Vector3 d, float r, float max, out float t, out Vector3 point, out Vector3 normal)
		{
			return CastBox(center, size, o, d, r, max, out t, out point, out normal);
		}

		internal override bool Overlaps(Vector3 c, float r) { return OverlapsBox(center, size, c, r); }
	}

	// Its mesh's bounding box stands for the mesh; without a mesh (or with a blank one) it is a unit box.
	public class MeshCollider : Collider
	{
		[field: SerializeField] public Mesh sharedMesh { get; set; }

		bool HasShape { get { return sharedMesh != null && sharedMesh.vertexCount > 0; } }
		Vector3 Center { get { return HasShape ? (sharedMesh.min + sharedMesh.max) * 0.5f : Vector3.zero; } }
		Vector3 Size { get { return HasShape ? sharedMesh.max - sharedMesh.min : Vector3.one; } }

		internal override int Cast(Vector3 o, Vector3 d, float r, float max, out float t, out Vector3 point, out Vector3 normal)
		{
			return CastBox(Center, Size, o, d, r, max, out t, out point, out normal);
		}

		internal override bool Overlaps(Vector3 c, float r) { return OverlapsBox(Center, Size, c, r); }
	}

	public class SphereCollider : Collider
	{
		[field: SerializeField] public Vector3 center { get; set; }
		[field: SerializeField] public float radius { get; set; } = 0.5f;

		float WorldRadius
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			}
		}

		internal override int Cast(Vector3 o, Vector3 d, float r, float max, out float t, out Vector3 point, out Vector3 normal)
		{
			t = 0; point = normal = Vector3.zero;
			Vector3 c = transform.TransformPoint(center), m = o - c;
			float rad = WorldRadius, sum = rad + r, b = Vector3.Dot(m, d), cc = Vector3.Dot(m, m) - sum * sum;
			if (cc <= 0) return 2;
			float disc = b * b - cc;
			if (b > 0 || disc < 0) return 0;
			t = -b - (float)Math.Sqrt(disc);
			if (t > max) return 0;
			normal = (m + d * t) / sum;
			point = c + normal * rad;
			return 1;
		}

		internal override bool Overlaps(Vector3 c, float r)
		{
			Vector3 m = c - transform.TransformPoint(center);
			float sum = WorldRadius + r;
			return Vector3.Dot(m, m) <= sum * sum;
		}
	}
}
