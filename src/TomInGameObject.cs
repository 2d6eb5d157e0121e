using UnityEngine;
using PathologicalGames;

/// <summary>
/// A pooled object on the track, placed in platform space (x lane -1..1, y height, z distance)
/// and mapped to the world by DynamicPlatform.Convert. A blow-up sends it flying until it is
/// despawned.
/// </summary>
public class TomInGameObject : MonoBehaviour
{
    public enum TYPE
    {
        None,
        Coin,
        BigCoin,
        Magnet,
        RandomBox,
        Shoes,
        Jetpack,
        GoldPocket,
        Spring,
        DailyItem,
        WeeklyItem,
        CashItem,
        DoubleScore,
        LeftBridge,
        RightBridge,
        MiniBridge,
        Bus,
        JumpObstacle,
        SlideObstacle,
        SlideObstacle2,
        Fence3,
        Slope,
        LongBench,
        LongBenchJumpCoin,
    }

    /// <summary>
    /// Where a point with no platform under it is put: far out of sight and reach.
    /// </summary>
    public static Vector3 andromeda = new Vector3(0f, -100000f, 0f);

    static readonly float flyingGravity = 30f;
    static readonly float flyingMass = 200f;

    public TYPE m_type;

    protected Vector3 platformPos;

    // true once the object is being destroyed (blown up); it then only flies until despawned.
    protected bool m_destroying;

    private bool m_flying;
    private Vector3 m_velocity;
    private Vector3 m_spin;

    private Collider[] m_colliders;
    private bool[] m_colliderTriggers;

    public Vector3 GetPlatformPos()
    {
        return platformPos;
    }

    public static void UpdateTransform(Transform t, Vector3 platformPos, bool yIsUp = true)
    {
        Vector3 pos, forward, up, right, center;
        DynamicPlatform.Instance.Convert(platformPos, out pos, out forward, out up, out right, out center);

        t.position = pos;
        t.rotation = Quaternion.LookRotation(forward, yIsUp ? up : Vector3.up);

        TomInGameObject obj = t.GetComponent<TomInGameObject>();
        if (obj != null)
        {
            obj.platformPos = platformPos;
        }
    }

    public static TomInGameObject GetTomInGameObject(Collider col)
    {
        return col != null ? col.GetComponentInParent<TomInGameObject>() : null;
    }

    public static TYPE GetType(Collider col)
    {
        TomInGameObject obj = GetTomInGameObject(col);
        return obj != null ? obj.m_type : TYPE.None;
    }

    /// <summary>
    /// Returns the object to the "Default" pool, now or after delay seconds. Pooled objects
    /// parented to it (coins on a bus, items on a platform) go back first, deepest first.
    /// </summary>
    public void Despawn(float delay = 0f)
    {
        if (delay > 0f)
        {
            StartCoroutine(DespawnLater(delay));
            return;
        }

        SpawnPool pool = PoolManager.Pools["Default"];
        Transform[] children = GetComponentsInChildren<Transform>(true);
        for (int i = children.Length - 1; i >= 0; --i)
        {
            // Skips prefab parts and what already went back (a blow-up may hit an object twice).
            if (pool.IsSpawned(children[i]))
            {
                pool.Despawn(children[i]);
            }
        }
    }

    System.Collections.IEnumerator DespawnLater(float delay)
    {
        yield return new WaitForSeconds(delay);
        Despawn();
    }

    public void StartDestroying()
    {
        m_destroying = true;
    }

    public void AddForce(Vector3 force)
    {
        m_flying = true;
        m_velocity += force;
        m_spin = Random.insideUnitSphere * 360f;
    }

    /// <summary>
    /// Knocks the object away from pos; closer than radius it goes straight up.
    /// </summary>
    public void AddForceAtPosition(float force, Vector3 pos, float radius)
    {
        Vector3 dir = transform.position - pos;
        dir = dir.magnitude > radius ? dir.normalized + Vector3.up : Vector3.up;
        AddForce(dir.normalized * force / flyingMass);
    }

    /// <summary>
    /// Moves a flying object; returns true while it flies or is being destroyed, so the caller
    /// skips its own movement.
    /// </summary>
    protected virtual bool Update()
    {
        if (m_flying)
        {
            float deltaTime = Time.deltaTime;
            m_velocity += Vector3.down * flyingGravity * deltaTime;
            transform.position += m_velocity * deltaTime;
            transform.Rotate(m_spin * deltaTime);
        }
        return m_flying || m_destroying;
    }

    /// <summary>
    /// Pooled objects come back as they were left, so the flight is cleared and colliders made
    /// triggers by a blow-up are restored to what the prefab had.
    /// </summary>
    public virtual void OnSpawned()
    {
        m_destroying = false;
        m_flying = false;
        m_velocity = Vector3.zero;

        if (m_colliders == null)
        {
            m_colliders = GetComponentsInChildren<Collider>(true);
            m_colliderTriggers = new bool[m_colliders.Length];
            for (int i = 0; i < m_colliders.Length; ++i)
            {
                m_colliderTriggers[i] = m_colliders[i].isTrigger;
            }
        }
        for (int i = 0; i < m_colliders.Length; ++i)
        {
            m_colliders[i].isTrigger = m_colliderTriggers[i];
        }
    }
}
