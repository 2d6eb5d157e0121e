// Stand-in for UnityEngine's Camera (view settings only; nothing is rendered).
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		[field: SerializeField] public float farClipPlane { get; set; } = 1000f;
	}
}
