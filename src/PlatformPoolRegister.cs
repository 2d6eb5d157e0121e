/*
 * In play mode, sets up and bakes each direct child that has a platform node, registers every
 * direct child as a prefab pool in the Default pool, and hides the child.
 */
using UnityEngine;
using PathologicalGames;

[ExecuteInEditMode]
public class PlatformPoolRegister : MonoBehaviour 
{
	void Awake()
	{
		if (Application.isPlaying)
		{
			foreach (Transform t in transform)
			{
				PlatformNode pn = t.GetComponent<PlatformNode>();

				if (pn != null)
				{
					pn.Setup();
					pn.Bake();
				}

				PathologicalGames.PoolManager.Pools["Default"].CreatePrefabPool(new PrefabPool(t));
				t.gameObject.SetActive(false);
			}
		}
	}
}
