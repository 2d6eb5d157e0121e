// Stand-in for UnityEngine's Material (a colour holder; there is no shader here).
namespace UnityEngine
{
	public class Material : Object
	{
		internal Material() { color = Color.white; }

		public Material(Material source)
		{
			color = source.color;
			name = source.name + " (Instance)";
		}

		[field: SerializeField] public Color color { get; set; }
	}
}
