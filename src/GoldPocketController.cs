/*
 * Drives the gold pocket: in Tap state it spawns a coin every two seconds along random control
 * paths, and in End state it bursts twenty coins toward the effect parent, then credits what the
 * per-coin shares left over. Each coin calls CoinSound when it despawns, which raises pitch on
 * rapid pickups.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using tangent.tomrun.ui.game;
using tangent.tomrun.sound;

public class GoldPocketController : MonoBehaviour {

    [System.Serializable]
    public class Bezier
    {
        public Transform[] points;
    }

    public enum State
    {
        None,
        Tap,
        End,
    }

    public Transform m_effectParent;
    private State m_state;

    private float coinPitchTimer;
    private float coinPitch;

    public void SetState(State state)
    {
        m_state = state;
        switch (state)
        {
            case State.Tap:
                StartCoroutine(TapCoin());
                break;
            case State.End:
                StartCoroutine(EndCoin());
                break;
        }
    }

    void CoinSound()
    {
        // Calls within 0.3 s of the previous one raise pitch by 0.01 up to 1.5; a longer gap
        // resets it to 1, so the tenth coin of a quick run plays at 1.09.
        bool coinPitchFlag = Time.time - coinPitchTimer < 0.3f;
        coinPitchTimer = Time.time;
        if (coinPitchFlag)
        {
            coinPitch = Mathf.Min(coinPitch + 0.01f, 1.5f);
        }
        else
        {
            coinPitch = 1f;
        }

        SoundManager.Instance.PlayEffect(SoundManager.EFFECT.Coin, coinPitch);
    }

    private float dropTime = 2f;
    public void CreateTapCoin()
    {
        CreateCoin().GetComponent<GoldPocketCoin>().Drop(State.Tap, m_effectParent, CoinSound, controlPoints);
    }

    IEnumerator TapCoin()
    {
        // Keeps spawning until SetState moves the state away from Tap or play stops.
        while (m_state == State.Tap && InGameManager.Instance.GetState() == InGameManager.STATE.PLAYING)
        {
            CreateCoin().GetComponent<GoldPocketCoin>().Drop(State.Tap, m_effectParent, CoinSound, controlPoints);
            yield return new WaitForSeconds(dropTime);
        }
    }

    private int endCoinCount = 4;
    IEnumerator EndCoin()
    {
        int count = 0;
        while(count < 20 && InGameManager.Instance.GetState() == InGameManager.STATE.PLAYING)
        {
            CreateCoin().GetComponent<GoldPocketCoin>().Drop(State.End, m_effectParent, CoinSound);
            count += 1;
            yield return null;
        }

        yield return new WaitForSeconds(1f);

        // Each End coin credits n when it despawns, so 20 coins pay 20n and the rest is paid here;
        // with 1030 configured, n is 51 and remain is 10.
        int n = (int)(TomInGameConfig.config.goldPocketCoin * 0.05f);

        int remain = TomInGameConfig.config.goldPocketCoin - n * 20;

        GameUIManager.Instance.ObtainGoldPocketCoin(remain);
    }

    Transform CreateCoin()
    {
        // Coins come from a pool, so parent, position and active state are reset on every spawn.
        Transform tran = DynamicPlatform.Instance.defaultPool.Spawn("GoldPocket_Coin");
        tran.SetParent(transform);
        tran.localPosition = Vector3.zero;
        tran.gameObject.SetActive(true);
        return tran;
    }

    public List<Bezier> controlPoints;

    private Vector3 gizmosPosition;
}
