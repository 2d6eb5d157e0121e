/*
 * One row of the country list. It shows the flag looked up by country code and the country name,
 * on a background that is white or light cyan as the caller chooses.
 */
using UnityEngine;
using UnityEngine.UI;

using tangent.tomrun.data;

using tangent.tomrun.ui.sprite;

namespace tangent.tomrun.ui.popup
{
	public class CountryItem : MonoBehaviour
	{
		public Image		i_imgFlag		;
		public Text			i_txtCountryName	;
		public Image		i_imgBackground	;

		CountryData			m_objCountryData;

		public void SetData ( CountryData objCountryData, bool bWhite )
		{
			m_objCountryData = objCountryData;

			string strCountryName = objCountryData.Name;
			string strCode = objCountryData.Code;

			Sprite spriteFlag = FlagSprite.Instance.GetFlag ( strCode );

			i_imgFlag.sprite = spriteFlag;

			i_txtCountryName.text = strCountryName;

			Color32 clrBg = bWhite ? new Color32(255,255,255,255) : new Color32(186,244,244,255);

			i_imgBackground.color = clrBg ;
		}

		public void OnClick()
		{
			// m_objCountryData is set only by SetData, which must run before a click.
			Debug.Log ( m_objCountryData.Name );
		}
	}
}
