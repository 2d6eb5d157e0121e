using UnityEngine ;
using UnityEngine.UI ;

namespace tangent.tomrun.ui.lobby.store
{
	/// <summary>
	/// Holds the view references for one bundle content slot.
	/// </summary>
	public class EventProductPackageItem : MonoBehaviour
	{
		public Image i_imgIcon ;
		public Text i_txtCount ;
	}
}
