using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the game state of the run. Every state change is sent as the "OnStateChanged"(STATE)
/// message to the live scene objects that handle it (track, runners, scenery, the manager).
/// </summary>
public abstract class InGameManager : MonoBehaviour
{
    public enum STATE
    {
        INVALID,
        INITIALIZED,
        LOBBY,
        START_INGAME,
        PLAYING,
        GAME_END,
    }

    public static InGameManager Instance;

    private STATE m_state = STATE.INVALID;

    public STATE GetState()
    {
        return m_state;
    }

    /// <summary>
    /// The manager's own object hears the change first, so what its handler turns on (the friend
    /// at START_INGAME) is live when the other objects are looked up; an object turned off by an
    /// earlier handler is skipped.
    /// </summary>
    protected void SetState(STATE state)
    {
        m_state = state;
        gameObject.SendMessage("OnStateChanged", state, SendMessageOptions.DontRequireReceiver);

        HashSet<GameObject> receivers = new HashSet<GameObject>();
        foreach (MonoBehaviour mb in FindObjectsOfType<MonoBehaviour>())
        {
            receivers.Add(mb.gameObject);
        }
        receivers.Remove(gameObject);
        foreach (GameObject go in receivers)
        {
            if (go != null && go.activeInHierarchy)
            {
                go.SendMessage("OnStateChanged", state, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    public abstract void StartGame();
    public abstract void EndGame();
    public abstract void Pause(bool pause);
    public abstract void AddScore(float score);
}
