/*
 * Drives one lane-based runner in a Unity scene. Its position is kept in platform space (x lane
 * offset, y height, z distance), and DynamicPlatform.Convert turns that into a world position plus
 * forward, up and right vectors each frame. Manager state changes reset the runner and start it
 * running. Input methods record button times or start lane transitions, which UpdateRunning then
 * applies, resolving ground, step and obstacle hits and picking up items. Ride modes (jetpack,
 * board, shoes, gold pocket) are flags whose lowest set index wins, and SetMovingType attaches or
 * detaches pooled props as the winner changes. Most animation, sound, score, pickup and death
 * handling applies only when this instance is the manager's m_runner.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using tangent.tomrun.sound;
using tangent.tomrun.data;
using tangent.tomrun.ui.lobby;

/// <summary>
/// Attached to each runner object. The instance the game manager holds as m_runner is the player;
/// other instances chase a point ahead of it.
/// </summary>
public class TomRunnerController : TomInGameObject
{
    public GoldPocketController m_GoldPocketController;

    /// <summary>
    /// Radius used by the forward probe and item pickup, by stepOffset (0.6 × 0.6 = 0.36), and as
    /// the height scale for effect offsets.
    /// </summary>
    public static readonly float sphereRadius = 0.6f;
    /// <summary>
    /// StartRun resets this to false.
    /// </summary>
    public bool isStartRun;

    /// <summary>
    /// Lobby is set by Init, Running by StartRun, and Death by FrontCollision or EnterTheWater
    /// through SetState.
    /// </summary>
    protected enum State
    {
        Lobby,
        Running,
        Death,
    }

    /// <summary>
    /// Moves one scalar, the lateral lane offset, from its current value toward a target over time.
    /// A nonzero endTime marks a transition in progress, and pastX keeps the last whole-lane value
    /// the motion passed near.
    /// </summary>
    protected class Transistor
    {
        public enum Mode
        {
            LINEAR,
            X2,
        }


        public Transistor()
        { }
        /// <summary>
        /// targetX is where the transition ends, startX where it began, currentX the value returned
        /// by Update, and pastX the last integer lane it came within 0.1 of.
        /// </summary>
        float targetX;
        float startX;
        float currentX;
        float pastX;

        float startTime;
        float endTime;

        Mode mode;

        /// <summary>
        /// Move ignores targets outside this range.
        /// </summary>
        readonly float minX = -1f;
        readonly float maxX = +1f;

        public float GetPrevX()
        {
            return pastX;
        }
        /// <summary>
        /// Overrides the current value, for example after a side bump has pushed the runner back.
        /// If a transition is running, it restarts from x at the current time, keeping the same
        /// target and end time, so the rest of the move is squeezed into the remaining time.
        /// </summary>
        public void Set(float x)
        {
            if (IsTransitioning())
            {
                currentX = x;

                // using 0 time would just make transition to be done instantly
                startTime = Time.time;
                startX = x;
            }
            else
            {
                currentX = x;
            }
        }
        /// <summary>
        /// Called once per frame. It takes the elapsed fraction of the start-to-end interval,
        /// squares it in X2 mode for an ease-in, and lerps from startX to targetX. Example: 0 to 1
        /// over 0.2 s, checked at 0.1 s, gives 0.5 in LINEAR mode and 0.25 in X2 mode. After
        /// endTime it snaps to the target and clears endTime, which ends the transition.
        /// </summary>
        public float Update()
        {
            float currentTime = Time.time;
            if (IsTransitioning())
            {
                if (currentTime <= endTime)
                {
                    float value = (Time.time - startTime) / (endTime - startTime);
                    value = Mathf.Min(value, 1f);
                    if (mode == Mode.X2)
                    {
                        value *= value;
                    }

                    float newX = Mathf.Lerp(startX, targetX, value);
                    currentX = newX;

                    // Records the nearest integer lane once the value is within 0.1 of it. For
                    // example, 0.95 rounds to 1 with a gap of 0.05, so pastX becomes 1. Side bumps
                    // later send the runner back to this lane.
                    float prevX = Mathf.Round(currentX);
                    if (Mathf.Abs(prevX - currentX) < 0.1f)
                    {
                        pastX = prevX;
                    }
                }
                else
                {
                    currentX = targetX;
                    endTime = 0f;
                }
            }

            return currentX;
        }

        public float GetTargetX()
        {
            return targetX;
        }
        /// <summary>
        /// Duration is distance divided by speed. Example: from 0 to -1 at speed 5, endTime is 0.2
        /// s after now. Each call replaces any transition in progress, starting from the current
        /// value.
        /// </summary>
        public void Move(float x, float speed, Mode m = Mode.LINEAR)
        {
            float length = Mathf.Abs(x - currentX);
            float time = length / speed;

            if (x >= minX && x <= maxX)
            {
                mode = m;
                startX = currentX;
                targetX = x;

                startTime = Time.time;
                endTime = startTime + time;
            }
        }
        /// <summary>
        /// Snaps current, past and target to one value and marks the object idle.
        /// </summary>
        public void Init(float initValue)
        {
            currentX = pastX = targetX = initValue;
            endTime = 0;
        }
        /// <summary>
        /// endTime is zeroed by Init and by Update when a move finishes, so a positive value means
        /// a move is under way.
        /// </summary>
        public bool IsTransitioning()
        {
            return endTime > 0f;
        }
        /// <summary>
        /// True once the value is within 0.25 of its target, or when idle at the target. This lets
        /// a new lane change be queued near the end of the previous one but not early in it.
        /// </summary>
        public bool CanTransit()
        {
            return Mathf.Abs(targetX - currentX) < 0.25f;
        }
    };
    /// <summary>
    /// Type of m_sideMoveData, which holds the runner's lateral lane offset. It adds nothing to
    /// Transistor.
    /// </summary>
    protected class SideMoveData : Transistor
    {
        public SideMoveData()
        { }
    }

    /// <summary>
    /// Countdown that decreases by Time.deltaTime while active. Update returns true only on the
    /// frame the remaining time drops to zero or below.
    /// </summary>
    public class Timer
    {
        float remainTime;

        public Timer()
        { }
        public void Set(float d)
        {
            this.remainTime = d;
        }

        public bool isActive {
            get
            {
                return remainTime > 0f;
            }
        }

        public bool Update()
        {
            bool timeover = false;

            if (isActive)
            {
                remainTime -= Time.deltaTime;
                timeover = !isActive;
            }

            return timeover;
        }
    };

    /// <summary>
    /// The getter is true only while the flag is set and the current jump is SPECIAL. While true,
    /// Up, Down, Left and Right are ignored. The flag is set by SetJump for a SPECIAL jump and
    /// cleared by SpecialJumpEnd.
    /// </summary>
    public bool IsJumpSp
    {
        get
        {
            return GetJumpType() == JUMPTYPE.SPECIAL && isJumpSp;
        }
        set
        {
            isJumpSp = value;
        }
    }

    bool isJumpSp = false;

    /// <summary>
    /// The object stood on this frame. UpdatePhysics clears it first, then sets it from the
    /// step/slope probe or from the platform node. isGrounded reads only this field.
    /// </summary>
    protected TomInGameObject m_footholdObject = null;

    /// <summary>
    /// Filled by platform.Convert each frame and used as the local up direction. Heights are
    /// measured along it, and it is the up vector of the runner's rotation.
    /// </summary>
    protected Vector3 gravity;

    private bool isControllable = true;

    /// <summary>
    /// Rate of change of platformPos.y per second. It is positive while rising and driven by
    /// UpdateVerticalSpeed.
    /// </summary>
    private float m_verticalSpeed = 0f;

    private Vector3 moveDirection = Vector3.zero;

    private bool jumpingReachedApex = false;

    private float lastJumpStartHeight = 0f;

    private Vector3 jumpStartPosition;

    /// <summary>
    /// -1 while not rolling, Time.time when a roll starts, and 0 after a jump cancels the roll.
    /// </summary>
    private float lastRollTime = -1f;

    /// <summary>
    /// A time far in the past means no pending press. Down stamps it, and ApplyRolling starts a
    /// roll if it is less than jumpTimeout old. SetRoll resets it to consume the press.
    /// </summary>
    private float lastRollButtonTime = -10f;

    private bool rolling = false;

    [HideInInspector]
    private bool invincible = false;

    [HideInInspector]
    private float invincibleDuration = 0f;

    /// <summary>
    /// Recomputed by UpdateInvincibleTime from invincibleDuration. FrontCollision ignores hits
    /// while it is true.
    /// </summary>
    private bool isInvincible = false;

    private float lookBackTimer = 1f;

    [HideInInspector]
    public Animator _animator;

    private Vector3 initPos;

    private GameObject m_modelFromResourceManager;

    private Transform currentBoard;

    private bool gliding;

    public Transform m_biped;

    private int m_characterID;

    private int m_costumeID;

    private Vector3 forwardAtHit;

    private float idleTimer;

    private float blinkTimer;

    private float autoPlayTargetX;

    private Vector3 autoPlayerAttentionTarget;

    private float runAniTimer;

    private RaycastHit m_verticalHit;

    private RaycastHit m_forwardHit;

    private float lastGroundedTime;

    /// <summary>
    /// The platform node returned by converting this frame's next position. Used for the
    /// mini-tunnel height cap, as the foothold in the bottom-collision step, and by GetPlatform.
    /// </summary>
    private PlatformNode onPlatform;

    private float prevShoesRunAnimTime;

    /// <summary>
    /// platformPos at the start of the current frame. A side bump rebuilds the lateral offset from
    /// it.
    /// </summary>
    private Vector3 prevPlatfromPos;

    /// <summary>
    /// True while a death animation plays, so UpdateRunning stops advancing the runner. Init and
    /// Revival clear it.
    /// </summary>
    private bool destroying;

    private Vector3 curCameraOffset;

    /// <summary>
    /// Time of the last coin pickup. Coins picked up less than 0.3 s apart raise coinPitch.
    /// </summary>
    private float coinPitchTimer;

    private float coinPitch;

    private Vector3 endPoint;

    /// <summary>
    /// Set by Down to whether the press counted. Left and Right use it to choose between the
    /// mid-air and ground move animations.
    /// </summary>
    private bool isDown;

    private Transform boardTransform;

    public bool isGrounded
    {
        get { return m_footholdObject != null; }
    }

    /// <summary>
    /// Unlike isGrounded, true only when the foothold is a PlatformNode, not another object such as
    /// a bus roof.
    /// </summary>
    public bool isOnTheGround
    {
        get { return m_footholdObject is PlatformNode; }
    }

    /// <summary>
    /// Walkability limit for the angle computed in UpdatePhysics.
    /// </summary>
    private float slopeLimitAngle = 68;

    /// <summary>
    /// These hit and line lists are only read by OnDrawGizmos for scene-view debugging.
    /// </summary>
    private Queue<RaycastHit> m_forwardHits = new Queue<RaycastHit>();

    private struct Line
    {
        public Vector3 start;
        public Vector3 end;
        public float radius;
    };
    List<Line> m_rayQueue = new List<Line>();

    protected TomInGameManager gameManager;

    private State m_state;

    private float stateChangedTime;

    private LookAtController lookAtController;

    /// <summary>
    /// Time.time when StartRun last switched the runner to Running.
    /// </summary>
    float startTime;

    public bool isGoingDown
    {
        get { return m_verticalSpeed < 0f; }
    }

    /// <summary>
    /// World units per second along z, or 0 when not in the Running state.
    /// </summary>
    public float moveSpeed
    {
        get
        {
            if (running)
            {
                return GetSpeed(platformPos.z);
            }
            return 0f;
        }
    }

    /// <summary>
    /// Current speed relative to the configured start speed. It is 1 at z = 0 without a jetpack.
    /// </summary>
    public float speedRatio
    {
        get
        {
            return GetSpeed(platformPos.z) / TomInGameConfig.config.initSpeed;
        }
    }

    /// <summary>
    /// Lane changes per second: 5 at the start speed, capped at 7.5 once speedRatio reaches 1.5.
    /// Example: a ratio of 1.2 gives 6, so a one-lane move takes about 0.17 s.
    /// </summary>
    float sidestepSpeed
    {
        get
        {
            return Mathf.Min(1.5f, speedRatio) * 5;
        }
    }

    /// <summary>
    /// Stays 1 until speedRatio passes 1.5. Example: a ratio of 2.25 gives 1.5. It scales the
    /// downward slam speed when rolling in the air.
    /// </summary>
    float rollSpeedFactor
    {
        get
        {
            return Mathf.Max(1f, speedRatio / 1.5f);
        }
    }

    /// <summary>
    /// Example: speedRatio 2 gives 1.1, and the cap is reached at a ratio of 4.
    /// </summary>
    float animatorSpeed
    {
        get
        {
            // From 1 at the start speed, rising with speedRatio up to 1.3.
            return Mathf.Min(1.3f, 1 + (speedRatio - 1) * 0.1f);
        }
    }
    public Vector3 GetGravity()
    {
        return gravity;
    }

    /// <summary>
    /// With a jetpack, returns finalSpeed. Otherwise z is divided by the distance needed to go from
    /// initSpeed to finalSpeed at speedIncreasePerDistance. Mathf.Lerp clamps that fraction to
    /// 0..1, so speed stops rising at that distance. Example: 10 to 20 at 0.01 per unit needs 1000
    /// units, and z = 500 gives 15.
    /// </summary>
    public float GetSpeed(float z)
    {
        if (isJetpackOn)
        {
            return TomInGameConfig.config.finalSpeed;
        }
        else
        {
            return Mathf.Lerp(TomInGameConfig.config.initSpeed, TomInGameConfig.config.finalSpeed, z / ((TomInGameConfig.config.finalSpeed - TomInGameConfig.config.initSpeed) / TomInGameConfig.config.speedIncreasePerDistance));
        }
    }

    /// <summary>
    /// For POGO and SHOES jumps, height follows a curve over forward distance since the jump began.
    /// Progress is dz/60 for pogo and dz/10 for shoes; the curve value is scaled by the configured
    /// height and added to the start height. Example: a pogo jump started at z = 100, now at z =
    /// 130, is at progress 0.5. The method returns false once progress reaches 1, and UpdateRunning
    /// then cancels the jump. For other jump types it returns true with y = 0.
    /// </summary>
    public bool GetNextPositionHeight(float z, out float y)
    {
        y = 0f;
        if (m_jumpType == JUMPTYPE.POGO)
        {
            float progress = (z - jumpStartPosition.z) / pogoJumpDistance;
            y = m_pogoJumpCurve.Evaluate(progress);
            y = jumpStartPosition.y + y * TomInGameConfig.config.pogoJumpHeight;
            return progress < 1f;
        }
        if (m_jumpType == JUMPTYPE.SHOES)
        {
            float progress = (z - jumpStartPosition.z) / 10f;
            y = m_shoesJumpCurve.Evaluate(progress);
            y = jumpStartPosition.y + y * TomInGameConfig.config.shoesJumpHeight;
            return progress < 1f;
        }
        return true;
    }

    /// <summary>
    /// Forward offset from the player's z that non-player runners chase in UpdateRunning.
    /// </summary>
    protected float distanceGap = 10.0f;

    #region Interface
    /// <summary>
    /// Looked up lazily from the current model's children and cached. InitModel and ReleaseModel
    /// clear the cache so the next read finds the new model's Animator.
    /// </summary>
    Animator animator
    {
        get
        {
            if (_animator != null)
            {
                return _animator;
            }
            else
            {
                if (m_modelFromResourceManager != null)
                {
                    _animator = m_modelFromResourceManager.GetComponentInChildren<Animator>();
                }
                return _animator;
            }
        }
    }

    /// <summary>
    /// Caches the manager and moves the object to the Character layer; the collision queries below
    /// exclude that layer so the runner cannot hit itself. The spawn position recorded here is what
    /// Init restores.
    /// </summary>
    protected void Awake()
    {
        gameManager = InGameManager.Instance as TomInGameManager;
        gameObject.layer = LayerMask.NameToLayer("Character");

        lookAtController = gameObject.GetComponent<LookAtController>();

        initPos = transform.position;
    }

    void Start()
    {
    }

    public bool running
    {
        get
        {
            return m_state == State.Running;
        }
    }

    public bool isDead
    {
        get
        {
            return m_state == State.Death;
        }
    }

    /// <summary>
    /// Records when the state changed. Entering Death also tells the manager the runner has died.
    /// </summary>
    protected void SetState(State s)
    {
        stateChangedTime = Time.time;

        m_state = s;

        if (s == State.Death)
        {
            gameManager.OnCharacterDead(this);
        }
        else
        {

        }
    }

    public void CancelLooking()
    {
        if (lookAtController != null)
        {
            lookAtController.Cancel();
        }
    }
    public void LookAt(Vector3 pos)
    {
        if (lookAtController != null)
        {
            lookAtController.LookAt(pos, 3f);
        }
    }

    /// <summary>
    /// Returns every pooled prop and effect to its pool and empties both lookup tables, so later
    /// Attach and AttachEffect calls start fresh.
    /// </summary>
    void ClearAllAttachments()
    {
        foreach (Transform tf in attachments.Values)
        {
            DynamicPlatform.Instance.defaultPool.Despawn(tf);
        }
        attachments.Clear();

        foreach (Transform tf in effects.Values)
        {
            EffectManager.Instance.effectPool.Despawn(tf);
        }
        effects.Clear();
    }
    /// <summary>
    /// Puts the runner back in the lobby: spawn position and rotation, platform origin, lane 0, no
    /// ride mode, no jump, no pending button presses, and a reset camera.
    /// </summary>
    protected void Init()
    {
        if (m_shadow != null)
            m_shadow.SetActive(true);

        ResetItems();

        destroying = false;

        SetState(State.Lobby);

        transform.position = initPos;
        transform.localRotation = Quaternion.identity;

        platformPos = Vector3.zero;

        m_sideMoveData.Init(platformPos.x);

        // A duration of 0 sets the end time to now. The next UpdateInvincibleTime sees it has
        // passed, removes the splash effect and zeroes the timer.
        SetInvicible(0f);

        m_jumpType = JUMPTYPE.NONE;

        lastJumpButtonTime = -10f;
        lastRollButtonTime = -10f;

        isFirstCoolTime = false;

        isTouchDelay = false;

        TomInGameCamera.Instance.Init();
    }
    /// <summary>
    /// Clearing every flag makes m_movingType fall back to FOOT.
    /// </summary>
    private void ResetItems()
    {
        for (int i = 0; i < m_movingTypeOn.Length; ++i)
        {
            m_movingTypeOn[i] = false;
        }

        ClearAllAttachments();
    }

    /// <summary>
    /// Switches to Running, which enables movement and input. It also stops any head-look and turns
    /// off lobby look interaction.
    /// </summary>
    protected void StartRun()
    {
        CancelLooking();

        LookAtController.SetInteractionEnable(false);

        SetState(State.Running);

        startTime = Time.time;

        isCoolTime = false;
        isStartRun = false;
    }

    /// <summary>
    /// Manager state handler. Both reset paths stop coroutines before Init, so a death animation,
    /// gold pocket timer or idle loop from before cannot act on the reset runner.
    /// </summary>
    void OnStateChanged(InGameManager.STATE state)
    {
        switch (state)
        {
            case InGameManager.STATE.INITIALIZED:
            case InGameManager.STATE.LOBBY:

                this.StopAllCoroutines();
                this.Init();

                if (animator)
                {
                    SetAnimationBool("GameStart", false);
                    this.PlayAnimation("idle0");
                    this.StartCoroutine(IdleAnimation());
                }

                break;

            case InGameManager.STATE.START_INGAME:

                this.StopAllCoroutines();
                this.Init();
                this.StartCoroutine(StartRunningCoroutine());
                break;

            case InGameManager.STATE.GAME_END:
                break;
        }
    }

    
    private void OnDisable()
    {
        Debug.Log("Test");
    }

    /// <summary>
    /// The state stays Lobby during the 0.8 s wait, so input and movement are ignored until
    /// StartRun runs at the end.
    /// </summary>
    IEnumerator StartRunningCoroutine()
    {
        SetAnimationBool("GameStart", true);

        yield return new WaitForSeconds(0.8f);

        gameManager.PlayAnimation("CameraStartRunning", 0);
        gameManager.ToyRunning();
        this.PlayAnimation("run");

        StartRun();
    }

    /// <summary>
    /// Clears nearby objects with a blow-up around the runner and shows wings. After 0.5 s it
    /// resumes running; the zero-second wait pushes the run animation to a later frame. Revival
    /// sets 3 s of invincibility before starting this.
    /// </summary>
    IEnumerator StartRevivalCoroutine()
    {
        tangent.tomrun.sound.SoundManager.Instance.PlayEffect(SoundManager.EFFECT.Revival);

        gameManager.PlayAnimation("Fadeout", 0);

        platform.Blowup(transform.position, 100f, 10000f, 2f);

        AttachEffect("angelwing", 3f);
        this.PlayAnimation("idle0");

        yield return new WaitForSeconds(0.5f);

        StartRun();

        yield return new WaitForSeconds(0f);

        this.PlayAnimation("run");
    }

    /// <summary>
    /// Stops any running death coroutine before reviving.
    /// </summary>
    public void Revival()
    {
        destroying = false;

        this.StopAllCoroutines();
        SetInvicible(3f);

        this.StartCoroutine(StartRevivalCoroutine());
    }

    /// <summary>
    /// Stores an absolute end time. Example: called at Time.time 40 with 3, the runner is
    /// invincible until 43. With isEffect true, the splash effect is attached; UpdateInvincibleTime
    /// detaches it on expiry.
    /// </summary>
    public void SetInvicible(float invincibleTime, bool isEffect = false)
    {
        if(isEffect == true)
            AttachEffect("SplashEffect");

        invincibleDuration = Time.time + invincibleTime;
    }
    /// <summary>
    /// Runs each frame while a timer is set. When the end time passes, it clears the flag, removes
    /// the splash effect and zeroes the timer so it stops checking.
    /// </summary>
    void UpdateInvincibleTime()
    {
        if (invincibleDuration > 0f)
        {
            isInvincible = invincibleDuration > Time.time;
            if (!isInvincible)
            {
                DetachEffect("SplashEffect");

                invincibleDuration = 0f;
            }
        }
    }

    /// <summary>
    /// Clears props, removes the look controller and hands the model back to the manager through
    /// the player or toy release path, depending on whether this is m_runner. It does nothing
    /// without a model.
    /// </summary>
    public void ReleaseModel()
    {
        if (m_modelFromResourceManager != null)
        {
            ClearAllAttachments();

            

            CancelLooking();
            if (lookAtController)
            {
                Destroy(lookAtController);
            }

            if (isPlayerCharacter)
                gameManager.ReleaseCharacterModel(m_modelFromResourceManager);
            else
                gameManager.ReleaseToyModel(m_modelFromResourceManager);

            m_modelFromResourceManager = null;
            _animator = null;
        }
    }

    /// <summary>
    /// True only when riding a vehicle the manager allows to double-jump.
    /// </summary>
    bool doubleJumpEnabled
    {
        get
        {
            return maxMultiJumpCount > 1;
        }
    }
    bool superJumpEnabled
    {
        get
        {
            return isBoarding && gameManager.CanCurrentVehicleSuperJump();
        }
    }
    bool bikeTrailEnabled
    {
        get
        {
            return gameManager.GetCurrentVehicleTrailType() != 0;
        }
    }
    bool glidingEnabled
    {
        get
        {
            return isBoarding && gameManager.CanCurrentVehicleGlide();
        }
    }
    /// <summary>
    /// Parents the board under the Point_Jetpack child with zeroed local transform and hides it.
    /// AttachBoard shows it later.
    /// </summary>
    public void InitBoard(GameObject model)
    {
        if (model == null)
            return;

        currentBoard = model.transform;

        if (currentBoard != null)
        {
            Transform point = Util.FindChildIncludingDeactivated(transform, "Point_Jetpack");

            currentBoard.parent = point;
            currentBoard.localPosition = Vector3.zero;
            currentBoard.localRotation = Quaternion.identity;

            currentBoard.gameObject.SetActive(false);
        }
        else
        {
            Debug.LogError("Not found");
        }
    }
    /// <summary>
    /// Stores the ids used for per-character sounds and releases the previous board. A different
    /// previous model is released, then the new one is parented (under holder if given) with unit
    /// scale and zero offset. Bone and board lookups and the look controller are refreshed, and the
    /// animator cache is cleared before playing idle.
    /// </summary>
    public void InitModel(GameObject model, int characterID, int costumeID, GameObject holder = null)
    {
        m_characterID = characterID;
        m_costumeID = costumeID;

        if (currentBoard)
        {
            currentBoard.parent = null;
            gameManager.ReleaseCharacterModel(currentBoard.gameObject);
        }

        if (m_modelFromResourceManager != null && m_modelFromResourceManager != model)
        {
            ReleaseModel();
        }

        model.SetActive(true);
        m_modelFromResourceManager = model;

        if (holder != null)
        {
            m_modelFromResourceManager.transform.SetParent(holder.transform);
        }
        else
        {
            m_modelFromResourceManager.transform.parent = transform;
        }

        m_modelFromResourceManager.transform.localScale = Vector3.one;
        m_modelFromResourceManager.transform.localPosition = Vector3.zero;
        m_modelFromResourceManager.transform.localRotation = Quaternion.identity;

        _animator = null;
        boardTransform = Util.FindChildIncludingDeactivated(transform, "Dummy001");
        m_biped = Util.FindChildIncludingDeactivated(transform, "Bip001");

        lookAtController = m_modelFromResourceManager.GetComponent<LookAtController>();
        if (lookAtController == null)
        {
            lookAtController = m_modelFromResourceManager.AddComponent<LookAtController>();
        }
        lookAtController.Init();


        if (m_state == State.Death)   // replacing character will wake up dejected character, so positioning at right lane
        {
            platformPos = Vector3.zero;
        }

        transform.parent = gameManager.transform;

        if (animator != null)
        {
            animator.Play("idle0");
        }
    }

    /// <summary>
    /// Hits on the runner's own layer are masked out. A radius of 0 uses a line cast; otherwise a
    /// sphere swept along the segment. With no hit, the returned struct has a null collider, which
    /// callers test.
    /// </summary>
    protected RaycastHit CheckCollision(Vector3 start, Vector3 end, float radius)
    {
        RaycastHit hit;
        int layer = 1 << gameObject.layer;
        int mask = ~layer;
        if (radius == 0)
        {
            Physics.Linecast(start, end, out hit, mask);
        }
        else
        {
            Vector3 dir = end - start;
            Physics.SphereCast(start, radius, dir, out hit, dir.magnitude, mask);
        }

        return hit;
    }

    Collider[] OverlapSphere(Vector3 position, float radius)
    {
        int layer = 1 << gameObject.layer;
        int mask = ~(layer);
        return Physics.OverlapSphere(position, radius, mask);
    }


    /// <summary>
    /// Same mask as CheckCollision, but returns every sphere-cast hit along the segment.
    /// </summary>
    RaycastHit[] CheckAllCollisions(Vector3 start, Vector3 end, float radius)
    {
        int layer = 1 << gameObject.layer;
        int mask = ~layer;
        Vector3 dir = end - start;
        return Physics.SphereCastAll(start, radius, dir, dir.magnitude, mask);
    }
    DynamicPlatform platform
    {
        get
        {
            return DynamicPlatform.Instance;
        }
    }

    /// <summary>
    /// Compares short name hashes on layer 0. It is false when no animator exists.
    /// </summary>
    public bool IsAnimating(string name)
    {
        return animator != null && Animator.StringToHash(name) == animator.GetCurrentAnimatorStateInfo(0).shortNameHash;
    }

    /// <summary>
    /// Gaining focus plays listen unless the knockdown state is showing; losing focus returns to
    /// idle0.
    /// </summary>
    public void SetFocus(bool on)
    {
        if (on)
        {
            if (!IsAnimating("knockdown"))
            {
                PlayAnimation("listen");
            }
            idleTimer = 60f;
        }
        else
        {
            PlayAnimation("idle0");
            idleTimer = 5f;
        }
    }

    public void SetSpeaking(bool on)
    {
        if (on)
        {
            PlayAnimation("speak");
        }
        else
        {
            PlayAnimation("speakOver");
        }
    }

    protected void FixedUpdate()
    {
    }

    /// <summary>
    /// 0.36 with the current radius. A ground hit this close below the next position counts as a
    /// step the runner may stand on.
    /// </summary>
    protected float stepOffset
    {
        get
        {
            return sphereRadius * 0.6f;
        }
    }

    /// <summary>
    /// Identity test against the manager's player reference. Animation helpers, sounds, score, item
    /// pickup and death all check it.
    /// </summary>
    bool isPlayerCharacter
    {
        get
        {
            return gameManager.m_runner == this;
        }
    }

    enum COLLISION_DIRECTION
    {
        FRONT, SIDE, NONE,
    }
    /// <summary>
    /// Collision detection
    /// </summary>
    COLLISION_DIRECTION UpdatePhysics(float deltaTime, Vector3 currentPos, ref Vector3 nextPos, ref Vector3 groundPos, Vector3 forward, Vector3 right, Vector3 groundCenter)
    {
        // Takes the previous world position and the proposed next one and adjusts nextPos and
        // groundPos in three stages: a downward step/slope probe, a forward probe, and a clamp to
        // the ground. It then runs the grounded or airborne hooks and updates vertical speed. A
        // fatal front hit returns FRONT straight away, skipping the later stages.
        COLLISION_DIRECTION ret = COLLISION_DIRECTION.NONE;

        m_footholdObject = null;

        #region slope or step
        // The downward ray starts Bus.carHeight along the up vector above the next position, plus
        // the height change since the last frame, and ends at ground level. Raised surfaces under
        // the runner are therefore found.
        Vector3 gravitySpeed = Vector3.Project(currentPos - nextPos, gravity);
        Vector3 cp = gravitySpeed + Bus.carHeight * gravity + nextPos;
        RaycastHit hit = CheckCollision(cp, groundPos, 0);
        bool onWalkableSlope = false;
        if (hit.collider != null)
        {
            m_verticalHit = hit;
            // Measures the angle between the hit-to-current vector and the downward direction.
            // Only a hit nearly straight above the current position (closer than 22 degrees to
            // vertical) exceeds the 68 degree limit.
            float angle = 90 - Vector3.Angle(currentPos - hit.point, -gravity);
            onWalkableSlope = angle <= slopeLimitAngle;
        }
        // A dot product near zero or negative means the hit lies between the current and next
        // positions, as when moving up a slope.
        float d = Vector3.Dot(currentPos - hit.point, nextPos - hit.point);
        bool isSlopeMove = d < 0.01f;

        float distanceToGround = Vector3.Distance(nextPos, hit.point);
        bool onStepOffset = distanceToGround <= stepOffset;

        // A hit closer than the next position along the ray means a surface sits above where the
        // runner would be. The runner is lifted onto it: its height becomes the hit's distance
        // above groundPos, and groundPos moves to the hit point.
        if (hit.collider && hit.distance < Vector3.Distance(cp, nextPos))
        {
            if (onWalkableSlope || isSlopeMove || onStepOffset)
            {
                m_footholdObject = TomInGameObject.GetTomInGameObject(hit.collider);
                platformPos.y = Vector3.Distance(groundPos, hit.point);
                nextPos = groundPos + gravity * platformPos.y;

                groundPos = hit.point;
            }
        }
        #endregion

        #region front collision
        // The forward probe starts one radius up from the current position. Because r is 0 it is a
        // line, lengthened by the radius past the move. Example: a 0.3 unit move gives a 0.9 unit
        // ray.
        float radius = sphereRadius;
        Vector3 sp = currentPos + gravity * radius;
        Vector3 ep = currentPos + gravity * radius;

        float r = 0f;
        Vector3 frontVector = nextPos - currentPos;
        float mag = frontVector.magnitude;
        float length = mag + (radius - r);
        Vector3 direction = frontVector / mag;
        frontVector = frontVector / mag * length;

        RaycastHit forwardHit = CheckCollision(ep, ep + frontVector, r);
        // Skipped when the step probe has already found a foothold, so the surface just stepped
        // onto is not treated as a wall.
        if (m_footholdObject == null && forwardHit.collider != null)
        {
            m_forwardHit = forwardHit;
            if (!forwardHit.collider.isTrigger)
            {
                TomInGameObject.TYPE objectType = TomInGameObject.GetType(forwardHit.collider);

                if (isPlayerCharacter)
                {
                    gameManager.NotifyTaskManager_OnBump(m_sideMoveData.GetTargetX(), objectType);
                }

                Vector3 v = forwardHit.point - ep;
                float a = Vector3.Angle(forward, v);
                float ar = Vector3.Angle(right, v);
                // Slide obstacles always count as frontal. Anything else counts only when the hit
                // lies within 45 degrees of forward and its normal faces back toward the runner
                // (at least 135 degrees from forward).
                bool front = objectType == TomInGameObject.TYPE.SlideObstacle ? true : (a < 45f && Vector3.Angle(forwardHit.normal, forward) >= 135);

                if (front)
                {
                    // Slide-type obstacles are passed under while rolling, and slopes never count
                    // as a frontal hit.
                    bool slideType = objectType == TomInGameObject.TYPE.SlideObstacle || objectType == TomInGameObject.TYPE.SlideObstacle2 || objectType == TomInGameObject.TYPE.Fence3;
                    if (objectType != TomInGameObject.TYPE.Slope)
                    {
                        if (!slideType || !rolling)
                        {
                            ret = FrontCollision(forwardHit.collider.transform);
                            if (ret == COLLISION_DIRECTION.FRONT)
                            {
                                return ret;
                            }
                        }
                    }
                }
                else
                {
                    // A side hit must lie less than 135 degrees from forward and close to the
                    // left/right axis: within 60 degrees of right, or more than 120 degrees from
                    // it.
                    if (a < 135)
                    {
                        if (ar < 60 || ar > 120)
                        {
                            // Rebuilds the lateral offset so the runner stops at the obstacle. The
                            // free travel (hit distance minus radius) along the move is projected
                            // onto right and added to last frame's x. Set then restarts any lane
                            // move from there.
                            platformPos.x = Vector3.Dot(direction * (forwardHit.distance - (radius - r)), right) + prevPlatfromPos.x;
                            m_sideMoveData.Set(platformPos.x);

                            groundPos = groundCenter + right * platformPos.x;
                            nextPos = groundPos + gravity * platformPos.y;
                            // A normal pointing left means the obstacle is on the right, so the
                            // runner is sent back to its last whole lane, clamped to the lane
                            // range; the mirror case uses the other clamp.
                            if (Vector3.Dot(-(forwardHit.normal), right) > 0)
                            {
                                PlayAnimation("Right_Bump", 0f);
                                m_sideMoveData.Move(Mathf.Max(m_sideMoveData.GetPrevX(), DynamicPlatform.minLineX), sidestepSpeed);
                            }
                            else
                            {
                                PlayAnimation("Left_Bump", 0f);
                                m_sideMoveData.Move(Mathf.Min(m_sideMoveData.GetPrevX(), DynamicPlatform.maxLineX), sidestepSpeed);
                            }
                            PlayCollisionSound();
                            ret = COLLISION_DIRECTION.SIDE;
                        }
                    }
                }
            }
        }
        #endregion
        #region bottom collision

        // When at or below ground and not rising, the runner is snapped to ground level and the
        // current platform node becomes the foothold, replacing any foothold from the step probe.
        if (platformPos.y <= 0 && m_verticalSpeed <= 0)
        {
            nextPos = groundPos;
            platformPos.y = 0;

            m_footholdObject = GetPlatform();
        }
        #endregion

        if (isGrounded)
        {
            OnGrounded();
        }
        else
        {
            OnTheAir(TomInGameObject.GetTomInGameObject(hit.collider));
        }

        // Runs after the foothold is decided, so a landing this frame zeroes the vertical speed.
        UpdateVerticalSpeed(deltaTime);

        return ret;
    }

    /// <summary>
    /// Landing resets multi-jump and gliding. If the jump tracker reports an object cleared during
    /// the jump, the task manager is told its type.
    /// </summary>
    void OnGrounded()
    {
        lastGroundedTime = Time.time;
        
        curMultiJumpCount = 0;
        gliding = false;
        TomInGameObject landing = jumpData.OnLanding(m_footholdObject, platformPos);
        if (landing != null)
        {
            gameManager.NotifyTaskManager_OnJumpOver(landing.m_type);
        }
    }

    /// <summary>
    /// Being off the ground for more than 0.2 s without a jump (and not on a jetpack) starts a
    /// FREEFALL, so brief gaps under the feet do not trigger it. The object below is passed to the
    /// jump tracker.
    /// </summary>
    void OnTheAir(TomInGameObject objectBelow)
    {
        if (!isJumping)
        {
            if (m_movingType != MOVING_TYPE.JETPACK && Time.time - lastGroundedTime > 0.2f)
            {
                SetJump(JUMPTYPE.FREEFALL);
            }
        }

        jumpData.OnTheAir(objectBelow, platformPos);
    }
    
    public PlatformNode GetPlatform()
    {
        return onPlatform;
    }

    /// <summary>
    /// In the shoes_run state, the fractional part of normalizedTime gives the position within the
    /// current loop. A step sound plays when that position crosses either marker since the last
    /// frame. Example: moving from 0.15 to 0.25 crosses 0.2.
    /// </summary>
    private void CheckFootstepEvent()
    {
        if (isPlayerCharacter)
        {
            AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(0);
            if (stateInfo.shortNameHash == Animator.StringToHash("shoes_run"))
            {
                float NTime = stateInfo.normalizedTime - (int)stateInfo.normalizedTime;
                float[] timings = new float[] { 0.2f, 0.73333335f };
                for (int i = 0; i < timings.Length; ++i)
                {
                    if (prevShoesRunAnimTime < timings[i] && NTime >= timings[i])
                    {
                        SoundManager.Instance.PlayEffect(SoundManager.EFFECT.ShoesRun);
                    }
                }
                prevShoesRunAnimTime = NTime;
            }
        }
    }

    /// <summary>
    /// Per-frame movement. The frame's starting platform position is converted to world space, x
    /// and z are advanced, and y is computed. The next position is then converted and passed to
    /// UpdatePhysics, followed by item pickup, invincibility, the transform, camera and shadow.
    /// UpdatePhysics needs both the current and next positions, so the conversions must come first.
    /// </summary>
    void UpdateRunning(float deltaTime)
    {
        prevPlatfromPos = platformPos;

        Vector3 groundCenter;
        Vector3 forward;
        Vector3 right;
        Vector3 currentPos;
        platform.Convert(platformPos, out currentPos, out forward, out gravity, out right, out groundCenter);

        if (!destroying && running)
        {
            if (animator != null)
            {
                animator.speed = animatorSpeed;
            }

            CheckFootstepEvent();

            ApplyJumping();
            ApplyRolling();

            float playerSpeed = moveSpeed * deltaTime;
            // Non-players also close part of the gap to a point distanceGap ahead of the player
            // each frame. Example: player at z 100 gives a target of 110; a follower at 105 with
            // dt 0.02 gains an extra 5 × 0.02 × 20 = 2 units.
            if (!isPlayerCharacter)
            {
                Vector3 p = gameManager.m_runner.platformPos + Vector3.forward * distanceGap;
                playerSpeed += (p.z - platformPos.z) * deltaTime * 20;
            }
            else if (isPlayerCharacter)
            {
                // The player's score grows by the distance covered this frame.
                gameManager.AddScore(playerSpeed);
            }
            platformPos.x = m_sideMoveData.Update();
            platformPos.z += playerSpeed;

            
        }

        float height;
        // Curve jumps take their height from GetNextPositionHeight; everything else integrates
        // vertical speed.
        if (m_jumpType == JUMPTYPE.POGO || m_jumpType == JUMPTYPE.SHOES)
        {
            bool cancel = !GetNextPositionHeight(platformPos.z, out height);
            if (cancel)
            {
                CancelJump();
            }
        }
        else
        {
            height = platformPos.y + m_verticalSpeed * deltaTime;
        }


        float hitPlatformHeight = float.MaxValue;
        // In a mini tunnel, a rise that would cross jumpHeight from below is refused, and y stays
        // at the lower of its old value and the cap minus 0.1. Example: cap 2, y 1.5, new height
        // 2.2 keeps y at 1.5.
        if (onPlatform != null && onPlatform.name.Contains("tunnel_mini"))
        {
            hitPlatformHeight = TomInGameConfig.config.jumpHeight;
        }

        if (hitPlatformHeight != float.MaxValue && hitPlatformHeight > platformPos.y && hitPlatformHeight <= height)
        {
            platformPos.y = Mathf.Min(platformPos.y, hitPlatformHeight - 0.1f);
        }
        else
        {
            platformPos.y = height;
        }

        Vector3 nextPos;
        // Converting the adjusted position also refreshes onPlatform for this frame.
        onPlatform = platform.Convert(platformPos, out nextPos, out forward, out gravity, out right, out groundCenter);

        Vector3 heightVector = gravity * platformPos.y;
        Vector3 groundPos = nextPos - heightVector;
        COLLISION_DIRECTION crash = UpdatePhysics(deltaTime, currentPos, ref nextPos, ref groundPos, forward, right, groundCenter);
        forwardAtHit = forward;

        if (running)
        {
            Vector3 moveVector = nextPos - currentPos;

            float r = sphereRadius;
            Vector3 sHeight = currentPos + gravity * r;
            // Items are swept along this frame's move at sphere height. The sweep is skipped after
            // a fatal front hit.
            if (isPlayerCharacter && crash != COLLISION_DIRECTION.FRONT)
            {
                CheckItems(sHeight, sHeight + moveVector, r);
            }
        }

        UpdateInvincibleTime();

        #region Update position, rotation
        Vector3 oldPos = transform.position;
        transform.position = nextPos;

        if (running)
        {
            // Rotation faces the track with the local up vector only while running.
            transform.rotation = Quaternion.LookRotation(forward, gravity);
        }
        else
        {

        }
        #endregion

        if (running && isPlayerCharacter)
        {
            platform.UpdatePlayerPosition(platformPos);
            TomInGameCamera.Instance.SetInGameCenter(groundCenter, Quaternion.LookRotation(forward, gravity));
        }

        if (m_shadow != null)
        {
            // The shadow sits under the hips, projected onto the ground plane and lifted 0.05
            // along up. Its scale lerps from 0.7 on the ground to 0.35 at jumpHeight; Lerp clamps
            // above that. Example: at half jump height the scale is 0.525.
            Vector3 ip = groundPos + Vector3.ProjectOnPlane(m_biped.position - groundPos, gravity);
            m_shadow.transform.position = ip + gravity * 0.05f;
            m_shadow.transform.localScale = Vector3.one * 0.7f * Mathf.Lerp(1f, 0.5f, Vector3.Distance(groundPos, transform.position) / TomInGameConfig.config.jumpHeight);
        }
    }

    public Vector3 GetPlatformPos()
    {
        return platformPos;
    }

    /// <summary>
    /// Classifies a hit from its normal. More than 135 degrees from forward is frontal, unless the
    /// collider's name contains Slide and the runner is rolling. Otherwise it is a side hit when
    /// the reversed normal lies within 60 degrees of the lateral part of the move. Trigger
    /// colliders and null return NONE.
    /// </summary>
    COLLISION_DIRECTION CheckCollider(Vector3 moveVector, Collider collider, Vector3 normal, Vector3 forward, Vector3 right)
    {
        if (collider != null && !collider.isTrigger)
        {
            if (isPlayerCharacter)
            {
                TomInGameObject.TYPE objectType = TomInGameObject.GetType(collider);
                gameManager.NotifyTaskManager_OnBump(m_sideMoveData.GetTargetX(), objectType);
            }

            float dirAngle = Vector3.Angle(forward, normal);
            Vector3 dirMoveVector = Vector3.Project(moveVector, right);
            bool front = dirAngle > 135;
            if (front)
            {
                TomInGameDestroyable destroyable = collider.GetComponent<TomInGameDestroyable>();
                bool slideType = collider.name.Contains("Slide");
                if (!slideType || !rolling)
                {
                    return FrontCollision(collider.transform);
                }
            }
            else
            {
                if (Vector3.Angle(-normal, dirMoveVector) < 60)
                {
                    if (Vector3.Dot(-normal, right) > 0)
                    {
                        PlayAnimation(string.Format("Right_Bump{0}", Random.Range(0, 2)), 0f);
                        Debug.Log("Right_bump");
                    }
                    else
                    {
                        PlayAnimation(string.Format("Lrft_Bump{0}", Random.Range(0, 2)), 0f);
                        Debug.Log("Left_bump");
                    }

                    PlayCollisionSound();

                    return COLLISION_DIRECTION.SIDE;
                }
            }
        }
        return COLLISION_DIRECTION.NONE;
    }

    /// <summary>
    /// Uses the per-character sound set indexed by the character id stored in InitModel.
    /// </summary>
    void PlayCollisionSound()
    {
        if (isPlayerCharacter)
        {
            TomCharacterSound tcs = SoundManager.Instance.characters[m_characterID];
            tcs.PlayCollision();
        }
    }

    private bool isMagnetOn = false;
    /// <summary>
    /// Shows or removes the magnet effect, offset forward and up by one radius.
    /// </summary>
    void SetMagnet(bool on)
    {
        isMagnetOn = on;

        if (isMagnetOn)
        {
            AttachEffect("FX_Magnet", 0f, (Vector3.forward + Vector3.up) * sphereRadius);
        }
        else
        {
            DetachEffect("FX_Magnet");
        }
    }

    /// <summary>
    /// Ends the ride mode or effect linked to an expired item id. A jetpack from the INFINITY item
    /// also grants 3 s of invincibility with the splash effect.
    /// </summary>
    public void OnExpireRunningItem(int nID)
    {
        switch (nID)
        {
            case (int)ITEMS.SKATEBOARD:
                SetMovingType(MOVING_TYPE.BOARD, false);
                break;
            case (int)ITEMS.BIGFOOT:
                SetMovingType(MOVING_TYPE.SHOES, false);
                break;
            case (int)ITEMS.MAGNET:
                SetMagnet(false);
                break;
            case (int)ITEMS.INFINITY:
                SetInvicible(3f, true);
                SetMovingType(MOVING_TYPE.JETPACK, false);
                break;
            case (int)tangent.tomrun.item.ITEM_PREDEFINED_ID.T_MEGA_HEAD_START:
                SetMovingType(MOVING_TYPE.JETPACK, false);
                break;
        }
    }

    /// <summary>
    /// A normalized time of 0 restarts the state even if it is already playing.
    /// </summary>
    public void PlayAnimationFromStart(string state)
    {
        PlayAnimation(state, 0.2f, 0f);
    }

    public void SetAnimationInt(string param, int n)
    {
        if(isPlayerCharacter)
            animator.SetInteger(param, n);
    }
    
    public void SetAnimationBool(string param, bool isState)
    {
        if(isPlayerCharacter)
            animator.SetBool(param, isState);
    }

    /// <summary>
    /// Records the requested name before any rewrite, so SetMovingType can replay the base name
    /// later. On a jetpack, names containing Move lose their last character and every name gets a
    /// Jet_ prefix. Example: Left_Move1 becomes Jet_Left_Move, and run becomes Jet_run.
    /// </summary>
    public void PlayAnimation(string state, float transitionDuration = 0.2f, float normalizedTime = float.NegativeInfinity, int layer = -1)
    {
        if (!isPlayerCharacter) return;

        curAniState = state;
        switch (m_movingType)
        {
            case MOVING_TYPE.JETPACK:
                {
                    if (state.Contains("Move"))
                    {
                        state = state.Substring(0, state.Length - 1);
                    }

                    state = "Jet_" + state;
                }
                break;
        }

        if (animator)
        {
            animator.CrossFade(state, transitionDuration, layer, normalizedTime);
        }
    }

    /// <summary>
    /// Lobby idle loop. After each 5 or 10 s wait (Random.Range(1, 3) yields 1 or 2, and 2 picks 10
    /// s), it plays idle1 or idle2, or idle0 while the character setting panel is open. This
    /// happens only if the current state is an idle. The loop ends when the state leaves Lobby.
    /// </summary>
    IEnumerator IdleAnimation()
    {
        if (isPlayerCharacter)
        {
            float time = 5f;
            while (m_state == State.Lobby)
            {
                if (LobbyUIManager.Instance.i_objCharacterSetting.gameObject.activeSelf)
                    this.PlayAnimation("idle0");

                yield return new WaitForSeconds(time);

                int ran = UnityEngine.Random.Range(1, 3);

                if (ran == 2)
                    time = 10f;
                else
                    time = 5f;
                
                if(LobbyUIManager.Instance.i_objCharacterSetting.gameObject.activeSelf)
                    ran = 0;
                
                if(curAniState.Contains("idle"))
                    this.PlayAnimation("idle" + ran);
            }
        }
    }

    string curAniState = "";

    /// <summary>
    /// Same as PlayAnimation without the jetpack rewrite; used for death states.
    /// </summary>
    public void PlayAnimationWithoutMovingType(string state, float transitionDuration = 0.2f, float normalizedTime = float.NegativeInfinity, int layer = -1)
    {
        if (!isPlayerCharacter) return;

        curAniState = state;

        if (animator)
        {
            animator.CrossFade(state, transitionDuration, layer, normalizedTime);
        }
    }

    public enum MOVING_TYPE
    {
        JETPACK, BOARD, SHOES, FOOT, GOLDPOCKET, MAX
    }
    /// <summary>
    /// Returns the lowest-indexed flag that is set, so a jetpack outranks a board and a board
    /// outranks shoes. Unless FOOT's flag is set, GOLDPOCKET wins only when the jetpack, board and
    /// shoes flags are all off. This is why SetMovingType clears board or shoes when a gold pocket
    /// starts.
    /// </summary>
    public MOVING_TYPE m_movingType
    {
        get
        {
            for (int i = 0; i < (int)MOVING_TYPE.MAX; ++i)
            {
                if (m_movingTypeOn[i])
                {
                    return (MOVING_TYPE)i;
                }
            }

            return MOVING_TYPE.FOOT;
        }
    }

    /// <summary>
    /// Set for 2 s after gold pocket mode ends.
    /// </summary>
    public bool isTouchDelay = false;

    /// <summary>
    /// Each read also pushes the gold pocket state to the manager.
    /// </summary>
    public bool IsGoldPocket
    {
        get
        {
            gameManager.SetGoldPocketState(m_movingType == MOVING_TYPE.GOLDPOCKET);
            return m_movingType == MOVING_TYPE.GOLDPOCKET;
        }
    }

    private bool[] m_movingTypeOn = new bool[(int)MOVING_TYPE.MAX];

    /// <summary>
    /// Remember a board or shoes that a gold pocket suspended, so SetMovingType can restore them
    /// when the pocket ends.
    /// </summary>
    bool isPrevBoad = false;
    bool isPrevShoes = false;

    void AttachBoard()
    {
        if (currentBoard)
        {
            currentBoard.gameObject.SetActive(true);
        }
        if (bikeTrailEnabled)
        {
            AttachEffect("FX_StarTrail");
        }
    }
    void DetachBoard()
    {
        if (currentBoard)
        {
            currentBoard.gameObject.SetActive(false);
        }

        if (bikeTrailEnabled)
        {
            DetachEffect("FX_StarTrail");
        }
    }

    /// <summary>
    /// If a jetpack is already active, only its remaining duration is extended; otherwise one is
    /// started.
    /// </summary>
    public void OnMegaHeadStart(float remainSecs)
    {
        if (m_movingType == MOVING_TYPE.JETPACK)
        {
            DynamicPlatform.Instance.m_builder.UpdateJetpackDuration(remainSecs);
        }
        else
        {
            SetMovingType(MOVING_TYPE.JETPACK, true, remainSecs);
        }
    }

    /// <summary>
    /// Compares the winning mode before and after the flag change. It detaches the props of a mode
    /// that stopped winning, attaches the props of the current winner, then picks an animation.
    /// Entering gold pocket from a board skips DetachBoard, so the board model stays active.
    /// </summary>
    void SetMovingType(MOVING_TYPE m, bool on, float duration = 0f)
    {
        if (m == MOVING_TYPE.JETPACK)
        {
            if (on)
                gameManager.PlayAnimation("Effect_JetpackStart", 0);
            else
                gameManager.PlayAnimation("Effect_JetpackEnd", 0);
        }

        // Board or shoes would outrank the gold pocket, so their flags are cleared and remembered
        // here.
        if (m_movingType == MOVING_TYPE.BOARD && m == MOVING_TYPE.GOLDPOCKET)
        {
            isPrevBoad = true;
            m_movingTypeOn[(int)MOVING_TYPE.BOARD] = false;
        }
        if (m_movingType == MOVING_TYPE.SHOES && m == MOVING_TYPE.GOLDPOCKET)
        {
            isPrevShoes = true;
            m_movingTypeOn[(int)MOVING_TYPE.SHOES] = false;
        }

        MOVING_TYPE origMovingType = m_movingType;
        m_movingTypeOn[(int)m] = on;

        if (origMovingType == MOVING_TYPE.JETPACK && m_movingType != MOVING_TYPE.JETPACK)
        {
            Detach("JetpackForAttachment");
        }
        if (origMovingType == MOVING_TYPE.BOARD && m_movingType != MOVING_TYPE.BOARD && m != MOVING_TYPE.GOLDPOCKET)
        {
            DetachBoard();
        }
        if (origMovingType == MOVING_TYPE.GOLDPOCKET && m_movingType != MOVING_TYPE.GOLDPOCKET)
        {
            Detach("GoldForAttachment");
        }

        // Runs for the current winner even if it did not change. Starting a jetpack also cancels
        // any jump and lays a coin pattern for the given duration.
        switch (m_movingType)
        {
            case MOVING_TYPE.BOARD:
                AttachBoard();
                break;
            case MOVING_TYPE.JETPACK:
                m_jumpType = JUMPTYPE.NONE;
                Attach("JetpackForAttachment", "Point_Jetpack");
                DynamicPlatform.Instance.m_builder.AddSpecialCoinPattern(platformPos, TomInGameObject.TYPE.Jetpack, duration, null);
                break;
            case MOVING_TYPE.GOLDPOCKET:
                Attach("GoldForAttachment", "Bone_Gold");
                
                platform.Blowup(transform.position, 2000f, 10000f);
                break;
        }

        // When the gold pocket ends, a remembered board or shoes flag is set again and treated as
        // a mode turning on, which plays run.
        if (isPrevBoad && origMovingType == MOVING_TYPE.GOLDPOCKET && !on)
        {
            isPrevBoad = false;
            m_movingTypeOn[(int)MOVING_TYPE.BOARD] = true;
            origMovingType = MOVING_TYPE.BOARD;
            on = true;

        }
        if (isPrevShoes && origMovingType == MOVING_TYPE.GOLDPOCKET && !on)
        {
            isPrevShoes = false;
            m_movingTypeOn[(int)MOVING_TYPE.SHOES] = true;
            origMovingType = MOVING_TYPE.SHOES;
            on = true;
        }

        // Turning a mode off while grounded replays the recorded animation, so the Jet_ prefix is
        // added or dropped to match the new mode.
        if (!on)
        {
            if (isGrounded)
            {
                PlayAnimation(curAniState);
            }
            else if(origMovingType == MOVING_TYPE.BOARD && m_movingType != MOVING_TYPE.BOARD)
            {
                if (m_movingType != MOVING_TYPE.GOLDPOCKET)
                {
                    PlayAnimation("run");
                }
                else if(m_movingType == MOVING_TYPE.FOOT)
                {
                    SetJump(JUMPTYPE.FREEFALL);
                }
            }
        }
        else
        {
            PlayAnimation("run");
        }
    }

    bool isShoesOn
    {
        get
        {
            return m_movingTypeOn[(int)MOVING_TYPE.SHOES];
        }
    }

    bool isJetpackOn
    {
        get
        {
            return m_movingTypeOn[(int)MOVING_TYPE.JETPACK];
        }
    }

    // Update is called once per frame
    void Update()
    {
        float deltaTime = Time.deltaTime;
        // Movement runs only when the base update returns false. The camera base updates every
        // frame regardless.
        if (!base.Update())
        {
            UpdateRunning(deltaTime);
        }
        TomInGameCamera.Instance.UpdateCameraBase();
    }

    /// <summary>
    /// Walks the shared item list. An item is collected when the distance from the sweep end to its
    /// centre, minus 1, is below radius. Example: with radius 0.6, anything within 1.6 units is
    /// taken. Inactive or null entries are skipped.
    /// </summary>
    private void CheckItems(Vector3 start, Vector3 end, float radius)
    {
        //를 먹는 부분

        for (int i = 0; i < TomInGameItem.m_items.Count; ++i)
        {
            TomInGameItem item = TomInGameItem.m_items[i];
            if (item == null)
            {
                continue;
            }
            if (item.IsActiveItem == false)
            {
                continue;
            }

            float itemRadius = 1.0f;
            float distance = Vector3.Distance(end, item.transform.position) - itemRadius;

            if (distance < radius)
            {
                switch (item.m_type)
                {
                    case TomInGameObject.TYPE.Coin:
                    case TomInGameObject.TYPE.BigCoin:

                        if (item.m_type == TomInGameObject.TYPE.Coin)
                        {
                            gameManager.OnGettingCoin();
                        }
                        else
                        {
                            gameManager.OnGettingBigCoin();
                        }

                        // Coins taken less than 0.3 s apart raise the pitch by 0.01 each, up to
                        // 1.5 after 50 in a row. A longer gap resets it to 1.0.
                        bool coinPitchFlag = Time.time - coinPitchTimer < 0.3f;
                        coinPitchTimer = Time.time;
                        if (coinPitchFlag)
                        {
                            coinPitch = Mathf.Min(coinPitch + 0.01f, 1.5f);
                        }
                        else
                        {
                            coinPitch = 1.0f;
                        }

                        tangent.tomrun.sound.SoundManager.Instance.PlayEffect(tangent.tomrun.sound.SoundManager.EFFECT.Coin, coinPitch);
                        AttachEffect("FX_coin_gain", 0f, Vector3.up * sphereRadius * 1.5f);

                        break;

                    case TomInGameObject.TYPE.Magnet:
                        gameManager.OnGettingItem((int)ITEMS.MAGNET);
                        SetMagnet(true);
                        break;

                    case TomInGameObject.TYPE.RandomBox:
                        gameManager.OnGettingItem((int)ITEMS.RANDOM);
                        break;

                    case TomInGameObject.TYPE.Shoes:
                        gameManager.OnGettingItem((int)ITEMS.BIGFOOT);

                        SetMovingType(MOVING_TYPE.SHOES, true);
                        break;

                    case TomInGameObject.TYPE.Jetpack:
                        float time = gameManager.OnGettingItem((int)ITEMS.INFINITY);

                        SetMovingType(MOVING_TYPE.JETPACK, true, time);
                        break;

                    case TomInGameObject.TYPE.GoldPocket:
                        SetMovingType(MOVING_TYPE.GOLDPOCKET, true);
                        gameManager.OnStartPocket();
                        StartCoroutine(GoldPocketMode());
                        break;

                    case TomInGameObject.TYPE.Spring:
                        {
                            SetJump(JUMPTYPE.POGO);
                            DynamicPlatform.Instance.m_builder.AddSpecialCoinPattern(platformPos, item.m_type, 0f, null);
                        }
                        break;

                    case TomInGameObject.TYPE.DailyItem:
                        gameManager.OnGettingLetter();
                        break;

                    case TomInGameObject.TYPE.WeeklyItem:
                        gameManager.OnGettingItem((int)tangent.tomrun.item.ITEM_PREDEFINED_ID.WEEKLY_ITEM);
                        break;

                    case TomInGameObject.TYPE.CashItem:
                        gameManager.OnGettingItem((int)tangent.tomrun.item.ITEM_PREDEFINED_ID.CASH);
                        break;
                    case TomInGameObject.TYPE.DoubleScore:
                        gameManager.OnGettingItem((int)tangent.tomrun.item.ITEM_PREDEFINED_ID.DOUBLE_COIN);
                        break;
                }

                // Bridges are left in place; every other collected item is removed.
                if (item.m_type == TomInGameObject.TYPE.LeftBridge ||
                    item.m_type == TomInGameObject.TYPE.RightBridge ||
                    item.m_type == TomInGameObject.TYPE.MiniBridge)
                {

                }
                else
                {
                    item.Disappear();
                }

                // Every type other than Coin, including BigCoin and bridges, adds the gain effect
                // and sound.
                if (item.m_type != TomInGameObject.TYPE.Coin)
                {
                    AttachEffect("FX_Item_Gain", 3f);

                    tangent.tomrun.sound.SoundManager.Instance.PlayEffect(tangent.tomrun.sound.SoundManager.EFFECT.ItemGet);
                }
            }
            else
            {
                // Out of reach: with a valid magnet, coins within 10 units are pulled toward the
                // runner. Otherwise, during a shoes jump, coins in the same lane, lower than the
                // runner and within reach along z are pulled.
                if (gameManager.RunningItemValidity((int)ITEMS.MAGNET) && distance < 10f)
                {
                    if (item.m_type == TomInGameObject.TYPE.Coin || item.m_type == TomInGameObject.TYPE.BigCoin)
                    {
                        item.SetMagnetized(transform, transform.InverseTransformPoint(start));
                    }
                }
                else if (m_jumpType == JUMPTYPE.SHOES)
                {
                    if (item.m_type == TomInGameObject.TYPE.Coin || item.m_type == TomInGameObject.TYPE.BigCoin)
                    {
                        Vector3 p = item.GetPlatformPos();
                        if (p.x == platformPos.x && p.y < platformPos.y &&
                            radius > Mathf.Abs(p.z - platformPos.z) - itemRadius)
                        {
                            item.SetMagnetized(transform, transform.InverseTransformPoint(start));
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs the gold pocket for the configured time, counting down by frame time. It then ends the
    /// pocket mode and blocks touches for 2 s.
    /// </summary>
    IEnumerator GoldPocketMode()
    {
        this.PlayAnimation("Gold");
        
        float goldTime = TomInGameConfig.config.goldPocketTime;

        m_GoldPocketController.SetState(GoldPocketController.State.Tap);

        while (goldTime >= 0)
        {
            goldTime -= Time.deltaTime;
            yield return null;
        }

        m_GoldPocketController.SetState(GoldPocketController.State.End);

        this.PlayAnimation("run");
        SetMovingType(MOVING_TYPE.GOLDPOCKET, false);
        isTouchDelay = true;

        yield return new WaitForSeconds(2f);

        isTouchDelay = false;
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;

        Gizmos.color = Color.green;
        foreach (RaycastHit hit in m_forwardHits)
        {
            Gizmos.DrawLine(hit.point, hit.point + hit.normal * 5f);
        }

        Gizmos.color = Color.blue;
        for (int i = 0; i < m_rayQueue.Count; ++i)
        {
            Line line = m_rayQueue[i];
            Gizmos.DrawLine(line.start, line.end);

            if (i == m_rayQueue.Count - 1)
            {
                Gizmos.DrawWireSphere(line.start, line.radius);
                Gizmos.DrawWireSphere(line.end, line.radius);
            }
        }
    }

    /// <summary>
    /// Kills the player with a splash, then runs the death animation without the bus branch.
    /// Non-players and a set invincible flag return early.
    /// </summary>
    void EnterTheWater()
    {
        if (isPlayerCharacter == false
            || invincible)
        {
            return;
        }

        GameObject splash = EffectManager.Instance.Spawn("SplashEffect", 2.0f);
        splash.transform.position = transform.position;
        splash.transform.rotation = transform.rotation;

        SetState(State.Death);
        StartCoroutine(ProcessDeathAni(false));
    }

    /// <summary>
    /// Non-players, invincible runners and jetpack riders ignore the hit. On a board the runner
    /// survives, but the crash clears nearby objects and the manager cancels the ride. Otherwise
    /// the runner dies, with a stronger camera shake when the obstacle is a moving bus.
    /// </summary>
    COLLISION_DIRECTION FrontCollision(Transform target)
    {
        if (isPlayerCharacter == false || invincible || isInvincible || m_movingType == MOVING_TYPE.JETPACK)
        {
            return COLLISION_DIRECTION.NONE;
        }

        PlayCollisionSound();

        if (isBoarding)
        {
            platform.Blowup(transform.position, 100f, 5000f, 2f);
            
            tangent.tomrun.sound.SoundManager.Instance.PlayEffect(SoundManager.EFFECT.Crush);

            AttachEffect("FX_Smoke_explosion", 5.0f, Vector3.up * sphereRadius);
            gameManager.CancelRide();
            return COLLISION_DIRECTION.NONE;
        }

        Bus bus = Bus.CheckIfBus(target);
        bool busIsMoving = bus != null && bus.moveSpeed != 0;

        SetState(State.Death);
        gameManager.ShakeCamera(0.3f, busIsMoving ? Vector3.one * 0.1f : Vector3.one * 0.05f);

        StartCoroutine(ProcessDeathAni(busIsMoving));

        return COLLISION_DIRECTION.FRONT;
    }

    /// <summary>
    /// Sets destroying so UpdateRunning stops advancing. After a moving-bus hit, the runner is
    /// pinned for 5 s to the manager's bump transform, with a random horizontal offset up to 0.25
    /// and a random roll. Any other death steps back 1 unit in z and plays Dead.
    /// </summary>
    protected IEnumerator ProcessDeathAni(bool hitByMovingBus)
    {
        destroying = true;
        if (hitByMovingBus)
        {
            if (m_shadow != null)
                m_shadow.SetActive(false);

            PlayAnimationWithoutMovingType("Front_Bump");
            gameManager.PlayAnimation("Bump", 0);

            float flyingTime = Time.time + 5;
            Vector3 posOffset = UnityEngine.Random.insideUnitSphere * 0.25f;
            posOffset.y = 0;
            float zRot = UnityEngine.Random.Range(0f, 180f);
            while (Time.time < flyingTime)
            {
                transform.position = gameManager.m_bumpPosition.TransformPoint(posOffset);
                transform.rotation = gameManager.m_bumpPosition.rotation * Quaternion.AngleAxis(zRot, Vector3.forward);
                yield return 0;
            }
        }
        else
        {
            platformPos.z -= 1;
            PlayAnimationWithoutMovingType("Dead");
            yield return new WaitForSeconds(3f);
        }
    }

    /// <summary>
    /// On a jetpack, speed steers toward the jetpack height: the gap is clamped to 1000 × dt, then
    /// multiplied by 5. Example: a gap of 2 gives 10 per second, easing in as the gap closes. Curve
    /// jumps hold speed at 0. Otherwise gravity applies, at a tenth of its strength while gliding.
    /// </summary>
    void UpdateVerticalSpeed(float deltaTime)
    {
        if (m_movingType == MOVING_TYPE.JETPACK)
        {
            float height = TomInGameConfig.config.jetpackJumpHeight;
            m_verticalSpeed = Mathf.MoveTowards(0, height - platformPos.y, 1000 * deltaTime) * 5;
        }
        else if (m_jumpType == JUMPTYPE.POGO)
        {
            m_verticalSpeed = 0;
        }
        else if (m_jumpType == JUMPTYPE.SHOES)
        {
            m_verticalSpeed = 0;
        }
        else if (isControllable)
        {
            if (isJumping && !jumpingReachedApex && m_verticalSpeed <= 0.0)
            {
                jumpingReachedApex = true;
            }

            // Landing zeroes the speed and ends the jump. A landing while rolling also shakes the
            // camera and plays the slam effect and sound.
            if (isGrounded && m_verticalSpeed <= 0f)
            {
                m_verticalSpeed = 0f;
                if (isJumping)
                {
                    if (rolling)
                    {
                        gameManager.ShakeCamera(0.2f, Vector3.one * 0.05f);
                        AttachEffect("FX_Smoke_smash");
                        if (isPlayerCharacter)
                        {
                            if (isBoarding)
                            {
                                tangent.tomrun.sound.SoundManager.Instance.PlayEffect(SoundManager.EFFECT.BikeSlam);
                            }
                            else
                            {
                                tangent.tomrun.sound.SoundManager.Instance.PlayEffect(SoundManager.EFFECT.Slam);
                            }
                        }
                    }
                    
                    SetJump(JUMPTYPE.NONE);
                }
            }
            else if (glidingEnabled && m_verticalSpeed < 0f && !rolling)
            {
                gliding = true;
                m_verticalSpeed -= TomInGameConfig.config.gravityScale * 0.1f * deltaTime;
            }
            else
            {
                m_verticalSpeed -= TomInGameConfig.config.gravityScale * deltaTime;
            }
        }
    }

    public JUMPTYPE GetJumpType()
    {
        return m_jumpType;
    }

    /// <summary>
    /// SHOES and POGO follow height curves, FREEFALL is a fall without a jump press, and SPECIAL is
    /// the player-only special animation jump.
    /// </summary>
    public enum JUMPTYPE
    {
        NONE,
        NORMAL,
        SHOES,
        POGO,
        FREEFALL,
        SPECIAL
    }
    bool isJumping
    {
        get { return m_jumpType != JUMPTYPE.NONE; }
    }
    /// <summary>
    /// Switches to FREEFALL rather than NONE, so gravity brings the runner down and the landing
    /// then clears the jump.
    /// </summary>
    void CancelJump()
    {
        if (m_jumpType == JUMPTYPE.POGO)
        {
            if(isPlayerCharacter)
                gameManager.PlayAnimation("Effect_BikeJumpEnd", 0);
        }

        m_jumpType = JUMPTYPE.FREEFALL;
    }
    private JUMPTYPE m_jumpType = JUMPTYPE.NONE;

    /// <summary>
    /// Ignored when not running or on a jetpack. It records the start time and platform position
    /// that the height curves measure from. Leaving a pogo jump plays its end effect.
    /// </summary>
    void SetJump(JUMPTYPE type)
    {
        if(running == false)
        {
            return;
        }

        if (m_movingType == TomRunnerController.MOVING_TYPE.JETPACK)
        {
            return;
        }

        if (m_jumpType == JUMPTYPE.POGO && type != JUMPTYPE.POGO)
        {
            if(isPlayerCharacter)
                gameManager.PlayAnimation("Effect_BikeJumpEnd", 0);
        }

        jumpStartTime = Time.time;
        jumpStartPosition = platformPos;
        m_jumpType = type;
        if (isJumping)
        {
            // Any jump cancels a roll.
            lastRollTime = 0;
            rolling = false;

            switch (type)
            {
                case JUMPTYPE.NORMAL:
                    SetAnimationInt("Jump_Normal", Random.Range(0, 2));
                    PlayAnimation("Jump0");
                    
                    float height = TomInGameConfig.config.jumpHeight;
                    m_verticalSpeed = CalculateJumpVerticalSpeed(height);
                    if (isPlayerCharacter)
                    {
                        gameManager.NotifyTaskManager_OnJump(m_sideMoveData.GetTargetX());
                    }
                    break;
                // Only the player performs the special jump; its animation variant comes from the
                // current costume id.
                case JUMPTYPE.SPECIAL:
                    if (isPlayerCharacter == false)
                        return;

                    IsJumpSp = true;

                    SetAnimationInt("Jump_Sp", MyInfo.Instance.CurrentCostumeID);
                    SetAnimationBool("JumpSp", m_jumpType == JUMPTYPE.SPECIAL);

                    PlayAnimation("Jump0");
                    
                    float height2 = TomInGameConfig.config.jumpHeight;
                    m_verticalSpeed = CalculateJumpVerticalSpeed(height2);
                    break;
                case JUMPTYPE.SHOES:
                    SetAnimationInt("Jump_Normal", Random.Range(0, 2));
                    PlayAnimation("Jump0");

                    SetAnimationBool("JumpSp", false);
                    m_verticalSpeed = 0;
                    break;
                case JUMPTYPE.POGO:
                    SetAnimationInt("Jump_Normal", Random.Range(0, 2));
                    PlayAnimation("Jump0");

                    SetAnimationBool("JumpSp", false);
                    m_verticalSpeed = 0;

                    if(isPlayerCharacter)
                        gameManager.PlayAnimation("Effect_BikeJumpStart", 0);
                    break;
                case JUMPTYPE.FREEFALL:
                    PlayAnimation("Jump_Down");
                    break;
            }

            if (isPlayerCharacter)
            {
                switch (type)
                {
                    case JUMPTYPE.NORMAL:
                        if (isBoarding)
                        {
                            tangent.tomrun.sound.SoundManager.Instance.PlayEffect(SoundManager.EFFECT.BikeJump);
                        }
                        else
                        {
                            PlayJumpSound();
                        }
                        break;
                    case JUMPTYPE.SHOES:
                        if (isShoesOn)
                        {
                            tangent.tomrun.sound.SoundManager.Instance.PlayEffect(SoundManager.EFFECT.ShoesJump);
                        }
                        break;
                }


                // Jump-over tracking starts only for the player's NORMAL and SHOES jumps.
                if (type == JUMPTYPE.NORMAL || type == JUMPTYPE.SHOES)
                {
                    jumpData.StartJump(m_footholdObject, platformPos);
                }
            }

            jumpingReachedApex = false;
            lastJumpTime = Time.time;
            lastJumpStartHeight = transform.position.y;
            // Clearing the button time consumes the buffered press so it cannot trigger a second
            // jump.
            lastJumpButtonTime = -10;
        }
        else
        {
            // Setting NONE replays run if the runner is grounded, alive and not rolling.
            if (!isDead && !rolling)
            {
                if (isGrounded)
                {
                    PlayAnimation("run");
                }
            }
        }
    }
    int curMultiJumpCount = 0;

    /// <summary>
    /// 2 only when riding a vehicle the manager allows to double-jump, otherwise 1.
    /// </summary>
    int maxMultiJumpCount
    {
        get
        {
            return isBoarding && gameManager.CanCurrentVehicleDoubleJump() ? 2 : 1;
        }
    }

    bool isFirstCoolTime = false;

    /// <summary>
    /// No special jump happens until game time reaches the configured start cooldown. After that,
    /// each jump rolls the configured chance. A success blocks further specials until
    /// specialJumpCoolTime has passed since it.
    /// </summary>
    bool CheckSpecialJumpAnimation()
    {
        bool isSpecialAnim = false;

        if (isFirstCoolTime == false)
        {
            if (gameManager.m_StartGameTime >= TomInGameConfig.config.specialJumpStartCoolTime)
            {
                isFirstCoolTime = true;
            }
            else
            {
                return false;
            }
        }

        isSpecialAnim = false;

        float gameTime = gameManager.m_StartGameTime;

        if (isCoolTime)
        {
            if (gameTime - specialStartTime >= TomInGameConfig.config.specialJumpCoolTime)
            {
                this.isCoolTime = false;
                specialStartTime = 0.0f;
            }
        }

        if (!isCoolTime)
        {
            if (Util.CheckProbability(TomInGameConfig.config.specialJumpPercent))
            {
                specialStartTime = gameManager.m_StartGameTime;
                isCoolTime = true;

                isSpecialAnim = true;
            }
        }

        return isSpecialAnim;
    }

    public void SpecialJumpEnd()
    {
        IsJumpSp = false;

        SetAnimationBool("JumpSp", false);
    }

    /// <summary>
    /// Jumps are at least 0.05 s apart, and a press is buffered for 0.15 s. An air jump needs at
    /// least one jump already made in this airtime and fewer than the maximum. Example: with a
    /// maximum of 2, one mid-air jump follows a ground jump, but walking off an edge (count 0)
    /// allows none. Valid shoes or a super-jump vehicle turn the jump into SHOES.
    /// </summary>
    private void ApplyJumping()
    {
        if (lastJumpTime + jumpRepeatTime > Time.time)
        {
            return;
        }

        if (isGrounded || (doubleJumpEnabled && curMultiJumpCount != 0 && curMultiJumpCount < maxMultiJumpCount))
        {
            if (Time.time < lastJumpButtonTime + jumpTimeout)
            {
                bool isShoes = gameManager.RunningItemValidity((int)ITEMS.BIGFOOT);
                curMultiJumpCount++;
                bool checkSpecialAnim = CheckSpecialJumpAnimation();
                SetJump(checkSpecialAnim ? JUMPTYPE.SPECIAL : ((isShoes | superJumpEnabled) ? JUMPTYPE.SHOES : JUMPTYPE.NORMAL));
            }
        }
    }

    /// <summary>
    /// A roll ends after the configured duration. A roll press is buffered for the same 0.15 s
    /// window as jumps.
    /// </summary>
    void ApplyRolling()
    {
        if (rolling)
        {
            if (lastRollTime + TomInGameConfig.config.rollingDuration < Time.time)
            {
                SetRoll(false);
            }
        }
        else
        {
            if (Time.time < lastRollButtonTime + jumpTimeout)
            {
                SetRoll(true);
            }
        }
    }

    /// <summary>
    /// Detects a jump over an object in one lane. StartJump records the object left from (a bus is
    /// reduced to its last car). OnTheAir collects other objects passed over and stops tracking
    /// after a lane change. OnLanding returns the furthest collected object when the landing spot
    /// is not one of them and lies beyond it.
    /// </summary>
    private class JUMP_DATA
    {
        TomInGameObject m_startingObject;
        Vector3 m_startingPosition;
        HashSet<TomInGameObject> m_checkingObjects = new HashSet<TomInGameObject>();
        bool checking = false;

        public void StartJump(TomInGameObject foothold, Vector3 pos)
        {
            checking = true;
            if (foothold is Bus)
            {
                m_startingObject = (foothold as Bus).GetTheLast();
            }
            else
            {
                m_startingObject = foothold;
            }
            m_checkingObjects.Clear();
            m_startingPosition = pos;
        }
        public bool OnTheAir(TomInGameObject under, Vector3 pos)
        {
            if (checking)
            {
                if (m_startingPosition.x != pos.x)
                {
                    checking = false;
                }
                if (under is Bus)
                {
                    Bus b = under as Bus;
                    under = b.GetTheLast();
                }
                if (under != null && m_startingObject != under)
                {
                    m_checkingObjects.Add(under);
                }
            }
            return checking;
        }
        public TomInGameObject OnLanding(TomInGameObject foothold, Vector3 pos)
        {
            if (checking)
            {
                checking = false;
                bool onStart = true;
                TomInGameObject nearest = null;
                foreach (TomInGameObject obj in m_checkingObjects)
                {
                    if (nearest == null || nearest.GetPlatformPos().z < obj.GetPlatformPos().z)
                    {
                        nearest = obj;
                    }
                    if (foothold == obj)
                    {
                        onStart = false;
                        break;
                    }
                }

                if (onStart && nearest != null)
                {
                    if (nearest.GetPlatformPos().z < pos.z)
                    {
                        return nearest;
                    }
                }
            }
            return null;
        }
    }
    JUMP_DATA jumpData = new JUMP_DATA();

    //jump-related variables
    private readonly float pogoJumpDistance = 60f;
    public AnimationCurve m_pogoJumpCurve;  // 0~1, 0~1
    public AnimationCurve m_shoesJumpCurve;  // 0~1, 0~1
    private float jumpStartTime;
    /// <summary>
    /// jumpRepeatTime is the minimum gap between jumps. jumpTimeout is how long a jump or roll
    /// press stays buffered.
    /// </summary>
    private float jumpRepeatTime = 0.05f;
    private float jumpTimeout = 0.15f;
    private float lastJumpTime = -1;

    
    private float specialStartTime;

    private float lastJumpButtonTime = -10;

    private bool isCoolTime;
    private void CancelPressedTime()
    {
        this.jumpStartTime = 0.0f;
    }
    
    /// <summary>
    /// Example: height 2 with gravityScale 40 gives √160 ≈ 12.65 per second.
    /// </summary>
    float CalculateJumpVerticalSpeed(float targetJumpHeight)
    {
        // From the jump height and gravity we deduce the upwards speed 
        // for the character to reach at the apex.
        return Mathf.Sqrt(2 * targetJumpHeight * TomInGameConfig.config.gravityScale);
    }

    /// <summary>
    /// Rise time is speed over gravity, doubled for the fall. Example: 12.65 / 40 × 2 ≈ 0.63 s.
    /// </summary>
    public float CalculateJumpDuration()
    {
        return CalculateJumpVerticalSpeed(TomInGameConfig.config.jumpHeight) / TomInGameConfig.config.gravityScale * 2;
    }

    /// <summary>
    /// Rolling in mid-air becomes a slam: the fall speed is 1.5 × gravityScale × rollSpeedFactor
    /// and the jump becomes FREEFALL. The landing then triggers the slam effect in
    /// UpdateVerticalSpeed. Zeroing lastJumpTime lets the next jump skip the repeat delay.
    /// </summary>
    void SetRoll(bool start)
    {
        rolling = start;
        if (start)
        {
            lastJumpTime = 0;
            if (isPlayerCharacter)
            {
                if (isBoarding)
                {
                    tangent.tomrun.sound.SoundManager.Instance.PlayEffect(SoundManager.EFFECT.BikeRoll);
                }
                else
                {
                    tangent.tomrun.sound.SoundManager.Instance.PlayEffect(tangent.tomrun.sound.SoundManager.EFFECT.Roll);
                }

                gameManager.NotifyTaskManager_OnRoll(m_sideMoveData.GetTargetX());
            }

            PlayAnimation(string.Format("Sliding{0}", Random.Range(0, 2)));
            if (isBoarding)
            {
                AttachEffect("FX_Bike_Sliding", 2f);
            }
            lastRollTime = Time.time;
            lastRollButtonTime = -10;

            if (isJumping)
            {
                m_verticalSpeed = -TomInGameConfig.config.gravityScale * 1.5f * rollSpeedFactor;
                CancelJump();
            }
            gliding = false;
        }
        else
        {
            lastRollTime = -1;
        }
    }
    [HideInInspector]
    public GameObject m_shadow;

    /// <summary>
    /// Buffers a roll press. It is ignored during a special jump, and neither recorded while on a
    /// jetpack nor when not running.
    /// </summary>
    public void Down()
    {
        if (IsJumpSp)
        {
            return;
        }

        bool isJetpag = m_movingType == MOVING_TYPE.JETPACK;
        isDown = running && (isJetpag == false);
            
        if (running && (isJetpag == false))
        {
            lastRollButtonTime = Time.time;
        }
    }

    /// <summary>
    /// Buffers a jump press for ApplyJumping while running.
    /// </summary>
    public void Up()
    {
        if (IsJumpSp)
        {
            return;
        }

        if (running)
        {
            lastJumpButtonTime = Time.time;
        }
    }

    void PlaySidestepSound()
    {
        if (isPlayerCharacter)
        {
            if (isBoarding)
            {
                tangent.tomrun.sound.SoundManager.Instance.PlayEffect(SoundManager.EFFECT.BikeSidestep);
            }
            else
            {
                tangent.tomrun.sound.SoundManager.Instance.PlayEffect(SoundManager.EFFECT.Sidestep);
            }
        }
    }

    /// <summary>
    /// Accepted only once the current lane move is nearly done. The new target is one lane left of
    /// the current target, clamped to the lane range; for example, a target of 0 becomes -1.
    /// </summary>
    public void Left()
    {
        if (IsJumpSp)
        {
            return;
        }

        if (running)
        {
            if (m_sideMoveData.CanTransit())
            {
                if (isPlayerCharacter)
                {
                    if (isJumping && !isDown)
                    {
                        PlayAnimationFromStart(string.Format("Jump_Left_Move{0}", Random.Range(0, 2)));
                    }
                    else
                    {
                        PlayAnimationFromStart(string.Format("Left_Move{0}", Random.Range(0, 2)));
                    }

                    PlaySidestepSound();
                }

                float v = m_sideMoveData.GetTargetX();
                m_sideMoveData.Move(Mathf.Max(v - 1, DynamicPlatform.minLineX), sidestepSpeed);
            }
        }
    }

    /// <summary>
    /// Mirror of Left, clamped to the rightmost lane.
    /// </summary>
    public void Right()
    {
        if (IsJumpSp)
        {
            return;
        }

        if (running)
        {
            if (m_sideMoveData.CanTransit())
            {
                if (isPlayerCharacter)
                {
                    if (isJumping && !isDown)
                    {
                        PlayAnimationFromStart(string.Format("Jump_Right_Move{0}", Random.Range(0, 2)));
                    }
                    else
                    {
                        PlayAnimationFromStart(string.Format("Right_Move{0}", Random.Range(0, 2)));
                    }

                    PlaySidestepSound();
                }

                float v = m_sideMoveData.GetTargetX();
                m_sideMoveData.Move(Mathf.Min(v + 1, DynamicPlatform.maxLineX), sidestepSpeed);
            }
        }
    }

    //cached frequently used variables
    protected SideMoveData m_sideMoveData = new SideMoveData();

    /// <summary>
    /// Pooled props and effects keyed by name, at most one of each.
    /// </summary>
    Dictionary<string, Transform> attachments = new Dictionary<string, Transform>();
    Dictionary<string, Transform> effects = new Dictionary<string, Transform>();

    /// <summary>
    /// A prop with the same name is despawned and replaced by the new spawn, which is parented to
    /// the named child with zeroed local transform.
    /// </summary>
    void Attach(string name, string target)
    {
        Transform attachment = DynamicPlatform.Instance.defaultPool.Spawn(name);

        if (attachments.ContainsKey(name))
        {
            Detach(name);
        }
        if (attachment != null)
        {
            attachments[name] = attachment;

            Transform point = Util.FindChildIncludingDeactivated(transform, target);

            attachment.parent = point;
            attachment.localPosition = Vector3.zero;
            attachment.localRotation = Quaternion.identity;
        }
        else
        {
            Debug.LogError("Not found");
        }
    }

    /// <summary>
    /// Replaces an effect with the same name. The spawned effect follows the runner at the offset,
    /// and destroyTime is passed to EffectManager.Spawn.
    /// </summary>
    void AttachEffect(string effectName, float destroyTime = 0f, Vector3 offset = default(Vector3))
    {
        if (effects.ContainsKey(effectName))
        {
            DetachEffect(effectName);
        }

        GameObject effect = EffectManager.Instance.Spawn(effectName, destroyTime);

        TomInGameEffect tie = effect.GetComponent<TomInGameEffect>();
        if (tie != null)
        {
            tie.SetTarget(transform, offset);
        }

        effects[effectName] = effect.transform;
    }
    void DetachEffect(string effectName)
    {
        Transform effect;
        if (effects.TryGetValue(effectName, out effect))
        {
            EffectManager.Instance.Despawn(effect.gameObject, 0f);
            effects.Remove(effectName);
        }
    }

    void Detach(string name)
    {
        Transform attachment;
        if (attachments.TryGetValue(name, out attachment))
        {
            DynamicPlatform.Instance.defaultPool.Despawn(attachment);
            attachments.Remove(name);
        }
    }

    /// <summary>
    /// Reads the board flag directly, even when a higher-priority mode such as a jetpack is
    /// winning.
    /// </summary>
    bool isBoarding
    {
        get
        {
            return m_movingTypeOn[(int)MOVING_TYPE.BOARD];
        }
    }
    public void RideBoard(bool on)
    {
        tangent.tomrun.sound.SoundManager.Instance.PlayEffect(SoundManager.EFFECT.ItemGet);        //장비 획득      , 보드 획득 사운드

        SetMovingType(MOVING_TYPE.BOARD, on);
    }

    /// <summary>
    /// A ride is requested from the manager only on foot or in shoes.
    /// </summary>
    public void TryRide()
    {
        if (m_movingType == MOVING_TYPE.FOOT || m_movingType == MOVING_TYPE.SHOES)
        {
            gameManager.TryRide();
        }
    }

    public void LookAWhile(Vector3 pos)
    {
    }

    #endregion

    public void PlayJumpSound()
    {
        TomCharacterSound tcs = SoundManager.Instance.characters[m_characterID];
        tcs.PlayJump();
    }
}
