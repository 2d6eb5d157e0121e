/*
 * Turns the tab's Button interactable on or off. An opened tab disables its button, and a closed
 * tab enables it again.
 */
using UnityEngine;
using UnityEngine.UI;

namespace tangent.tomrun.ui.lobby
{
	public class TabButton : MonoBehaviour
	{
		public void Enable()
		{
			SetEnable( true );
		}

		public void Disable()
		{
			SetEnable( false );
		}

		void SetEnable(bool bEnable)
		{
			GetComponent<Button>().interactable = bEnable;
		}
	}
}
