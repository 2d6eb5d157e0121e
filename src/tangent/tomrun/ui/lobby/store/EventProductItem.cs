/*
 * Shows one time-limited event product: its name, icon, price, package slots and a countdown.
 * SetData stores the data in the base field and the typed field, fills the UI, and then calls
 * SetPurchasable. SetPurchasable decides visibility and starts UpdateRemainTime. The countdown
 * runs from EventProductList's shared register time plus ExpireTime minutes, and the row is hidden
 * when the time runs out.
 */
using tangent.tomrun.data;
using tangent.tomrun.effect ;
using tangent.tomrun.item;
using System ;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace tangent.tomrun.ui.lobby.store
{
	public class EventProductItem : ProductItem
	{
		public Image i_imgIcon;
		public Text i_txtName;

		public GameObject i_objTime;
		public Text i_txtTime;

		public GameObject i_objPackage;
		public List<EventProductPackageItem> i_listPackageItem;

		private TimeSpan ts_remainTime;
		private SetProductData m_objSetProductData;

		public void SetData(SetProductData objData)
		{
			m_objProductData = objData;
			m_objSetProductData = objData;

			SetProductData();
			SetPurchasable();
		}

		private void SetProductData()
		{
			i_txtName.text = m_objSetProductData.DisplayString;
			int nPackageCount = m_objSetProductData.ItemCount;
			
			for (int i = 0; i < i_listPackageItem.Count; i++) 
			{
				// Slots past the product's item count are hidden: with 4 slots and 2 items, slots
				// 0 and 1 are shown and slots 2 and 3 are deactivated.
				SetPackageItem(i, (i < nPackageCount));
			}

			SetIcon();
			SetPrice();
		}

		void SetPackageItem(int nIndex, bool bValid)
		{
			EventProductPackageItem objItem = i_listPackageItem[nIndex];
			objItem.gameObject.SetActive(bValid);
			
			if (bValid) {
				objItem.i_imgIcon.sprite = m_objSetProductData.ItemDataList[nIndex].IconSprite;
				// The shown count adds the bonus to the base count, so 10 plus a bonus of 5 shows
				// 15.
				objItem.i_txtCount.text = (m_objSetProductData.CountList[nIndex] + 
				                           m_objSetProductData.BonusCountList[nIndex]).ToString();
			}
		}

		void SetIcon()
		{
			i_imgIcon.sprite = m_objSetProductData.IconSprite;
		}
		
		IEnumerator UpdateRemainTime() 
		{
			DateTime expireDate = EventProductList.EventProductRegisterDateTime.AddMinutes(m_objSetProductData.ExpireTime);
			
			float nextUpdateTimeSeconds = 0;
			
			print("UTCNOW : " + DateTime.UtcNow);
			
			ts_remainTime = expireDate - DateTime.UtcNow;
			
			while (ts_remainTime.TotalSeconds > 0) 
			{
				// Above one hour the label shows days and hours and waits until just past the next
				// whole hour. With 1:25:40 left it waits 25×60+40+1 = 1541 seconds and then
				// switches to one-second updates.
				if (ts_remainTime.TotalHours > 1) 
				{
					// 시 단위새로고침
					nextUpdateTimeSeconds = ts_remainTime.Minutes * 60 + ts_remainTime.Seconds + 1;
					i_txtTime.text = string.Format("{0}D {1}H", ts_remainTime.Days, ts_remainTime.Hours);
				} 
				else 
				{
					// 1초 단위새로고침
					nextUpdateTimeSeconds = 1;
					i_txtTime.text = string.Format("{0}M {1}S", ts_remainTime.Minutes,  ts_remainTime.Seconds);
				}
				
				TLog.Log("nextEventUpdateSec: " + nextUpdateTimeSeconds);
				yield return new WaitForSeconds(nextUpdateTimeSeconds);
				
				ts_remainTime = expireDate - DateTime.UtcNow;
			}

			gameObject.SetActive(false);
			
			yield return null;
		}
		
		public override void SetPurchasable()
		{
			// 이미 구매 했다.
			bool bPurchased = Inventory.Instance.HasEventProduct(m_objSetProductData.ID);

			// 시간 여부에 따른 활성화
			bool bValidTime = (m_objSetProductData.ExpireTime > 0) ? true : false;
			i_objTime.SetActive(bValidTime);
			
			if (bValidTime) {
				// 이벤트 상품은 남은 시간에 대한 타이머를 설정
				StopCoroutine("UpdateRemainTime");
				StartCoroutine("UpdateRemainTime");
			}
			
			// 시간이 다 되었음.
			bool bExpired = bValidTime && (ts_remainTime.TotalSeconds <= 0);

			// StartCoroutine runs the coroutine up to its first yield before returning, so
			// ts_remainTime already holds the current remaining time when bExpired is computed.
			gameObject.SetActive(!bPurchased && !bExpired);
		}
	}
}
