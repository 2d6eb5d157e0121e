/*
 * Moves the in-game camera base after the runner and switches between the running and tunnel
 * camera animations. UpdateCameraBase eases a lateral offset and a height toward the runner and
 * places the base from the stored in-game center. It then aims the base at a point ahead and picks
 * a view type from the runner's lane and surroundings. Init resets the offsets and records the
 * runner's pose as the in-game center.
 */
using UnityEngine;
using tangent.tomrun.sound;

public class TomInGameCamera : MonoBehaviour
{
    public static TomInGameCamera Instance;

	public Transform m_cameraBase;

	public TomRunnerController m_target;

	private float cameraY;
	private float cameraX;

	private Vector3 cameraTargetOffset;
	private Vector3 currentCameraTargetOffset;

	private Vector3 ingameCenter;
	private Quaternion ingameRot;

	float tunnelViewTimer;
	int viewType;

	void Awake()
	{
		Instance = this;
	}

	public void SetInGameCenter(Vector3 c, Quaternion rot)
	{
		ingameRot = rot;
		ingameCenter = c;
	}

	public Vector3 GetInGameCenter()
	{
		return ingameCenter;
	}

	public Quaternion GetInGameRotation()
	{
		return ingameRot;
	}

	public void UpdateCameraBase()
	{
		float deltaTime = Time.deltaTime;

		Vector3 platformPos = m_target.GetPlatformPos();

		float targetX = platformPos.x;
		float targetY = platformPos.y; //sphere center
		
        // The camera follows 80% of the lane offset, so x = 1 puts it at 0.8.
        cameraX = targetX * 0.8f;

        // goalY starts at the current height, so a SPECIAL jump leaves the camera where it is;
        // SHOES jumps use the default speed of 5.
        float goalY = cameraY;
		float increaseSpeed = 5;

		//handle jumping and dropping

		TomRunnerController.JUMPTYPE j = m_target.GetJumpType();

		//if we are not falling
		if (!m_target.isGoingDown)
		{
			//if we are on the ground
			if (m_target.isGrounded)
			{
				//smooth follow height of ground
				increaseSpeed = 10;
				goalY = targetY;
			}

			//if we are jumping, use shoes jump or general jump
			else if (j == TomRunnerController.JUMPTYPE.POGO)
			{
				increaseSpeed = 100;
				goalY = targetY - TomRunnerController.sphereRadius;
			}
			else if (m_target.m_movingType == TomRunnerController.MOVING_TYPE.JETPACK)
			{
				increaseSpeed = 100;
				goalY = targetY - TomRunnerController.sphereRadius;

			}
			else if (j == TomRunnerController.JUMPTYPE.SHOES)
			{
				goalY = targetY - TomRunnerController.sphereRadius;
			}
			else if (m_target.GetJumpType() != TomRunnerController.JUMPTYPE.SPECIAL)
			{   //fast rise to current height, keep head height
				increaseSpeed = 100;
				goalY = targetY - TomRunnerController.sphereRadius;
			}
		}

		//if falling from slope
		else if (cameraY > targetY)
		{
			// While falling, the camera drops quickly to the runner's height only if it is above
			// it; otherwise it stays where it is.
			increaseSpeed = 100f;
			goalY = targetY;
		}

		// The step scales with the runner's speed ratio: speed 100, ratio 1 and a 0.02 s frame
		// move at most 2 units.
		cameraY = Mathf.MoveTowards(cameraY, goalY, deltaTime * increaseSpeed * m_target.speedRatio);

		if (m_cameraBase != null && m_target.running)
		{

			//make sure cameraBase is at correct height (a little kick behind the target)
			//make sure target is in center of the screen (the offset test)
			Transform transform = m_target.transform;

            Vector3 cameraTargetPos = ingameCenter + transform.right * cameraX * DynamicPlatform.letralLineWidth +
                    cameraY * m_target.GetGravity();
			

			m_cameraBase.position = cameraTargetPos;

            // The look offset moves at most 10 units per call, not per second.
            currentCameraTargetOffset = Vector3.MoveTowards(currentCameraTargetOffset, cameraTargetOffset, 10f);

            Vector3 targetPos = ingameCenter + transform.forward * currentCameraTargetOffset.z +
                    transform.up * currentCameraTargetOffset.y +
                    transform.right * currentCameraTargetOffset.x;

            m_cameraBase.rotation = Quaternion.LookRotation(targetPos - cameraTargetPos, transform.up);
		}

        PlatformBuilder.PlatformObject platformObject = DynamicPlatform.Instance.GetPlatformObject(platformPos.z + 10f);
		PlatformNode pn = m_target.GetPlatform();
		if (pn != null)
		{
			// Tunnel views are used inside the tunnel_mini piece, or on the ground with a bridge
			// 10 units ahead when not on a jetpack or pogo, and in both cases only below the shoes
			// jump height.
			bool inTunnel = pn.name == "tunnel_mini";
			bool normalDash = m_target.m_movingType == TomRunnerController.MOVING_TYPE.JETPACK || j == TomRunnerController.JUMPTYPE.POGO;
            bool bridgeExist = platformObject != null && platformObject.m_objectsName != null && System.Array.Find<string>(platformObject.m_objectsName, (string objectName) => 
            {
                return objectName != null && objectName.Contains("Bridge");
            }) != null;
			bool shoesYet = (!normalDash && m_target.isOnTheGround && bridgeExist);
            bool isLowerThanMaximumShoesHeight = platformPos.y < TomInGameConfig.config.shoesJumpHeight;

			int cachedViewType = viewType;

			if ((shoesYet || inTunnel) && isLowerThanMaximumShoesHeight)
			{
				// A lane x above 0.5 picks view 3, below -0.5 picks view 1, and anything else
				// picks 2; for example, 0.8 gives RightTunnelView.
				if (targetX > 0.5f)
				{
					viewType = 3;
				}
				else if (targetX < -0.5f)
				{
					viewType = 1;
				}
				else
				{
					viewType = 2;
				}
				// The 0.1 s timer keeps the tunnel view for a moment after the condition ends, so
				// a single-frame gap does not switch the camera back.
				tunnelViewTimer = 0.1f;
			}
			else
			{
				if (tunnelViewTimer > 0f)
				{
					tunnelViewTimer -= deltaTime;
					if (tunnelViewTimer <= 0f)
					{
						viewType = 0;
					}
				}
			}
			
			// An animation plays only when the view type changes.
			if (cachedViewType != viewType)
			{
				string nextViewType;
				switch (viewType)
				{
					case 1:
						nextViewType = "LeftTunnelView";
						break;
					case 2:
						nextViewType = "TunnelView";
						break;
					case 3:
						nextViewType = "RightTunnelView";
						break;
					default:
						nextViewType = "CameraRun";
						break;
				}
				((TomInGameManager)InGameManager.Instance).PlayAnimation(nextViewType);
			}
		}
	}

	public void Init()
	{
		if (m_cameraBase != null)
		{
			m_cameraBase.position = m_target.transform.position;
			m_cameraBase.rotation = Quaternion.identity;
		}

		cameraX = 0;

		tunnelViewTimer = 0;

		cameraTargetOffset = currentCameraTargetOffset = Vector3.forward * 100;

		SetInGameCenter(m_target.transform.position, m_target.transform.rotation);
	}
}
