using UnityEngine;
using UnityEngine.SceneManagement;

public static class Util
{
    /// <summary>
    /// Eases a value to a target over a given time (not clamped to lanes, unlike the runner's
    /// own lane mover).
    /// </summary>
    public class Transistor
    {
        public enum Mode
        {
            LINEAR,
            X2,
        }

        float m_start;
        float m_target;
        float m_current;
        float m_startTime;
        float m_duration;
        bool m_moving;
        Mode m_mode;

        public void Move(float target, float duration, Mode mode)
        {
            m_start = m_current;
            m_target = target;
            m_startTime = Time.time;
            m_duration = duration;
            m_mode = mode;
            m_moving = true;
        }

        /// <summary>
        /// X2 squares the elapsed fraction, so the move starts slow and speeds up.
        /// </summary>
        public float Update()
        {
            if (m_moving)
            {
                float t = m_duration > 0f ? (Time.time - m_startTime) / m_duration : 1f;
                if (t >= 1f)
                {
                    m_current = m_target;
                    m_moving = false;
                }
                else
                {
                    m_current = Mathf.Lerp(m_start, m_target, m_mode == Mode.X2 ? t * t : t);
                }
            }
            return m_current;
        }

        public bool IsTransitioning()
        {
            return m_moving;
        }
    }

    public static bool CheckCurrentScene(string sceneName)
    {
        return SceneManager.GetActiveScene().name == sceneName;
    }

    /// <summary>
    /// True with the given chance in percent, e.g. 30 is true about 3 times in 10.
    /// </summary>
    public static bool CheckProbability(float percent)
    {
        return Random.Range(0f, 100f) < percent;
    }

    /// <summary>
    /// Depth-first search of root's descendants by name, inactive ones too; null if none.
    /// </summary>
    public static Transform FindChildIncludingDeactivated(Transform root, string name)
    {
        for (int i = 0; i < root.childCount; ++i)
        {
            Transform child = root.GetChild(i);
            if (child.name == name)
            {
                return child;
            }
            Transform found = FindChildIncludingDeactivated(child, name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    /// <summary>
    /// Cubic Bezier through the world positions of four points, t in 0..1.
    /// </summary>
    public static Vector3 CalculateBezierCurve(float t, Transform[] points)
    {
        t = Mathf.Clamp01(t);
        float u = 1f - t;
        return u * u * u * points[0].position + 3f * u * u * t * points[1].position
            + 3f * u * t * t * points[2].position + t * t * t * points[3].position;
    }

    public static Vector3 CalculateQuadraticBezierCurve(float t, Vector3 p0, Vector3 p1, Vector3 p2)
    {
        t = Mathf.Clamp01(t);
        float u = 1f - t;
        return u * u * p0 + 2f * u * t * p1 + t * t * p2;
    }
}
