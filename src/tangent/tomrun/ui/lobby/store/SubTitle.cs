/*
 * Section header component whose SetTitle writes the given string into its text label.
 */
using UnityEngine;
using UnityEngine.UI;

using tangent.gamelib.localization;
using tangent.tomrun.item;

namespace tangent.tomrun.ui.lobby.store
{
	public class SubTitle : MonoBehaviour
	{
		public Text i_txtTitle;

		public void SetTitle(string strTitle)
		{
			i_txtTitle.text = strTitle;
		}
	}
}
