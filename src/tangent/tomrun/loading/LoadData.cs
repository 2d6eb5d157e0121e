/*
 * Loads the data tables from Resources in one synchronous pass. StartLoadData pairs each resource
 * path with the loader that parses it, clears every loader, then hands each one the text of its
 * asset, touches the player profile and calls the finish callback. Game and Str turn a data id
 * into a GameData/ or StringData/ path by its integer value.
 */
using System;
using UnityEngine;
using tangent.tomrun.data;
using tangent.tomrun.item;

namespace tangent.tomrun.loading
{
	/// <summary>
	/// Loads every data table from Resources (GameData/, InGameData/, StringData/ + gid) through its loader. TIP and
	/// EARLY_UI are already loaded by DisplayStringManager.Setup.
	/// </summary>
	public class LoadData : MonoBehaviour
	{
		/// <summary>
		/// Clears every table before filling any (the two mystery-box loaders clear each other's tables), fills tables
		/// before their strings, then calls _onFinish.
		/// </summary>
		public void StartLoadData(Action _onFinish)
		{
			(string, DataLoader)[] arrTable =
			{
				(Game(DataGID.GameDataGID.ITEM), ItemDataManager.Instance),
				(Game(DataGID.GameDataGID.INSTANT_ITEM_DURATION), InstantItemDurationDataManager.Instance),
				(Game(DataGID.GameDataGID.CHARACTER), CharacterDataManager.Instance),
				(Game(DataGID.GameDataGID.COSTUME), CostumeDataManager.Instance),
				(Game(DataGID.GameDataGID.VEHICLE), VehicleDataManager.Instance),
				(Game(DataGID.GameDataGID.TOY), ToyDataManager.Instance),
				(Game(DataGID.GameDataGID.PRODUCT), ProductDataManager.Instance),
				(Game(DataGID.GameDataGID.MYSTERY_BOX), new MysteryBoxDataLoader(ITEM_PREDEFINED_ID.T_RANDOM_BOX)),
				(Game(DataGID.GameDataGID.SUPER_MYSTERY_BOX), new MysteryBoxDataLoader(ITEM_PREDEFINED_ID.T_SUPER_RANDOM_BOX)),
				(Game(DataGID.GameDataGID.ETC_CONFIG), new EtcConfigDataLoader()),
				(Game(DataGID.GameDataGID.DAILY_MISSION), DailyMissionDataManager.Instance),
				(Game(DataGID.GameDataGID.DAILY_MISSION_REWARD), new DailyMissionRewardLoader()),
				(Game(DataGID.GameDataGID.EARN_COIN), new EarnCoinDataLoader()),
				(Game(DataGID.GameDataGID.WEEKLY_EVENT), WeeklyEventManager.Instance),
				(Game(DataGID.GameDataGID.ACHIEVEMENT), new AchievementDataLoader()),
				(Game(DataGID.GameDataGID.MISSIONSET), new MissionDataLoader<MissionSetData>(MissionManager.Instance.SetMissionSetData)),
				(Game(DataGID.GameDataGID.MISSION), new MissionDataLoader<MissionData>(MissionManager.Instance.SetMissionData)),
				("InGameData/" + (int)DataGID.InGameDataGID.PLATFORM_DATA, new PlatformDataLoader()),
				("InGameData/" + (int)DataGID.InGameDataGID.PATTERNITEM_DATA, PatternItemDataManager.Instance),
				("InGameData/" + (int)DataGID.InGameDataGID.CONFING, new TomInGameConfig()),
				(Str(DataGID.StringDataGID.UI), new DisplayStringDataLoader(DataGID.StringDataGID.UI, DISPLAYSTRING_CATEGORY_TYPE.UI)),
				(Str(DataGID.StringDataGID.ITEM), new ItemStringLoader()),
				(Str(DataGID.StringDataGID.CHARACTER_NAME), CharacterNameManager.Instance),
				(Str(DataGID.StringDataGID.COSTUME_NAME), CostumeNameManager.Instance),
				(Str(DataGID.StringDataGID.VEHICLE_NAME), new VehicleDataStringLoader()),
				(Str(DataGID.StringDataGID.PRODUCT), new ProductDataStringLoader()),
				(Str(DataGID.StringDataGID.ACHIEVEMENT), new AchievementStringLoader()),
				(Str(DataGID.StringDataGID.MISSION), new MissionDataLoader<DisplayStringCSV>(MissionManager.Instance.SetMissionStringData)),
				(Str(DataGID.StringDataGID.COUNTRY), new CountryDataLoader()),
			};

			// Clearing is a pass of its own ahead of all loading; clearing inside the load loop
			// would let a later loader's clear wipe tables an earlier loader had already filled.
			foreach ((string, DataLoader) table in arrTable)
			{
				table.Item2.DataClear();
			}
			foreach ((string, DataLoader) table in arrTable)
			{
				// Resources.Load gives null for a missing path, and the as cast gives null for an
				// asset that is not text. Either way the table is logged and skipped, leaving that
				// loader cleared but empty, and the remaining tables still load.
				TextAsset objTextAsset = Resources.Load(table.Item1) as TextAsset;
				if (objTextAsset == null)
				{
					Debug.LogError("LoadData : no table " + table.Item1);
					continue;
				}
				table.Item2.SetData(objTextAsset.text);
			}

			// The player's profile with its owned characters and vehicles, created while PlayerPrefs writes are held.
			_ = MyInfo.Instance;

			// Called on the same call stack once every table is done; it must not be null. An
			// exception from any SetData stops the loop and this call is never reached.
			_onFinish();
		}

		private static string Game(DataGID.GameDataGID _gid)
		{
			// An id whose integer value is 3 gives the path GameData/3; the enum member's name
			// plays no part.
			return "GameData/" + (int)_gid;
		}

		private static string Str(DataGID.StringDataGID _gid)
		{
			return "StringData/" + (int)_gid;
		}
	}
}
