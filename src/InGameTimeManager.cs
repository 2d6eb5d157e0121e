using UnityEngine;
using System;

/// <summary>
/// Owns Time.timeScale during a run: pause and resume, and the special jump's slow motion,
/// which eases from a start scale to an end scale until FinishTimeScale.
/// </summary>
public class InGameTimeManager : MonoBehaviour
{
    static InGameTimeManager s_instance;

    /// <summary>
    /// Created on first use when the scene has none.
    /// </summary>
    public static InGameTimeManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new GameObject("InGameTimeManager").AddComponent<InGameTimeManager>();
            }
            return s_instance;
        }
    }

    static readonly float easeDuration = 0.5f;

    bool m_bPaused;
    float m_fScale = 1f;

    bool m_bEasing;
    float m_fEaseStart, m_fEaseEnd, m_fEaseTime;
    Action m_fnOnFinish;

    void Awake()
    {
        s_instance = this;
    }

    public void Pause()
    {
        m_bPaused = true;
        Time.timeScale = 0f;
    }

    public void Resume()
    {
        m_bPaused = false;
        Time.timeScale = m_fScale;
    }

    public bool IsPaused()
    {
        return m_bPaused;
    }

    /// <summary>
    /// Sets the scale at once (kept for after a pause) and ends any slow motion.
    /// </summary>
    public void SetTimeScale(float scale)
    {
        m_bEasing = false;
        ApplyScale(scale);
    }

    public void StartTimeScale(float start, float end, Action onFinish)
    {
        m_fEaseStart = start;
        m_fEaseEnd = end;
        m_fEaseTime = 0f;
        m_fnOnFinish = onFinish;
        m_bEasing = true;
        ApplyScale(start);
    }

    /// <summary>
    /// Ends the slow motion: back to normal speed, then the callback given to StartTimeScale.
    /// </summary>
    public void FinishTimeScale()
    {
        SetTimeScale(1f);

        Action fnOnFinish = m_fnOnFinish;
        m_fnOnFinish = null;
        if (fnOnFinish != null)
        {
            fnOnFinish();
        }
    }

    void ApplyScale(float scale)
    {
        m_fScale = scale;
        if (!m_bPaused)
        {
            Time.timeScale = scale;
        }
    }

    void Update()
    {
        if (m_bEasing && !m_bPaused)
        {
            m_fEaseTime += Time.unscaledDeltaTime;
            ApplyScale(Mathf.Lerp(m_fEaseStart, m_fEaseEnd, m_fEaseTime / easeDuration));
        }
    }
}
