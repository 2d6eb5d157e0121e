/*
 * Booster store tab that builds its product lists on the first OnOpen only. It sets the localized
 * titles, clears the use-item holder and fills it with ticket products under a subtitle and dog
 * toy products with no title. It then fills the upgrade holder with upgrade products, and later
 * openings reuse the lists already built.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using tangent.gamelib;
using tangent.gamelib.localization;

using tangent.tomrun.item;
using tangent.tomrun.data;

namespace tangent.tomrun.ui.lobby.store
{
	public class TabBooster : TabWindow
	{
		public Text							i_txtTitle				;

		public Transform					i_tfmUseItemHolder		;
		public Transform					i_tfmUpgradeHolder		;

		public RegularProductList			i_objUseItemProductList	;
		public RegularProductList			i_objDogtoyProductList	;
		public RegularProductList			i_objUpgradeProductList	;

		public Text							i_txtUseItem			;
		public Text							i_txtUpgrade			;

		bool								m_bInit					;

		private List<GameObject>			m_listSubMissionSkipItem;

		private void Awake()
		{
			m_bInit = false;
		}

		/// <summary>
		/// TabWindow.Open calls OnOpen on every opening, so m_bInit limits SetData to the first one
		/// for this instance.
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
			i_txtTitle.text		= LocalizationManager.Instance.GetPhrase("UI", "BOOSTS_TITLE").Text;
			i_txtUseItem.text	= LocalizationManager.Instance.GetPhrase("UI", "BOOSTS_USE_ITEM").Text;
			i_txtUpgrade.text	= LocalizationManager.Instance.GetPhrase("UI", "BOOSTS_UPGRADES").Text;

			// Only the use-item holder is cleared here. The ticket list and then the dog toy list
			// both add into it, in that order.
			GameObjectTool.RemoveAllChild ( i_tfmUseItemHolder );

			CreateUseItemProductList();
			CreateDogtoyProductList();
			CreateUpgradeProductList();
		}

		void CreateUseItemProductList()
		{
			string strTitle = LocalizationManager.Instance.GetPhrase("UI", "SHOP_SUBTITLE_SINGLEUSE").Text;

			i_objUseItemProductList.SetData(i_tfmUseItemHolder, ITEM_CATEGORY_TYPE.TICKET, strTitle );
		}

		void CreateDogtoyProductList()
		{
			i_objDogtoyProductList.SetData(i_tfmUseItemHolder, ITEM_CATEGORY_TYPE.DOGTOY, null);
		}

		void CreateUpgradeProductList()
		{
			string strTitle = LocalizationManager.Instance.GetPhrase("UI", "SHOP_SUBTITLE_UPGRADE").Text;

			i_objUpgradeProductList.SetData(i_tfmUpgradeHolder, ITEM_CATEGORY_TYPE.UPGRADE, strTitle );
		}
	}
}
