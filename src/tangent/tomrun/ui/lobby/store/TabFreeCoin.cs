/*
 * Free coin store tab that, on its first opening only, clears the item holder and has the
 * EarnCoinList fill it. Later openings keep the built list.
 */
using UnityEngine;

using tangent.gamelib;

namespace tangent.tomrun.ui.lobby.store
{
	public class TabFreeCoin : TabWindow
	{
		public Transform					i_tfmItemHolder		;

		public EarnCoinList					i_objEarnCoinList	;

		bool								m_bInit				;

		private void Awake()
		{
			m_bInit = false;
		}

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

			i_objEarnCoinList.SetData(i_tfmItemHolder);
		}
	}
}
