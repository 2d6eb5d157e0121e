/*
 * Keeps the list of earn-coin offers the player can still claim. Claimed IDs persist as one
 * comma-separated PlayerPrefs string. SetData filters incoming rows against that string, and Get
 * grants a row's reward and appends its ID. A claimed row stays in m_aData until the next SetData
 * rebuilds the list.
 */
namespace tangent.tomrun.data {
	public class EarnCoinManager {
		#region singleton.
		private EarnCoinManager() {
			m_ppstrAlreadyGetIDList = PlayerPrefsString.Create( "EarnCoinAlreadyGetIDList", string.Empty );
		}
		public static EarnCoinManager Instance {
			get { 
				if( s_objSingleton == null ) {
					s_objSingleton = new EarnCoinManager();
				}
				
				return s_objSingleton;
			}
		}
		private static EarnCoinManager s_objSingleton = null;
		public void DataClear() {
			// Drops the singleton, so the next Instance access builds a new manager with a new
			// claimed-ID wrapper and no offer list.
			s_objSingleton = null;
		}
		#endregion singleton.

		//////////////////
		// interfaces. //
		/////////////////////////////////////////////////////////////////////////////////////
		private System.Collections.Generic.List<EarnCoinData> m_aData = null;
		public System.Collections.Generic.List< EarnCoinData > EarnCoinDataArray {
			get {
				return m_aData;
			}
		}

		private PlayerPrefsString m_ppstrAlreadyGetIDList = null;
		private string AlreadyGetIDListString {
			get {
				return m_ppstrAlreadyGetIDList.Value;
			}
		}

		public void SetData( System.Collections.Generic.List<EarnCoinData> aData ) {
			if( aData == null ) {
				if( m_aData != null ) {
					m_aData.Clear();
				}
				return;
			}

			System.Collections.Generic.List<EarnCoinData> availableList = new System.Collections.Generic.List<EarnCoinData>();

			// For example, "a,b" gives ["a", "b"]. An empty stored string splits into one empty
			// entry, which matches no non-empty ID.
			string[] alreadyGetIDList = AlreadyGetIDListString.Split(',');
			foreach( var objEach in aData ) {
				// A row is kept only if it is flagged 1 and its ID is not yet in the claimed list.
				if( objEach.Available == 1 ) {
					if( System.Array.Exists( alreadyGetIDList, (strEach) => strEach == objEach.ID ) == false ) {
						availableList.Add( objEach );
					}
				}
			}
			m_aData = availableList;
		}

		public void Get( EarnCoinData objData ) {
			tangent.tomrun.item.Inventory.Instance.AddItem( (tangent.tomrun.item.ITEM_PREDEFINED_ID)System.Enum.Parse(typeof(tangent.tomrun.item.ITEM_PREDEFINED_ID), objData.RewardItemID), objData.RewardItemCount );
			
			string strAdd = string.Empty;
			// The comma is added only when something is already stored: "" becomes "a", and "a"
			// becomes "a,b".
			if( AlreadyGetIDListString != string.Empty ) {
				strAdd += ",";
			}
			strAdd += objData.ID;

			m_ppstrAlreadyGetIDList.SetValue( AlreadyGetIDListString + strAdd ); 
		}
	}
}
