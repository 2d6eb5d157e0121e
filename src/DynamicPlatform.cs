/*
 * Keeps a list of PlatformNodes, oldest first, that covers a window of track around the player,
 * and maps lane coordinates onto the curved track. UpdatePlayerPosition disposes nodes that leave
 * the window and appends new ones from PlatformBuilder until the window is covered, and it records
 * the player position. GetEstimatedArrivalTimeFromPlayer and IsInDumpZone read that position. Init
 * runs on state changes, clears every platform and rebuilds from the origin. The static Instance
 * is set in OnEnable for callers such as Bus.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;
using System;

public class DynamicPlatform : MonoBehaviour
{
	public enum PatternType{
		None = 0, 
		Start, 
		VeryEasy,
		Easy,
		Normal,
		Hard
	}
	
	public static int lineCount = 3;
	/// <summary>
	/// Integer division gives 3/2 = 1, so lanes run from x -1 to 1.
	/// </summary>
	public static float maxLineX = lineCount/2;
	public static float minLineX = -maxLineX;
	
	public static DynamicPlatform Instance;
	public PlatformBuilder m_builder;

	public PatternType m_PatternType = PatternType.None;
	public PatternType m_PrevPatternType = PatternType.None;

	Vector3 m_playerPos;

	public const float letralLineWidth = 3.3f;
	
	float cameraFar = 130;
	float cameraFogStart = 70;
	
	private List<PlatformNode> platformList = new List<PlatformNode>();

	public SpawnPool defaultPool
	{
		get
		{
			return PoolManager.Pools["Default"];
		}
	}

	void Start()
	{
		ingameManager.m_mainCamera.farClipPlane = cameraFar;
		RenderSettings.fogEndDistance = cameraFar;
		RenderSettings.fogStartDistance = cameraFogStart;
	}

	void OnEnable()
	{
		Instance = this;
	}

	#region public methods

	public void UpdatePlayerPosition(Vector3 pos)
	{
		PlatformNode.Bounds bounds = new PlatformNode.Bounds();
		// The window reaches 40 units behind the player and cameraFar ahead. A player at z 0 needs
		// -40 to 130 covered.
		bounds.SetMinMax(pos - Vector3.forward * 40 , pos + Vector3.forward * cameraFar);

		List<PlatformNode> outterNodeList = new List<PlatformNode>();

		// Starts empty at the window center and grows to enclose each node that is kept.
		PlatformNode.Bounds allocatedBounds = new PlatformNode.Bounds(bounds.center, 0);
		foreach(var platform in platformList)
		{
			if(!bounds.Intersects(platform))
			{
				outterNodeList.Add(platform);
			}
			else
			{
				allocatedBounds.Encapsulate(platform);
			}
		}
		foreach(var platform in outterNodeList)
		{
			DisposePlatform(platform);
		}

		bool changed = false;
		// Fixing min to the window's min means the loop below only has to extend coverage forward,
		// by appending after the newest node. With an empty list, the first node starts at
		// Vector3.zero.
		allocatedBounds.min = bounds.min;
		while(!allocatedBounds.Contains(bounds))
		{
			var platform = AttachNewPlatform(TheLatest());
			allocatedBounds.Encapsulate(platform);

			changed = true;
		}

		// Whenever platforms were added, there is a 10% chance of a balloon above the end of the
		// newest one. These Random.Range calls use the int overload, so y is 10 to 19 and x is -5
		// to 4.
		if(changed && Util.CheckProbability(10))
		{
			Transform balloon = defaultPool.Spawn("Balloon");
			
			var latest = TheLatest();
			var tp = latest.GetMax();
			tp.y = UnityEngine.Random.Range(10,20);
			tp.x = UnityEngine.Random.Range(-5, 5);
			balloon.parent = latest.transform;
			TomInGameObject.UpdateTransform(balloon, tp);
		}
		
		m_playerPos = pos;
	}

	public void CheckPattern()
	{
		// Picks the pattern band from m_StartGameTime. Below easyPatternTime the current type is
		// left unchanged.
		if(ingameManager.m_StartGameTime >= TomInGameConfig.config.easyPatternTime && ingameManager.m_StartGameTime < TomInGameConfig.config.normalPatternTime )
		{
			m_PatternType = PatternType.Easy; 
		}
		else if (ingameManager.m_StartGameTime >= TomInGameConfig.config.normalPatternTime && ingameManager.m_StartGameTime < TomInGameConfig.config.hardPatternTime)
		{
			m_PatternType = PatternType.Normal;
		}
		else if (ingameManager.m_StartGameTime >= TomInGameConfig.config.hardPatternTime )
		{
			m_PatternType = PatternType.Hard;
		}
	}

	PlatformNode FindPlatform(Vector3 pos)
	{
		foreach(var platform in platformList)
		{
			if(platform.Contains(pos))
			{
				return platform;
			}
		}
		
		return null;
	}

	public void Add(PlatformNode n)
	{
		platformList.Add(n);
	}
	

	public Transform AddItem(tangent.tomrun.data.PatternItemData pItemData, Vector3 pPos, TomInGameObject.TYPE type, Transform p = null)
	{
		return m_builder.AddItem(pItemData, pPos, type, p, false);
	}	

	public PlatformBuilder.PlatformObject GetPlatformObject(float z)
	{
		return m_builder.GetPlatformObject(z);
	}

	#endregion // public methods

	PlatformNode AttachNewPlatform(PlatformNode previous)
	{
		PlatformNode newPlatform = m_builder.NewPlatform(previous != null? previous.GetMax() :  Vector3.zero);
		newPlatform.transform.parent = transform;
		newPlatform.Link(previous);
		return newPlatform;
	}

	TomInGameManager ingameManager
	{
		get
		{
			return (TomInGameManager)InGameManager.Instance;
		}
	}

	/// <summary>
	/// Gives the seconds until the player reaches pos at the runner's speed, which is negative once
	/// pos is behind. With pos z 60, the player at 20 and a speed of 10, this is 4.
	/// </summary>
	public float GetEstimatedArrivalTimeFromPlayer(Vector3 pos)
	{
		return (pos.z - m_playerPos.z) / ingameManager.m_runner.moveSpeed;
	}

	/// <summary>
	/// A position counts as dumped when no platform contains it and it lies behind the player.
	/// </summary>
	public bool IsInDumpZone(Vector3 pos)
	{
		return FindPlatform(pos) == null && pos.z < m_playerPos.z;
	}

	void FlushPools()
	{
		foreach(var platform in platformList)
		{
			platform.Despawn();
		}
		platformList.Clear();
	}

	public PlatformNode TheLatest()
	{
		if(platformList.Count > 0)
		{
			return platformList[platformList.Count- 1];
		}
		return null;
	}
	
	public PlatformNode TheOldest()
	{
		if(platformList.Count > 0)
		{
			return platformList[0];
		}
		return null;
	}

	void DisposePlatform(PlatformNode g)
	{
		// order is important!
		m_builder.Dispose(g.GetMax().z);
		platformList.Remove(g);
		g.Despawn();
	}

	public void Init(bool ingameStart)
	{
		m_PatternType = PatternType.Start;
		StopAllCoroutines();

		FlushPools();

		m_builder.Init(ingameStart);
		UpdatePlayerPosition(Vector3.zero);
	}

	void OnStateChanged(InGameManager.STATE state)
	{
		switch(state)
		{
		case InGameManager.STATE.INITIALIZED:
			Init(false);
			break;
		case InGameManager.STATE.START_INGAME:
		case InGameManager.STATE.LOBBY:
			Init(state == InGameManager.STATE.START_INGAME);
			break;
		}
	}

	public PlatformNode GetNode(Vector3 pos)
	{
		for(int i = 0; i < platformList.Count; ++i)
		{
			PlatformNode p = platformList[i];
			if(p.Contains(pos))
			{
				return p;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the containing node and its frame. x is scaled by letralLineWidth along right (lane
	/// 1 sits 3.3 to the right of center) and y along up. Off any platform, the position is offset
	/// by TomInGameObject.andromeda and uses the world axes.
	/// </summary>
	public PlatformNode Convert(Vector3 pos, out Vector3 convertedPos, out Vector3 forward, out Vector3 up, out Vector3 right, out Vector3 centerPos)
	{
		PlatformNode node = GetNode(pos);
		if(node != null)
		{
			node.GetTransformedPositionAndTangent(pos, out convertedPos, out forward, out up);
			forward = forward.normalized;

			centerPos = convertedPos;
			
			// right = up × forward gives the lateral axis of the track at this point.
			right = Vector3.Cross(up, forward);
			
			// add 'x' which represents left-right 
			convertedPos += pos.x * letralLineWidth * right;
			// add 'y' which represents height
			convertedPos += up * pos.y;
		}
		else
		{
			convertedPos = TomInGameObject.andromeda + pos;
			forward = Vector3.forward;
			right = Vector3.right;
			up = Vector3.up;
			
			centerPos = convertedPos;
		}
		
		return node;
	}

	/// <summary>
	/// Marks the object, or each bus from the one hit to the end of its chain, as destroying with a
	/// random push, then despawns it and yields one frame.
	/// </summary>
	IEnumerator Blowup(Transform obj, Vector3 dir)
	{
		var tig = obj.GetComponent<TomInGameObject>();
		if(tig != null)
		{
			tig.StartDestroying();
			Vector2 randCircle = UnityEngine.Random.insideUnitCircle;
			tig.AddForce(randCircle);
		}
		else
		{
			var bus = Bus.CheckIfBus(obj);
			if(bus != null)
			{
				for(; bus!=null; bus = bus.GetNext())
				{
					bus.StartDestroying ();
					Vector2 randCircle = UnityEngine.Random.insideUnitCircle;
					bus.AddForce(randCircle);
				}
			}
		}

		if(tig != null)
		{
			tig.Despawn();
		}
		else
		{
			var bus = Bus.CheckIfBus(obj);
			if(bus != null)
			{
				bus.Despawn();
			}
		}

		yield return 0;
	}

	public void Blowup(Vector3 pos, float radius, float force, float despawnTime = 0)
	{
		bool blowEffected = false;
		// Every collider in the sphere except the Ground layer is pushed, despawned after
		// despawnTime and made a trigger, so it no longer blocks anything.
		Collider[] cols = Physics.OverlapSphere(pos, radius);
		
		foreach(var col in cols)
		{
			var tig = TomInGameObject.GetTomInGameObject(col);
			if(tig && tig.gameObject.layer != LayerMask.NameToLayer("Ground"))
			{
				var bus = Bus.CheckIfBus(col.transform);
				if(bus != null)
				{
					bus.StartDestroying ();
				}
				blowEffected = true;
				tig.AddForceAtPosition(force, pos, 0.001f);
				tig.Despawn(despawnTime);
				col.isTrigger = true;
			}
		}
	}

}
