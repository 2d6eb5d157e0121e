// Stand-in for UnityEngine.EventSystems.UIBehaviour and EventSystem (engine not available here).
namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void OnEnable() { }
		protected virtual void OnDisable() { }

		public virtual bool IsActive() { return isActiveAndEnabled; }
	}

	public class EventSystem : UIBehaviour
	{
		public static EventSystem current { get; set; }

		protected override void OnEnable() { current = this; }
		/// <summary>
		/// Unlike Unity, another enabled EventSystem does not become current.
		/// </summary>
		protected override void OnDisable() { if (current == this) current = null; }
	}
}
