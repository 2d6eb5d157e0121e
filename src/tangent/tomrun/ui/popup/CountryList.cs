/*
 * Builds the country rows once. The first Init clears the scroll panel and adds one instantiated
 * row per CountryDataManager entry, flipping bWhite each time so row backgrounds alternate,
 * starting with the non-white color. Later Init calls do nothing.
 */
using UnityEngine;

using tangent.tomrun.data;

namespace tangent.tomrun.ui.popup
{
	public class CountryList : MonoBehaviour
	{
		public VScrollPanelManager i_objCountryListPanel;
		public GameObject		i_objCountryItem	;

		bool					m_bInit				;

		public void Init()
		{
			if ( m_bInit == false )
			{
				m_bInit = true;

				SetData();
			}
		}

		void SetData ()
		{
			i_objCountryListPanel.RemoveAll();

			bool bWhite = false;

			foreach ( CountryData objCountryData in CountryDataManager.Instance.CountryDataArray )
			{
				GameObject objCountryItem = GameObject.Instantiate ( i_objCountryItem );

				i_objCountryListPanel.AddItem ( objCountryItem );

				CountryItem objCountryItemComponent = objCountryItem.GetComponent<CountryItem>();

				objCountryItemComponent.SetData ( objCountryData, bWhite );

				bWhite = !bWhite;
			}
		}
	}
}
