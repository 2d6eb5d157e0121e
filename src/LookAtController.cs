/*
 * Makes the character's head look at a point through Animator IK. Init must run first, to find the
 * bones and set the static Instance used by the static queries. LookAt records a target and a time
 * window, LateUpdate works out a blend weight and moves the current look point toward the target
 * at 8 units per second, and OnAnimatorIK applies both.
 */
using UnityEngine;

public class LookAtController : MonoBehaviour
{
 	Animator animator;
 	
 	Transform neck;
 	Transform belly;
 	Transform head;
 	
 	Transform lfoot;
 	Transform rfoot;
 	
 	static bool interactionEnabled = true;
 	
	static LookAtController Instance;

 	public void Init()
 	{
		Instance = this;
 		animator = gameObject.GetComponentInChildren<Animator>();
 		neck = Util.FindChildIncludingDeactivated(transform, "Bip001 Head");
 		belly = Util.FindChildIncludingDeactivated(transform, "Bip001 Spine1");
 		head = Util.FindChildIncludingDeactivated(transform, "Bip001 HeadNub");
 		
 		lfoot = Util.FindChildIncludingDeactivated(transform, "Bip001 L Foot");
 		rfoot = Util.FindChildIncludingDeactivated(transform, "Bip001 R Foot");
 	}
 
 
 	/// <summary>
 	/// Turning interaction off cancels any look-at and resets the drag and head-hit counters on the
 	/// active instance.
 	/// </summary>
 	public static void SetInteractionEnable(bool on)
 	{
 		interactionEnabled = on;
 		if(interactionEnabled)
 		{
 		}
 		else if(Instance != null)
 		{
  			Instance.Cancel();
 			Instance.dragging = false;
 			Instance.headhitTime = 0;
 			Instance.headhitCount = 0;
  		}
 	}

	void PlayAnimation (string name, float transitionDuration)
	{
		animator.CrossFade (name, transitionDuration, 0, 0f);
	}

	#region publics

	public static bool IsDoingUnstoppableAnimation()
	{
		if(Instance != null)
		{
			string unstoppableAniState = "knockdown";
			// True only while layer 0's current state short-name hash matches "knockdown".
			return Instance.animator != null && Animator.StringToHash (unstoppableAniState) == Instance.animator.GetCurrentAnimatorStateInfo (0).shortNameHash;
		}
		return false;
	}

	public static bool IsDoingInteraction()
	{
		if(Instance != null)
		{
			return Instance.interactionEndTime > Time.time;
		}
		return false;
	}

	#endregion // public methods

 	float headhitTime;
 	float headhitCount;
 	float draggingStartTime;
 	bool dragging;
 	Vector3 clickedPos;
 
 	bool purring;

 	float interactionEndTime;
 	
	
	#region LookAt

	readonly float blendDuration = .5f;

	float lookAtEndTime;
	float lookAtStartTime;

	public void LookAt (Vector3 p, float duration)
	{
		animator.SetLookAtPosition (p);
		targetLookAtPosition = p;


		// A non-zero weight means a look-at is already running. The current point then keeps
		// gliding toward the new target instead of snapping, and the fade-in is not restarted.
		bool alreadyTracking = weight > 0;

		if (!alreadyTracking)
		{
			curLookAtPosition = targetLookAtPosition;

			lookAtStartTime = Time.time;
		}

		lookAtEndTime = Time.time + duration;

		if (neck != null)
		{
			prevRot = neck.rotation;
		}

	}

	/// <summary>
	/// Zeroing both times sends LateUpdate to its zero-weight branch once Time.time is past
	/// blendDuration.
	/// </summary>
	public void Cancel()
	{
		lookAtStartTime = 0;
		lookAtEndTime = 0;
	}

	Vector3 curLookAtPosition;
	Vector3 targetLookAtPosition;

	float weight;
	Quaternion prevRot;

	void OnAnimatorIK (int layerIndex)
	{
 		animator.SetLookAtPosition(curLookAtPosition);
		animator.SetLookAtWeight(weight);
 	}
	
	void LateUpdate ()
	{
		if (neck != null)
		{
			if(Time.time < lookAtStartTime + blendDuration)
			{
				// Ramps up over the first 0.5 s after lookAtStartTime.
				weight = Mathf.Lerp(0, 1, (Time.time - lookAtStartTime) / blendDuration);
			}
			else if(Time.time < lookAtEndTime)
			{
				// Lerp clamps, so the weight stays 1 until the last 0.5 s and then fades. With an
				// end time of 10 and the current time 9.75, it is 0.5.
				weight = Mathf.Lerp(0, 1, (lookAtEndTime - Time.time) / blendDuration);
				prevRot = neck.rotation;
			}
			else
			{
				weight = 0;
			}
			curLookAtPosition = Vector3.MoveTowards(curLookAtPosition, targetLookAtPosition, Time.deltaTime * 8);
		}
	}
	
	#endregion
}
