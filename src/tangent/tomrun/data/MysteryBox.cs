/*
 * Loads per-box reward tables from CSV and draws weighted random rewards when mystery boxes are
 * opened. A loader built for one box item ID parses rows into MysteryBoxItemData and hands them to
 * the MysteryBoxDataManager singleton, which builds one lottery per box. Each lottery holds a
 * cumulative weight list for every member of that box's type enum, read from the row field named
 * Weight_ plus the member name. MysteryBoxManager stacks box types, and PopMysteryBox draws from
 * the T_RANDOM_BOX lottery. It then credits the item to the inventory and reports the opening.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using tangent.tomrun.item;

namespace tangent.tomrun.data
{
	/// <summary>
	/// One reward row. Each box-type enum member needs a matching public Weight_ field here, read
	/// by reflection.
	/// </summary>
	public class MysteryBoxItemData : CSV2ClassBase
	{
		public readonly string ItemID;
		public readonly int CountMax;
		public readonly int CountMin;
		public readonly int Weight_COMMON;
		public readonly int Weight_AD;
	} // MysteryBoxItemData end...

	/// <summary>
	/// One loader per box item ID. SetData replaces only that box's lottery.
	/// </summary>
	public class MysteryBoxDataLoader : DataLoader
	{
		ITEM_PREDEFINED_ID m_boxItemID;

		public MysteryBoxDataLoader(ITEM_PREDEFINED_ID _boxItemID)
		{
			m_boxItemID = _boxItemID;
		}

		/// <summary>
		/// Clears the lotteries of every box, not only this loader's box.
		/// </summary>
		public void DataClear()
		{
			MysteryBoxDataManager.Instance.DataClear();
		}


		public void SetData(string strCSV)
		{
			CSV2Class<MysteryBoxItemData> csvMysteryBoxItemData = new CSV2Class<MysteryBoxItemData>();
			csvMysteryBoxItemData.Load(strCSV);
			MysteryBoxDataManager.Instance.SetData(m_boxItemID, csvMysteryBoxItemData.All);
		}
	} // MysteryBoxDataLoader End...

	public class MysteryBoxDataManager
	{
		private static MysteryBoxDataManager s_objSingleton = null;
		public static MysteryBoxDataManager Instance
		{
			get
			{
				if (s_objSingleton == null)
				{
					s_objSingleton = new MysteryBoxDataManager();
				}
				return s_objSingleton;
			}
		}

		/// <summary>
		/// Weighted table for one box, split by box type.
		/// </summary>
		class MysteryBoxLottery
		{
			class MysteryBoxWeightIndex
			{
				public readonly MysteryBoxItemData ItemData;
				/// <summary>
				/// Running total of weights up to and including this row. A draw at or below it
				/// lands on this row unless an earlier row already covers it.
				/// </summary>
				public readonly int MaxWeightIndex;

				public MysteryBoxWeightIndex(MysteryBoxItemData _itemData, int _maxWeightIndex)
				{
					ItemData = _itemData;
					MaxWeightIndex = _maxWeightIndex;
				}

			} // MysteryBoxWeightIndex end...

			int m_weightSum;
			MysteryBoxWeightIndex[] m_arrMysteryBoxWeightIndex;
			
			/// <summary>
			/// Total weight per type, indexed by position in the enum's name list.
			/// </summary>
			List<int> m_listWeightSum;
			Dictionary<int, List<MysteryBoxWeightIndex>> m_dicWeightIndexList;
			// One generator for every draw: generators made in the same moment would repeat the same draws.
			static System.Random s_rand = new System.Random();

			/// <summary>
			/// Example: three rows with Weight_COMMON of 5, 0 and 3 give entries at 5 and 8 for
			/// rows one and three, and a COMMON sum of 8.
			/// </summary>
			public MysteryBoxLottery(List<MysteryBoxItemData> _arrMysteryBoxItemData, Type typeMysteryBoxType)
			{
				m_listWeightSum = new List<int>();
				m_dicWeightIndexList = new Dictionary<int, List<MysteryBoxWeightIndex>>();

				string[] eMBNames = Enum.GetNames(typeMysteryBoxType);
				foreach (string strMBName in eMBNames)
				{
					int nWeightSum = 0;
					List<MysteryBoxWeightIndex> listMBWeightIndex = new List<MysteryBoxWeightIndex>();

					int eMB = (int)Enum.Parse(typeMysteryBoxType, strMBName);
					string fieldName = string.Format("Weight_{0}", strMBName);
					// Example: the member AD reads the field Weight_AD.
					System.Reflection.FieldInfo weightField = typeof(MysteryBoxItemData).GetField(fieldName);

					foreach (MysteryBoxItemData objMystyBoxItemData in _arrMysteryBoxItemData)
					{
						int nWeight = (int)weightField.GetValue(objMystyBoxItemData);
						// Rows with zero weight get no entry and can never be drawn for this type.
						if (nWeight == 0)
						{
							continue;
						}
						nWeightSum += nWeight;

						listMBWeightIndex.Add(new MysteryBoxWeightIndex(objMystyBoxItemData, nWeightSum));
					}

					m_dicWeightIndexList[eMB] = listMBWeightIndex;
					m_listWeightSum.Add(nWeightSum);
				}
			}
			/// <summary>
			/// Draws from 1 to the sum inclusive and returns the first entry whose bound reaches
			/// the draw. With bounds 5 and 8, draws 1–5 give row one and 6–8 give row three. If a
			/// type has no weighted rows, its list is empty and the result is null.
			/// </summary>
			public MysteryBoxManager.MysteryBoxReward PickReward(int nMysteryBoxType)
			{
				MysteryBoxManager.MysteryBoxReward objRewardItem = null;

				// The sum list is indexed by position and the dictionary by enum value. These
				// agree because the enum values run 0, 1 in declaration order.
				int nWeightMax = m_listWeightSum[nMysteryBoxType];
				int nRandomValue = s_rand.Next(1, nWeightMax + 1);

				List<MysteryBoxWeightIndex> listWeightIndex = m_dicWeightIndexList[nMysteryBoxType];
				for (int i = 0; i < listWeightIndex.Count; i++)
				{
					if (listWeightIndex[i].MaxWeightIndex >= nRandomValue)
					{
						int nResultItemCount = listWeightIndex[i].ItemData.CountMin;
						// The count is CountMin unless CountMax is larger. In that case it is
						// uniform over both bounds inclusive: min 2 and max 4 give 2, 3 or 4.
						if (listWeightIndex[i].ItemData.CountMax > listWeightIndex[i].ItemData.CountMin)
						{
							nResultItemCount = s_rand.Next(listWeightIndex[i].ItemData.CountMin, listWeightIndex[i].ItemData.CountMax + 1);
						}
						var nItemID = ItemDataCSV.ConvertItemId(listWeightIndex[i].ItemData.ItemID);
						objRewardItem = new MysteryBoxManager.MysteryBoxReward((ITEM_PREDEFINED_ID)nItemID, nResultItemCount);												
						break;
					}
				}
				return objRewardItem;
				
			} // PickReward End...

		} // MysteryBoxLottery : class End...

		/// <summary>
		/// One lottery per box item ID. Each SetData call for that ID rebuilds it.
		/// </summary>
		Dictionary<ITEM_PREDEFINED_ID, MysteryBoxLottery> m_dicLottery = new Dictionary<ITEM_PREDEFINED_ID, MysteryBoxLottery>();

		private MysteryBoxDataManager(){}

		public void DataClear()
		{
			m_dicLottery.Clear();
		}
		
		/// <summary>
		/// Only T_RANDOM_BOX and T_SUPER_RANDOM_BOX are mapped to a box-type enum.
		/// </summary>
		public void SetData(ITEM_PREDEFINED_ID _boxItemID, List<MysteryBoxItemData> _mysteryBoxItemData)
		{
			Type typeMysteryBoxType = null;
			switch (_boxItemID)
			{
				case ITEM_PREDEFINED_ID.T_RANDOM_BOX:
					typeMysteryBoxType = typeof (MysteryBoxManager.MysteryBoxType);
					break;
				case ITEM_PREDEFINED_ID.T_SUPER_RANDOM_BOX:
					typeMysteryBoxType = typeof (MysteryBoxManager.SuperMysteryBoxType);
					break;
				default:
					break;
			}
			m_dicLottery[_boxItemID] = new MysteryBoxLottery(_mysteryBoxItemData, typeMysteryBoxType);

		} // SetData End...


		public MysteryBoxManager.MysteryBoxReward PickReward(ITEM_PREDEFINED_ID _boxItemID, int nMysteryBoxType)
		{
			return m_dicLottery[_boxItemID].PickReward(nMysteryBoxType);
		} // PickReward End...

	} // MysteryBoxDataManager : class End...

	public class MysteryBoxManager
	{
		public enum MysteryBoxType
		{
			COMMON,
			AD,
		} // MysteryBoxType end...

		public enum SuperMysteryBoxType
		{
			COMMON,
		} // SuperMysteryBoxType end...

		public class MysteryBoxReward
		{
			private ITEM_PREDEFINED_ID m_eItemID;
			private int				   m_nItemCount;

			public MysteryBoxReward( ITEM_PREDEFINED_ID _eItemID, int _nItemCount )
			{
				m_eItemID = _eItemID;
				m_nItemCount = _nItemCount;
			}

			public ITEM_PREDEFINED_ID ItemID
			{
				get { return m_eItemID; }
			}

			public int ItemCount
			{
				get { return m_nItemCount; }
			}
		} // MysteryBoxReward : class end...

		private static MysteryBoxManager s_objSingleton = null;
		public static MysteryBoxManager Instance
		{
			get
			{
				if (s_objSingleton == null)
				{
					s_objSingleton = new MysteryBoxManager();
				}
				return s_objSingleton;
			}
		}

		/// <summary>
		/// Last in, first out: the most recently pushed box is opened first.
		/// </summary>
		Stack<MysteryBoxType> m_stackMysteryBoxType;

		private MysteryBoxManager()
		{
			m_stackMysteryBoxType = new Stack<MysteryBoxType>();
		}

		public void PushMysteryBox(MysteryBoxType eType)
		{
			m_stackMysteryBoxType.Push(eType);
		} // PushMysteryBox End...


		/// <summary>
		/// An empty stack returns null and changes nothing. Otherwise the T_RANDOM_BOX lottery must
		/// already be loaded.
		/// </summary>
		public MysteryBoxReward PopMysteryBox()
		{
			MysteryBoxReward objRewardItem = null;
			if (m_stackMysteryBoxType.Count > 0)
			{
				objRewardItem = MysteryBoxDataManager.Instance.PickReward(ITEM_PREDEFINED_ID.T_RANDOM_BOX,(int)m_stackMysteryBoxType.Pop());
				// The reward is credited before the task event fires, so handlers of that event
				// see the updated inventory.
				Inventory.Instance.AddItem(objRewardItem.ItemID, objRewardItem.ItemCount);
				UserTaskManager.Instance.OnOpenRandomBox();
			}
			return objRewardItem;
		} // PopMysteryBox End...
	} // MysteryBoxManager : class end....
}
