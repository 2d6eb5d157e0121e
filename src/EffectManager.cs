using UnityEngine;
using System.Collections;
using PathologicalGames;

/// <summary>
/// Spawns pooled effects from effectPool and returns them, at once or after a delay.
/// </summary>
public class EffectManager : MonoBehaviour
{
    public static EffectManager Instance;

    public SpawnPool effectPool;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// A positive autoDespawnSec returns the effect to the pool by itself after that time.
    /// </summary>
    public GameObject Spawn(string name, float autoDespawnSec)
    {
        GameObject effect = effectPool.Spawn(name).gameObject;
        if (autoDespawnSec > 0f)
        {
            Despawn(effect, autoDespawnSec);
        }
        return effect;
    }

    /// <summary>
    /// An effect already back in the pool (inactive: its timer ran, or it was detached first) is left there.
    /// </summary>
    public void Despawn(GameObject effect, float delay = 0f)
    {
        if (delay > 0f)
        {
            StartCoroutine(DespawnLater(effect, delay));
        }
        else if (effect.activeSelf)
        {
            effectPool.Despawn(effect.transform);
        }
    }

    IEnumerator DespawnLater(GameObject effect, float delay)
    {
        yield return new WaitForSeconds(delay);
        Despawn(effect);
    }
}
