/*
 * Turns touch and keyboard input into lane and jump commands on the TomRunnerController on the
 * same object, but only while InGameManager reports the PLAYING state. Start registers
 * pointer-down, pointer-up and drag callbacks on an EventTrigger, and ties that trigger's enabled
 * flag to the GameUIManager start, pause and resume events. A pointer down records the start
 * position and may start a ride on a double tap. A drag or release that moves far enough becomes
 * an angle, which SwipeGesture turns into one of four directions. The shared m_bDrag flag lets
 * each touch produce at most one swipe.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;

public class TomInGameInputManager : MonoBehaviour
{
    TomRunnerController runner;

    public EventTrigger i_eventTrigger;

    /// <summary>
    /// Swipe threshold in pixels, computed once in Start from minSwipeInch and the screen density.
    /// </summary>
    private float minSwipeDistancePixels;
    public float minSwipeInch = 0.03f;

    /// <summary>
    /// Set once a swipe has fired for the current touch. It blocks further swipes from Drag and
    /// OnPointerUp, and it blocks a double-tap ride on the next pointer down, which then clears it.
    /// </summary>
    private bool m_bDrag = false;
    private Vector2 touchStartPos;

    // for double tap
    float lastTouchDownTime;
    /// <summary>
    /// The second pointer down must come less than this many seconds after the previous one to
    /// count as a double tap.
    /// </summary>
    const float doubleClickTimeLimit = 0.25f;

    // Use this for initialization
    void Start()
    {
        // Screen.dpi is 0 when the density is unknown, so 200 is used instead; with the default
        // 0.03 inch that gives a 6 pixel threshold, or 12 pixels at 400 dpi.
        float dpi = 200.0f;
        if (Screen.dpi != 0)
        {
            dpi = Screen.dpi;
        }
        minSwipeDistancePixels = minSwipeInch * dpi;

        runner = GetComponent<TomRunnerController>();

        // If i_eventTrigger is not assigned, the registration throws and is only logged, leaving
        // touch without callbacks.
        try
        {
            // Pressed
            EventTrigger.Entry pressedEntry = new EventTrigger.Entry();
            // Assign the type of event this entry will respond to
            pressedEntry.eventID = EventTriggerType.PointerDown;
            // Assign the method that will be called when this event is triggered
            pressedEntry.callback.AddListener((data) => { OnPointerDown((PointerEventData)data); });
            // Add this entry to the triggers list
            i_eventTrigger.triggers.Add(pressedEntry);

            // Released
            EventTrigger.Entry releasedEntry = new EventTrigger.Entry();
            releasedEntry.eventID = EventTriggerType.PointerUp;
            releasedEntry.callback.AddListener((data) => { OnPointerUp((PointerEventData)data); });
            i_eventTrigger.triggers.Add(releasedEntry);

            // Drag
            EventTrigger.Entry dragEntry = new EventTrigger.Entry();
            dragEntry.eventID = EventTriggerType.Drag;
            dragEntry.callback.AddListener((data) => { Drag((PointerEventData)data); });
            i_eventTrigger.triggers.Add(dragEntry);
        }
        catch
        {
            TLog.LogError("Event Trigger Error");
        }

        // Touch input is switched off on pause and back on when a run starts or resumes.
        tangent.tomrun.ui.game.GameUIManager.OnPauseRunning += SetTriggerDisabled;
        tangent.tomrun.ui.game.GameUIManager.OnResumeRunning += SetTriggerEnabled;
        tangent.tomrun.ui.game.GameUIManager.OnStartRunning += SetTriggerEnabled;
    }

    private void SetTriggerEnabled()
    {
        i_eventTrigger.enabled = true;
    }

    private void SetTriggerDisabled()
    {
        i_eventTrigger.enabled = false;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Outside PLAYING a tap neither records a start position nor counts toward a double tap.
        if (InGameManager.Instance.GetState() != InGameManager.STATE.PLAYING) return;

        touchStartPos = eventData.position;

        if (runner.IsGoldPocket)
        {
            runner.m_GoldPocketController.CreateTapCoin();
        }

        // A double tap needs the previous pointer down under 0.25 s ago and no swipe on that
        // touch; e.g. downs at 10.00 s and 10.20 s ride, 10.00 s and 10.30 s do not. m_bDrag is
        // reset only after this check so the check still sees the previous touch.
        if (!m_bDrag && !runner.IsGoldPocket && !runner.isTouchDelay && Time.time - lastTouchDownTime < doubleClickTimeLimit)
        {
            runner.TryRide();
        }

        m_bDrag = false;
        lastTouchDownTime = Time.time;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (InGameManager.Instance.GetState() != InGameManager.STATE.PLAYING) return;

        TLog.Log("pointer up");
        // If Drag already fired a swipe for this touch, the release does nothing, so one touch
        // never swipes twice.
        if (runner.IsGoldPocket || m_bDrag) return;

        Vector2 currentTouchPos = eventData.position;

        float swipeDistance = Vector2.Distance(currentTouchPos, touchStartPos);
        if (swipeDistance > minSwipeDistancePixels)
        {
            // Atan2 below takes (dx, dy) in that order, so 0 degrees is straight up and angles
            // grow clockwise: right 90, down 180, left -90. Subtracting 45 and wrapping centres
            // each direction in a 90 degree sector, and 360 + keeps the value non-negative.
            // Example: dx=30, dy=10 gives about 71.6, then 26.6, which means Right.
            float deltaVerticalDistance = currentTouchPos.y - touchStartPos.y;
            float deltaHorizontalDistance = currentTouchPos.x - touchStartPos.x;

            // Mathf.Atan2 returns radians. Convert to angle.
            float angle = Mathf.Rad2Deg * Mathf.Atan2(deltaHorizontalDistance, deltaVerticalDistance);

            // Mathf.Atan2 returns an angle from -180 - 180.
            // We need 0-360 
            angle = (360 + angle - 45) % 360;

            Debug.Log(angle);

            SwipeGesture(angle);
            m_bDrag = true;
        }
    }

    /// <summary>
    /// Lets a swipe fire while the finger is still moving, as soon as it passes the threshold,
    /// instead of waiting for release.
    /// </summary>
    public void Drag(PointerEventData eventData)
    {
        TLog.Log("Drag: " + eventData.position);
        if (InGameManager.Instance.GetState() != InGameManager.STATE.PLAYING) return;
        if (runner.IsGoldPocket || m_bDrag) return;

        Vector2 currentTouchPos = eventData.position;

        float swipeDistance = Vector2.Distance(currentTouchPos, touchStartPos);
        if (swipeDistance > minSwipeDistancePixels)
        {
            float deltaVerticalDistance = currentTouchPos.y - touchStartPos.y;
            float deltaHorizontalDistance = currentTouchPos.x - touchStartPos.x;

            // Mathf.Atan2 returns radians. Convert to angle.
            float angle = Mathf.Rad2Deg * Mathf.Atan2(deltaHorizontalDistance, deltaVerticalDistance);

            // Mathf.Atan2 returns an angle from -180 - 180.
            // We need 0-360 
            angle = (360 + angle - 45) % 360;

            SwipeGesture(angle);
            m_bDrag = true;
        }
    }

    /// <summary>
    /// Steps through the touches one per frame, yielding after each, and sends a swipe for each one
    /// that lies far enough from touchStartPos.
    /// </summary>
    IEnumerator MoveCoroutine(Touch[] touches)
    {
        for (int i = 0; i < touches.Length; ++i)
        {
            Touch touch = Input.touches[i];
            Vector2 lastPos = touch.position;

            float swipeDistance = Vector2.Distance(lastPos, touchStartPos);
            if (swipeDistance > minSwipeDistancePixels)
            {
                float deltaVerticalDistance = lastPos.y - touchStartPos.y;
                float deltaHorizontalDistance = lastPos.x - touchStartPos.x;

                // Mathf.Atan2 returns radians. Convert to angle.
                float angle = Mathf.Rad2Deg * Mathf.Atan2(deltaHorizontalDistance, deltaVerticalDistance);

                // Mathf.Atan2 returns an angle from -180 - 180.
                // We need 0-360 
                angle = (360 + angle - 45) % 360;

                Debug.Log(angle);

                SwipeGesture(angle);
                m_bDrag = false;
            }
            yield return null;
        }

        yield return null;
    }

    /// <summary>
    /// Reads the shifted angle as four sectors: [0,90) Right, [90,180) Down, [180,270) Left,
    /// [270,360) Up. For example, a straight upward swipe starts at 0, becomes 315 and gives Up.
    /// </summary>
    void SwipeGesture(float angle)
    {
        if (angle < 90)
        {
            runner.Right();
        }
        else if (angle < 180)
        {
            runner.Down();
        }
        else if (angle < 270)
        {
            runner.Left();
        }
        else
        {
            runner.Up();
        }
    }

    /// <summary>
    /// The else-if chain handles at most one key per frame, in the order left, right, up, down,
    /// space, and no key acts in gold pocket mode.
    /// </summary>
    void Update()
    {
        if (InGameManager.Instance.GetState() != InGameManager.STATE.PLAYING) return;

        if (!runner.IsGoldPocket)
        {
            if (Input.GetKeyDown(KeyCode.LeftArrow))
            {
                runner.Left();
            }
            else if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                runner.Right();
            }
            else if (Input.GetKeyDown(KeyCode.UpArrow))
            {
                runner.Up();
            }
            else if (Input.GetKeyDown(KeyCode.DownArrow))
            {
                runner.Down();
            }
            else if (!runner.IsGoldPocket && Input.GetKeyDown(KeyCode.Space))
            {
                runner.TryRide();
            }
        }
    }

    /// <summary>
    /// Runs the same distance and angle test as OnPointerUp on a Touch. It returns true when a
    /// direction was sent to the runner and false when the move was under the threshold.
    /// </summary>
    bool TestForSwipeGesture(Touch touch)
    {
        Vector2 currentTouchPos = touch.position;

        float swipeDistance = Vector2.Distance(currentTouchPos, touchStartPos);
        if (swipeDistance > minSwipeDistancePixels)
        {
            float deltaVerticalDistance = currentTouchPos.y - touchStartPos.y;
            float deltaHorizontalDistance = currentTouchPos.x - touchStartPos.x;

            // Mathf.Atan2 returns radians. Convert to angle.
            float angle = Mathf.Rad2Deg * Mathf.Atan2(deltaHorizontalDistance, deltaVerticalDistance);

            // Mathf.Atan2 returns an angle from -180 - 180.
            // We need 0-360 
            angle = (360 + angle - 45) % 360;

            Debug.Log(angle);

            if (angle < 90)
            {
                runner.Right();
            }
            else if (angle < 180)
            {
                runner.Down();
            }
            else if (angle < 270)
            {
                runner.Left();
            }
            else
            {
                runner.Up();
            }

            return true;
        }

        return false;
    }
}
