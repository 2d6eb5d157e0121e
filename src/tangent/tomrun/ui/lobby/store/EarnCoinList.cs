/*
 * Builds one EarnCoinItem row under the given holder for each entry in EarnCoinManager's list. It
 * clones the source prefab and passes the entry to the row's SetData.
 */
using UnityEngine;
using System.Collections.Generic;

using tangent.gamelib ;
using tangent.tomrun.data ;

namespace tangent.tomrun.ui.lobby.store {
	public class EarnCoinList : MonoBehaviour {

		public GameObject i_objItemSource ;

		public void SetData (Transform tfmHolder)
		{
			List<EarnCoinData> list = EarnCoinManager.Instance.EarnCoinDataArray ;

			foreach (EarnCoinData item in list) {
				GameObject objSource = GameObjectTool.CreateAndAttach(i_objItemSource, tfmHolder, true) ;
				EarnCoinItem earnCoinItem = objSource.GetComponent<EarnCoinItem>() ;
				earnCoinItem.SetData(item) ;
			}
		}
	}
}
