/*
 * Country picker popup. Open pushes it onto BackButtonHandler, shows it and asks CountryList to
 * build its rows, which happens only on the first call. Close pops before hiding, while CloseForce
 * only hides.
 */
using UnityEngine;
using UnityEngine.UI;

namespace tangent.tomrun.ui.popup
{
	public class Country : MonoBehaviour, BackButtonHandler.IBackButtonReceiver
	{
		public CountryList	i_objCountryList	;

		public Image		i_imgMyCountryFlag	;
		public Text			i_txtMyCountryName	;

		public void Open()
		{
			BackButtonHandler.Instance.Push ( this, false );

			gameObject.SetActive(true);

			i_objCountryList.Init();
		}

		public void Close()
		{
			BackButtonHandler.Instance.Pop(this);

			CloseForce();
		}

		public void CloseForce()
		{
			gameObject.SetActive(false);
		}

		#region Event
		public void OnClick_BackButton()
		{
			Close();
		}

		public void OnClick_Close()
		{
			Close();
		}
		#endregion
	}
}
