/*
 * Saves the current mission set and its missions' progress as one versioned text value under the
 * MissionProgress key, and rebuilds the set from that value. Save writes a version number, a comma
 * and then a version-1 payload. Load reads the number before the first comma and passes the rest
 * to the reader for that version. A completed mission is written as -1. On load, that mission
 * becomes complete at its full count, and so does any mission whose saved progress already reaches
 * that count.
 */
using UnityEngine;
using System;
using tangent.gamelib.usertask;

namespace tangent.tomrun.data
{
	class MissionSerializer
	{
		/// <summary>
		/// Sentinel stored in place of a progress count for a finished mission.
		/// </summary>
		const int PROGRESS_COUNT_VALUE_FOR_COMPLTET = -1;
		const string SAVE_TEMPLATE = "{0},{1}";	// CURRENT_VERSION / Non Encypt
		const int CURRENT_VERSION = 1;

#region Version1
		/// <summary>
		/// Version-1 payload: set index, then the progress of missions 0, 1 and 2.
		/// </summary>
		const string SAVE_FORMAT_TEMPLATE_VERSION_1 = "{0},{1},{2},{3}";
		/// <summary>
		/// The field initializer registers this container with PlayerPrefsManager when the
		/// serializer is built. An empty value means nothing has been saved yet.
		/// </summary>
		PlayerPrefsString m_ppsSaveData = PlayerPrefsString.Create("MissionProgress", string.Empty);
		#endregion Version1

		internal MissionSerializer()
		{
		}

		internal void Save(MissionSet _currentMissionSet)
		{
			string strMissionSetIndex = _currentMissionSet.Index.ToString();
			// Exactly three missions are written. Example: set 4 with progress 3, done, 7 is saved
			// as "1,4,3,-1,7" once the version prefix is added.
			string strSavedData = string.Format(SAVE_FORMAT_TEMPLATE_VERSION_1, 
				strMissionSetIndex, 
				_currentMissionSet.MissionList[ 0 ].IsComplete ? PROGRESS_COUNT_VALUE_FOR_COMPLTET : _currentMissionSet.MissionList[ 0 ].ProgressCount,
				_currentMissionSet.MissionList[ 1 ].IsComplete ? PROGRESS_COUNT_VALUE_FOR_COMPLTET : _currentMissionSet.MissionList[ 1 ].ProgressCount,
				_currentMissionSet.MissionList[ 2 ].IsComplete ? PROGRESS_COUNT_VALUE_FOR_COMPLTET : _currentMissionSet.MissionList[ 2 ].ProgressCount
				);

			string strSavedDataVersion1 = string.Format( SAVE_TEMPLATE, CURRENT_VERSION, strSavedData );

			m_ppsSaveData.SetValue( strSavedDataVersion1 );
		}

		internal MissionSet Load( MissionSet[] _missionSetList )
		{
			MissionSet objReturnMissionSet = null;

			string strSavedData = m_ppsSaveData.Value;
			// With no save, the first set in the list is activated and returned.
			if( strSavedData == null || strSavedData.Length == 0 )
			{
				objReturnMissionSet = _missionSetList[ 0 ];
				objReturnMissionSet.Activate();
			}
			else
			{
				// Only the text before the first comma is the version. Commas inside the payload
				// are left for the version reader.
				int nDividerPoint = strSavedData.IndexOf( "," );

				int nSaveVersion = Convert.ToInt32( strSavedData.Substring( 0, nDividerPoint ) );
				string strSaveData = strSavedData.Substring( nDividerPoint + 1);
				// A version other than 1 leaves the result null.
				switch (nSaveVersion)
				{
					case 1:
					objReturnMissionSet = Load_Version_1( strSaveData, _missionSetList );
					break;
				}
			}
			return objReturnMissionSet;
		}

		private MissionSet Load_Version_1( string _savedPayload, MissionSet[] _missionSetList )
		{
			// Example: "4,3,-1,7" gives set index 4 and progress values 3, -1 and 7.
			string[] arryMissionSetDivide = _savedPayload.Split( new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries );
			int nMissionSetIndex = Convert.ToInt32( arryMissionSetDivide[ 0 ] );
			const int MISSION_COUNT = 3;
			long[] arryMissionData = new long[ MISSION_COUNT ]; 
			for( int i = 0; i < MISSION_COUNT; i++ )
			{
				arryMissionData[i] = Convert.ToInt64( arryMissionSetDivide[ i + 1 ] );
			}
			MissionSet objReturnMissionSet = MissionManager.Instance.GetMissionSet( nMissionSetIndex );

			int nCompleteMissionCount = 0;
			Mission[] arryMission = objReturnMissionSet.MissionList;
			for( int i = 0; i < arryMission.Length; i++ )
			{
				Mission objCurrentMission = arryMission[ i ];
				UserTask.STATE_TYPE eState = UserTask.STATE_TYPE.ACTIVE;
				long lCurrentProgressCount = arryMissionData[ i ];
				// The -1 sentinel, or progress at or past the goal, is clamped to CompleteCount
				// and marked complete. With a goal of 5, a saved 7 loads as 5, complete.
				if( lCurrentProgressCount == PROGRESS_COUNT_VALUE_FOR_COMPLTET || lCurrentProgressCount >= objCurrentMission.CompleteCount )
				{
					lCurrentProgressCount = objCurrentMission.CompleteCount;
					eState = UserTask.STATE_TYPE.COMPLETE;
					nCompleteMissionCount++;
				}
				objCurrentMission.UpdateState(lCurrentProgressCount, eState);
			}
			// Runs after every mission state is set, so the set's count reflects the loaded
			// states.
			objReturnMissionSet.UpdateCompleteCount();

			return objReturnMissionSet;
		}
	}
}
