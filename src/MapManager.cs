/*
 * Streams an endless side-scrolling track ahead of the player transform and culls it behind. Each
 * FixedUpdate, in order, it samples the player's x speed, drops pickups between obstacle groups
 * appended in the previous step, then tops up road segments and obstacle groups. Each obstacle
 * group also places ground items, a grass field and possibly a check station in the gap after it.
 * Finally it destroys anything more than 60 units behind. Obstacles are appended in rising x, and
 * the nearest-free-ground and next-obstacle queries rely on that list order.
 */
using System.Collections.Generic;
using UnityEngine;
using System;


public class MapManager : MonoBehaviour
{
	/// <summary>
	/// Tracks are numbered 1 to maxTrackNum, so getRandomTrackArray can return at most this many
	/// distinct tracks.
	/// </summary>
	int maxTrackNum = 4;
	bool disableObsSpawn = false;
	bool disableObsOnRoadSpawn = false;
	
	/// <summary>
	/// Sets the range of the random gap left after each obstacle: 1.5 to 6 units.
	/// </summary>
	float bikeLength = 1.5f;
	

	public GameObject roadSegPrefab;
	public GameObject[] obstaclePrefabArray;
	public Transform mainRoleTrans;
	[HideInInspector]
	public float curMainRolePosX;
	[HideInInspector]
	public float curMainRoleSpeedX;

	/// <summary>
	/// Empty stretch after each group's obstacles, where the grass field, the gap items and the
	/// check station go.
	/// </summary>
	float obstacleGroupGap = 15f;//a gap between each group of obstacles 
	
	[HideInInspector]
	public float curObstacleGroupStartX = 20f;

	/// <summary>
	/// Start x of each obstacle group created since the last FixedUpdate, plus the last start
	/// carried over, so each consecutive pair bounds one interval for pickups.
	/// </summary>
	List<float> obsGroupStartXArray;

	//roads :
	float roadSegLength = 12.6f;
	float roadStartX = -10;
	float curRoadSegStartX = -10;
	
	[HideInInspector]
	public List<CheckPoint> checkPointArray;
	
	/// <summary>
	/// 1-based count of check stations placed so far plus one; it also raises the ground-item
	/// probabilities as the run goes on.
	/// </summary>
	int checkStationIndex = 1;
	float nextCheckStationPosX;
	

	List<GameObject> roadSegArray;
	List<MonoBehaviour> obstacleArray;
	List<GameObject> groundItemsArray;
	// Start is called before the first frame update
	void Start()
	{
		// Registers this instance on the shared GameDataManager so other code can reach it.
		GameDataManager.Instance.mMapManager = this;
		nextCheckStationPosX = getPosOfCheckStation(checkStationIndex);
		obstacleArray = new List<MonoBehaviour>();
		groundItemsArray = new List<GameObject>();
		roadSegArray = new List<GameObject>();

		obsGroupStartXArray = new List<float>();
		// Seeding with the first group's start (20) lets the first spawned group form a pair with
		// it on the next step.
		obsGroupStartXArray.Add(curObstacleGroupStartX);
	}

	// Update is called once per frame
	void Update()
	{
		
	}

	void FixedUpdate()
	{
		// Speed is the absolute x change over one fixed step, so moving backwards still reads as
		// positive.
		curMainRoleSpeedX = Mathf.Abs(mainRoleTrans.position.x - curMainRolePosX) / Time.fixedDeltaTime;
		curMainRolePosX = mainRoleTrans.position.x;

		int obsGroupStartXCount = obsGroupStartXArray.Count;
		//spawn gold coin , nitro pack , time clock groups
		if (obsGroupStartXCount > 0)
		{
			// Pairs entries i and i+1. With the list [20, 41, 60], the intervals are 20–41 and
			// 41–60.
			for (int tmpIndex = 0; tmpIndex < obsGroupStartXCount-1; tmpIndex++)
			{
				float tmpProb = 1f;
				// tmpProb is 1 and the roll is below 1, so every interval gets one pickup.
				if (UnityEngine.Random.Range(0f,0.99999f) < tmpProb)
				{
					// The int Range excludes its upper bound: 0 to 2 normally, but only 0 or 1 in
					// sandStorm, so no time clocks appear there.
					int randNum = UnityEngine.Random.Range(0, 3);
					if (GameDataManager.Instance.mMyGameManager.mGameMode == GameMode.sandStorm)
					{
						randNum = UnityEngine.Random.Range(0, 2);
					}
					if (randNum == 0)
					{
						// The upper bound is reduced by 6 because the five coins span 4 units from
						// randX.
						float randX = UnityEngine.Random.Range(obsGroupStartXArray[tmpIndex], obsGroupStartXArray[tmpIndex+1]- 6f);
						spawnGoldCoinGroup(randX);
					}else if(randNum == 1)
					{
						float randX = UnityEngine.Random.Range(obsGroupStartXArray[tmpIndex], obsGroupStartXArray[tmpIndex+1]);
						spawnOneNitroPack(randX);
					}
					else
					{
						float randX = UnityEngine.Random.Range(obsGroupStartXArray[tmpIndex], obsGroupStartXArray[tmpIndex+1]);
						spawnOneTimeClock(randX);
					}
				}
			}
			// Keeps only the newest start, so each interval is filled once and the next group
			// pairs with it.
			float lastX = obsGroupStartXArray[obsGroupStartXCount - 1];
			obsGroupStartXArray.Clear();
			obsGroupStartXArray.Add(lastX);
		}

		spawnRoadSegIfNeeded();
		spawnObstacleGroupIfNeeded();
		removeCompBelongedObjsOutOfViewIfNeeded(ref obstacleArray);
		// Check points are pruned here because they are not kept in the generic culling lists.
		checkPointArray.RemoveAll(tmpCheckPoint => tmpCheckPoint == null || checkIfPosXOfOneGameObjectIsOutOfView(tmpCheckPoint.gameObject));
		removeObjsOutOfViewIfNeeded(ref groundItemsArray);
		removeObjsOutOfViewIfNeeded(ref roadSegArray);
	}

	/// <summary>
	/// Only x is compared: an object counts as out of view when it is more than 60 units behind the
	/// player. Objects ahead are never out of view.
	/// </summary>
	public bool checkIfPosXOfOneGameObjectIsOutOfView(GameObject tmpObj)
	{
		bool result = false;
		Vector3 tmpObjPos  = tmpObj.transform.position;
		if (mainRoleTrans.position.x - tmpObjPos.x>60f)
		{
			result = true;
		}
		return result;
	}
	
	/// <summary>
	/// Uses full 3D distance in either direction. A maxDist of zero or less keeps the 60-unit
	/// default.
	/// </summary>
	public bool checkIfPosOfOneGameObjectIsOutOfView(GameObject tmpObj , float maxDist = -1f)
	{
		bool result = false;
		Vector3 tmpOffset  = mainRoleTrans.position - tmpObj.transform.position;
		float tmpMaxDist = 60f;
		if (maxDist>0f)
		{
			tmpMaxDist = maxDist;
		}
		
		if (tmpOffset.magnitude>tmpMaxDist)
		{
			result = true;
		}
		return result;
	}

	void spawnOneRoeadSeg()
	{
		GameObject newRoadSeg = Instantiate(roadSegPrefab);
		roadSegArray.Add(newRoadSeg);
		Vector3 tmpPos = newRoadSeg.transform.position;
		tmpPos.x = curRoadSegStartX;
		newRoadSeg.transform.position = tmpPos;
		newRoadSeg.transform.parent = gameObject.transform;

		// Segments are placed end to end, so each one starts where the last ended.
		curRoadSegStartX += roadSegLength;
	}	

	void spawnOneObstacleGroup()
	{
		float tmpCurPos = curObstacleGroupStartX;
		// Range(1, 4) gives 1 to 3 obstacles.
		int obsNum = UnityEngine.Random.Range(1, 4);
		for (int ct = 0; ct < obsNum; ct++)
		{
			int rng = UnityEngine.Random.Range(0, obstaclePrefabArray.Length);
			GameObject newObstacle = Instantiate(obstaclePrefabArray[rng]);

			Obstacle tmpObstacleCom = newObstacle.GetComponent<Obstacle>();
			obstacleArray.Add(tmpObstacleCom);
			// myInit runs before length is read, so length is valid when the extents are set.
			tmpObstacleCom.myInit();
			float tmpLength = tmpObstacleCom.length;

			tmpObstacleCom.startX = tmpCurPos;
			tmpObstacleCom.endX = tmpCurPos + tmpLength;

			// The cursor advances by half the length to reach the obstacle's centre, and by the
			// second half to reach its end. For example, with a start of 20 and a length of 4, the
			// extents are 20–24, the centre is 22 and the cursor ends at 24.
			tmpCurPos += tmpLength * 0.5f;
			Vector3 tmpPos = newObstacle.transform.position;
			tmpPos.x = tmpCurPos;
			newObstacle.transform.position = tmpPos;

			newObstacle.transform.parent = gameObject.transform;
			tmpCurPos += tmpLength * 0.5f;

			//spawn things on the ground
			float groundItemGap = UnityEngine.Random.Range(bikeLength, bikeLength * 4f);
			// With checkStationIndex 1 this is 0, so no items appear between obstacles until a
			// station is placed. It then rises by 0.1 per station, capped at 0.5.
			float groundItemProb = Mathf.Min(0.5f,(checkStationIndex -1)*0.1f);
			spawnGroundItemsWithinRange(tmpCurPos, tmpCurPos + groundItemGap, groundItemProb);
			tmpCurPos += groundItemGap;


		}
		float gapStartPosX = tmpCurPos;
		float gapEndPosX = tmpCurPos + obstacleGroupGap;
		//spawn a grass field
		bool grassResult = false;
		float grassProb = 0.8f;
		// Grass is tried 80% of the time here, and spawnGrassFieldAtRandom rolls another 80%
		// itself.
		if (UnityEngine.Random.Range(0f, 0.99999f) < grassProb)
		{
			grassResult = spawnGrassFieldAtRandom(gapStartPosX, gapEndPosX);
		}


		//spawn things on the middle of the gap
		if (!grassResult)
		{
			// When no grass was placed, the gap gets items with a probability of 0.4 at the start,
			// rising by 0.1 per station up to 0.9.
			float groundItemProb = Mathf.Min(0.9f, 0.4f + (checkStationIndex - 1) * 0.1f);
			spawnGroundItemsWithinRange(gapStartPosX, gapEndPosX, groundItemProb);
		}
		//spawn check station
		spawnOneCheckStationWithinRangeIfNeeded(gapStartPosX, gapEndPosX);
		tmpCurPos += obstacleGroupGap;
		


		// The next group starts right after this group's gap, and its start is queued for pickup
		// placement.
		curObstacleGroupStartX = tmpCurPos;
		obsGroupStartXArray.Add(curObstacleGroupStartX);
	}
	void removeObjsOutOfViewIfNeeded(ref List<GameObject>objsArray)
	{
		for (int index = 0; index < objsArray.Count; index++)
		{
			GameObject tmpObj = objsArray[index];
			if (tmpObj==null || checkIfPosXOfOneGameObjectIsOutOfView(tmpObj))
			{
				if (tmpObj!=null)
				{
					Destroy(tmpObj);
				}

				// Stepping the index back after RemoveAt keeps the element that shifted into this
				// slot from being skipped.
				objsArray.RemoveAt(index);
				index--;
			}
		}
	}
	/// <summary>
	/// The same cull as above, but the list holds components, so their GameObjects are destroyed.
	/// </summary>
	void removeCompBelongedObjsOutOfViewIfNeeded(ref List<MonoBehaviour>compArray)
	{
		for (int index = 0; index < compArray.Count; index++)
		{
			GameObject tmpObj = compArray[index].gameObject;
			if (tmpObj==null || checkIfPosXOfOneGameObjectIsOutOfView(tmpObj))
			{
				if (tmpObj!=null)
				{
					Destroy(tmpObj);
				}

				compArray.RemoveAt(index);
				index--;
			}
		}
	}

	void spawnRoadSegIfNeeded()
	{
		// Keeps road laid 150 units ahead. With the player at x 0, segments are spawned from -10
		// in steps of 12.6 until the start reaches 153.8, which takes 13 segments.
		while (curRoadSegStartX - mainRoleTrans.position.x < 150)
		{
			spawnOneRoeadSeg();
		}
	}
	void spawnObstacleGroupIfNeeded()
	{
		if (disableObsSpawn)
		{
			return;
		}
		// Keeps obstacle groups generated until the next group starts at least 60 units ahead.
		while (curObstacleGroupStartX - mainRoleTrans.position.x < 60)
		{
			spawnOneObstacleGroup();
		}
	}

	/// <summary>
	/// Draws trackCount distinct tracks without replacement from 1..maxTrackNum, so trackCount must
	/// not exceed maxTrackNum.
	/// </summary>
	List<int> getRandomTrackArray(int trackCount)
	{
		List<int> tmpAllTrackArray = new List<int>();
		List<int> resultTrackArray = new List<int>();
		for (int index = 0; index < maxTrackNum; index++)
		{
			tmpAllTrackArray.Add(index + 1);
		}

		for (int index = 0; index < trackCount; index++)
		{


			int tmpRanIndex = UnityEngine.Random.Range(0, tmpAllTrackArray.Count);
			int tmpRandTrack = tmpAllTrackArray[tmpRanIndex];
			resultTrackArray.Add(tmpRandTrack);
			tmpAllTrackArray.RemoveAt(tmpRanIndex);
		}

		return resultTrackArray;
	}

	/// <summary>
	/// After a probability roll, places 1 item, or 1 to 2 once the player is past x 200. Each item
	/// goes on a distinct track and is a Banana or a Stone with equal chance.
	/// </summary>
	void spawnGroundItemsWithinRange(float minPosX,float maxPosX,float prob)
	{
		if (!(UnityEngine.Random.Range(0f,0.99999f)<prob))
		{
			return ;
		}
		if (disableObsOnRoadSpawn)
		{
			return;
		}
		int itemCount = 1;
		if(curMainRolePosX>200)
		{
			itemCount = UnityEngine.Random.Range(1, 3);
		}
		List<int> trackArray = getRandomTrackArray(itemCount);
		for (int ct = 0; ct < itemCount; ct++)
		{
			float randPosX = UnityEngine.Random.Range(minPosX, maxPosX);
			int tmpTrack = trackArray[ct];

			int randNameNum = UnityEngine.Random.Range(1, 3);
			string prefabName = "Banana";
			if (randNameNum == 2)
			{
				prefabName = "Stone";
			}
			// posY is not applied (needSetY is false), so the prefab's own y is kept.
			spawnOneGroundItem(randPosX , tmpTrack, prefabName, 0, false);
		}
		
	}

	/// <summary>
	/// Places the pending station when it falls inside the gap. If the gap already lies past it,
	/// the station goes 2 units into the gap so that none is skipped.
	/// </summary>
	void spawnOneCheckStationWithinRangeIfNeeded(float minPosX, float maxPosX)
	{
		float checkStationPosX = nextCheckStationPosX;

		bool isInRange = false;
		if (checkStationPosX >= minPosX && checkStationPosX <= maxPosX)
		{
			isInRange = true;
		}else if(minPosX > checkStationPosX){
			checkStationPosX = minPosX + 2;
			isInRange = true;
		}
		
		if (isInRange)
		{
			// Stations always go on track 1.
			GameObject tmpObj = spawnOneGroundItem(checkStationPosX, 1, "CheckStation", 0, false);

			CheckPoint tmpCheckPoint = tmpObj.GetComponentInChildren<CheckPoint>();
			if(tmpCheckPoint){
				checkPointArray.Add(tmpCheckPoint);
			}

			checkStationIndex++;
			// The index is advanced before the next position is computed, so every station gets a
			// fresh position.
			nextCheckStationPosX = getPosOfCheckStation(checkStationIndex);			
		}
	}

	float getPosOfCheckStation(int tmpIndex)
	{
		// Computed from the checkStationIndex field. For index 1 this gives 50+200 = 250, and for
		// index 2 it gives 200+400 = 600, so the spacing grows with each station.
		return checkStationIndex * checkStationIndex * 50 + 200 * checkStationIndex;
	}

	void spawnGoldCoinGroup(float startPosX)
	{
		int itemCount = 5;
		float distBetweenCoins = 1f;
		float tmpPosX = startPosX;
		float distToGround = 0.5f;
		// A track from 1 to 4; all five coins share it, 1 unit apart and 0.5 above the ground.
		int track = UnityEngine.Random.Range(1, 5);
		for (int ct = 0; ct < itemCount; ct++)
		{
			spawnOneItemOnGround("GoldCoin", tmpPosX, distToGround , track);
			tmpPosX += distBetweenCoins;
		}
	}
	void spawnOneTimeClock(float startPosX)
	{
		float tmpPosX = startPosX;
		float distToGround = 0.3f;
		int track = UnityEngine.Random.Range(1, 5);
		int randIndex = 1;
		float probForTheSecondClock = 0.3f;
		// Uses variant 2 of the prefab 30% of the time, otherwise variant 1.
		if (UnityEngine.Random.Range(0f, 0.9999f) < probForTheSecondClock)
		{
			randIndex = 2;
		}

		spawnOneItemOnGround("TimeClock"+randIndex, tmpPosX, distToGround, track);
	}
	void spawnOneNitroPack(float startPosX)
	{
		float tmpPosX = startPosX;
		float distToGround = 0.3f;
		int track = UnityEngine.Random.Range(1, 5);
		int randIndex = 1;
		float probForTheSecondNitroPack = 0.3f;
		if (UnityEngine.Random.Range(0f, 0.9999f) < probForTheSecondNitroPack)
		{
			randIndex = 2;
		}
		spawnOneItemOnGround("NitroPack"+ randIndex, tmpPosX, distToGround , track);
	}
	
	/// <summary>
	/// Raises the item distToGround units above the ground found by raycast at posX.
	/// </summary>
	GameObject spawnOneItemOnGround(string prefabName,float posX,float distToGround,int track)
	{
		float groundY = getGroundYAtPosX(posX);
		return spawnOneGroundItem(posX, track, prefabName, groundY + distToGround,true);
	}
	
	GameObject spawnOneGroundItem(float posX,int tmpTrack, string prefabName,float posY = 0 , bool needSetY = false)
	{
		// Loads the prefab by name from Resources. A missing prefab yields null and nothing is
		// spawned.
		GameObject prefab = Resources.Load<GameObject>("prefabs/" + prefabName);
		if (prefab)
		{
			GameObject newGameObject = Instantiate(prefab);
			addOneGroundItem(posX, tmpTrack , newGameObject, posY , needSetY);
			return newGameObject;
		}

		return null;
	}
	
	
	/// <summary>
	/// Sets the starting track when the object has TrackMove, parents it under the manager, and
	/// registers it for culling by x.
	/// </summary>
	void addOneGroundItem(float posX,int tmpTrack ,GameObject tmpObj,float posY = 0 , bool needSetY = false)
	{
		
		TrackMove tmpTrackMove = tmpObj.GetComponent<TrackMove>();
		if (tmpTrackMove)
		{
			tmpTrackMove.startTrack = tmpTrack;
		}
		
		Vector3 tmpPos = tmpObj.transform.position;
		tmpPos.x = posX;
		

		
		
		if (needSetY)
		{
			tmpPos.y = posY;
		}
		
		
		
		tmpObj.transform.position = tmpPos;
		tmpObj.transform.parent = gameObject.transform;
		groundItemsArray.Add(tmpObj);

	}
	
	
	/// <summary>
	/// Returns a random x on open ground ahead of startX. It finds the first obstacle whose end is
	/// not behind startX. If that obstacle covers startX, the result lies between its end and the
	/// next listed obstacle's start. Otherwise the result lies between startX and that obstacle's
	/// start. For example, with obstacles 20–24 and 30–33 and a startX of 22, the result is in
	/// 24–30.
	/// </summary>
	public float getNearestPlatGroundPosXOnTheRight(float startX, bool canIncludeStartX = false)
	{
		float resultPosX = startX;

		float minPosX = startX;
		float maxPosX = minPosX + 5;
		

		// When startX is already clear of every obstacle, it is returned unchanged instead of a
		// random x.
		if (canIncludeStartX)
		{
			bool result = true;
			for (int index = 0; index < obstacleArray.Count; index++)
			{						
				if (((Obstacle)obstacleArray[index]).containsPosX(startX))
				{
					result = false;
					break;
				}
			}

			if (result == true)
			{
				return startX;
			}
		}
		
		
		for (int index = 0; index < obstacleArray.Count; index++)
		{
			Obstacle tmpObstacle = (Obstacle)obstacleArray[index];
			
			if (tmpObstacle.endX < startX)
			{
				continue;
			}
				
			
			if (tmpObstacle.containsPosX(resultPosX))
			{
				minPosX = tmpObstacle.endX;
				if (index + 1 < obstacleArray.Count)
				{
					maxPosX = ((Obstacle)obstacleArray[index + 1]).startX;
					break;
				}
				else
				{
					maxPosX = minPosX + 5;
					break;
				}
			}
			else
			{
				minPosX = startX;
				maxPosX = tmpObstacle.startX;
				break;
			}
			
		}

		// With no obstacle ahead, the default range of startX to startX+5 is used.
		return UnityEngine.Random.Range(minPosX, maxPosX);
	}

	/// <summary>
	/// Mirror of the right-hand search. It scans from the end of the list for the last obstacle not
	/// starting after startX and picks a random x in the free span before startX.
	/// </summary>
	public float getNearestPlatGroundPosXOnTheLeft(float startX)
	{
		float resultPosX = startX;

		float maxPosX = startX;
		float minPosX = maxPosX - 5;
		
		for (int index = obstacleArray.Count -1 ; index >=0; index--)
		{
			Obstacle tmpObstacle = (Obstacle)obstacleArray[index];
			
			if (tmpObstacle.startX > startX)
			{
				continue;
			}
				
			
			if (tmpObstacle.containsPosX(resultPosX))
			{
				maxPosX = tmpObstacle.startX;
				if (index - 1 >= 0)
				{
					minPosX = ((Obstacle)obstacleArray[index - 1]).endX;
					break;
				}
				else
				{
					minPosX = maxPosX - 5;
					break;
				}
			}
			else
			{
				maxPosX = startX;
				minPosX = tmpObstacle.endX;
				break;
			}
			
		}

		return UnityEngine.Random.Range(minPosX, maxPosX);
	}
	
	
	bool spawnGrassFieldAtRandom( float minX, float maxX)
	{
		float prob = 0.8f;
		bool result = false;
		int minSegNum = 2;
		int maxHeight = 3;
		// The field starts within the first 30% of the gap.
		float startX = minX + (maxX-minX) * UnityEngine.Random.Range(0, 0.3f);

		
		
		if (UnityEngine.Random.Range(0f,0.99999f)<prob)
		{
			GameObject tmpGF = Resources.Load<GameObject>("prefabs/GrassField");
			if (tmpGF)
			{
				int itemCount = 1;
				if(curMainRolePosX>200)
				{
					itemCount = UnityEngine.Random.Range(1, 3);
				}
				List<int> trackArray = getRandomTrackArray(itemCount);
				for (int ct = 0; ct < itemCount; ct++)
				{
					int tmpTrack = trackArray[ct];
				
					GameObject newGameObject = Instantiate(tmpGF);
					GrassField tmpCom = newGameObject.GetComponent<GrassField>();
					tmpCom.myInit();
					float tmpSegLength = tmpCom.getSegLength();
                
                
					// Counts how many whole segments fit from startX to the end of the gap.
					int maxSegNum = (int)((maxX - startX) / tmpSegLength);
					if (maxSegNum<minSegNum)
					{
						return false;
					}
					// The upper bound is exclusive, and with a minimum of 2 and a maximum height
					// of 3 the field always gets 2 segments.
					int tmpNum = UnityEngine.Random.Range(minSegNum, Mathf.Min(maxSegNum, maxHeight));
					tmpCom.Setup( tmpNum, tmpTrack);
                
					addOneGroundItem(startX, tmpTrack, newGameObject);
					result = true;
					
				}
			}
		}

		return result;
	}
	
	/// <summary>
	/// Works like the grass variant with the SandField prefab. It uses 2 tracks, or 2 to 4 past x
	/// 200, at least 5 segments, and fewer than 16 unless only 5 fit.
	/// </summary>
	bool spawnSandFieldAtRandom( float minX, float maxX)
	{
		float prob = 0.8f;
		bool result = false;
		int minSegNum = 5;
		float startX = minX + (maxX-minX) * UnityEngine.Random.Range(0, 0.3f);

		int sandTrackMinCount = 2;
		if (UnityEngine.Random.Range(0f,0.99999f)<prob)
		{
			GameObject tmpGF = Resources.Load<GameObject>("prefabs/SandField");
			if (tmpGF)
			{
				int itemCount = sandTrackMinCount;
				if(curMainRolePosX>200)
				{
					itemCount = UnityEngine.Random.Range(sandTrackMinCount, 5);
				}
				List<int> trackArray = getRandomTrackArray(itemCount);
				for (int ct = 0; ct < itemCount; ct++)
				{
					int tmpTrack = trackArray[ct];
				
					GameObject newGameObject = Instantiate(tmpGF);
					GrassField tmpCom = newGameObject.GetComponent<GrassField>();
					tmpCom.myInit();
					float tmpSegLength = tmpCom.getSegLength();
                
                
					int maxSegNum = (int)((maxX - startX) / tmpSegLength);
					if (maxSegNum<minSegNum)
					{
						return false;
					}
					int maxHeight = 16;
					int tmpNum = UnityEngine.Random.Range(minSegNum, Mathf.Min(maxSegNum, maxHeight));
					tmpCom.Setup( tmpNum, tmpTrack);
                
					addOneGroundItem(startX, tmpTrack, newGameObject);
					result = true;
					
				}
			}
		}
		
		return result;
	}
	
	
	/// <summary>
	/// Returns the first obstacle in list order starting at or after startX, or null.
	/// </summary>
	public  Obstacle getNextObs(float startX)
	{
		Obstacle result = null;
		for (int index = 0; index < obstacleArray.Count; index++)
		{
			Obstacle tmpObstacle = (Obstacle)obstacleArray[index];
			if (tmpObstacle.startX>=startX)
			{
				result = tmpObstacle;
				break;
			}
		}
		return result;
	}
	/// <summary>
	/// Returns the first listed check point whose x lies in [startX, endX], or null.
	/// </summary>
	public  CheckPoint getNextCheckPoint(float startX,float endX)
	{
		CheckPoint result = null;
		for (int index = 0; index < checkPointArray.Count; index++)
		{
			CheckPoint tmpCheckPoint = checkPointArray[index];
			if (tmpCheckPoint.transform.position.x>=startX && tmpCheckPoint.transform.position.x <= endX)
			{
				result = tmpCheckPoint;
				break;
			}
		}
		return result;
	}
	
	public float getGroundYAtPosX(float posX)
	{
		float maxCheckPos = 12f;
		int layerMask = 1 <<  LayerMask.NameToLayer("groundLogic1");
		
		// Casts 20 units down from y 12 against the groundLogic1 layer. For example, a hit at
		// distance 11 gives a ground y of 1. With no hit the distance is 0, so 12 is returned.
		RaycastHit2D hit = Physics2D.Raycast(new Vector2(posX, maxCheckPos), Vector2.down, 20f, layerMask);
		return maxCheckPos - hit.distance;
	}
	
	
	public float getGroundAngleAtPosX(float posX)
	{
		// Samples the ground height 0.05 apart and derives the slope angle from the two heights.
		float checkOffset = 0.05f;
		float y1 = getGroundYAtPosX(posX);
		float y2 = getGroundYAtPosX(posX + checkOffset);
		return getGroundAngle(y1, y2, checkOffset);
	}
	
	public float getGroundAngle(float groundY1, float groundY2,float dx)
	{
		float dy = groundY2 - groundY1;
		Vector2 to = new Vector2(1, 0);
		// Scaling both components by 10 leaves the direction, and so the angle, unchanged.
		Vector2 from = new Vector2(dx * 10, dy * 10);
		float result = GameDataManager.Instance.getVectorAngle(to, from);
		result = GameDataManager.Instance.getAngleWithMinAngle(result, -180f);
		return result;
	}
}
