/*
 * Plays a one-shot trigger animation on an in-game object once the player is estimated to reach
 * its platform within a lead time. It also despawns the object when its platform enters the dump
 * zone. Awake picks the animation state and its lead time once, and OnEnable rearms the trigger so
 * a re-enabled object can play again.
 */
using UnityEngine;

public class TriggerAnimation : MonoBehaviour {
    TomInGameManager ingameManager;
    TomInGameObject m_InGameObj;
    Animator m_animator;

    float m_value;
    string m_animName;

    bool isPlay;

    void Awake()
    {
        m_animator = GetComponentInChildren<Animator>();
        m_InGameObj = GetComponentInChildren<TomInGameObject>();

        SetInfo();
    }

    void OnEnable()
    {
        isPlay = false;
    }

    void SetInfo()
    {
        string checkAnimName = CheckAnimationName();

        // Tries lead values 1.0, 1.5 … 4.5, and the last matching state wins. For an object named
        // FL_2(Clone) with v = 2.5, the state checked is TriggerAt2_5_L.
        for (float v = 1f; v < 5f; v += 0.5f)
        {
            string animName = string.Empty;
            int cv = Mathf.FloorToInt(v);
            if (v - cv > 0) animName = string.Format("TriggerAt{0}_5_{1}", cv, checkAnimName);
            else animName = string.Format("TriggerAt{0}_0_{1}", v, checkAnimName);

            if (m_animator.HasState(0, Animator.StringToHash(animName)))
            {
                m_value = v;
                m_animName = animName;
            }
        }
    }

    string CheckAnimationName()
    {
        // Takes the text before the first underscore, strips (Clone), then maps the F-prefixed
        // names to short forms. For example, FB2 becomes B2, and unmatched names pass through
        // unchanged.
        string shortName = base.name.Split('_')[0].Replace("(Clone)", string.Empty);

        switch (shortName)
        {
            case "FL":
                shortName = "L";
                break;
            case "FR":
                shortName = "R";
                break;
            case "FB":
                shortName = "B";
                break;
            case "FB2":
                shortName = "B2";
                break;
            case "DropB":
                shortName = "D";
                break;
            default:
                break;
        }

        return shortName;
    }
	void Update () {
        if (ingameManager == null) ingameManager = (TomInGameManager)InGameManager.Instance;
        Vector3 platformPos = m_InGameObj.GetPlatformPos();

        if (!isPlay && ingameManager && ingameManager.m_runner.running)
        {
            float arriveTime = DynamicPlatform.Instance.GetEstimatedArrivalTimeFromPlayer(platformPos);

            if (arriveTime < m_value)
            {
                isPlay = true;
                // A speed ratio of 2 gives 1.4, while ratios under about 1.43 clamp to 1, so the
                // animation never plays slower than normal.
                m_animator.speed = Mathf.Clamp(ingameManager.m_runner.speedRatio * 0.7f, 1f, 2f);
                m_animator.Play(m_animName, -1, 0);
            }
        }

        if (DynamicPlatform.Instance.IsInDumpZone(platformPos))
        {
            m_InGameObj.Despawn();
        }
	}
}
