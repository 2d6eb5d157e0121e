/*
 * Links the game to the social platform. It signs the player in through Google Play Games, reports
 * achievement progress and leaderboard scores, and saves or loads SharedData.Instance.localDatas,
 * either as a cloud saved game or, in iOSSaveAndLoad, through KeyChainBinding. The UI calls and
 * SaveAndLoadData sign in first when no user is authenticated, and continue only if that succeeds.
 * SaveAndLoadData stores the caller's callback and direction in shared fields and opens the
 * snapshot; OnSavedGameOpened then routes to SaveGame or LoadGame, whose completion handlers pass
 * the final result to that stored callback. Stored data is the JSON text of localDatas passed
 * through RC4Crypt, written as UTF-8 bytes.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms.GameCenter;
using GooglePlayGames;
using JsonFx.Json;
using System.Text;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

public class GameCenterManager : MonoBehaviour
{
    /// <summary>
    /// Assigned only by Awake, and only while still null, so a later manager's Awake does not
    /// replace the first one.
    /// </summary>
    public static GameCenterManager Instance;
    /// <summary>
    /// The same snapshot name is used by every open request and both path strings, so save and load
    /// address one slot.
    /// </summary>
    private const string m_saveFileName = "puppy_dog_data.bin";

    void Awake()
    {
        // A second manager is not destroyed here; it just stays out of Instance while the first
        // persists across scene loads.
        if (GameCenterManager.Instance == null)
        {
            GameCenterManager.Instance = this;
            DontDestroyOnLoad(GameCenterManager.Instance);
        }
    }

    public void PlatformLogin(System.Action<bool> callBack)
    {
        // Saved games must be enabled in this configuration before Activate, because
        // SaveAndLoadData uses the SavedGame client of the active PlayGamesPlatform. Each call
        // repeats the initialization.
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().EnableSavedGames().Build();
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate();
        GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);

        Social.localUser.Authenticate((bool success) =>
        {
            // The outcome is persisted as LoginType: 0 after a successful sign-in, 1 after a
            // failed one.
            TLog.LogError("Platform Login !!!!!!! : " + success);
            if (success)
            {
                PlayerPrefs.SetInt("LoginType", 0);
            }
            else
            {
                PlayerPrefs.SetInt("LoginType", 1);
            }

            // The shared flag is set before the callback runs, so the callback already sees the
            // new sign-in state; a null callback is allowed.
            SharedData.Instance.isPlatformLogin = success;
            if (callBack != null)
                callBack(success);
        });
    }

    public void PlatformLogout()
    {
        // Without an authenticated user nothing happens; the cast expects the PlayGamesPlatform
        // made active by PlatformLogin.
        if (Social.localUser.authenticated)
        {
            ((PlayGamesPlatform)Social.Active).SignOut();
        }
    }

    /// <summary> 함수 설명 .</summary>
    ///<param name="_eventTypeID">유저 이벤트 타입ID</param>
    ///<param name="score">정보값
    ///- COMPLETE_SUB_MISSION(1) : exp
    ///- COMPLETE_DAILY_MISSION(27) : exp
    ///- OBTAIN_COSTUME(4) : cnt
    ///- USE_ITEM_CONSECUTIVE_MILLISECOND : ms값
    ///- AWARD_HUNTER : cnt
    ///</param>
    public void UnlockAchievement(tangent.tomrun.data.USERTASK_EVENT_TYPE _eventTypeID, int score)
    {
        // When not signed in the report is dropped, not queued for a later login.
        if (!Social.localUser.authenticated)
        {
            return;
        }

        // Each listed event type maps to one achievement ID, and score is sent unchanged as its
        // progress; any other event type reports nothing.
        switch (_eventTypeID)
        {
            case tangent.tomrun.data.USERTASK_EVENT_TYPE.COMPLETE_SUB_MISSION:
                Social.ReportProgress("YOUR_ACHIEVEMENT_ID_1", score, null);      // 모험가
                break;
            case tangent.tomrun.data.USERTASK_EVENT_TYPE.COMPLETE_DAILY_MISSION:
                Social.ReportProgress("YOUR_ACHIEVEMENT_ID_2", score, null);     // 매일매일
                break;
            case tangent.tomrun.data.USERTASK_EVENT_TYPE.OBTAIN_COSTUME:
                Social.ReportProgress("YOUR_ACHIEVEMENT_ID_3", score, null);     // 패션리더
                break;
            
            case tangent.tomrun.data.USERTASK_EVENT_TYPE.USE_ITEM_CONSECUTIVE_MILLISECOND:
                Social.ReportProgress("YOUR_ACHIEVEMENT_ID_4", score, null);    // 마법사
                break;
            case tangent.tomrun.data.USERTASK_EVENT_TYPE.AWARD_HUNTER:
                Social.ReportProgress("YOUR_ACHIEVEMENT_ID_5", score, null);      // 사냥꾼
                break;
        }
    }

    public void ShowAchievementUI()
    {
        if (!Social.localUser.authenticated)
        {
            // Signs in first and opens the achievements UI only on success; a failed sign-in shows
            // nothing.
            PlatformLogin((bool isSuccess) =>
            {
                if (isSuccess)
                {
                    Social.ShowAchievementsUI();
                }
            });
        }
        else
        {
            Social.ShowAchievementsUI();
        }
    }

    public void ReportScore(int score)
    {
        if (!Social.localUser.authenticated)
        {
            // Unlike the Show methods, reporting never triggers a sign-in.
            return;
        }

        // Every score goes to one leaderboard ID, and the success result is ignored.
        Social.ReportScore(score, "YOUR_LEADERBOARD_ID", (bool success) =>
        {
        });
    }

    public void ShowLeaderboardUI()
    {
        if (!Social.localUser.authenticated)
        {
            // Same sign-in-then-show pattern as ShowAchievementUI, for the leaderboard.
            PlatformLogin((bool isSuccess) =>
            {
                if (isSuccess)
                {
                    Social.ShowLeaderboardUI();
                }
            });
        }
        else
        {
            Social.ShowLeaderboardUI();
        }
    }

    /// <summary>
    /// Only one request is tracked at a time: each SaveAndLoadData call replaces this callback,
    /// which the asynchronous handlers invoke at the end.
    /// </summary>
    System.Action<bool> m_callBack;
    /// <summary>
    /// true for a save and false for a load; OnSavedGameOpened and iOSSaveAndLoad branch on it.
    /// </summary>
    public bool isSave = false;

    public void SaveAndLoadData(bool _isSave, System.Action<bool> callBack)
    {
        // Both fields are set before any asynchronous work starts, because the handlers read them
        // later instead of receiving them as arguments.
        m_callBack = callBack;
        isSave = _isSave;
        if (!Social.localUser.authenticated)
        {
            // The snapshot is opened from the cache or the network, and conflicting copies are
            // resolved by keeping the one with the longest play time.
            PlatformLogin((bool isSucceess) =>
            {
                if (isSucceess)
                {
                    ((PlayGamesPlatform)Social.Active).SavedGame.OpenWithAutomaticConflictResolution(m_saveFileName, DataSource.ReadCacheOrNetwork,
                        ConflictResolutionStrategy.UseLongestPlaytime, OnSavedGameOpened);
                }
                else
                {
                    // The parameter is the same delegate just stored in m_callBack, so a failed
                    // sign-in reports false without opening anything.
                    if (callBack != null)
                        callBack(false);
                }
            });
        }
        else
        {
            ((PlayGamesPlatform)Social.Active).SavedGame.OpenWithAutomaticConflictResolution(m_saveFileName, DataSource.ReadCacheOrNetwork,
                ConflictResolutionStrategy.UseLongestPlaytime, OnSavedGameOpened);
        }
        
    }

    void iOSSaveAndLoad()
    {
        string uuidStr;
        string safeKey;
        string result;
        bool bLoaded = false;

        TLog.LogError("iOSSaveAndLoad : " + isSave);

        // A save writes safeKey and the encrypted data joined by '|' under uuidStr, then reads the
        // keychain back and counts a non-empty result as success.
        if (isSave)
        {
            KeyChainBinding.GetKeyChainData(out uuidStr, out safeKey, out result);

            // If either keychain value is empty, SK and the device identifier are used instead, so
            // a first save still has an identity to write under.
            if (string.IsNullOrEmpty(uuidStr) || string.IsNullOrEmpty(safeKey))
            {
                uuidStr = SK;
                safeKey = SystemInfo.deviceUniqueIdentifier;
            }


            string _path = Application.persistentDataPath + "/" + m_saveFileName;

            string GD = JsonWriter.Serialize(SharedData.Instance.localDatas);
            string encGD = RC4Crypt.EncryptRC4(GD);
            KeyChainBinding.SetKeyChainData(uuidStr, string.Format("{0}|{1}", safeKey, encGD));

            KeyChainBinding.GetKeyChainData(out uuidStr, out safeKey, out result);

            if (string.IsNullOrEmpty(result))
                bLoaded = false;
            else
                bLoaded = true;

            if (m_callBack != null)
                m_callBack(bLoaded);
        }
        else
        {
            // A load counts as successful only when the keychain returns a non-empty result.
            KeyChainBinding.GetKeyChainData(out uuidStr, out safeKey, out result);
            if (string.IsNullOrEmpty(result))
                bLoaded = false;
            else
                bLoaded = true;

            if (bLoaded)
            {
                string decGD = RC4Crypt.DecryptRC4(result);
                // localDatas is replaced wholesale by the decoded dictionary, so keys absent from
                // the stored data disappear.
                SharedData.Instance.localDatas = (System.Collections.Generic.Dictionary<string, System.Object>)JsonReader.Deserialize(decGD, typeof(System.Collections.Generic.Dictionary<string, System.Object>));
            }
            if (m_callBack != null)
                m_callBack(bLoaded);
        }
    }

    const string SK = "YOUR_KEYCHAIN_KEY";

    void SaveGame(ISavedGameMetadata data)
    {
        ISavedGameClient savedGameClient = GooglePlayGames.PlayGamesPlatform.Instance.SavedGame;
        // The metadata update sets no fields, so the commit changes only the data.
        SavedGameMetadataUpdate updatedMetadata = new SavedGameMetadataUpdate.Builder().Build();


        string _path = Application.persistentDataPath + "/" + m_saveFileName;

        string GD = JsonWriter.Serialize(SharedData.Instance.localDatas);
        string encGD = RC4Crypt.EncryptRC4(GD);


        // SavedGameLoaded undoes exactly these steps in reverse: UTF-8 decode, then decrypt, then
        // JSON.
        byte[] savedData = Encoding.UTF8.GetBytes(encGD);

        savedGameClient.CommitUpdate(data, updatedMetadata, savedData, OnSavedGameWritten);
    }

    void LoadGame(ISavedGameMetadata data)
    {
        ((PlayGamesPlatform)Social.Active).SavedGame.ReadBinaryData(data, SavedGameLoaded);
    }

    void OnSavedGameOpened(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        // Any status other than Success reports false to the stored callback without reading or
        // writing.
        if (status == SavedGameRequestStatus.Success)
        {
            // handle reading or writing of saved game.
            if (!isSave)
            {
                LoadGame(game);
            }
            else
            {
                SaveGame(game);
            }
        }
        else
        {
            // handle error
            if (m_callBack != null)
                m_callBack(false);
        }
    }

    void OnSavedGameWritten(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        // This ends a save: the callback gets true only when the commit status is Success.
        if (m_callBack != null)
            m_callBack(status == SavedGameRequestStatus.Success);
    }

    private void SavedGameLoaded(SavedGameRequestStatus status, byte[] loadData)
    {
        // A game never saved opens as an empty snapshot: no data, as on iOS.
        bool bLoaded = status == SavedGameRequestStatus.Success && loadData.Length > 0;
        if (bLoaded)
        {
            // The bytes are decoded as UTF-8, decrypted with RC4Crypt.DecryptRC4 and parsed into a
            // string-keyed dictionary that replaces localDatas.
            string load = Encoding.UTF8.GetString(loadData);

            string decGD = RC4Crypt.DecryptRC4(load);

            SharedData.Instance.localDatas = (System.Collections.Generic.Dictionary<string, System.Object>)JsonReader.Deserialize(decGD, typeof(System.Collections.Generic.Dictionary<string, System.Object>));
        }

        if (m_callBack != null)
            m_callBack(bLoaded);
    }

    public System.Action<SavedGameRequestStatus, byte[]> OnSavedGameDataReadComplete;
    public System.Action<SavedGameRequestStatus, ISavedGameMetadata> OnSavedGameDataWrittenComplete;
}
