// Stand-in for UnityEngine's Physics queries, computed on the shapes of enabled colliders of active objects.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics
	{
		const int DefaultRaycastLayers = ~(1 << 2);  // every layer but "Ignore Raycast"
		const int AllLayers = ~0;

		// The project's physics setting "Queries Hit Triggers": off, queries pass through trigger colliders.
		public static bool queriesHitTriggers = true;

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers)
		{
			Vector3 dir = end - start;
			return SphereCast(start, 0f, dir, out hitInfo, dir.magnitude, layerMask);
		}

		// Like the engine, a collider the sphere already touches at the start is not reported.
		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			List<RaycastHit> hits = Cast(origin, radius, direction, maxDistance, layerMask, false);
			hitInfo = hits.Count > 0 ? hits[0] : default(RaycastHit);
			return hits.Count > 0;
		}

		// Colliders touched at the start come first, with distance 0, point zero and the normal against the sweep.
		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(origin, radius, direction, maxDistance, layerMask, true).ToArray();
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
		{
			List<Collider> found = new List<Collider>();
			if (float.IsNaN(position.x + position.y + position.z + radius)) return found.ToArray();
			foreach (Collider c in Colliders(layerMask))
			{
				if (c.Overlaps(position, radius)) found.Add(c);
			}
			return found.ToArray();
		}

		static IEnumerable<Collider> Colliders(int layerMask)
		{
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				if (c.enabled && (queriesHitTriggers || !c.isTrigger) && c.gameObject.activeInHierarchy && (layerMask & (1 << c.gameObject.layer)) != 0) yield return c;
			}
		}

		static List<RaycastHit> Cast(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask, bool all)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			float length = direction.magnitude;
			// A zero or NaN direction, or a NaN start, finds nothing.
			if (!(length > 1e-6f) || float.IsNaN(origin.x + origin.y + origin.z + radius + maxDistance) || radius < 0) return hits;
			Vector3 d = direction / length;
			foreach (Collider c in Colliders(layerMask))
			{
				float t;
				Vector3 point, normal;
				int result = c.Cast(origin, d, radius, maxDistance, out t, out point, out normal);
				if (result == 1) hits.Add(new RaycastHit(c, point, normal, t));
				else if (result == 2 && all && radius > 0) hits.Add(new RaycastHit(c, Vector3.zero, -d, 0f));
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits;
		}
	}
}
