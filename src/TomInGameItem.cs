/*
 * Drives collectible items on the track: coins spin, items can be pulled toward a target, and a
 * collected item shrinks away before it is despawned. Spawned items stay in the static m_items
 * list from OnSpawned until OnDespawned, which also resets scale, magnet target and timer so the
 * pooled object can be reused.
 */
using UnityEngine;
using System.Collections.Generic;

public class TomInGameItem : TomInGameObject
{
    public static List<TomInGameItem> m_items = new List<TomInGameItem>();

    private float animationOffset;

    // Group ID.
    private int groupID;

    // Item effect
    private Transform effect;

    private Transform m_magnetizedTarget;
    private float m_magnetizedTime;
    private Vector3 m_magnetizedTargetOffset;

    bool isRotating
    {
        get
        {
            if (m_type == TomInGameObject.TYPE.Coin) return true;
            return false;
        }
    }

    void Start()
    {

    }

    private float disappearTimer = 0f;

    void Update()
    {
        base.Update();

        if (disappearTimer != 0f)
        {
            // Counts down from 1 at 10 per second, so the shrink lasts about 0.1 s; the scale
            // follows the timer, so 0.5 leaves the item at half size.
            disappearTimer -= Time.deltaTime * 10f;
            if (disappearTimer < 0f)
            {
                Despawn();
            }
            else
            {
                transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, disappearTimer);
            }
        }
        else
        {
            if (m_magnetizedTarget != null)
            {
                Vector3 targetPos = m_magnetizedTarget.TransformPoint(m_magnetizedTargetOffset);
                // The lerp fraction rises from 0 when the item is magnetized to 1 after 0.5 s, so
                // by then the item sits on the target point and follows it.
                transform.position = Vector3.Lerp(transform.position, targetPos, (Time.time - m_magnetizedTime) / 0.5f);
            }
            else
            {

            }

            if (isRotating)
            {
                float angle = Time.time;
                // Only the fractional part of the time is kept, so SmoothStep turns the coin once
                // per second with easing; e.g. 3.25 s gives 0.25 and about 56 degrees, plus
                // animationOffset.
                angle = angle - ((int)angle / 1);
                transform.localRotation = Quaternion.Euler(0.0f, Mathf.SmoothStep(0.0f, 360, angle) + animationOffset, 0.0f);
            }
        }
    }

    public bool IsActiveItem
    {
        get
        {
            // False from Disappear until the despawn resets the timer.
            return disappearTimer == 0f;
        }
    }


    bool hasLightEffect
    {
        get
        {
            if (m_type == TomInGameObject.TYPE.Shoes
            || m_type == TomInGameObject.TYPE.Magnet
            || m_type == TomInGameObject.TYPE.RandomBox
            || m_type == TomInGameObject.TYPE.Jetpack)
            {
                return true;
            }

            return false;
        }
    }

    public void Init(float aniOffset)
    {
        animationOffset = aniOffset;
    }

    #region POOL EVENTS

    public void OnSpawned()
    {
        base.OnSpawned();
        m_items.Add(this);
    }

    public void OnDespawned()
    {
        transform.localScale = Vector3.one;

        m_items.Remove(this);
        m_magnetizedTarget = null;

        disappearTimer = 0f;

        if (effect)
            EffectManager.Instance.Despawn(effect.gameObject);

        if (hasLightEffect)
        {
        }
    }

    #endregion

    public void SetMagnetized(Transform target, Vector3 offset)
    {
        // Only a new target restarts the pull timer, so calling this every frame with the same
        // target does not reset the approach.
        if (m_magnetizedTarget != target)
        {
            m_magnetizedTime = Time.time;
            m_magnetizedTarget = target;
            m_magnetizedTargetOffset = offset;
        }
    }

    public void Disappear()
    {
        disappearTimer = 1f;
    }
}
