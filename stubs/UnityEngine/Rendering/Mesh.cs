// Stand-in for UnityEngine's Mesh, MeshFilter and CombineInstance (vertex data without drawing).
namespace UnityEngine
{
	public class Mesh : Object
	{
		Vector3[] m_Vertices = new Vector3[0];
		int[] m_Triangles = new int[0];
		internal Vector3 min, max;  // bounding box of the vertices (MeshCollider uses it)
		internal int vertexCount { get { return m_Vertices.Length; } }

		public Vector3[] vertices
		{
			get { return (Vector3[])m_Vertices.Clone(); }
			set
			{
				m_Vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone();
				min = max = m_Vertices.Length > 0 ? m_Vertices[0] : Vector3.zero;
				foreach (Vector3 v in m_Vertices) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
			}
		}

		// Appends every mesh, its vertices moved by its matrix, into one list.
		public void CombineMeshes(CombineInstance[] combine)
		{
			var verts = new System.Collections.Generic.List<Vector3>();
			var tris = new System.Collections.Generic.List<int>();
			foreach (CombineInstance ci in combine)
			{
				if (ci.mesh == null) continue;
				foreach (int i in ci.mesh.m_Triangles) tris.Add(i + verts.Count);
				foreach (Vector3 v in ci.mesh.m_Vertices) verts.Add(ci.transform.MultiplyPoint3x4(v));
			}
			vertices = verts.ToArray();
			m_Triangles = tris.ToArray();
		}

		// Submeshes are not kept apart here, so both forms give the same vertex data.
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes)
		{
			CombineMeshes(combine);
		}

		internal void CopyFrom(Mesh source)
		{
			vertices = source != null ? source.m_Vertices : null;
			m_Triangles = source != null ? (int[])source.m_Triangles.Clone() : new int[0];
		}
	}

	public struct CombineInstance
	{
		public Mesh mesh { get; set; }
		public Matrix4x4 transform { get; set; }
	}

	public class MeshFilter : Component
	{
		[SerializeField] Mesh m_Mesh;
		bool m_Own;  // true once m_Mesh is this filter's own copy

		public Mesh sharedMesh
		{
			get { return m_Mesh; }
			set { m_Mesh = value; m_Own = false; }
		}

		// Like the engine, the first read gives this filter its own copy of the shared mesh.
		public Mesh mesh
		{
			get
			{
				if (!m_Own)
				{
					Mesh copy = new Mesh();
					copy.CopyFrom(m_Mesh);
					m_Mesh = copy;
					m_Own = true;
				}
				return m_Mesh;
			}
			set { m_Mesh = value; m_Own = true; }
		}
	}
}
