using System;

using tangent.tomrun.item;

namespace tangent.tomrun.data
{
	/// <summary>
	/// Vehicle option parsed from one CSV row; PaymentType must name an ITEM_PREDEFINED_ID or
	/// construction throws.
	/// </summary>
	public class VehicleOptionData
	{
		public static char[]	multipleSkillDelimiterCharList	= { ';' };

		////Private Member///////
		private int m_vehicleID;
		private string m_prefabUIModelFile;
		private string m_prefabGameModelFile;

		private int m_price;
		private ITEM_PREDEFINED_ID m_paymentType;

		private VehicleSkillType m_skillType;

		//==============================================================
		public VehicleOptionData(VehicleDataFromCSV _objCsv)
		{
			m_vehicleID = _objCsv.VehicleID;
			m_prefabUIModelFile = _objCsv.PrefabUIModelFile;
			m_prefabGameModelFile = _objCsv.PrefabGameModelFile;
			m_paymentType = (ITEM_PREDEFINED_ID)Enum.Parse(typeof(ITEM_PREDEFINED_ID), _objCsv.PaymentType, false);
			m_price = _objCsv.Price;

			// With an empty Skills cell m_skillType keeps the enum's default value.
			if (_objCsv.Skills != null && _objCsv.Skills.Length > 0)
			{
				// The whole cell is parsed as a single skill name; the ';' delimiter list is not
				// applied here.
				m_skillType = (VehicleSkillType)Enum.Parse(typeof(VehicleSkillType), _objCsv.Skills, false);
			}
		}

		public int VehicleID { get { return m_vehicleID; } }
		public string PrefabUIModelFile { get { return m_prefabUIModelFile; } }
		public string PrefabGameModelFile { get { return m_prefabGameModelFile; } }

		public int Price { get { return m_price; } }
		public ITEM_PREDEFINED_ID PaymentType { get { return m_paymentType; } }

		public VehicleSkillType SkillType { get { return m_skillType; } }
	}

	/// <summary>
	/// AddOption replaces the existing option, so each vehicle holds at most one.
	/// </summary>
	public class VehicleData
	{
		////Private Member///////
		private int m_ID;
		private string m_displayString;

		private VehicleOptionData m_option;

		//==============================================================
		public VehicleData(int _ID)
		{
			m_ID = _ID;
		}

		public int ID { get { return m_ID; } }

		public string DisplayString
		{
			get
			{
				return m_displayString;
			}

			internal set
			{
				m_displayString = value;
			}
		}

		//==============================================================
		public void AddOption(VehicleOptionData _optionData)
		{
			m_option = _optionData;
		}

		//==============================================================
		public VehicleOptionData GetOption()
		{
			return m_option;
		}
	}

	/// <summary>
	/// Filled by CSV2Class; property names must match the CSV headers.
	/// </summary>
	public class VehicleDataFromCSV : CSV2ClassBase
	{
		//==============================================================
		public VehicleDataFromCSV()
		{
		}
		public int VehicleID { get; private set; }
		public int Index { get; private set; }

		public string PrefabUIModelFile { get; private set; }
		public string PrefabGameModelFile { get; private set; }
		public string PaymentType { get; private set; }
		public int Price { get; private set; }
		public string Skills { get; private set; }
	}

	public class VehicleDataStringLoader : DataLoader
	{
		public VehicleDataStringLoader()
		{
		}

		public void DataClear()
		{
		}

		//==============================================================
		public void SetData(string strCSV)
		{
			// Rows are keyed by vehicle ID and handed to VehicleDataManager to fill display
			// strings.
			CSV2Class<DisplayStringCSV> objCSV2Class = new CSV2Class<DisplayStringCSV>();
			objCSV2Class.Load(strCSV);

			// Key는 Vehicle ID이다.
			VehicleDataManager.Instance.ApplyDisplayString(objCSV2Class.All);
		}
	}
}
