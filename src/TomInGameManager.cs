/*
 * Runs the game scene around one TomRunnerController and a TomFriendController. It registers
 * itself as InGameManager.Instance in Awake and reacts to UI, lobby, resource and inventory
 * events. It moves the shared state through INITIALIZED, LOBBY, START_INGAME, PLAYING and
 * GAME_END, and loads character, board and toy models through ResourceManager. While PLAYING,
 * Update tracks run time, expires the mega head start and lets DynamicPlatform check patterns, and
 * in every state it applies camera shake. Pickups, score, deaths and player actions are passed on
 * to GameUIManager, GameDataManager and UserTaskManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Security.Permissions;
using tangent.tomrun.resource;
using tangent.tomrun.data;
using tangent.tomrun.item;
using tangent.tomrun.ad;
using tangent.tomrun.ui.lobby;
using tangent.tomrun.ui;
using tangent.tomrun.ui.game;
using tangent.tomrun.sound;

public class TomInGameManager : InGameManager
{
    private Animator m_ani;
    public TomRunnerController m_runner;
    public TomFriendController m_friend;
    public GameObject i_objToyHolder;
    public SkyboxCamera skyboxCamera;
    public Camera m_mainCamera;
    public Transform m_cameraShaker;
    public AnimationCurve m_busShiftingCurve;
    public float m_StartGameTime = 0f;

    public Animator m_adDiamond;

    private float m_prevRunnerZ;
    public Transform m_bumpPosition;

    GameUIManager gameUIManager { get { return GameUIManager.Instance; } }
    UserTaskManager taskManager { get { return UserTaskManager.Instance; } }

    private bool m_lobbyIsShowing = false;

    private void Awake()
    {
        Instance = this;
        m_ani = gameObject.GetComponentInChildren<Animator>();
        GameUIManager.OnStartRunning += StartGame;
        GameUIManager.OnResumeRunning += OnResumeRunning;
        GameUIManager.OnPauseRunning += OnPauseRunning;
        // Creating this delegate needs m_runner assigned before Awake; item expiry from the UI
        // goes straight to the runner.
        GameUIManager.OnExpireRunningItem += m_runner.OnExpireRunningItem;
        ResourceManager.Instance.OnUIStartUsingCharacterModels += OnUIStartUsingCharacterModels;
        ResourceManager.Instance.OnUIEndUsingCharacterModels += OnUIEndUsingCharacterModels;
        UIManager.OnStartLobby += OnStartLobby;
        GameUIManager.OnContinueRunning += OnContinueRunning;

        LobbyUIManager.Event_OnLobbyMainShow += Event_OnLobbyMainShow;
        LobbyUIManager.Event_OnLobbyMainHide += Event_OnLobbyMainHide;

        // Each consumed mega head start extends the current boost through OnMegaHeadStart.
        Inventory.Instance.EventManager.AddListener(InventoryEventType.CONSUME, ITEM_PREDEFINED_ID.T_MEGA_HEAD_START, OnMegaHeadStart);
    }

    void HandleOnStartLobby()
    {
    }

    void Event_OnLobbyMainShow()
    {
        m_lobbyIsShowing = true;
        LookAtController.SetInteractionEnable(true);
    }

    void Event_OnLobbyMainHide()
    {
        m_lobbyIsShowing = false;
        LookAtController.SetInteractionEnable(false);
    }

    /// <summary>
    /// When false, recording does not focus the runner and replay does not make it speak.
    /// </summary>
    private bool listeningEnable = true;
    public void SetListeningMode(bool on)
    {
        listeningEnable = on;
    }
    
    /// <summary>
    /// Plays the diamond leaving animation and turns listening off for about 3.3 s in total before
    /// turning it back on.
    /// </summary>
    IEnumerator LobbyAdAnimationProcess()
    {
        SetListeningMode(false);
        m_adDiamond.Play("diamond_away", 0, 0f);
        yield return new WaitForSeconds(0.3f);

        yield return new WaitForSeconds(3f);

        SetListeningMode(true);
    }

    void Start()
    {
        InitRunner();

        // Only a fresh INVALID state is advanced, so a state already set by another path is kept.
        if (GetState() == InGameManager.STATE.INVALID)
        {
            SetState(InGameManager.STATE.INITIALIZED);
        }
    }

    private float shakingTime = 0f;
    private Vector3 shakingAmount;

    /// <summary>
    /// Update consumes this time, offsetting each axis by up to the matching component of amount.
    /// </summary>
    public void ShakeCamera(float time, Vector3 amount)
    {
        shakingTime = time;
        shakingAmount = amount;
    }

    public void EarthquakeAttack()
    {
        if (m_friend)
        {
            if (!m_friend.isDead)
            {
                // The friend is shaken only when it is alive and less than 0.5 units from the
                // runner along x.
                if (Mathf.Abs(m_friend.GetPlatformPos().x - m_runner.GetPlatformPos().x) < 0.5f)
                {
                    m_friend.Shaked();
                }
            }
        }
    }

    /// <summary>
    /// A non-zero duration cross-fades; zero restarts the state from time 0.
    /// </summary>
    public void PlayAnimation(string anim, float transitionDuration = 0f)
    {
        if (transitionDuration != 0f)
        {
            m_ani.CrossFade(anim, transitionDuration);
        }
        else
        {
            m_ani.Play(anim, -1, 0f);
        }
    }

    public void SetAnimatorInt(string param, int value)
    {
        m_ani.SetInteger(param, value);
    }

    /// <summary>
    /// Sets a bool parameter, so it stays set until changed.
    /// </summary>
    public void SetAnimationTrigger(string parm, bool isTrigger)
    {
        m_ani.SetBool(parm, isTrigger);
    }

    public void StopAllAnimations()
    {

    }

    void OnResumeRunning()
    {
        InGameTimeManager.Instance.Resume();
    }

    void OnPauseRunning()
    {
        InGameTimeManager.Instance.Pause();
    }

    public void AttachToy()
    {
        ITEM_PREDEFINED_ID toyID = (ITEM_PREDEFINED_ID)MyInfo.Instance.CurrentDogtoyID;

        m_friend.gameObject.SetActive(true);

        GameObject model = ResourceManager.Instance.AcquireGameToyModel(this, toyID);
        m_friend.InitModel(model, (int)toyID, 0, i_objToyHolder);
    }

    public void ToyRunning()
    {
        m_friend.SetFriendAndStartRunning(m_runner.GetPlatformPos().z + 50f);
    }

    public void NewFriendEncounter()
    {
        // Picks one of three characters other than the player's. A roll equal to the current ID
        // moves to the next ID with wrap-around, e.g. current 2 and roll 2 gives 0, and the
        // costume is 0 to 4.
        int characterCount = 3;

        int nextFriendCharacterID = Random.Range(0, characterCount);
        if (nextFriendCharacterID == MyInfo.Instance.CurrentCharacterID)
        {
            nextFriendCharacterID = (nextFriendCharacterID + 1) % characterCount;
        }

        InitFriend(nextFriendCharacterID, Random.Range(0, 5));
    }

    void Update()
    {
        switch (GetState())
        {
            case InGameManager.STATE.LOBBY:
                break;

            case InGameManager.STATE.PLAYING:
                // Remove the mega head start item if the time is met
                if (m_megaHeadStartItemEndTime != 0f && m_megaHeadStartItemEndTime <= Time.time)
                {
                    m_megaHeadStartItemEndTime = 0f;
                    m_megaHeadUseCount = 0;

                    OnExpireRunningItem((int)ITEM_PREDEFINED_ID.T_MEGA_HEAD_START);
                }

                if (!m_runner.IsGoldPocket)
                {
                    // Run time does not count time spent in gold pocket mode.
                    m_StartGameTime += Time.deltaTime;
                }

                DynamicPlatform.Instance.CheckPattern();

                break;
        }

        // Shake Camera
        if (!InGameTimeManager.Instance.IsPaused() && shakingTime > 0f)
        {
            shakingTime -= Time.deltaTime;

            // Each axis gets a uniform random offset between minus and plus its amount, chosen
            // anew each frame; when paused or out of time the shaker returns to zero.
            Vector3 shakingA = new Vector3(Mathf.Lerp(-shakingAmount.x, shakingAmount.x, Random.Range(0f, 1f)),
                                            Mathf.Lerp(-shakingAmount.y, shakingAmount.y, Random.Range(0f, 1f)),
                                            Mathf.Lerp(-shakingAmount.z, shakingAmount.z, Random.Range(0f, 1f)));
            m_cameraShaker.localPosition = shakingA;
        }
        else
        {
            m_cameraShaker.localPosition = Vector3.zero;
        }
    }

    public void PauseAndResumeTime(float pausingDuration)
    {
    }

    void OnStartLobby()
    {
        InGameTimeManager.Instance.Resume();
        SetState(InGameManager.STATE.LOBBY);
    }

    void OnContinueRunning()
    {
        SetState(InGameManager.STATE.PLAYING);
        // The state goes back to PLAYING before the runner is revived.
        m_runner.Revival();
    }

    int m_megaHeadUseCount;
    float m_megaHeadStartItemStartTime;
    float m_megaHeadStartItemEndTime;

    bool m_vehicleCanSuperJump;
    bool m_vehicleCanDoubleJujmp;
    bool m_vehicleCanGlide;
    int m_vehicleTrailType;

    void OnMegaHeadStart(Item objItem, long lUseCount)
    {
        // The duration counts from the first use in the current window: base, plus delta for every
        // use after the first. With base 10 and delta 5, the third use ends 20 s after the first
        // began.
        m_megaHeadUseCount++;

        if (m_megaHeadUseCount == 1)
        {
            m_megaHeadStartItemStartTime = Time.time;
        }

        float duratioin = 0f;
        if (m_megaHeadUseCount > 0)
        {
            duratioin += EtcConfigManager.Instance.GetFloat("MegaHeadStartDuration_Base");
        }
        if (m_megaHeadUseCount > 1)
        {
            duratioin += EtcConfigManager.Instance.GetFloat("MegaHeadStartDuration_Delta") * (m_megaHeadUseCount - 1);
        }
        m_megaHeadStartItemEndTime = m_megaHeadStartItemStartTime + duratioin;

        // The runner gets the time still left, not the full duration.
        m_runner.OnMegaHeadStart(m_megaHeadStartItemEndTime - Time.time);
    }

    /// <summary>
    /// Resets the boost and run-time counters, hides the friend, and passes through START_INGAME to
    /// PLAYING before reloading the runner models and clearing the friend record.
    /// </summary>
    public override void StartGame()
    {
        m_megaHeadStartItemStartTime = 0f;
        m_megaHeadStartItemEndTime = 0f;
        m_megaHeadUseCount = 0;
        m_StartGameTime = 0f;

        m_friend.gameObject.SetActive(false);
        SetState(InGameManager.STATE.START_INGAME);
        gameObject.SetActive(true);
        SetState(InGameManager.STATE.PLAYING);
        InitRunner();

        m_friendsRecord.Clear();
    }

    Queue<int> m_friendsRecord = new Queue<int>();

    void OnUIStartUsingCharacterModels()
    {
        //런너의 모델을 풀로 돌려보내고
        m_runner.ReleaseModel();
        m_friend.ReleaseModel();
    }

    /// <summary>
    /// Only the runner and its board are acquired again here; the friend gets a model again through
    /// AttachToy or InitFriend.
    /// </summary>
    void OnUIEndUsingCharacterModels()
    {
        InitRunner();
    }

    void InitRunner()
    {
        GameObject model = ResourceManager.Instance.AcquireGameCharacterModel(this, MyInfo.Instance.CurrentCharacterID, MyInfo.Instance.CurrentCostumeID);
        m_runner.InitModel(model, MyInfo.Instance.CurrentCharacterID, MyInfo.Instance.CurrentCostumeID, null);

        GameObject boardModel = ResourceManager.Instance.AcquireGameVehicleModel(this, MyInfo.Instance.CurrentVehicleID, 0);

        // These capability flags are reset to false and 0 on every call, and they are what the
        // CanCurrentVehicle and trail getters below return.
        m_vehicleCanSuperJump = false;
        m_vehicleCanDoubleJujmp = false;
        m_vehicleCanGlide = false;
        m_vehicleTrailType = 0;
        VehicleState vehicleState = VehicleInventory.Instance.GetVehicleState(MyInfo.Instance.CurrentVehicleID);

        m_runner.InitBoard(boardModel);
    }

    public bool CanCurrentVehicleSuperJump()
    {
        return m_vehicleCanSuperJump;
    }

    public bool CanCurrentVehicleDoubleJump()
    {
        return m_vehicleCanDoubleJujmp;
    }

    public bool CanCurrentVehicleGlide()
    {
        return m_vehicleCanGlide;
    }

    public int GetCurrentVehicleTrailType()
    {
        return m_vehicleTrailType;
    }

    void InitFriend(int friendCharacterID, int costumeID)
    {
        m_friend.gameObject.SetActive(true);

        GameObject model = ResourceManager.Instance.AcquireGameCharacterModel(this, friendCharacterID, costumeID);
        m_friend.InitModel(model, friendCharacterID, costumeID, null);
        // The friend starts 50 units ahead of the runner along z.
        m_friend.SetFriendAndStartRunning(m_runner.GetPlatformPos().z + 50f);
    }

    public void ReleaseCharacterModel(GameObject r)
    {
        ResourceManager.Instance.ReleaseCharacterModel(this, r);
    }
    public void ReleaseToyModel(GameObject r)
    {
        ResourceManager.Instance.ReleaseToyModel(this, r);
    }

    public override void EndGame()
    {
        SetState(InGameManager.STATE.GAME_END);
    }

    public override void Pause(bool pause)
    {
        if (pause)
        {
            InGameTimeManager.Instance.Pause();
        }
        else
        {
            InGameTimeManager.Instance.Resume();
        }
    }

    public override void AddScore(float s)
    {
        gameUIManager.AddRunningScore(s);
    }

    public void OnGettingCoin()
    {
        gameUIManager.ObtainCoin();
    }

    public void OnGettingBigCoin()
    {
        gameUIManager.ObtainCoin();
    }

    public void OnNearMiss()
    {
        gameUIManager.OnNearMiss();
    }

    public float OnGettingItem(int type)
    {
        gameUIManager.ObtainItem(type);

        // Only INFINITY gets a duration back, read from GameDataManager; every other type returns
        // 0.
        if (type == (int)ITEMS.INFINITY)
        {
            return ((TomInGameManager)TomInGameManager.Instance).RunningItemDuration(type);
        }

        return 0;
    }

    public void OnGettingLetter()
    {
        gameUIManager.ObtainLetter();
    }

    public bool IsDailyItemAvailable()
    {
        return GameDataManager.Instance.CanGenerateWeeklyEventItem();
    }

    public string GetDailyItemLetter()
    {
        return DailyMissionDataManager.Instance.NextDailyMissionLetter();
    }

    public bool IsWeeklyHuntAvailable()
    {
        return !WeeklyEventManager.Instance.IsDone;
    }

    public void OnExpireRunningItem(int nID)
    {
        m_runner.OnExpireRunningItem(nID);
    }

    public bool RunningItemValidity(int nID)
    {
        return GameDataManager.Instance.RunningItemValidity(nID);
    }

    public float RunningItemDuration(int nID)
    {
        return GameDataManager.Instance.GetInstantItemDuration(nID);
    }

    public void TryRide()
    {
        bool rideResult = GameDataManager.Instance.TryRide();

        // GameDataManager decides whether a ride is allowed; a refusal is shown on the running UI
        // instead.
        if (rideResult)
        {
            m_runner.RideBoard(true);
        }
        else
        {
            GameUIManager.Instance.i_objRunningUI.UseDisableVehicle();
        }
    }

    public void CancelRide()
    {
        gameUIManager.CancelRunningItem((int)ITEM_PREDEFINED_ID.T_VEHICLE_ROPEBIKE);
        m_runner.RideBoard(false);
    }

    public void OnCharacterDead(TomRunnerController runner)
    {
        // Only the player's runner ends the game, and then sound pitch and time scale are set back
        // to 1.
        if (runner == m_runner)
        {
            EndGame();
            gameUIManager.OnTomDead();
            SoundManager.Instance.ChangePitch(1f);
            InGameTimeManager.Instance.SetTimeScale(1f);
        }
    }

    private void OnStateChanged(InGameManager.STATE state)
    {
        switch (state)
        {
            case STATE.INITIALIZED:
            case STATE.LOBBY:
                // Lobby states cap the frame rate at 30; START_INGAME sets -1, which restores the
                // platform default.
                Application.targetFrameRate = 30;

                PlayAnimation("EffectCancel");
                PlayAnimation("CameraLobby");
                m_friend.gameObject.SetActive(false);
                break;
            case STATE.START_INGAME:
                AttachToy();
                Application.targetFrameRate = -1;
                PlayAnimation("CameraLobby");
                m_adDiamond.gameObject.SetActive(false);

                SoundManager.Instance.PlayEffect(SoundManager.EFFECT.Start);
                break;
        }
    }

    bool focused = false;

    void OnVoiceRecordStarted()
    {
        if (listeningEnable)
        {
            focused = true;
            m_runner.SetFocus(true);
        }
    }

    void OnVoiceRecordStopped()
    {
        // focused records whether SetFocus(true) was sent, so SetFocus(false) is sent only to undo
        // it.
        if (focused)
        {
            m_runner.SetFocus(false);
        }
        focused = false;
    }

    void OnVoiceReplayStarted()
    {
        // A replay first ends any recording focus.
        OnVoiceRecordStopped();
        if (listeningEnable)
        {
            m_runner.SetSpeaking(true);
        }
    }

    void OnVoiceReplayFinished()
    {
        m_runner.SetSpeaking(false);
    }

    USERTASK_RUNNING_LANE_TYPE Convert(float x)
    {
        // x below -0.5 is left, from -0.5 up to 0.5 is center, and 0.5 or more is right; e.g.
        // x=0.5 counts as right.
        if (x < -0.5f) return USERTASK_RUNNING_LANE_TYPE.AT_LANE_LEFT;
        if (x < 0.5f) return USERTASK_RUNNING_LANE_TYPE.AT_LANE_CENTER;
        return USERTASK_RUNNING_LANE_TYPE.AT_LANE_RIGHT;
    }

    public void NotifyTaskManager_OnJump(float x)
    {
        taskManager.OnJump(Convert(x));
    }

    public void NotifyTaskManager_OnJumpOver(TomInGameObject.TYPE type)
    {
        // Only buses and the three hurdle types are reported; other types are ignored.
        if (type == TomInGameObject.TYPE.Bus)
        {
            taskManager.OnJumpOver(USERTASK_ACTION_TARGET_TYPE.AT_BUS);
        }
        else if (type == TomInGameObject.TYPE.JumpObstacle || type == TomInGameObject.TYPE.SlideObstacle || type == TomInGameObject.TYPE.SlideObstacle2)
        {
            taskManager.OnJumpOver(USERTASK_ACTION_TARGET_TYPE.AT_HURDLE);
        }
    }

    public void NotifyTaskManager_OnRoll(float x)
    {
        taskManager.OnRoll(Convert(x));
    }

    public void NotifyTaskManager_OnBump(float x, TomInGameObject.TYPE type)
    {
        // As with jump-over, only buses and hurdle types reach the task manager, with the lane
        // taken from Convert.
        if (type == TomInGameObject.TYPE.Bus)
        {
            taskManager.OnBump(Convert(x), USERTASK_ACTION_TARGET_TYPE.AT_BUS);
        }
        else if (type == TomInGameObject.TYPE.JumpObstacle || type == TomInGameObject.TYPE.SlideObstacle || type == TomInGameObject.TYPE.SlideObstacle2)
        {
            taskManager.OnBump(Convert(x), USERTASK_ACTION_TARGET_TYPE.AT_HURDLE);
        }
    }

    public void OnTagged(Vector3 platformPos)
    {
        // Scatters 30 coins 5 to 15 units ahead of platformPos with up to one unit of random
        // jitter. Each coin is pushed up and forward, then magnetized to the runner so it reaches
        // it within 0.5 s.
        int coinScatterCount = 30;
        for (int i = 0; i < coinScatterCount; ++i)
        {
            PatternItemData data = PatternItemDataManager.Instance.GetPatternItemData(TomInGameObject.TYPE.Coin.ToString());
            Transform coin = DynamicPlatform.Instance.AddItem(data, platformPos + Vector3.forward * Random.Range(5f, 15f) + UnityEngine.Random.insideUnitSphere, TomInGameObject.TYPE.Coin);

            TomInGameItem com_coin = coin.GetComponent<TomInGameItem>();
            com_coin.AddForce(UnityEngine.Random.insideUnitSphere * 3f + Vector3.up * 5f + Vector3.forward * 10f);
            com_coin.SetMagnetized(m_runner.transform, Vector3.zero);
        }

        // The task manager is credited with all 30 coins at once.
        UserTaskManager.Instance.OnObtainFriendCoin(coinScatterCount);
    }

    public void OnStartPocket()
    {
        gameUIManager.OnStartGoldPocket();
    }

    public void SetGoldPocketState(bool isGoldPocket)
    {
        // Only records the flag in GameDataManager's running data.
        GameDataManager.Instance.RunningData.isGoldPocket = isGoldPocket;
    }
}
