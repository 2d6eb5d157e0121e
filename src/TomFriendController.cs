/*
 * Drives a companion runner that moves by itself beside the player. SetFriendAndStartRunning
 * places it at a track z with the full distance gap and starts it running. Each physics step then
 * lets the gap recover, runs the base movement, and lets AutoPlay pick lane changes, jumps and
 * slides from the names of the pieces ahead. Shaked pulls the gap in sharply; RunAway widens it
 * and then deactivates the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using tangent.tomrun;

public class TomFriendController : TomRunnerController
{
	private PlatformBuilder.PlatformObject m_focusedPlatformObject;

	public Animator m_toyAnimator;

	readonly float maxDistance = 10f;
	bool isRunning = false;

	Util.Transistor distanceGapUpdater = new Util.Transistor();


	void Awake()
	{
		base.Awake();
	}

	void OnEnable()
	{
		Init();
	}

	void OnDisable()
	{
		isRunning = false;
	}

	void OnStateChanged(InGameManager.STATE state)
	{
		switch (state)
		{
			case InGameManager.STATE.INITIALIZED:
			case InGameManager.STATE.LOBBY:
				m_toyAnimator.Play("ToyIdle");
				break;
			case InGameManager.STATE.START_INGAME:
				m_toyAnimator.Play("ToyStartGame");
				break;
			case InGameManager.STATE.GAME_END:
				break;
		}
	}

	public void SetFriendAndStartRunning(float startZ)
	{
		distanceGapUpdater.Move(maxDistance, 1f, Util.Transistor.Mode.LINEAR);
		distanceGap = maxDistance;

		Init();
		platformPos.z = startZ;
		StartRun();

		m_toyAnimator.Play("ToyFly");

		isRunning = true;
	}

	public void RunAway()
	{
		StartCoroutine(RunawayProcess());
	}

	System.Collections.IEnumerator RunawayProcess()
	{
		distanceGapUpdater.Move(50f, 1f, Util.Transistor.Mode.LINEAR);
		yield return new WaitForSeconds(1f);
		gameObject.SetActive(false);
	}

	void FixedUpdate()
	{
		if (!isRunning)
		{
			return;
		}

		if (running)
		{
			float gapZ = gameManager.m_runner.GetPlatformPos().z - platformPos.z;
		}

		base.FixedUpdate();

		// When no transition is running and the gap is below the maximum, a new one-second +1 step
		// starts, so a gap of 3 takes about seven seconds to get back to 10.
		if (!distanceGapUpdater.IsTransitioning() && distanceGap < maxDistance)
		{
			distanceGapUpdater.Move(distanceGap + 1f, 1f, Util.Transistor.Mode.LINEAR);
		}

		distanceGap = distanceGapUpdater.Update();

		AutoPlay();
	}

	void AutoPlay()
	{
		bool isSideMoving = m_sideMoveData.IsTransitioning();
		Vector3 startRay = transform.position + gravity * (TomRunnerController.sphereRadius + stepOffset);
		PlatformBuilder.PlatformObject platformObject = DynamicPlatform.Instance.GetPlatformObject(platformPos.z + 5f);

		// A decision is made only when the piece 5 units ahead differs from the last piece read,
		// so each piece is handled once.
		if (m_focusedPlatformObject != platformObject && platformObject != null)
		{
			m_focusedPlatformObject = platformObject;
			// The lane is the x position truncated toward zero, so 0.7 becomes lane 0; the object
			// names are indexed by lane + 1.
			int currentPlatformIndex = (int)platformPos.x;

			//if focused platform is slope, check nothing on curretn index.
			for (int i = 0; i < m_focusedPlatformObject.m_objectsName.Length; i++)
			{
				// An entry named L marks the slot before it as a slope, and a lane within one of
				// that slot is steered onto it.
				if (m_focusedPlatformObject.m_objectsName[i] == "L")
				{
					int slopeIndex = i - 1;
					if (Mathf.Abs(slopeIndex - currentPlatformIndex) <= 1)
					{
						currentPlatformIndex = i - 1;
					}
				}
			}

			string focusedObjectName = m_focusedPlatformObject.m_objectsName[currentPlatformIndex + 1];
			string focusedObjectType = focusedObjectName;
			if (!string.IsNullOrEmpty(focusedObjectType))
			{
				// Only the text before the first underscore picks the action, so B2_a acts like
				// B2.
				focusedObjectType = focusedObjectName.Split('_')[0];
			}
			switch (focusedObjectType)
			{
				case "B":
                case "B2":
                case "BS":
                case "SB":
                case "FN":
                case "DropB":
					// On a foothold that is not a slope, and when not already moving sideways, the
					// friend goes right half the time if the short cast to its right hits nothing;
					// otherwise it goes left.
					if (m_footholdObject != null && m_footholdObject.m_type != TYPE.Slope && !isSideMoving)
					{
						if (CheckCollision(startRay, startRay + transform.right * TomRunnerController.sphereRadius * 0.5f, 0f).collider == null)
						{
							if (CheckCollision(startRay, startRay + transform.right * TomRunnerController.sphereRadius * 0.5f, 0f).collider == null && Util.CheckProbability(50f))
							{
								currentPlatformIndex++;
							}
							else
							{
								currentPlatformIndex--;
							}
						}
						else
						{
							currentPlatformIndex--;
						}
					}
					break;
                case "P":
                    if (CheckCollision(startRay, startRay + transform.right * TomRunnerController.sphereRadius * 0.5f, 0f).collider == null)
                    {
                        currentPlatformIndex++;
                    }
                    else
                    {
                        currentPlatformIndex--;
                    }
                    break;
				case "JO":
				case "FL":
				case "FR":
				case "FB":
                case "LB":
					Up();
					break;
				case "SO":
                case "SO2":
				case "Slope":
					Down();
					break;
				default:
					break;
			}
			// One step left or right starts only when no side move is running and the target lane
			// differs.
			float curIndex = m_sideMoveData.GetTargetX();
			if (!isSideMoving)
			{
				if (curIndex > currentPlatformIndex)
				{
					Left();
				}
				else if (curIndex < currentPlatformIndex)
				{
					Right();
				}
			}
		}
	}

    public void Shaked()
    {
        // The gap shrinks by 7 over 0.1 seconds, but never below 0.2.
        distanceGapUpdater.Move(Mathf.Max(0.2f, distanceGap - 7), 0.1f, Util.Transistor.Mode.X2);
        PlayAnimation("Shaked", 0.2f);
    }
}
