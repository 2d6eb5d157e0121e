// Stand-in for UnityEngine's Rigidbody (plain data: nothing here simulates bodies).
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		[field: SerializeField] public bool useGravity { get; set; } = true;
	}
}
