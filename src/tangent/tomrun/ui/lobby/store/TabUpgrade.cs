/*
 * Upgrade store tab that, on its first opening, clears the item holder and fills it with
 * UPGRADE-category regular products under a localized subtitle. Later openings reuse that content.
 */
using UnityEngine;

using tangent.gamelib;
using tangent.gamelib.localization;

using tangent.tomrun.item;

namespace tangent.tomrun.ui.lobby.store
{
	public class TabUpgrade : TabWindow
	{
		public Transform					i_tfmItemHolder			;

		public EventProductList				i_objEventProductList	;
		public RegularProductList			i_objRegularProductList	;

		bool								m_bInit					;

		private void Awake()
		{
			m_bInit = false;
		}

		/// <summary>
		/// TabWindow.Open calls OnOpen each time, so m_bInit limits the build to the first opening.
		/// </summary>
		protected override void OnOpen()
		{
			if ( m_bInit == false )
			{
				SetData();
				m_bInit = true;
			}
		}

		private void SetData()
		{
			GameObjectTool.RemoveAllChild ( i_tfmItemHolder );

			CreateRegularProductList();
		}

		void CreateEventProductList()
		{
			i_objEventProductList.SetData(i_tfmItemHolder);
		}

		void CreateRegularProductList()
		{
			string strTitle = LocalizationManager.Instance.GetPhrase("UI", "SHOP_SUBTITLE_UPGRADE").Text;

			i_objRegularProductList.SetData(i_tfmItemHolder, ITEM_CATEGORY_TYPE.UPGRADE, strTitle );
		}
	}
}
