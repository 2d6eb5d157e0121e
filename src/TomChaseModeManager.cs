/*
 * Keeps track of whether play is in normal or chasing mode; each DequeueNextChasingMode call flips
 * the mode and reports whether chasing is now on.
 */
using UnityEngine;
using PathologicalGames;

public class TomChaseModeManager : MonoBehaviour
{
    /// <summary>
    /// This field is never set before use, so it starts as NORMAL: the first call returns true, the
    /// second false, and so on.
    /// </summary>
    GAME_MODE m_currentGameMode;
    private float m_currentStartingPlatformNodeZ = 0f;

    private enum GAME_MODE
    {
        NORMAL,
        CHASING
    }

    void Start()
    {

    }

    public bool DequeueNextChasingMode()
    {
        switch (m_currentGameMode)
        {
            case GAME_MODE.CHASING:
                m_currentGameMode = GAME_MODE.NORMAL;
                break;
            case GAME_MODE.NORMAL:
                m_currentGameMode = GAME_MODE.CHASING;
                break;
            default:
                break;
        }

        return m_currentGameMode == GAME_MODE.CHASING;
    }

    void OnStateChanged(InGameManager.STATE state)
    {
        if (state == InGameManager.STATE.START_INGAME)
        {
            m_currentStartingPlatformNodeZ = 0f;
        }
    }
}
