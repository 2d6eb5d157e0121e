/*
 * A breakable pooled object: spawning turns its collider back on and plays its idle animation, and
 * StartDestroy plays a crush sound and the destroy animation, then despawns the object after two
 * seconds.
 */
using UnityEngine;

using tangent.tomrun.sound;

public class TomInGameDestroyable : TomInGameObject
{
	Collider collider;
	Animator animator;
	private float destroyTimer;

	void Awake()
	{
		collider = gameObject.GetComponent<Collider>();
		animator = gameObject.GetComponent<Animator>();
	}

	public void OnSpawned()
	{
		collider.enabled = true;
		animator.Play("Idle");
	}

	public void OnDespawned()
	{
		
	}

	public void StartDestroy()
	{
		SoundManager.Instance.PlayEffect(SoundManager.EFFECT.BoxCrush);
		animator.Play("Destroy");

		Despawn(2f);
	}
}
