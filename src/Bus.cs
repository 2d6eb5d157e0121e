/*
 * Moves pooled buses, each a node in a doubly linked chain, toward a target lane position so that
 * they get there when the player does. Init must run before Update: it sets the target, a start
 * point ahead of the target and possibly in another lane, and the car colliders, and Link then
 * attaches followers. In Update the head changes z at a speed worked out from the player's arrival
 * time and shifts lane near the end, while each follower holds a fixed gap behind its predecessor
 * and eases into the lane along a curve. Destruction spreads down the chain, and a bus in the dump
 * zone unlinks itself and despawns.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Bus : TomInGameObject
{
	public Animator m_headAnimator;

	public static readonly float carLength = 10.5f;
	public static readonly float carHeight = 5f;

	Vector3 m_pos;

	public float moveSpeed;
	private float startMovingTime = 5f;
	
	const int carCount = 1;

	Collider[] cars;

	Bus m_prev;
	Bus m_next;
	private float shiftingStartTime = 0;
	private float shiftingStartX = 0;
	private bool soundPlayed = false;

	private Vector3 targetPos;
	private string busType;

	void  Start(){

	}

	public Vector3 GetTargetPosition(){
		return targetPos;
	}

	/// <summary>
	/// Walks the m_next links recursively and returns the bus with no successor, which is this bus
	/// when it stands alone.
	/// </summary>
	public Bus GetTheLast()
	{
		if (m_next != null) {
						return m_next.GetTheLast ();
		} else {
				return this;
		}
	}

	public Bus GetNext(){
		return m_next;
	}
	
	// connect single train
	public void Link(Bus prev)
	{
		m_prev = prev;
		prev.m_next = this;
		m_pos.x = prev.m_pos.x;
	}
	void SetPosition(Vector3 p)
	{
		m_pos = p;
		UpdatePosition();
	}

	/// <summary>
	/// True in every InGameManager state except LOBBY, so buses stay still in the lobby.
	/// </summary>
	bool operating
	{
		get
		{
			return InGameManager.Instance.GetState() != InGameManager.STATE.LOBBY;
		}
	}

	#region public methods

	public static Bus CheckIfBus(Transform t)
	{
		return t.GetComponentInParent<Bus>();
	}


	void Update()
	{
		float deltaTime = Time.deltaTime;

		base.Update();

		// A destroying bus despawns its successor 0.2 s later and unlinks it, so destruction
		// spreads one link per frame down the chain.
		if(m_destroying)
		{
			if(GetNext()!=null)
			{
				m_next.StartDestroying();
				m_next.Despawn(.2f);
				m_next = null;
			}
			return;
		}

		DynamicPlatform manager = DynamicPlatform.Instance;
		if(manager != null && operating)
		{
			if (moveSpeed != 0)
			{
				float estimatedArrivalTimeFromPlayer = manager.GetEstimatedArrivalTimeFromPlayer(targetPos);
				if (m_prev == null)
				{ 
					// The head waits until the player is less than startMovingTime seconds from
					// the target. Only then does it move, for example from 130 toward a target at
					// z 100.
					if(estimatedArrivalTimeFromPlayer < startMovingTime)
					{
						if(estimatedArrivalTimeFromPlayer > 0 && targetPos.z < m_pos.z)
						{
							// The speed is chosen so the bus reaches the target z just as the
							// player does. With a target at 100, a bus at 130 and an arrival time
							// of 2 s, the speed is (100-130)/2 = -15, which moves the bus back 15
							// units per second.
							moveSpeed = (targetPos.z - m_pos.z)/estimatedArrivalTimeFromPlayer;
						}

						// shifting
						if(targetPos.x != m_pos.x && estimatedArrivalTimeFromPlayer < TomInGameConfig.config.shiftingTime && estimatedArrivalTimeFromPlayer > 0)
						{
							m_pos.x = Mathf.MoveTowards(m_pos.x, targetPos.x,  deltaTime * TomInGameConfig.config.busShiftSpeed);
						}
						// move
						m_pos.z += moveSpeed * deltaTime * 1f;
					}

					if(estimatedArrivalTimeFromPlayer < 0 && !soundPlayed)
					{
						soundPlayed = true;
					}
				}
				else
				{
					// Followers never move on their own in z and are pinned one car length (10.5)
					// behind the car ahead.
					m_pos.z = m_prev.m_pos.z + carLength;
					// A follower starts its lane change only once its predecessor is within 0.3 of
					// the target lane. shiftingStartTime of 0 means not yet started, and Init
					// resets it.
					if(targetPos.x != m_pos.x && Mathf.Abs(m_prev.m_pos.x - targetPos.x) < 0.3f && estimatedArrivalTimeFromPlayer > 0)
					{
						if(shiftingStartTime == 0)
						{
							shiftingStartTime = Time.time;
							shiftingStartX = m_pos.x;
						}
						float progress = ((TomInGameManager)InGameManager.Instance).m_busShiftingCurve.Evaluate((Time.time - shiftingStartTime) * TomInGameConfig.config.busShiftTailSpeed);
						// LerpUnclamped lets the curve overshoot the target lane and settle back.
						m_pos.x = Mathf.LerpUnclamped(shiftingStartX, targetPos.x, progress);
					}
				
				}
			}
			UpdatePosition();
			if(manager.IsInDumpZone(m_pos))
			{
				// The successor takes over this bus's predecessor and speed, so if this was the
				// head the next car becomes the new head.
				if(m_next != null)
				{
					m_next.m_prev = m_prev;
					m_next.moveSpeed = moveSpeed;
				}
				Despawn();
			}
		}
	}

	Vector3 GetCarPos(int i)
	{
		return m_pos + Vector3.forward * carLength * i;
	}

	public string GetBusType()
	{
		return busType;
	}


	public void Init(Vector3 p, float speedMultiplier, string _type , bool shifting)
	{
		busType = _type;
		m_prev = null;
		m_next = null;
		shiftingStartTime = 0;
		soundPlayed = false;

		// Cars are collected only once per instance, so pooled reuse skips this. If there are
		// fewer children than carCount, clones of the first child fill the rest.
		if(cars == null)
		{
			Transform[] carList = new Transform[transform.childCount];
			
			for(int i = 0; i < transform.childCount; ++i)
			{
				carList[i] = transform.GetChild(i);
			}
			
			int carListLength = carList.Length;
			
			if(carListLength < carCount)
			{
				System.Array.Resize(ref carList, carCount);
				
				for(int i = carListLength; i < carCount; ++i)
				{
					Transform newCar = Instantiate(carList[0]);
					newCar.parent = transform;
					
					carList[i] = newCar;
				}
			}
			
			cars = new Collider[carList.Length];
			
			for(int i = 0; i < carList.Length; ++i)
			{
				cars[i] = carList[i].GetComponent<Collider>();
			}
		}
		
		targetPos = p;

		// A multiplier of zero makes a parked bus placed straight at its target.
		if(speedMultiplier == 0f)
		{
			moveSpeed = 0;
			SetPosition(targetPos);
		}
		else
		{
			TomInGameManager ingameManager = (TomInGameManager)InGameManager.Instance;
			DynamicPlatform manager = DynamicPlatform.Instance;
			startMovingTime = Mathf.Min(5, manager.GetEstimatedArrivalTimeFromPlayer(targetPos));
			moveSpeed = speedMultiplier;
			// The start point is placed ahead of the target. With startMovingTime 5, a runner
			// speed of 10 and a multiplier of 1, it is 50 units further along z.
			Vector3 p2 = targetPos + Vector3.forward * startMovingTime * ingameManager.m_runner.GetSpeed(targetPos.z) * speedMultiplier;
			
			// shifting
			if(shifting)
			{
				// An outer lane (-1 or 1) starts from the middle lane 0, and the middle lane
				// starts at random from -1 or 1.
				if(targetPos.x == -1)
				{
					p2.x = 0;
				}
				else if(targetPos.x == 0)
				{
					p2.x = Util.CheckProbability(50)?-1:1;
				}
				else if(targetPos.x == 1)
				{
					p2.x = 0;
				}
			}
			
			if(m_headAnimator != null)
			{
				// Starting at a greater x than the target means moving toward smaller x, which
				// plays "leftsignal".
				m_headAnimator.Play( p2.x > targetPos.x? "leftsignal" : "rightsignal");
			}
			SetPosition(p2);
		}
	}

	void UpdatePosition(bool enableCollider = true)
	{
		UpdateTransform(transform, m_pos, true);
	}


	public void AddRoofCoins(bool isInvertCoin)
	{
		// Buses whose type is "BusHead" get no roof coins.
		if(string.Compare(busType, "BusHead") == 0)
		{
			return;
		}

		Transform roof = this.transform;
		if(roof != null)
		{
			float end = -4.5f;
			Vector3 adjustedPos = new Vector3(platformPos.x , platformPos.y + Bus.carHeight ,platformPos.z);

			float z = 5f;
			// Places coins from local z 5 down to just above -4.5, one every coinGap, at roof
			// height. isInvertCoin mirrors the z values.
			while(z > end)
			{
				Transform coin = DynamicPlatform.Instance.defaultPool.Spawn("Coin");
				coin.parent = roof;
				int sign = isInvertCoin? -1 : 1;
				coin.localPosition = new Vector3(0, carHeight, z * sign);
				z -= PlatformBuilder.coinGap;
			}
		}
	}

	#endregion // public methods
}
