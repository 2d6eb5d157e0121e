/*
 * Creates an EventProductItem row under a holder for every event product from ProductDataManager.
 * A static property exposes the time the event products were registered, and each row uses that
 * time as the start of its countdown.
 */
using tangent.tomrun.data;
using System;
using System.Collections;
using System.Collections.Generic;
using tangent.gamelib;
using UnityEngine;

namespace tangent.tomrun.ui.lobby.store
{
	public class EventProductList : MonoBehaviour
	{
		public GameObject i_objSource_EventProductItem;
		private static PlayerPrefsDateTime m_ppdtEventProductRegisterDateTime = null;
		
		private Transform m_tfmHolder;
		
		public static DateTime EventProductRegisterDateTime {
			get { return m_ppdtEventProductRegisterDateTime.Value; }
		}
	
		public void SetData(Transform tfmHolder)
		{
			m_tfmHolder = tfmHolder;

			// The static field is only assigned here, so EventProductRegisterDateTime can be read
			// only after some list's SetData has run. The current UTC time is passed as the
			// default value.
			m_ppdtEventProductRegisterDateTime = PlayerPrefsDateTime.Create("EventProductRegisterDatetime", DateTime.UtcNow);
			
			TLog.Log("event register date :" + m_ppdtEventProductRegisterDateTime.Value);
			
			SetProductData[] aProductData = ProductDataManager.Instance.GetEventProductList();
			
			foreach (SetProductData productData in aProductData) 
			{
				// 이벤트상품을 상점에 가져다놓는다.
				GameObject item = AddItem();
				item.GetComponent<EventProductItem>().SetData(productData);
			}
		}
		
		IEnumerator SetEventProducts()
		{
			SetProductData[] aProductData = ProductDataManager.Instance.GetEventProductList();

			foreach (SetProductData productData in aProductData) 
			{
				GameObject item = AddItem();
				item.GetComponent<EventProductItem>().SetData(productData);
			}
			
			yield return null;
		}
		
		/// <summary>
		/// 상품을 UI에 추가한다.
		/// </summary>
		/// <returns>GameObject instance</returns>
		private GameObject AddItem()
		{
			// Clones the source prefab under the holder saved by SetData, so SetData must run
			// before this is called.
			return GameObjectTool.CreateAndAttach(i_objSource_EventProductItem, m_tfmHolder, true);
		}
	}
}
