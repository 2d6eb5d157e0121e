/*
 * Popup store for GAME_CASH products. Open registers it with BackButtonHandler, shows it and
 * builds the list into the item holder the first time only. Close pops the handler entry before
 * hiding, while CloseForce only hides.
 */
using UnityEngine;
using UnityEngine.UI;

using tangent.gamelib;

using tangent.tomrun.ui.lobby.store;
using tangent.tomrun.item;

namespace tangent.tomrun.ui.popup
{
	public class AssetStore : MonoBehaviour, BackButtonHandler.IBackButtonReceiver
	{
		public Transform					i_tfmItemHolder			;

		public RegularProductList			i_objRegularProductList	;

		bool								m_bInit					;
		bool								m_bOpened				;

		private void Awake()
		{
			m_bInit = false;

			// Awake may first run during Open's SetActive(true), after m_bOpened is set. In that
			// case the popup stays visible; otherwise it hides itself.
			if ( ! m_bOpened )
			{
				gameObject.SetActive(false);
			}
		}

		public void Open()
		{
			BackButtonHandler.Instance.Push ( this, false );

			m_bOpened = true;

			gameObject.SetActive(true);

			if ( m_bInit == false )
			{
				SetData();
				m_bInit = true;
			}
		}

		public void Close()
		{
			BackButtonHandler.Instance.Pop(this);

			CloseForce();
		}

		public void CloseForce()
		{
			m_bOpened = false;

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

		void SetData()
		{
			GameObjectTool.RemoveAllChild ( i_tfmItemHolder );

			CreateAssetProductList();
		}

		void CreateAssetProductList()
		{
			i_objRegularProductList.SetData(i_tfmItemHolder, ITEM_CATEGORY_TYPE.GAME_CASH, null);
		}
	}
}
