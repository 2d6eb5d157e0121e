/*
 * Moves one pooled coin: it spins every frame while a coroutine carries it along a curve, either a
 * random cubic path from the given control sets (Tap) or a quadratic arc to the effect parent
 * (End). When the coin comes within reach of its end point, or the game leaves the PLAYING state,
 * Despawn plays an explosion at the effect parent, returns the coin to the pool, credits coins by
 * state and runs the stored callback. Drop or End must be called after spawning, since they set
 * the fields the coroutines read.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using tangent.tomrun.sound;
using tangent.tomrun.ui.game;
using tangent.gamelib.tbn;
using System;

public class GoldPocketCoin : MonoBehaviour
{
    public Transform m_tran;

    private List<GoldPocketController.Bezier> m_BezierPoints;
    private Transform m_effectParent;
    private Action m_callBack;
    private GoldPocketController.State m_state;

    /// <summary>
    /// bezierPoints is read only by the Tap path, so it must be non-null and non-empty there;
    /// State.None only starts the spin.
    /// </summary>
    public void Drop(GoldPocketController.State state, Transform effectParent, Action callback, List<GoldPocketController.Bezier> bezierPoints = null)
    {
        m_BezierPoints = bezierPoints;
        m_effectParent = effectParent;
        m_callBack = callback;
        m_tran.localPosition = Vector3.zero;
        StartCoroutine(Rot());
        m_state = state;
        switch (state)
        {
            case GoldPocketController.State.Tap:
                StartCoroutine(Pos());
                break;
            case GoldPocketController.State.End:
                StartCoroutine(EndPos());
                break;
        }
    }

    public void End(Transform effectParent, Action callback)
    {
        m_effectParent = effectParent;
        m_callBack = callback;
        m_state = GoldPocketController.State.End;
        m_tran.localPosition = Vector3.zero;
        StartCoroutine(Rot());
        StartCoroutine(EndPos());
    }

    /// <summary>
    /// Turns 10 degrees about local up per frame, so spin speed follows frame rate; the loop has no
    /// exit of its own.
    /// </summary>
    IEnumerator Rot()
    {
        while (true)
        {
            m_tran.Rotate(Vector3.up * 10);
            yield return null;
        }
    }

    IEnumerator Pos()
    {
        // Random.Range with int arguments excludes the upper bound, so the index always lands on
        // an existing control set.
        int rindex = UnityEngine.Random.Range(0, m_BezierPoints.Count);
        float count = 0;
        while (InGameManager.Instance.GetState() == InGameManager.STATE.PLAYING)
        {
            // The curve parameter is elapsed seconds since the flight began; index 3 of the set is
            // treated as the path's end, so each set needs at least four points.
            m_tran.position = Util.CalculateBezierCurve(count += Time.deltaTime, m_BezierPoints[rindex].points);
            if ((m_tran.localPosition - m_BezierPoints[rindex].points[3].localPosition).sqrMagnitude <= 0.1f)
            {
                Despawn();
            }
            yield return new WaitForEndOfFrame();
        }
        // Leaving the PLAYING state ends the flight early but still despawns, so the coin is
        // credited anyway.
        Despawn();
    }

    IEnumerator EndPos()
    {
        // The middle control point lies at most 10 units from the local origin, so each End coin
        // arcs differently.
        Vector3 rPos = UnityEngine.Random.insideUnitSphere * 10;
        Vector3 originPos = m_tran.localPosition;
        float count = 0;
        while (InGameManager.Instance.GetState() == InGameManager.STATE.PLAYING)
        {
            m_tran.localPosition = Util.CalculateQuadraticBezierCurve(count += Time.deltaTime, originPos, rPos, m_effectParent.localPosition);
            // A squared distance of 0.1 means within about 0.32 units of the target.
            if ((m_tran.localPosition - m_effectParent.localPosition).sqrMagnitude <= 0.1f)
            {
                Despawn();
            }
            yield return new WaitForEndOfFrame();
        }
        Despawn();
    }

    IEnumerator DespawnTimer()
    {
        float time = 0f;
        while (true)
        {
            time += Time.deltaTime;
            if (time > 3f)
            {
                Despawn();
            }
            yield return null;
        }
    }

    void Despawn()
    {
        Transform obj = EffectManager.Instance.effectPool.Spawn("FX_GoldPocket_Coin_Explosion");
        obj.SetParent(m_effectParent);
        obj.localPosition = Vector3.zero;
        EffectManager.Instance.Despawn(obj.gameObject, 1.5f);
        DynamicPlatform.Instance.defaultPool.Despawn(m_tran);
        if (m_state == GoldPocketController.State.End)
        {
            // Each End coin credits 5% of the configured pocket amount, truncated: 1030 gives 51.
            GameUIManager.Instance.ObtainGoldPocketCoin((int)(TomInGameConfig.config.goldPocketCoin * 0.05f));
        }
        else
        {
            GameUIManager.Instance.ObtainCoin();
        }
        if (m_callBack != null)
        {
            m_callBack();
        }
    }
}
