/*
 * Builds one skip row per mission of the current mission set and shows only the rows whose
 * missions are not complete. Create clones the rows once; Update can be called again later to
 * refresh visibility and data without rebuilding them.
 */
using System.Collections.Generic;
using UnityEngine;

using tangent.gamelib ;
using tangent.gamelib.localization ;
using tangent.tomrun.data ;
using tangent.tomrun.item ;
using tangent.tomrun.resource ;

namespace tangent.tomrun.ui.lobby.store {
	public class SkipSubMissionProductList : MonoBehaviour {
		public GameObject i_objSource_ProductItem;

		private Transform m_tfmHolder;
		private List<GameObject> m_listSubMissionSkipItem ;
		public int SubMissionSkipItemCount {
			get {
				// Returns zero until CreateSubMissionSkipProductList has made the list.
				if ( null == m_listSubMissionSkipItem )
				{
					return 0 ;
				}

				return m_listSubMissionSkipItem.Count ;
			}
		}

		public void CreateSubMissionSkipProductList(Transform tfmHolder) {
			m_tfmHolder = tfmHolder;

			// create
			int nCount = 0 ;
			MissionSet currentMissionSet = MissionManager.Instance.CurrentMissionSet ;
			if ( null != currentMissionSet )
			{
				nCount = currentMissionSet.Count ;
			}

			m_listSubMissionSkipItem = new List<GameObject>() ;
			// With no current mission set nCount stays zero, so the list is created empty.
			for( int i = 0; i < nCount; ++i )
			{
				GameObject objItem = GameObjectTool.CreateAndAttach(i_objSource_ProductItem, m_tfmHolder, true);
				m_listSubMissionSkipItem.Add( objItem ) ;
			}

			UpdateSubMissionSkipProductList() ;
		}

		public void UpdateSubMissionSkipProductList() {
			MissionSet currentMissionSet = MissionManager.Instance.CurrentMissionSet ;
			if ( null == currentMissionSet )
			{
				foreach ( GameObject item in m_listSubMissionSkipItem )
				{
					item.SetActive(false) ;
				}
				return ;
			}

			Mission[] arrMission = currentMissionSet.MissionList ;
			int nMissionIndex = 0;
			// Rows pair with missions by position, so row i shows mission i. The set must hold at
			// least as many missions as there are rows.
			foreach ( GameObject item in m_listSubMissionSkipItem )
			{
				Mission currMission = arrMission[nMissionIndex] ;
				bool bIsComplete = currMission.IsComplete ;

				item.SetActive(!bIsComplete) ;
				// A completed mission's row is hidden and keeps the data it was given earlier.
				if ( !currMission.IsComplete )
				{
					item.GetComponent<SkipSubMissionProductItem>().SetData(currMission) ;
				}
				++nMissionIndex ;
			}
		}
	}
}
