using UnityEngine;

/// <summary>
/// A pooled effect that follows a target, kept at an offset in the target's space.
/// </summary>
public class TomInGameEffect : MonoBehaviour
{
    Transform m_target;
    Vector3 m_offset;

    public void SetTarget(Transform target, Vector3 offset)
    {
        m_target = target;
        m_offset = offset;
        LateUpdate();
    }

    void LateUpdate()
    {
        if (m_target != null)
        {
            transform.position = m_target.TransformPoint(m_offset);
            transform.rotation = m_target.rotation;
        }
    }

    void OnDespawned()
    {
        m_target = null;
    }
}
