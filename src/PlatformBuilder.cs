/*
 * Builds an endless runner track in three lanes at x −1, 0 and 1. NewPlatform dequeues platform
 * prefab names from a queue that it refills at random. The PlacePattern coroutine, started by
 * Init, steps forward one patternUnitSize row at a time. For each row it pulls obstacle names from
 * pattern data through GetPlatformRowData and spawns coins, vehicles, rafts and items onto the
 * platform covering that z. Each row is recorded as a PlatformObject in an ascending list, which
 * the lookup methods search and Dispose trims from the front. Spawns beyond the built track wait
 * in coroutines until a platform reaches their z, and jetpack and spring pickups start separate
 * coin trails through AddSpecialCoinPattern.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class PlatformBuilder : MonoBehaviour
{
    /// <summary>
    /// Spacing along z between consecutive coins on a jump arc, used by PlaceJumpCoins.
    /// </summary>
    public static readonly float coinGapJump = 1.5f;
    /// <summary>
    /// Spacing along z between coins on straight trails, long benches and spring rows; jetpack coin
    /// trains are also sized in multiples of four of this value.
    /// </summary>
    public static readonly float coinGap = 3f;

    /// <summary>
    /// One obstacle row placed by PlacePattern: the z at which it starts, the three lane names it
    /// was built from, and the Bus component set per lane by SetBus (the other lanes stay null).
    /// </summary>
    public class PlatformObject
    {
        public float m_z;
        public string[] m_objectsName;
        public TomInGameObject[] m_objs;
    }

    /// <summary>
    /// Cast of the shared manager instance, so the TomInGameManager members such as m_runner can be
    /// read.
    /// </summary>
    TomInGameManager ingameManager { get { return (TomInGameManager)InGameManager.Instance; } }
    private string[] platforms;

    /// <summary>
    /// Returns the first recorded row whose start z is at or beyond z, or null when every row lies
    /// behind it. The linear scan relies on m_platformObjects being in ascending z, which holds
    /// because PlacePattern appends rows with growing obstacleZ and Dispose removes only from the
    /// front.
    /// </summary>
    public PlatformObject GetPlatformObject(float z)
    {
        for (int i = 0; i < m_platformObjects.Count; ++i)
        {
            PlatformObject po = m_platformObjects[i];
            if (z <= po.m_z)
                return po;
        }
        return null;
    }

    /// <summary>
    /// Snaps z forward to the start of the first row at or beyond it and also returns the row after
    /// that one. When no row qualifies, z is left unchanged, next is null and platformObject ends
    /// up as the last row in the list, or null if the list is empty.
    /// </summary>
    public void GetPlatformObjectAndNext(ref float z, out PlatformObject platformObject, out PlatformObject next)
    {
        platformObject = null;
        next = null;

        for (int i = 0; i < m_platformObjects.Count; ++i)
        {
            platformObject = m_platformObjects[i];
            if (z <= platformObject.m_z)
            {
                z = platformObject.m_z;
                // The last row in the list has no successor, so next is null there.
                next = (i < m_platformObjects.Count - 1) ? m_platformObjects[i + 1] : null;
                break;
            }
        }
    }

    /// <summary>
    /// Rows in ascending z, appended by PlacePattern, trimmed by Dispose and cleared by Init.
    /// </summary>
    private List<PlatformObject> m_platformObjects = new List<PlatformObject>();

    /// <summary>
    /// Resets the builder for a new run: it stops running spawns and clears the recorded rows, the
    /// platform name queue and the obstacle queue. It then seeds the queue so the first NewPlatform
    /// call spawns "start". The pattern coroutine starts only when ingameStart is true.
    /// </summary>
    public void Init(bool ingameStart)
    {
        StopAllCoroutines();
        m_platformObjects.Clear();
        m_platformQueue.Clear();
        m_platformQueue.Enqueue("start");
        obstacleQueue.Clear();
        if (ingameStart)
        {
            StartCoroutine(PlacePattern());
        }
    }

    /// <summary>
    /// Describes one random stretch of track: prefab names to pick from, an inclusive repeat range,
    /// and the nominal length that each piece adds toward the refill target.
    /// </summary>
    private struct PlatformGroup
    {
        public string[] platforms;
        public int maxRepeatCount;
        public int minRepeatCount;
        public float length;
    }
    /// <summary>
    /// Prefab names of the platforms still to spawn; NewPlatform dequeues one per call and refills
    /// the queue when it is empty.
    /// </summary>
    Queue<string> m_platformQueue = new Queue<string>();

    /// <summary>
    /// Spawns the next queued platform at runtime and registers it with DynamicPlatform. Outside
    /// play mode it does nothing and returns null.
    /// </summary>
    public PlatformNode NewPlatform(Vector3 pos)
    {
        PlatformNode ret = null;

        if (Application.isPlaying)
        {
            string placeHolderName = string.Empty;
            // Refill: random groups are appended until their summed nominal length reaches 500,
            // then two tunnel pieces close the stretch. Example: picking cave adds 200, then
            // forest with 10 repeats adds 400, so the total is 600 and the loop stops. A
            // single-piece group adds only 40, so several draws may be needed.
            if (m_platformQueue.Count == 0)
            {
                PlatformGroup[] platformGroups = new PlatformGroup[]
                {
                    
                    new PlatformGroup()
                    {
                        minRepeatCount = 10,
                        maxRepeatCount = 15,
                        platforms = new string[]{"forest_ground 1", "forest_ground 2", "forest_ground 3"},
                        length = 40,
                    },

                    new PlatformGroup()
                    {
                        minRepeatCount = 1,
                        maxRepeatCount = 1,
                        platforms = new string[]{"cave"},
                        length = 200,
                    },

                    new PlatformGroup()
                    {
                        minRepeatCount = 1,
                        maxRepeatCount = 1,
                        platforms = new string[]{"ground_curved"},
                        length = 40,
                    },

                    new PlatformGroup()
                    {
                        minRepeatCount = 10,
                        maxRepeatCount = 15,
                        platforms = new string[]{"ground_main_bisket 1", "ground_main_bisket 2", "ground_main_bisket 3"},
                        length = 40,
                    },

                    new PlatformGroup()
                    {
                        minRepeatCount = 10,
                        maxRepeatCount = 15,
                        platforms = new string[]{"ground_main_Cheese 1", "ground_main_Cheese 2", "ground_main_Cheese 3"},
                        length = 40,
                    },

                    new PlatformGroup()
                    {
                        minRepeatCount = 10,
                        maxRepeatCount = 15,
                        platforms = new string[]{"ground_main_pinkcake 1", "ground_main_pinkcake 2", "ground_main_pinkcake 3"},
                        length = 40,
                    },

                    new PlatformGroup()
                    {
                        minRepeatCount = 10,
                        maxRepeatCount = 15,
                        platforms = new string[]{"ground_main_RollCake 1", "ground_main_RollCake 2", "ground_main_RollCake 3"},
                        length = 40,
                    },

                    new PlatformGroup()
                    {
                        minRepeatCount = 10,
                        maxRepeatCount = 15,
                        platforms = new string[]{"pudding_ground 1", "pudding_ground 2", "pudding_ground 3"},
                        length = 40,
                    },
                    new PlatformGroup()
                    {
                        minRepeatCount = 1,
                        maxRepeatCount = 1,
                        platforms = new string[]{"ground_main_type_B"},
                        length = 40,
                     },
                    new PlatformGroup()
                    {
                        minRepeatCount = 1,
                        maxRepeatCount = 1,
                        platforms = new string[]{"ground_main_type_B2"},
                        length = 40,
                     },
                    new PlatformGroup()
                    {
                        minRepeatCount = 1,
                        maxRepeatCount = 1,
                        platforms = new string[]{"ground_main_type_C"},
                        length = 40,
                     },
                    new PlatformGroup()
                    {
                        minRepeatCount = 6,
                        maxRepeatCount = 6,
                        platforms = new string[]{"ground_main_type_C2"},
                        length = 40,
                     }


                };


                float length = 0;
                do
                {
                    PlatformGroup group = platformGroups[UnityEngine.Random.Range(0, platformGroups.Length)];
                    // Random.Range with int arguments excludes the maximum, hence the +1 so
                    // maxRepeatCount itself can be drawn.
                    int repeatCount = UnityEngine.Random.Range(group.minRepeatCount, group.maxRepeatCount + 1);
                    for (int i = 0; i < repeatCount; ++i)
                    {
                        // Each repeat picks its own variant, so a group of three variants yields a
                        // mixed sequence rather than one piece repeated.
                        placeHolderName = group.platforms[UnityEngine.Random.Range(0, group.platforms.Length)];
                        length += group.length;
                        m_platformQueue.Enqueue(placeHolderName);
                    }
                } while (length < 500);

                // Both names also appear in IsTunnelStartPlatform, which makes the obstacle
                // pattern switch to the tunnel's own pattern when these pieces arrive.
                m_platformQueue.Enqueue("tunnel_mini 1");
                m_platformQueue.Enqueue("tunnel_mini");

            }

            string platformPrefabName = m_platformQueue.Dequeue();
            ret = DynamicPlatform.Instance.defaultPool.Spawn(platformPrefabName).GetComponent<PlatformNode>();
            ret.gameObject.SetActive(true);
            ret.Optimize();
            // A tunnel piece reports which gate is open. That index is kept in tunnerOpenDoor so
            // GetPlatformRowData can put a GoldPocket in the matching lane of the tunnel's first
            // row.
            TunnelGatesControler tunnelGatesControler = ret.GetComponent<TunnelGatesControler>();
            if (tunnelGatesControler != null)
            {
                tunnelGatesControler.Init(pos);
                tunnerOpenDoor = tunnelGatesControler.openGateIndex;
            }
            // The node is renamed to its prefab name so later checks on p.name, in
            // IsTunnelStartPlatform and GetPlatformRowData, compare against the queued name.
            ret.name = platformPrefabName;
            DynamicPlatform.Instance.Add(ret);
        }
        else
        {
        }

        return ret;
    }

    /// <summary>
    /// 플렛폼에 장애물/코인을 넣는다. 
    /// pItemData != null 일 때만 위치에 아이템을 생성하도록 방어적으로 작성되어 있음.
    /// </summary>
    /// <param name="pItemData">플렛폼 블럭에 배치할 아이템</param>
    /// <param name="pPos">배치 위치 좌표</param>
    /// <param name="type">배치 타입(코인/장애물)</param>
    public Transform AddItem(tangent.tomrun.data.PatternItemData pItemData, Vector3 pPos, TomInGameObject.TYPE type, Transform p, bool isChildCoin = false)
    {
        Transform obj = null;
        string assetName = string.Empty;

        if (pItemData != null)
            assetName = pItemData.prefabName;

        if (!string.IsNullOrEmpty(assetName))
            obj = DynamicPlatform.Instance.defaultPool.Spawn(assetName);

        if (obj != null)
        {
            AddToPlatform(obj, p != null ? p : DynamicPlatform.Instance.TheLatest().transform, pPos, isChildCoin);
        }

        return obj;
    }

    /// <summary>
    /// Parents the object first so UpdateTransform works under the new parent. For child coins the
    /// position is then forced to be local to that parent, because callers such as PlaceJumpCoins
    /// pass coordinates relative to a bench or bus.
    /// </summary>
    private void AddToPlatform(Transform obj, Transform p, Vector3 pos, bool isChildCoin, bool yIsUp = true)
    {
        obj.parent = p;

        TomInGameObject.UpdateTransform(obj, pos, yIsUp);

        if(isChildCoin)
        {
            obj.localPosition = pos;
        }

        TomInGameItem item = obj.GetComponent<TomInGameItem>();
        if (item != null)
            item.Init(pos.z * 10.0f);
    }

    /// <summary>
    /// Matches by name only, which is why NewPlatform renames spawned nodes to their prefab names.
    /// </summary>
    public bool IsTunnelStartPlatform(PlatformNode p)
    {
        var startPlatform = new string[] { "tunnel_mini 1", "tunnel_mini"};

        return Array.Exists(startPlatform, platformName => platformName == p.name);
    }

    /// <summary>
    /// Obstacle rows still to place for the current pattern. Rows are enqueued in reverse, so a
    /// pattern's last row is placed first and rows[0] last.
    /// </summary>
    Queue<PlatformDataLoader.Row> obstacleQueue = new Queue<PlatformDataLoader.Row>();

    /// <summary>
    /// Chooses the pattern name in priority order: GoldPocket while the runner is in a gold pocket,
    /// then the platform's own name for the first row on a tunnel start piece, otherwise the
    /// current DynamicPlatform pattern type. The queue is cleared whenever the source changes so
    /// stale rows are dropped. nextRow is a lookahead of the row that follows, or null at the end
    /// of a pattern, since the next pattern is loaded only on the following call.
    /// </summary>
    PlatformDataLoader.Row GetPlatformRowData(PlatformNode p, bool justChanged, out PlatformDataLoader.Row nextRow)
    {
        string patternName = DynamicPlatform.Instance.m_PatternType.ToString();
        bool tunnelStart = IsTunnelStartPlatform(p);
        PlatformDataLoader.Row row = null;

        if(ingameManager.m_runner.IsGoldPocket)
        {
            // The queue is cleared on every call in this state, so each row comes from a fresh
            // load of the GoldPocket pattern.
            obstacleQueue.Clear();
            patternName = "GoldPocket";
        }

        else
        {
            // A change of pattern type is detected by comparing with the stored previous type,
            // which is updated here so the clear happens once per change.
            if (DynamicPlatform.Instance.m_PatternType != DynamicPlatform.Instance.m_PrevPatternType)
            {
                DynamicPlatform.Instance.m_PrevPatternType = DynamicPlatform.Instance.m_PatternType;
                patternName = DynamicPlatform.Instance.m_PatternType.ToString();
                obstacleQueue.Clear();
            }


            // 터널시작플렛폼은 다른 패턴보다 우선 적용
            if (tunnelStart && justChanged)
            {
                patternName = p.name;
                obstacleQueue.Clear();
            }
        }




        if (obstacleQueue.Count == 0)
        {

            if (PlatformDataLoader.Instance != null)
            {
                PlatformDataLoader.Row[] rows;
                // patternName equals the platform name only in the tunnel-start case above.
                if (patternName == p.name)
                {
                    rows = PlatformDataLoader.Instance.GetPattern(patternName);

                    // With the configured probability, the first row of the tunnel pattern gets a
                    // GoldPocket in the lane of the open gate and empty neighbour lanes. Indexes 0
                    // and 1 map to path0 and path1, and any other value maps to path2. Because of
                    // the reversed enqueue, this row is the last one placed on the tunnel.
                    if(Util.CheckProbability(TomInGameConfig.config.goldPocketPercent))
                    {
                        if(tunnerOpenDoor == 0)
                        {
                            rows[0].path0 = "GoldPocket";
                            rows[0].path1 = string.Empty;
                            rows[0].path2 = string.Empty;
                        }
                        else if(tunnerOpenDoor == 1)
                        {
                            rows[0].path0 = string.Empty;
                            rows[0].path1 = "GoldPocket";
                            rows[0].path2 = string.Empty;
                        }
                        else 
                        {
                            rows[0].path0 = string.Empty;
                            rows[0].path1 = string.Empty;
                            rows[0].path2 = "GoldPocket";
                        }
                    }
                }
                else
                {
                    rows = PlatformDataLoader.Instance.GetPattern(patternName);
                    // An unknown pattern name falls back to a random normal pattern.
                    if(rows == null)
                        rows = PlatformDataLoader.Instance.GetRandomNormalPattern();

                }
                for (int i = rows.Length - 1; i >= 0; --i)
                {
                    obstacleQueue.Enqueue(rows[i]);
                }
            }
        }


        row = obstacleQueue.Dequeue();

        // The Start pattern is used once: when its last row is taken, the type moves to VeryEasy,
        // and the next refill sees the type change and loads that pattern.
        if (DynamicPlatform.Instance.m_PatternType == DynamicPlatform.PatternType.Start && obstacleQueue.Count == 0)
        {
            DynamicPlatform.Instance.m_PatternType = DynamicPlatform.PatternType.VeryEasy;
        }

        if (obstacleQueue.Count > 0)
        {
            nextRow = obstacleQueue.Peek();
        }
        else
        {
            nextRow = null;

        }

        return row;
    }

    /// <summary>
    /// Waits one frame at a time until the newest platform extends past pos.z, then spawns the item
    /// under that platform. Items can therefore be requested ahead of the built track. Callers that
    /// yield on this coroutine are paused until the spawn happens.
    /// </summary>
    private IEnumerator AddItem(tangent.tomrun.data.PatternItemData pItemData, Vector3 pos, TomInGameObject.TYPE type)
    {
        while (true)
        {
            var latestPlatform = DynamicPlatform.Instance.TheLatest();

            if (latestPlatform.GetMax().z > pos.z)
            {
                AddItem(pItemData, pos, type, latestPlatform.transform, false);

                break;
            }

            yield return 0;
        }
    }

    /// <summary>
    /// Sets the jetpack end to remains seconds from now. DispenseSpecialCoinPattern re-reads this
    /// on every train, so a later call lengthens or shortens a running coin trail.
    /// </summary>
    public void UpdateJetpackDuration(float remains)
    {
        jetpackEndingTime = Time.time + remains;
    }


    float jetpackStartingZ;
    float jetpackEndingTime = 0;


    /// <summary>
    /// Converts the remaining jetpack time into an absolute z: runner z + moveSpeed × remaining
    /// seconds. Example: runner at z 100, speed 20, 3 s left gives 160. Once the time has passed,
    /// the result falls behind the runner.
    /// </summary>
    float GetJetpackEndingZ(TomRunnerController runner)
    {
        float remains = jetpackEndingTime - Time.time;
        float speed = runner.moveSpeed;
        float length = speed * remains;
        return runner.GetPlatformPos().z + length;
    }

    /// <summary>
    /// Lays coins for a jetpack flight or a spring jump, starting from startingPoint. Both branches
    /// use the "Coin" pattern item data.
    /// </summary>
    IEnumerator DispenseSpecialCoinPattern(Vector3 startingPoint, TomInGameObject.TYPE type, float duration, Transform parent)
    {
        var pItmeData = tangent.tomrun.data.PatternItemDataManager.Instance.GetPatternItemData("Coin");
        TomRunnerController runner = ingameManager.m_runner;
        if(type == TomInGameObject.TYPE.Jetpack)
        {
            float speed = runner.GetSpeed(startingPoint.z);
            float length = speed * duration;
           
            Vector3 pos = startingPoint;
            jetpackStartingZ = startingPoint.z;
            jetpackEndingTime = Time.time + duration;
            pos.y = TomInGameConfig.config.jetpackJumpHeight;
            // Integer Random.Range excludes the upper bound, so the start lane is −1, 0 or 1.
            pos.x = UnityEngine.Random.Range(-1, 2);

            float prevX = pos.x;
            float currentX = pos.x;

            // Coin trains begin 50 units past the pickup point.
            float z = 50;
            int coinCount = 0;
            float lastZ;
            // The end z is recomputed before each train, so it follows runner speed changes and
            // UpdateJetpackDuration.
            while (z < (lastZ = GetJetpackEndingZ(runner)))
            {
                // Train length is 12 units times 2, 3 or 4, which gives 24, 36 or 48 units, or 8,
                // 12 or 16 coins at a 3-unit gap. Coins at or beyond the end z are skipped.
                float coinTrainDistance = (coinGap * 4f) * UnityEngine.Random.Range(2,5);

                float length2 = 0;


                while (length2 < coinTrainDistance)
                {
                    pos.z = z + length2 + startingPoint.z;
                    if (pos.z < lastZ)
                    {
                         // The first coin of a train sits halfway between the previous lane and
                         // the new one, which smooths the lane change. On the first train both
                         // lanes are equal.
                         if(length2 == 0)
                         {
                             pos.x = (currentX + prevX) * 0.5f;
                         }
                         else
                         {
                             pos.x = currentX;
                         }
                        // Each coin waits until a platform covers its z, so the loop advances only
                        // as fast as the track is built.
                        yield return StartCoroutine(AddItem(pItmeData, pos, TomInGameObject.TYPE.Coin));
                        ++coinCount;

                    }
                    length2 += coinGap;
                }

                prevX = currentX;

                // After each train the lane moves one step, away from an edge lane or at random in
                // the middle, so consecutive trains never share a lane.
                if (currentX <= DynamicPlatform.minLineX)
                {
                    ++currentX;
                }
                else if (currentX >= DynamicPlatform.maxLineX)
                {
                    --currentX;
                }
                else
                {
                    currentX += Util.CheckProbability(50) ? 1 : -1;
                }
 
                z += coinTrainDistance;
            }
        }
        else if(type == TomInGameObject.TYPE.Spring)
        {
            // Spring branch: from 10 to 1000 units ahead, one row every coinGap, three lanes wide.
            Vector3 pos = startingPoint;
            pos.y = TomInGameConfig.config.jetpackJumpHeight;

            float length = 10;
            while (length < 1000)
            {
                pos.z = length + startingPoint.z;

                PlatformNode node = DynamicPlatform.Instance.TheLatest();
                // The coroutine waits until a platform covers the row before asking the runner for
                // the height there.
                if (node.GetMax().z < pos.z)
                {
                    yield return 0;
                    continue;
                }
               
                float platformPosHeight = 0;
                // While the runner is still in the air at this z, a coin is put in every lane one
                // unit above the platform height. The first z where it has landed gets the bonus
                // item set instead, and the trail ends there.
                bool jumping = runner.GetNextPositionHeight(pos.z, out platformPosHeight);
                pos.y = platformPosHeight + 1.0f;
                pos.x = -1;

                while (pos.x <= 1)
                {
                    if (jumping)
                    {
                        AddItem(pItmeData, pos, TomInGameObject.TYPE.Coin, parent, false);
                    }
                    pos.x += 1;
                }

                if (jumping == false)
                {
                    AddBonusItemSet(pos, type, parent);
                    break;
                }

                length += coinGap;
            }
        }

        yield return 0;
    }

    /// <summary>
    /// 조건에 맞추어 서로 다른 아이템을 생성
    /// </summary>
    void AddBonusItemSet(Vector3 pos, TomInGameObject.TYPE itemType, Transform parent)
    {
        if (itemType == TomInGameObject.TYPE.Jetpack)
        {
            List<TomInGameObject.TYPE> restOfTypes = new List<TomInGameObject.TYPE>() { 
                TomInGameObject.TYPE.Magnet,
                TomInGameObject.TYPE.Shoes,
                TomInGameObject.TYPE.BigCoin,
                TomInGameObject.TYPE.DoubleScore,
            };

            pos.x = -1;
            while (pos.x <= 1)
            {
                int index = UnityEngine.Random.Range(0, restOfTypes.Count);
                TomInGameObject.TYPE type = restOfTypes[index];
                tangent.tomrun.data.PatternItemData iData = tangent.tomrun.data.PatternItemDataManager.Instance.GetPatternItemData(type.ToString());
                AddItem(iData, pos, restOfTypes[index], parent, false);
                restOfTypes.RemoveAt(index);
                pos.x += 1;
            }
        }
        else
        {
            TomInGameObject.TYPE[] types = new TomInGameObject.TYPE[] { 
                TomInGameObject.TYPE.Jetpack,
                TomInGameObject.TYPE.Magnet,
                TomInGameObject.TYPE.Shoes,
                TomInGameObject.TYPE.BigCoin,
                TomInGameObject.TYPE.DoubleScore,
            };

            pos.x = -1;
            while (pos.x <= 1)
            {
                if (Util.CheckProbability(30))
                {
                    int index = UnityEngine.Random.Range(0, types.Length);
                    TomInGameObject.TYPE type = types[index];
                    tangent.tomrun.data.PatternItemData iData = tangent.tomrun.data.PatternItemDataManager.Instance.GetPatternItemData(type.ToString());
                    AddItem(iData, pos, types[index], parent, false);
                    types[index] = TomInGameObject.TYPE.Coin;
                }

                pos.x += 1;
            }
        }
    }

    /// <param name="z">한도</param>
    public void Dispose(float z)
    {
        while (m_platformObjects.Count > 0)
        {
            PlatformObject po = m_platformObjects[0];
            if (po.m_z < z)
            {
                m_platformObjects.RemoveAt(0);
            }
            else
            {
                break;
            }
        }
    }

    #region 코인 배치 관련
    /// <summary>
    /// Places a straight coin line at height 1 from obstacleZ up to, but not including, half a jump
    /// length ahead, every 2.5 units. Example: a jump length of 10 gives coins at obstacleZ and
    /// obstacleZ + 2.5. Each coin waits for its platform.
    /// </summary>
    void AddCoin(tangent.tomrun.data.PatternItemData pItemData, Vector3 coinPos, float jumpLength, float obstacleZ)
    {
        coinPos.z = obstacleZ;
        while (coinPos.z < obstacleZ + (jumpLength * 0.5f))
        {
            coinPos.y = 1.0f;
            StartCoroutine(AddItem(pItemData, coinPos, TomInGameObject.TYPE.Coin));
            coinPos.z += 2.5f;
        }

    }
    #endregion
    /// <summary>
    /// Index of the open gate on the most recent tunnel piece, set by NewPlatform and read when the
    /// tunnel pattern is loaded.
    /// </summary>
    int tunnerOpenDoor = 0;

    /// <summary>
    /// Main placement loop, started by Init. Each pass handles one row at obstacleZ and then
    /// advances it by patternUnitSize. It yields while no platform covers obstacleZ, so placement
    /// never runs ahead of the built track.
    /// </summary>
    IEnumerator PlacePattern()
    {

        float obstacleZ = 0;
        // lastBus keeps, per lane, the last vehicle spawned across rows so SetBus can link a new
        // vehicle to it.
        int coinLine = int.MinValue;

        Bus[] lastBus = new Bus[DynamicPlatform.lineCount];
        bool[] slopeLine = new bool[DynamicPlatform.lineCount];
        
        PlatformNode platformNode = null;
        PlatformNode prevPlatform = null;
        while (true)
        {
            prevPlatform = platformNode;
            const float MIN_DISTANCE = 0;

            platformNode = DynamicPlatform.Instance.GetNode(new Vector3(0, 0, obstacleZ));

            if (platformNode == null || obstacleZ >= platformNode.GetMax().z + MIN_DISTANCE)
            {
                yield return null;
                continue;
            }

            // Comparing nodes tells GetPlatformRowData when this is the first row on a platform,
            // which is how a tunnel start takes over the pattern.
            bool platformJustChanged = (prevPlatform != platformNode);

            if(platformJustChanged)
            {
                // Slope flags apply per platform, so they are cleared when a new platform is
                // reached.
                for(int i = 0; i < slopeLine.Length; ++i)
                {
                    slopeLine[i] = false;
                }
            
            }

            PlatformDataLoader.Row nextRow;

            PlatformDataLoader.Row row = GetPlatformRowData(platformNode, platformJustChanged, out nextRow);

            // Lane order: path0, path1 and path2 become lanes 0, 1 and 2, placed at x −1, 0 and 1.
            string[] names = new string[] { row.path0, row.path1, row.path2 };
            string[] nextNames = new string[]{ nextRow != null ? nextRow.path0 : null,
                                                nextRow != null ? nextRow.path1 : null,
                                                nextRow != null ? nextRow.path2 : null
            };


            // The row is recorded before spawning so SetBus can fill po.m_objs for its lanes.
            PlatformObject po = new PlatformObject() { m_z = obstacleZ, m_objectsName = names };
            po.m_objs = new TomInGameObject[DynamicPlatform.lineCount];
            m_platformObjects.Add(po);

           
            // 경사구간 표시

            for (int i = 0; i < po.m_objectsName.Length; ++i)
            {
                if(po.m_objectsName[i] == "Slope")
                {
                    slopeLine[i] = true;
                }
            }

            for (int i = 0; i < names.Length; ++i)
            {
                Vector3 pos = new Vector3(i - 1, 0, obstacleZ);

                string name = names[i];

                TomInGameObject.TYPE itemType = TomInGameObject.TYPE.None;
                var patternItemData = tangent.tomrun.data.PatternItemDataManager.Instance.GetPatternItemData(name);

                if (patternItemData != null)
                {
                    itemType = patternItemData.type;
                    // 장애물에 따라 위치 조절
                    if (patternItemData.posY != 0)
                    {
                        pos.y = patternItemData.posY;
                    }
                }

                string itemTypeName = name;
                if (!string.IsNullOrEmpty(itemTypeName))
                {
                    // The text before the first underscore selects the case, and the remainder
                    // carries options; for example "B_c" selects the bus case with roof coins. A
                    // null or empty name matches no case.
                    itemTypeName = name.Split('_')[0];
                }
                switch (itemTypeName)
                {
                    case "Coin":

                        Vector3 coinPos = new Vector3(0, 1, pos.z);

                        coinPos.x = pos.x;

                        // When the same lane in the next row is a "JO" obstacle, the coins form a
                        // jump arc. Every other case, including no next row, gets the straight
                        // line from AddCoin.
                        if (nextRow != null)
                        {
                            string nextRowName = nextNames[i];
                            if (nextRowName == "JO")
                            {
                                // 점프를 하는 코인
                                coinPos.y = 1;
                                PlaceJumpCoins(ref coinPos, false);
                            }
                            else if (nextRowName == "SO" || nextRowName == "SO2")
                            {
                                AddCoin(patternItemData, coinPos, GetJumpLength(obstacleZ), obstacleZ);

                            }
                            else
                            {
                                AddCoin(patternItemData, coinPos, GetJumpLength(obstacleZ), obstacleZ);                                   
                            }
                        }
                        else
                        {
                            AddCoin(patternItemData, coinPos, GetJumpLength(obstacleZ), obstacleZ);
                        }

                        break;
                    case "B":
                    case "B2":
                    case "BS":
                    case "SB":
                        itemType = TomInGameObject.TYPE.None;
                        // Vehicles are fully handled in SetBus, and itemType is cleared so the
                        // generic spawn below is skipped.
                        SetBus(platformNode.transform, name.Split('_'), ref lastBus, i, pos, po);
                        break;
                    case "r":
                    case "R":
                        {
                            itemType = TomInGameObject.TYPE.None;
                            // A lowercase "r" raft gets a speed multiplier of 0 and an uppercase
                            // "R" gets 1.
                            Transform raftObj = DynamicPlatform.Instance.defaultPool.Spawn("Raft");
                            raftObj.parent = platformNode.transform;
                            var bus = raftObj.GetComponent<Bus>();
                            bool raft = names[i] == "R"; 
                            
                            float speedMultiplier = 0;
                            if (raft == true)
                            {
                                // Inside this branch the name is always "R", so the multiplier is 1.0.
                                speedMultiplier = (names[i] == "R2") ? 1.5f : 1.0f;
                            }
                            else
                            {
                                speedMultiplier = 0;
                            }
                            
                            bus.Init(pos, speedMultiplier, "Raft", false);
                            break;
                        }
                    case "Item":

                        // The list holds only Jetpack, so every "Item" entry becomes a jetpack at
                        // height 1.
                        List<TomInGameObject.TYPE> itemList = new List<TomInGameObject.TYPE>() {
                            TomInGameObject.TYPE.Jetpack,
                        };

                        pos.y = 1;
                        if (itemTypeName != null && itemTypeName.StartsWith("Item"))
                        {
                            itemType = itemList[UnityEngine.Random.Range(0, itemList.Count)];
                        }
                        else
                        {
                            itemType = TomInGameObject.TYPE.None;
                        }
                        if(itemType == TomInGameObject.TYPE.Spring)
                            pos.y = 0;
                        break;

                }



                // 코인의 경우 여러 값 조정 로직이 있어서 함수로 따로 나누지 않음
                if (itemType == TomInGameObject.TYPE.Coin)
                {

                    continue;
                }

                // 일일 챌린지 수행 완료시 일일 챌린지 아이템을 보이지 않도록 처리
                if(itemType == TomInGameObject.TYPE.DailyItem && tangent.tomrun.data.DailyMissionDataManager.Instance.CurrentMissionSuccess)
                {
                    continue;
                }

                // 생성해줌
                if (itemType == TomInGameObject.TYPE.None)
                    continue;

                Transform obj = AddItem(patternItemData, pos, itemType, platformNode.transform, false);

                if (itemType == TomInGameObject.TYPE.LongBench)
                {
                    // Bench coins go at local z −3, 0 and 3, three units up, as children of the
                    // bench, so they move with it.
                    float longBenchZ = -3;
                    while (longBenchZ < 3.5f)
                    {
                        Transform longBenchCoins = DynamicPlatform.Instance.defaultPool.Spawn("Coin");
                        longBenchCoins.parent = obj;
                        longBenchCoins.localPosition = new Vector3(0, 3, longBenchZ);
                        longBenchZ += coinGap;
                    }
                }


                if (itemType == TomInGameObject.TYPE.LongBenchJumpCoin)
                {
                    // The arc starts 5 units before the bench centre in the bench's local space,
                    // because passing a parent makes PlaceJumpCoins set local positions.
                    Vector3 coinPosition = new Vector3(0, 2, -5);
                    PlaceJumpCoins(ref coinPosition, false, obj);
                }

                if(itemType == TomInGameObject.TYPE.DailyItem)
                {
                    obj.GetComponent<TomInGameItemAlphabet>().SetLetter(ingameManager.GetDailyItemLetter());
                }
            }          

            obstacleZ += TomInGameConfig.config.patternUnitSize;
        }
    }

   


    /// <summary>
    /// Spawns the vehicles for one lane of a row. "B", "B2" and "SB" give two moving vehicles half
    /// a row apart (speed multiplier 2 for "B2", 1 otherwise); "BS" gives one static vehicle. Each
    /// vehicle becomes the lane's lastBus and is recorded in the row, so the second of a pair may
    /// link to the first. A second name part, "Jc" or "c", adds coins on every vehicle spawned in
    /// the call.
    /// </summary>
    public void SetBus(Transform t, string[] pName, ref Bus[] lastBus, int x, Vector3 pos, PlatformObject platformObject)
    {
        float speedMultiplier = 0;
        int repeat = 1;

        bool busPair = ((pName[0] == "B" || pName[0] == "B2" || pName[0] == "SB"));

        if (busPair)
        {
            // B2 gets a speed multiplier of 2 and the others 1.
            speedMultiplier = (pName[0] == "B2") ? 2.0f : 1.0f;
            repeat = 2;
        }
        else
        {
            speedMultiplier = 0;
        }

        bool busRed = (pName[0] == "SB");

        for (int i = 0; i < repeat; ++i)
        {
            Transform obj = null;

            Bus bus = null;

            string assetName;

            // A vehicle in the same lane whose target z plus this space reaches the new z counts
            // as close enough to link; paired vehicles use 0.7 car length, single ones 1.5. A
            // static car ("BS") gets no speed, so it links only to a car that does not move.
            float availableSpace = busPair ? Bus.carLength * 0.7f : Bus.carLength * 1.5f;

            if (lastBus[x] != null)
            {
                if (lastBus[x].GetTargetPosition().z + availableSpace > pos.z && (pName[0] != "BS" || lastBus[x].moveSpeed == 0))
                {
                    bus = lastBus[x];
                }
            }


            bool lookingStraight = true;
            // 연결 차량 생성
            if (pName[0] == "BS")
            {
                // A static vehicle joining a chain copies the type of the vehicle it links to, so
                // the chain looks uniform; a new one picks one of two static looks at random.
                if (bus != null)
                {
                    assetName = bus.GetBusType();
                }
                else
                {
                    assetName = Util.CheckProbability(50) ? "BusStatic" : "BusStatic2";
                }
                lookingStraight = true;
            }
            else if (busRed)
            {
                // "SB" chains start with a head vehicle and continue with plain body vehicles.
                if (bus == null)
                {
                    assetName = "BusHead";
                }
                else
                {
                    assetName = "Bus";
                }
                lookingStraight = true;
            }
            else
            {
                assetName = "Bus.Old";
                lookingStraight = true;
            }

            obj = DynamicPlatform.Instance.defaultPool.Spawn(assetName);
            obj.parent = t;
            var b = obj.GetComponent<Bus>();
            // The offset is i × unit / repeat, so a pair sits at the row start and half a row
            // ahead, and a single vehicle at the row start.
            b.Init(pos + Vector3.forward * (i * TomInGameConfig.config.patternUnitSize) / repeat, speedMultiplier, assetName, busRed);

            // 연결차량 구성
            if (bus != null)
            {
                b.Link(bus);
            }

            lastBus[x] = b;
            platformObject.m_objs[x] = b;

            if (pName.Length > 1)
            {
                if (string.Compare(pName[1], "Jc") == 0)
                {
                    // Jump-coin arc on the roof, starting 5 units behind the vehicle's centre in
                    // its local space.
                    Vector3 coinPosition = new Vector3(0, Bus.carHeight, -5);
                    PlaceJumpCoins(ref coinPosition, false, obj.transform);
                }
                else if (string.Compare(pName[1], "c") == 0)
                {
                    b.AddRoofCoins(lookingStraight);
                }
            }
        }
    }

    /// <summary>
    /// Distance the runner covers during one jump at z: jump duration × speed there. Example: 0.8 s
    /// at speed 20 gives 16 units.
    /// </summary>
    public float GetJumpLength(float z)
    {
        return ingameManager.m_runner.CalculateJumpDuration() * ingameManager.m_runner.GetSpeed(z);
    }

    /// <summary>
    /// Places coins on a parabola over half a jump length. The curve starts at startPos.y and peaks
    /// jumpHeight above it at the middle of that span. Example: jump length 16 gives an 8-unit
    /// span, so with jumpHeight 2 the coins at offsets 0, 1.5 and 3 are 0, 1.22 and 1.875 above the
    /// start. The half flag does not change the result.
    /// </summary>
    public void PlaceJumpCoins(ref Vector3 startPos, bool half, Transform parent = null)
    {
        float length = GetJumpLength(startPos.z);
        length *= 0.5f;

        Vector3 coinPos = startPos;
        while (coinPos.z < (startPos.z + length))
        {
            float maxHeight = TomInGameConfig.config.jumpHeight;
            // The multiplier scales the squared distance from the midpoint so the curve falls by
            // exactly jumpHeight at the span's ends.
            float multiplier = maxHeight / ((length * 0.5f) * (length * 0.5f));
            coinPos.y = startPos.y + (-Mathf.Pow(coinPos.z - (startPos.z + (length * 0.5f)), 2)) * multiplier + (maxHeight);

            var iData = tangent.tomrun.data.PatternItemDataManager.Instance.GetPatternItemData(TomInGameObject.TYPE.Coin.ToString());
            // With a parent, the coordinates are treated as local to it.
            AddItem(iData, coinPos, TomInGameObject.TYPE.Coin, parent, parent != null);
            coinPos.z += coinGapJump;
        }
        // startPos is returned advanced to the first z past the arc, so a caller could continue
        // placing from there.
        startPos = coinPos;
    }


    /// <summary>
    /// Public entry for pickups: runs the coin trail as a coroutine on this component, so
    /// StopAllCoroutines in Init also ends it.
    /// </summary>
    public void AddSpecialCoinPattern(Vector3 startingPoint, TomInGameObject.TYPE type, float duration, Transform parent)
    {
        StartCoroutine(DispenseSpecialCoinPattern(startingPoint, type, duration, parent));
    }
}
