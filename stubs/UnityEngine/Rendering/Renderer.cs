// Stand-in for UnityEngine's Renderer, MeshRenderer and SkinnedMeshRenderer (materials and meshes, no drawing).
namespace UnityEngine
{
	public class Renderer : Component
	{
		[SerializeField] Material[] m_Materials = new Material[0];
		bool m_Instanced;

		public Material[] sharedMaterials
		{
			get { return (Material[])m_Materials.Clone(); }
			set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); m_Instanced = false; }
		}

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
		}

		// Like the engine, the first read replaces the first shared material by this renderer's own copy.
		public Material material
		{
			get
			{
				if (!m_Instanced)
				{
					if (m_Materials.Length == 0) m_Materials = new Material[1];
					m_Materials[0] = m_Materials[0] != null ? new Material(m_Materials[0]) : new Material();
					m_Instanced = true;
				}
				return m_Materials[0];
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	// No bones move here, so a baked mesh is the shared mesh as it is.
	public class SkinnedMeshRenderer : Renderer
	{
		[field: SerializeField] public Mesh sharedMesh { get; set; }

		public void BakeMesh(Mesh mesh)
		{
			mesh.CopyFrom(sharedMesh);
		}
	}
}
