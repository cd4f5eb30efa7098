/*
 * Runs the track by moving the world past the player rather than moving the player. Each frame,
 * Update turns player speed into a distance step. It moves sections, coins and power-ups by that
 * step, recycles what falls behind and scrolls the floor texture. Each kind of object lives in an
 * available pool and a moving list, and the Spawn and GetAvailable methods move items between the
 * two. Turns rotate the section container, and a staged transition state machine swaps level asset
 * sets between the bedroom, yard and stairs stages.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ThingMover : MonoBehaviour
{
	/// <summary>
	/// Floor scroll axis. The numeric order matters because TurnScrollDirection steps it by +1 or
	/// -1 with wrap-around.
	/// </summary>
	public enum ScrollDirection
	{
		XPositive = 0,
		YPositive = 1,
		XNegative = 2,
		YNegative = 3,
	}

	/// <summary>
	/// Stages of a level change, advanced in order Start, Animation, End and then back to
	/// NotTransitioning by the Handle methods.
	/// </summary>
	public enum TransitionState
	{
		TransitionStart = 0,
		TransitionAnimation = 1,
		TransitionEnd = 2,
		NotTransitioning = 3,
	}
	/// <summary>
	/// The stage that follows a transition, chosen from the current level type in
	/// SetTransitionTarget.
	/// </summary>
	public enum TransitionTarget
	{
		Falling = 0,
		Stairs = 1,
		Bedroom = 2,
	}

	/// <summary>
	/// Set to Done only when FillAvailableOverTime has finished pooling.
	/// </summary>
	public enum LevelLoadState
	{
		NotLoading = 0,
		Loading = 1,
		Done = 2,
	}

	/// <summary>
	/// 0.1 seconds. It is the turn rotation length, the delay between staggered load steps, the
	/// start fraction of the fall coin spiral and a scale on the fall transition end time.
	/// </summary>
	private const float TURN_DURATION = .1f;
	private PlayerController playerController = null;

	/// <summary>
	/// Sections currently on the track, in spawn order. The last entry is the one a connectionless
	/// SpawnSection attaches to.
	/// </summary>
	[HideInInspector]
	public List<Section> movingSections = new List<Section>();

	/// <summary>
	/// Static, so the level type is shared by all instances. SwitchLevel and FinishTranitionByStage
	/// update it.
	/// </summary>
	[HideInInspector]
	public static LevelAssets.LevelType currentLevelType = LevelAssets.LevelType.Bedroom;
	/// <summary>
	/// Once set, the next SpawnTurnSection call places the level's exit section instead of a turn.
	/// </summary>
	public bool spawnExit = false;
	/// <summary>
	/// Counts EnterSection calls since the last SwitchLevel. It is compared with exitThresholdMin
	/// to raise spawnExit.
	/// </summary>
	private int sectionsVisited = 0;
	private int exitThresholdMin = 25;

	/// <summary>
	/// Running total of distance travelled this run, sent to the menu when the player dies.
	/// </summary>
	public float distanceCovered = 0;
	/// <summary>
	/// Distance moved in the current frame, reused by ScrollFloor.
	/// </summary>
	public float deltaD = 0;
	public float distanceSinceLastSpawn = 0;
	public Transform spawnPos = null;

	private List<GameObject> availableWalls = new List<GameObject>();

	[HideInInspector]
	private TransitionTarget transitionTarget = TransitionTarget.Falling;
	[HideInInspector]
	private TransitionState transitionState = TransitionState.NotTransitioning;

	[HideInInspector]
	private LevelLoadState levelLoadState = LevelLoadState.NotLoading;

	private LevelAssetCollection levelBundle = null;
	/// <summary>
	/// The transition section the player last entered. It is held until the transition animation
	/// ends and it is destroyed.
	/// </summary>
	public Section transitionSection = null;
	/// <summary>
	/// Pool of sections ready to be placed. Spawning removes from here and HandleMoving returns
	/// sections to it.
	/// </summary>
	private List<Section> availableSections = new List<Section>();
	/// <summary>
	/// Parent of spawned track pieces. Turns rotate it, and RepositionContainer brings its position
	/// back to zero.
	/// </summary>
	public Transform sectionContainer = null;
	public GameObject[] sectionPrefabs = null;
	public GameObject[] turnPrefabs = null;
	public GameObject startingSection = null;
	public GameObject exitSection = null;
	public float spawnInterval = 2;

	public GameObject[] coinPrefab = null;
	public Renderer floorRender = null;

	[HideInInspector]
	public List<FoodPellet> movingCoins = new List<FoodPellet>();
	/// <summary>
	/// Pooled coins are matched only by their foodType when reused.
	/// </summary>
	private List<FoodPellet> availableCoins = new List<FoodPellet>();

	[HideInInspector]
	public List<PowerUpPickup> movingPowerUps = new List<PowerUpPickup>();
	private List<PowerUpPickup> availablePowerUps = new List<PowerUpPickup>();

	private float lastSpawnTime = 0;
	private float lastCoinSpawn = 0;
	private float distanceSinceCoinSpawn = 0;

	/// <summary>
	/// While turning is true, the container is lerped from fromRotation to targetRotation over
	/// TURN_DURATION, starting at turnStartTime. HandleMoving is skipped during this.
	/// </summary>
	private Transform targetRotationTransform = null;
	private Quaternion fromRotation; 			
	private Quaternion targetRotation;				
	private bool turning = false;
	private float turnStartTime;

	/// <summary>
	/// Starts at YNegative and is reset there in HandleTransitionStart.
	/// </summary>
	[HideInInspector]
	public ScrollDirection currentScrollDirection = ThingMover.ScrollDirection.YNegative;

	[HideInInspector]
	private Quaternion completeRotation = Quaternion.AngleAxis(359, Vector3.up);

	[HideInInspector]
	private Vector3 targetPosition = Vector3.zero;

	private SectionTree spawnTree = null;
	/// <summary>
	/// Camera height captured in Start. FollowTerrain adds it to the ground height found under the
	/// origin.
	/// </summary>
	private float camHeight = 0;
	
	public Transform CAMDIRECTION = null;

	/// <summary>
	/// Last point returned by the terrain ray in FollowTerrain.
	/// </summary>
	[HideInInspector]
	private Vector3 RAY_HIT = Vector3.zero;

	void Start () 
	{
		// spawnTree only exists after SwitchLevel returns, so the door sound lookup on its root
		// section has to follow it.
		playerController = (PlayerController)FindObjectOfType(typeof(PlayerController));
		SwitchLevel(LevelAssets.LoadLevelAssets(LevelAssets.LevelType.Bedroom), false);
		AudioSource doorSound = spawnTree.GetRootSection().GetComponentInChildren<AudioSource>();
		if(doorSound)
			doorSound.volume = 0;
		else
			Debug.LogError("Door sound not found");
		// Keeps the screen awake for the whole run.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		camHeight = playerController.mainCam.transform.position.y;
	}

	/// <summary>
	/// Destroys only pooled sections. Anything in movingSections stays in play.
	/// </summary>
	public void DestroyAvailbleSections()
	{
		for(int index=0; index<availableSections.Count; index++)
		{
			Destroy(availableSections[index].gameObject);
		}
		availableSections.Clear();
	}

	public void DestroySectionContainer()
	{
		if(sectionContainer == null)
			return;
		Destroy(sectionContainer.gameObject);
		sectionContainer = null;
	}

	/// <summary>
	/// Resets the exit counters and adopts the new level's start section, exit section and floor
	/// renderer. It then loads prefabs either in one call or through the staggered coroutine. Pass
	/// perserveTransition true to keep the current transition section parented to the container.
	/// </summary>
	public void SwitchLevel(LevelAssetCollection levelAssets, bool overTime, bool perserveTransition = false)
	{
		currentLevelType = levelAssets.levelType;
		spawnExit = false;
		sectionsVisited = 0;
		exitThresholdMin = levelAssets.levelSectionMin;
		startingSection = levelAssets.startingSection;
		exitSection = levelAssets.exitSection;

		// Unparenting keeps the transition section where it is while the container is later moved
		// and re-zeroed.
		if(transitionSection != null && perserveTransition == false)
		{
			transitionSection.transform.parent = null;
		}

		GameObject wallPlacer = Instantiate(levelAssets.wallPlacer) as GameObject;
		if(wallPlacer != null)
		{
			wallPlacer.transform.parent = sectionContainer;
			// The floor child's renderer becomes the target of ScrollFloor.
			Transform floorTransform = wallPlacer.transform.FindChild("floor");
			if(floorTransform != null)
			{
				floorRender = floorTransform.renderer;
			}
		}

		if(overTime)
		{
			StartCoroutine(LoadLevelAssetsOverTime(levelAssets));
		}
		else
		{
			LoadLevelAssets(levelAssets);
		}
	}

	void LoadLevelAssets(LevelAssetCollection levelAssetsCollection)
	{
		// Loads every straight and turn prefab by resource name in a single frame, then pools one
		// instance of each.
		sectionPrefabs = new GameObject[levelAssetsCollection.straightSectionNames.Length];
		for(int i = 0;i < levelAssetsCollection.straightSectionNames.Length; i++)
		{
			sectionPrefabs[i] = Resources.Load(levelAssetsCollection.straightSectionNames[i]) as GameObject;
		}

		turnPrefabs = new GameObject[levelAssetsCollection.turnSectionNames.Length];
		for(int i = 0;i < levelAssetsCollection.turnSectionNames.Length; i++)
		{
			turnPrefabs[i] = Resources.Load(levelAssetsCollection.turnSectionNames[i]) as GameObject;
		}

		FillAvailable(levelAssetsCollection);
	}

	void FillAvailable(LevelAssetCollection levelAssetsCollection)
	{
		// Places the starting section at the origin, then pools one inactive copy of every
		// straight and turn prefab, each parked at z -100. It finishes by building the section
		// tree and entering the start section.
		Section startSection = null;

		GameObject start = Instantiate(startingSection, new Vector3(0, 0, -100), Quaternion.identity) as GameObject;
		if(start != null)
		{
			startSection = start.GetComponent<Section>();
			availableSections.Add(startSection);
			start.transform.parent = sectionContainer;
		}

		// With no moving sections yet, SpawnSection puts the start section at the origin and moves
		// it from the pool to movingSections.
		SpawnSection(startSection);
		for(int i = 0; i < sectionPrefabs.Length; i++)
		{
			// Runs once, so each prefab contributes exactly one pooled copy.
			for(int j = 0; j < 1; j++)
			{
				GameObject go = Instantiate(sectionPrefabs[i], new Vector3(0, 0, -100), Quaternion.identity) as GameObject;
				if(go != null)
				{
					Section section = go.GetComponent<Section>();
					if(section)
					{
						availableSections.Add(section);
						go.transform.parent = sectionContainer;
						go.SetActive(false);
					}
				}
			}
		}
		for(int i = 0; i < turnPrefabs.Length; i++)
		{
			for(int j = 0; j < 1; j++)
			{
				GameObject go = Instantiate(turnPrefabs[i], new Vector3(0, 0, -100), Quaternion.identity) as GameObject;
				if(go != null)
				{
					Section section = go.GetComponent<Section>();
					if(section)
					{
						availableSections.Add(section);
						go.transform.parent = sectionContainer;
						go.SetActive(false);
					}
				}
			}
		}

		// The tree is built around the start section once it is moving. Entering it then updates
		// the visit counters and lets the tree process it.
		spawnTree = new SectionTree(startSection, this, levelAssetsCollection.minSectionsBeforeTurn, levelAssetsCollection.maxSectionsBeforeTurn);
		EnterSection(startSection);
	}

	IEnumerator LoadLevelAssetsOverTime(LevelAssetCollection levelAssetsCollection)
	{
		// Spreads the resource loads across frames, waiting TURN_DURATION before the first load
		// and after each one. With 5 straight and 3 turn names, that is nine 0.1 s waits, about
		// 0.9 s, before pooling starts.
		yield return new WaitForSeconds(TURN_DURATION);
		sectionPrefabs = new GameObject[levelAssetsCollection.straightSectionNames.Length];
		for(int i = 0;i < levelAssetsCollection.straightSectionNames.Length; i++)
		{
			sectionPrefabs[i] = Resources.Load(levelAssetsCollection.straightSectionNames[i]) as GameObject;
			yield return new WaitForSeconds(TURN_DURATION);
		}

		turnPrefabs = new GameObject[levelAssetsCollection.turnSectionNames.Length];
		for(int i = 0;i < levelAssetsCollection.turnSectionNames.Length; i++)
		{
			turnPrefabs[i] = Resources.Load(levelAssetsCollection.turnSectionNames[i]) as GameObject;
			yield return new WaitForSeconds(TURN_DURATION);
		}

		StartCoroutine(FillAvailableOverTime(levelAssetsCollection));
	}

	IEnumerator FillAvailableOverTime(LevelAssetCollection levelAssetsCollection)
	{
		// Same job as FillAvailable, but pools one straight and one turn object per step with a
		// 0.1 s pause. It instantiates the collection's straightSections and turnSections objects
		// directly, not the prefabs loaded by name.
		Section startSection = null;

		GameObject start = Instantiate(startingSection, new Vector3(0, 0, -100), Quaternion.identity) as GameObject;
		if(start != null)
		{
			startSection = start.GetComponent<Section>();
			availableSections.Add(startSection);
			start.transform.parent = sectionContainer;
		}

		SpawnSection(startSection);
		int assetIndex = 0;
		// The step count is the longer of the two arrays. For example, 4 straight and 2 turn
		// entries give four steps, with turns added only in the first two.
		while(assetIndex < levelAssetsCollection.straightSections.Length || assetIndex < levelAssetsCollection.turnSections.Length)
		{
			if(assetIndex >= 0 && assetIndex < levelAssetsCollection.straightSections.Length)
			{
				GameObject go = Instantiate(levelAssetsCollection.straightSections[assetIndex], new Vector3(0, 0, -100), Quaternion.identity) as GameObject;
				if(go != null)
				{
					Section section = go.GetComponent<Section>();
					if(section)
					{
						availableSections.Add(section);
						go.transform.parent = sectionContainer;
						go.SetActive(false);
					}
				}
			}
			if(assetIndex >= 0 && assetIndex < levelAssetsCollection.turnSections.Length)
			{
				GameObject go = Instantiate(levelAssetsCollection.turnSections[assetIndex], new Vector3(0, 0, -100), Quaternion.identity) as GameObject;
				if(go != null)
				{
					Section section = go.GetComponent<Section>();
					if(section)
					{
						availableSections.Add(section);
						go.transform.parent = sectionContainer;
						go.SetActive(false);
					}
				}
			}
			yield return new WaitForSeconds(TURN_DURATION);
			assetIndex++;
		}

		// Marks loading complete before the tree is rebuilt.
		levelLoadState = LevelLoadState.Done;		
		if(startSection != null)
		{
			spawnTree = new SectionTree(startSection, this, levelAssetsCollection.minSectionsBeforeTurn, levelAssetsCollection.maxSectionsBeforeTurn);
		}
		EnterSection(startSection);
		// Aligns the container with the player's facing once the new level is pooled.
		sectionContainer.forward = playerController.transform.forward;
	}

	void SetTransitionTarget()
	{
		// Bedroom leads to falling, yard to stairs and stairs back to the bedroom. Any other level
		// type leaves the previous target in place.
		switch(currentLevelType)
		{
			case LevelAssets.LevelType.Bedroom:
				transitionTarget = TransitionTarget.Falling;
				break;
			case LevelAssets.LevelType.Yard:
				transitionTarget = TransitionTarget.Stairs;
				break;
			case LevelAssets.LevelType.Stairs:
				transitionTarget = TransitionTarget.Bedroom;
				break;
		}
	}

	// Update is called once per frame
	void Update () 
	{
		// Order matters here. A pending continue is handled and ends the frame, and a dead player
		// only reports the run. Otherwise distance accumulates, turns and transitions advance, and
		// the world moves only when no turn rotation runs and this object is active.
		if(playerController.waitingOnContinue)
		{
			HandleContinue();
			return;
		}
		if(playerController.dead)
		{
			MainMenuUI.SetLastRunDistance(distanceCovered, playerController.coinCount);
			return;
		}
		// Example: speed 12 at 60 fps gives a deltaD of 0.2 units.
		deltaD = playerController.Speed * Time.deltaTime;
		distanceCovered += deltaD;
		
		// Left and right turns drive HandleTurning. The Transition turn state instead starts the
		// transition sequence below.
		if(playerController.turnState != PlayerController.TurnState.None && playerController.turnState != PlayerController.TurnState.Transition)
		{
			HandleTurning();
		}
		if(transitionState != TransitionState.NotTransitioning)
		{
			HandleTransition();
		}
		else if(playerController.turnState == PlayerController.TurnState.Transition)
		{
			// A new transition begins only when none is running. The target comes from the level
			// being left, and active power-ups end.
			transitionState = TransitionState.TransitionStart;
			SetTransitionTarget();
			playerController.EndPowerUps();
		}
		
		if(turning == false && gameObject.activeSelf)
		{
			HandleMoving();			
		}
	}

	void HandleMoving()
	{
		// Moves power-ups, coins and sections by one shared step opposite the player's delta
		// direction and pools the ones left behind. It then follows the camera path for camMover
		// roots, turns the player container and scrolls the floor.
		Vector3 deltaPosition = playerController.GetDeltaPosition();
		Transform originalParent = playerController.transform.parent;

		deltaPosition.Normalize();
		// Normalizing keeps only the direction. The length becomes speed times frame time, negated
		// so the world moves against the player.
		deltaPosition *= -playerController.Speed * Time.deltaTime;
		int index = 0;
		// The index advances only when nothing was removed, because RemoveAt shifts later items
		// down into the current slot.
		while(index < movingPowerUps.Count && movingPowerUps.Count > 0)
		{
			Transform powerUpTransform = movingPowerUps[index].transform;
			powerUpTransform.position += deltaPosition;
			// Anything more than 16 units behind the camera along z is deactivated and returned to
			// its pool.
			if(powerUpTransform.position.z < playerController.mainCam.transform.position.z - 16)
			{
				movingPowerUps[index].gameObject.SetActive(false);
				availablePowerUps.Add(movingPowerUps[index]);
				movingPowerUps.RemoveAt(index);
			}
			else
			{
				index++;
			}
		}

		index = 0;
		while(index < movingCoins.Count && movingCoins.Count > 0)
		{
			Transform coinTransform = movingCoins[index].transform;
			coinTransform.position += deltaPosition;
			if(coinTransform.position.z < playerController.mainCam.transform.position.z - 16)
			{
				movingCoins[index].gameObject.SetActive(false);
				availableCoins.Add(movingCoins[index]);
				movingCoins.Remove(movingCoins[index]);
			}
			else
			{
				index++;
			}
		}
		index = 0;
		while(index < movingSections.Count && movingSections.Count > 0)
		{
			Section section = movingSections[index];
			GameObject sectionGO = section.gameObject;
			sectionGO.transform.position += deltaPosition;
			// Sections are recycled once something else has deactivated them. OneShot-tagged
			// sections are destroyed instead of pooled.
			if(sectionGO.activeSelf == false)//out of sight
			{
				sectionGO.SetActive(false);
				movingSections.Remove(section);
				if(sectionGO.CompareTag("OneShot"))
				{
					Destroy(sectionGO);
				}
				else
					availableSections.Add(section);
			}
			else
			{
				index++;
			}
		}

		Section rootSection = spawnTree.GetRootSection();
		if(rootSection.camMover && playerController.turnState != PlayerController.TurnState.Transition)
		{
			FollowTerrain();
			FollowCameraSpline();
		}

		playerController.TurnContainer();
		ScrollFloor();
	}

	void HandleTurning()
	{
		// A turn starts once GetTurnAmount reaches zero and no rotation is running. If the turn
		// point's parent section has a connector for this turn, the container rotates toward it
		// over TURN_DURATION. Otherwise the container is only recentred and the turn completes at
		// once.
		if(playerController.GetTurnAmount() <= 0 && turning == false)
		{
			Section partentSection = TryGetParentSection(playerController.turnPoint);

			if(partentSection != null)
			{
				Transform connectionForTurn = partentSection.TryGetConnectPointForTurn(playerController.turnState);

				if(connectionForTurn != null)
				{
					targetRotationTransform = connectionForTurn;
					targetRotation = Quaternion.LookRotation(-targetRotationTransform.forward, Vector3.up);
					// The target undoes the connector's rotation relative to the current container
					// rotation, so the chosen exit ends up along the player's forward.
					targetRotation = sectionContainer.rotation * Quaternion.Inverse(targetRotationTransform.rotation);
					fromRotation = sectionContainer.rotation;
					turning = true;
					turnStartTime = Time.time;
					// Scroll direction and walls switch when the rotation starts, not when it
					// ends.
					TurnScrollDirection();
					BedroomWallPlacer.ActivateWallFromPlayerTurn(playerController.turnState);
				}
				else
				{
					CenterPointInContainerOnPoint(playerController.turnPoint.position, playerController.standPosition.position);
					playerController.TurnFinished();
					return;
				}
			}
			else
			{
				CenterPointInContainerOnPoint(playerController.turnPoint.position, playerController.standPosition.position);
				playerController.TurnFinished();
				return;
			}
		}
		if(turning)
		{
			// Example: 0.05 s after the start, t is 0.5 and the container is halfway. Clamp01
			// holds t at 1 afterwards, so the last frame lands exactly on the target.
			float t = Mathf.Clamp01((Time.time - turnStartTime) / TURN_DURATION);
			sectionContainer.rotation = Quaternion.Lerp(fromRotation, targetRotation, t);
			if(t >= 1)
			{
				targetRotationTransform = null;
				turning = false;
				// After rotating, the turn point is moved onto the stand position so the player
				// lines up with the new path.
				CenterPointInContainerOnPoint(playerController.turnPoint.position, playerController.standPosition.position);
				playerController.TurnFinished();
			}
		}
	}

	void CenterPointInContainerOnPoint(Vector3 innerPoint, Vector3 targetPoint)
	{
		// Shifts the container by the gap between the points so innerPoint lands on targetPoint.
		// RepositionContainer then brings the container back to zero without moving its children.
		sectionContainer.position += targetPoint - innerPoint;
		RepositionContainer();
	}

	void HandleTransition()
	{
		switch(transitionState)
		{
			case TransitionState.TransitionStart:
				HandleTransitionStart();
				break;
			case TransitionState.TransitionAnimation:
				HandleTransitionAnimation();
				break;
			case TransitionState.TransitionEnd:
				HandleFallTransitionEnd();
				break;
		}
	}
	
	void HandleContinue()
	{
		// Brings the continue point to the world origin and clears the flag, so Update resumes
		// normal movement next frame.
		CenterPointInContainerOnPoint(DetermineContinuePoint().position, Vector3.zero);
		playerController.waitingOnContinue = false;
	}
	Transform DetermineContinuePoint()
	{
		// Transition and camera-moving roots resume at their start point. Turn sections use the
		// start point only when they face within about 18 degrees of the player (dot above 0.95),
		// and otherwise their first connector. Returns null without a root section.
		Section rootSection = spawnTree.GetRootSection();

		if(rootSection == null)
			return null;

		if(rootSection.isTransition || rootSection.camMover)
		{
			return rootSection.startPoint;
		}
		else if(rootSection.turningPoint != null)
		{
			float dotToOrigin = Vector3.Dot(rootSection.transform.forward, playerController.playerData.forward);
			if(dotToOrigin > .95f)
			{
				return rootSection.startPoint;
			}
			else
			{
				return rootSection.GetConnectorTransform(0);
			}
		}
		return rootSection.GetConnectorTransform(0);
	}

	void PullCameraToFirstPerson(float t)
	{
		// t runs from 0 at the third-person pose to 1 at the transition camera attachment.
		playerController.mainCam.transform.position = Vector3.Lerp(playerController.camera3rdPersonPosition.position, playerController.transitionCameraAttachment.transform.position, t);
		playerController.mainCam.transform.rotation = Quaternion.Lerp(playerController.camera3rdPersonPosition.rotation, playerController.transform.rotation, t);
	}

	void CreateTransitionTargetManager()
	{
		// The stair manager is placed on the transition section's first connection point and
		// parented to the container. It stays inactive until RotateTranisitionalManager turns and
		// enables it.
		if(transitionTarget == TransitionTarget.Falling)
		{
			FallStageManager.CreateFallStageManager();
		}
		else if(transitionTarget == TransitionTarget.Stairs)
		{
			StairStageManager.CreateStairManager();
			StairStageManager.stairStageManager.transform.position = transitionSection.connectionPoints[0].position;
			StairStageManager.stairStageManager.transform.rotation = transitionSection.connectionPoints[0].rotation;
			StairStageManager.stairStageManager.transform.parent = sectionContainer;
			StairStageManager.stairStageManager.transform.localRotation = Quaternion.identity;
			StairStageManager.stairStageManager.gameObject.SetActive(false);
		}
	}

	void LoadLevelFollowingTransition()
	{
		// Falling leads into the yard, loaded over time. Stairs take their section tree and moving
		// sections from the stair manager and hide the bedroom walls. Otherwise the transition
		// section is offset by its first connector position, and the bedroom loads at once with
		// the transition section still parented.
		if(transitionTarget == TransitionTarget.Falling)
		{				
			SwitchLevel(LevelAssets.LoadLevelAssets(LevelAssets.LevelType.Yard), true);
			MusicManager.PlaySong(2, 2, 3);
		}
		else if(transitionTarget == TransitionTarget.Stairs)
		{
			spawnTree = StairStageManager.stairStageManager.CreateSectionTree(this);
			StairStageManager.stairStageManager.AddSectionsToMovement(this);
			BedroomWallPlacer.bedroomWallPlacer.gameObject.SetActive(false);
		}
		else
		{
			transitionSection.transform.position = transitionSection.transform.position - transitionSection.GetConnectorPosition(0);
			MusicManager.PlaySong(1, 2, 3);
			SwitchLevel(LevelAssets.LoadLevelAssets(LevelAssets.LevelType.Bedroom), false, true);
		}
	}

	void RotateTranisitionalManager()
	{
		// Turns the new stage's manager to match the quarter turn applied during the transition.
		// Falling turns +90 degrees, and any other target turns the stair manager -90 degrees and
		// enables it.
		if(transitionTarget == TransitionTarget.Falling)
		{
			FallStageManager.fallStageManager.transform.Rotate(0, 90, 0);
		}
		else
		{
			StairStageManager.stairStageManager.transform.Rotate(0, -90, 0);
			StairStageManager.stairStageManager.gameObject.SetActive(true);
		}
	}

	void PrepareForNextStage()
	{
		// Configures the player for the stage being entered. Falling hands control to the falling
		// pet and lays the coin spiral. Stairs lock jump, slide and speed and cap max speed at 10,
		// while the bedroom unlocks them. Both of those also reactivate the track and restore the
		// third-person camera pose.
		switch(transitionTarget)
		{
			case TransitionTarget.Falling:
				playerController.PrepareForFall();
				playerController.GiveControlToFallingPet(this);					
				playerController.playerAnimation.Play("glide");
                playerController.PauseRunLoops();
				playerController.ShowWindTrails();
				AddCoinsToFall();
				break;
			case TransitionTarget.Stairs:
				playerController.lockJumping = true;
				playerController.lockSliding = true;
				playerController.lockSpeed = true;
				playerController.MAX_SPEED = 10;

				playerController.ResumeControl();
				ReactivateLevel();
				playerController.mainCam.transform.parent = PlayerController.playerController.transform.parent;
				playerController.mainCam.transform.position = playerController.camera3rdPersonPosition.position;
				playerController.mainCam.transform.rotation = playerController.camera3rdPersonPosition.rotation;
				sectionContainer.Rotate(0, -90, 0);
        		PlayerController.playerController.PlayRunLoops();
				break;
			case TransitionTarget.Bedroom:
				playerController.lockJumping = false;
				playerController.lockSliding = false;
				playerController.lockSpeed = false;
				playerController.ResumeControl();

				ReactivateLevel();
				playerController.mainCam.transform.parent = PlayerController.playerController.transform.parent;
				playerController.mainCam.transform.position = playerController.camera3rdPersonPosition.position;
				playerController.mainCam.transform.rotation = playerController.camera3rdPersonPosition.rotation;
				break;
		}
	}

	void FinishTranitionByStage()
	{
		// Falling disables this object, so its Update stops while the fall runs. Other targets
		// show the hand controller again, and stairs or bedroom also blend the camera back to
		// third person.
		if(transitionTarget == TransitionTarget.Falling)
		{
			gameObject.SetActive(false);
		}
		else
		{
			playerController.handController.Show();
		}
		if(transitionTarget == TransitionTarget.Stairs)
		{
			currentLevelType = LevelAssets.LevelType.Stairs;
			playerController.SetCameraMovement(playerController.transform, PlayerController.CameraState.To3rd, 0.2f);
		}
		if(transitionTarget == TransitionTarget.Bedroom)
		{
			StairStageManager.DestroyStairStageManager();
			playerController.SetCameraMovement(playerController.playerContainer, PlayerController.CameraState.To3rd, 0.5f);
		}
	}

	public void ReactivateLevel()
	{
		// Turns the track back on and re-zeroes the container. It then undoes the quarter turn
		// from HandleTransitionStart and restores the far clip plane to 500.
		gameObject.SetActive(true);
		RepositionContainer();
		UndoTurns();
		playerController.mainCam.farClipPlane = 500;
	}

	/// <summary>
	/// Handles updating the transition when the player is turning and the cammera is being centered
	/// </summary>
	void HandleTransitionStart()
	{
		// The fraction of transitionCenterDuration elapsed since the transition began. The camera
		// blends toward first person until it reaches 1.
		float transitionTime = (Time.time - playerController.transitionStart) / playerController.transitionCenterDuration;
		// The stair manager is created on the first frame, so it exists before the level swap
		// below.
		if(transitionTarget == TransitionTarget.Stairs && StairStageManager.stairStageManager == null)
		{
			CreateTransitionTargetManager();
		}
		if(transitionTime < 1)
		{
			PullCameraToFirstPerson(transitionTime);
		}
		// Runs once, because the state change stops it from repeating. It plays the turn animation
		// and places the container so the transition section's first connector, height ignored,
		// sits at the origin. It also quarter-turns the player data and this object and clears the
		// old pool. Finally it loads the next level and hides the player.
		if(transitionTime >= 1.0f && transitionState == TransitionState.TransitionStart)
		{
			transitionState = TransitionState.TransitionAnimation;
			playerController.mainCam.transform.position = playerController.transitionCameraAttachment.transform.position;
			playerController.mainCam.transform.parent = playerController.transitionCameraAttachment.transform;
			Animator turnAnimator = playerController.turnPoint.GetComponentInChildren<Animator>();
			turnAnimator.Play("Take 001");
			turnAnimator.speed = 1;
			if(transitionTarget != TransitionTarget.Stairs)//stairs are started above
				CreateTransitionTargetManager();

			Vector3 previousConnector = transitionSection.GetConnectorPosition(0);
			previousConnector.y = 0;
			sectionContainer.position = -previousConnector;

			playerController.playerData.Rotate(0, 90, 0);
			transform.Rotate(0, 90, 0);
			
			RotateTranisitionalManager();
			
			DestroyAvailbleSections();
			RepositionContainer();

			// Detaching before setting forward and reattaching afterwards keeps the transition
			// section's world pose while the container is reoriented.
			transitionSection.transform.parent = null;

			sectionContainer.forward = Vector3.forward;

			transitionSection.transform.parent = sectionContainer;
			
			RepositionContainer();

			LoadLevelFollowingTransition();

			currentScrollDirection = ThingMover.ScrollDirection.YNegative;
			playerController.gameObject.SetActive(false);

			playerController.handController.Leave();
			playerController.handController.Hide();
		}
	}

	/// <summary>
	/// Handles updating the transition when the  falling state has transitioned to the over the shoulder state
	/// </summary>
	void HandleTransitionAnimation()
	{
		// Waits until the transition animator's first layer is 99 percent through its current
		// state.
		float transitionTime = playerController.transitionAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime;
		if(transitionTime > .9f && playerController.IsFalling() == false)
		{

		}
		// At that point the transition section is destroyed and the player returns. The next stage
		// is then prepared and its root section entered.
		if(transitionTime >= .99 && transitionState == TransitionState.TransitionAnimation)		
		{
			sectionContainer.forward = playerController.transform.forward;
			transitionState = TransitionState.TransitionEnd;
			playerController.InitiateTransition();
			playerController.mainCam.transform.parent = null; 
			movingSections.Remove(transitionSection);
			Destroy(transitionSection.gameObject);
			playerController.transitionCameraAttachment = null;
			transitionSection = null;
			playerController.gameObject.SetActive(true);
			PrepareForNextStage();
			EnterSection(spawnTree.GetRootSection());
		}
	}

	/// <summary>
	/// Handles updating the transition when the player is falling and the cammera is being centered
	/// </summary>
	void HandleFallTransitionEnd()
	{
		// The end wait is transitionCenterDuration scaled by TURN_DURATION. For a 2 s centre
		// duration, that is 0.2 s after transitionStart.
		float transitionTime = (Time.time - playerController.transitionStart) / (playerController.transitionCenterDuration * TURN_DURATION);
		
		if(transitionTime >= 1 && transitionState != TransitionState.NotTransitioning)	
		{
			transitionState = TransitionState.NotTransitioning;
			playerController.EndTransition();		
			FinishTranitionByStage();
		}
	}

	public void UndoTurns()
	{
		// Reverses the quarter turn from HandleTransitionStart and realigns the container with the
		// player's forward.
		playerController.playerData.Rotate(0, -90, 0);
		transform.Rotate(0, -90, 0);
		sectionContainer.forward = playerController.transform.forward;
	}

	void ScrollFloor()
	{
		// The offset moves one full texture repeat per 15 units of travel. Mathf.Repeat keeps it
		// in 0 to 1, so a step taking it to -0.01 wraps to 0.99.
		Vector2 textureOffset = floorRender.material.mainTextureOffset;
		switch(currentScrollDirection)
		{
			case ThingMover.ScrollDirection.YNegative:
				textureOffset.y = Mathf.Repeat(textureOffset.y - deltaD / 15f, 1);
				break;
			case ThingMover.ScrollDirection.YPositive:
				textureOffset.y = Mathf.Repeat(textureOffset.y + deltaD / 15f, 1);
				break;
			case ThingMover.ScrollDirection.XNegative:
				textureOffset.x = Mathf.Repeat(textureOffset.x - deltaD / 15f, 1);
				break;
			case ThingMover.ScrollDirection.XPositive:
				textureOffset.x = Mathf.Repeat(textureOffset.x + deltaD / 15f, 1);
				break;
		}
		floorRender.material.mainTextureOffset = textureOffset;
	}

	void TurnScrollDirection()
	{
		// Left steps the direction up by one with wrap-around, so YNegative (3) becomes XPositive
		// (0). Right steps down, with XPositive wrapping to YNegative.
		switch(playerController.turnState)
		{
			case PlayerController.TurnState.Left:
				currentScrollDirection = (ThingMover.ScrollDirection)(((int)currentScrollDirection + 1) % 4);
				break;
			case PlayerController.TurnState.Right:
				if(currentScrollDirection == ThingMover.ScrollDirection.XPositive)
				{
					currentScrollDirection = ThingMover.ScrollDirection.YNegative;
				}
				else
				{
					currentScrollDirection = (ThingMover.ScrollDirection)((int)currentScrollDirection - 1);
				}
				break;
		}
	}
	void TurnScrollDirection(PlayerController.TurnState turnState)
	{
		// Same mapping, but for an explicit turn state instead of the player's current one.
		switch(turnState)
		{
			case PlayerController.TurnState.Left:
				currentScrollDirection = (ThingMover.ScrollDirection)(((int)currentScrollDirection + 1) % 4);
				break;
			case PlayerController.TurnState.Right:
				if(currentScrollDirection == ThingMover.ScrollDirection.XPositive)
				{
					currentScrollDirection = ThingMover.ScrollDirection.YNegative;
				}
				else
				{
					currentScrollDirection = (ThingMover.ScrollDirection)((int)currentScrollDirection - 1);
				}
				break;
		}
	}

	void FollowTerrain()
	{
		RaycastHit Rayhit;
		Vector3 camPosition = playerController.mainCam.transform.position;
		Vector3 colliderStart = playerController.transform.position;
		// Casts 10 units down from (0, 10, 0) against layer 19 only. On a hit, the camera height
		// follows the ground plus camHeight, and run particles hide over colliders tagged
		// DisableParticles. On a miss, the camera returns to camHeight and particles show.
		if(Physics.Raycast(new Vector3(0f, 10f, 0f), Vector3.down, out Rayhit, 10, 1 << 19))
		{
			playerController.mainCam.transform.position = new Vector3(camPosition.x, Rayhit.point.y + camHeight, camPosition.z);
			if(Rayhit.collider.CompareTag("DisableParticles"))
			{
				playerController.HideRunParticles();
			}
			else if(playerController.AreRunParticlesPlaying() == false)
			{
				playerController.ShowRunParticles();
			}
		}
		else
		{
			playerController.mainCam.transform.position = new Vector3(camPosition.x, camHeight, camPosition.z);
			if(playerController.AreRunParticlesPlaying() == false)
			{
				playerController.ShowRunParticles();
			}
		}
		RAY_HIT = Rayhit.point;
	}

	void FollowCameraSpline()
	{
		// For camera-moving roots, places the container so the section's camera offset sits at the
		// origin and copies the section's camera rotation to CAMDIRECTION.
		Section section = spawnTree.GetRootSection();

		if(section == null)
		{
			Debug.Log("No root");
			return;
		}

		if(section.camMover == false)
		{
			return;
		}

		Vector3 cameraOffset = section.GetCameraOffset();

		targetPosition = -cameraOffset;
		sectionContainer.position = Vector3.MoveTowards(sectionContainer.position, targetPosition, Time.deltaTime * 1);
		sectionContainer.position = -cameraOffset;
		CAMDIRECTION.rotation = section.GetCameraForward();
		// The player container is aimed at CAMDIRECTION's yaw while keeping its own pitch and
		// roll.
		Quaternion target = Quaternion.Euler(new Vector3(playerController.playerContainer.rotation.eulerAngles.x, CAMDIRECTION.rotation.eulerAngles.y, playerController.playerContainer.rotation.eulerAngles.z));

		playerController.SetContainerTarget(target);
	}

	public void RepositionContainer()
	{
		// Children are collected first because DetachChildren empties the list. Reparenting
		// through the parent property keeps each child's world position, so only the container's
		// own origin moves to zero.
		Transform[] children = new Transform[sectionContainer.childCount];
		for(int i = 0; i < sectionContainer.childCount; i++)
		{
			children[i] = sectionContainer.GetChild(i);
		}
		sectionContainer.DetachChildren();
		sectionContainer.transform.position = Vector3.zero;
		for(int i = 0; i < children.Length; i++)
		{
			children[i].parent = sectionContainer;
		}
	}

	Section TryGetParentSection(Transform baseTransform)
	{
		// Returns the Section on the transform's direct parent, or null when either is missing.
		if(baseTransform != null && baseTransform.parent != null)
		{
			return baseTransform.parent.GetComponent<Section>();
		}
		else
			return null;
	}
	   
	public Section SpawnSection(Section newSection = null)
	{
		// Uses the given section or a pooled one. It attaches it to the last moving section's
		// first connection point, or to the origin when nothing moves or a transition runs. It
		// then resets it, moves it from the pool to movingSections and adds coins.
		if(newSection == null)
		{
			newSection = GetAvailableSection();
		}
		if(newSection != null)
		{
			if(movingSections.Count > 0 && transitionState == TransitionState.NotTransitioning)
			{
				Section lastSection = movingSections[movingSections.Count - 1];
				newSection.transform.position = lastSection.connectionPoints[0].position;
				newSection.transform.rotation = lastSection.connectionPoints[0].rotation;

				// The section's GetOffset vector is subtracted after matching the connector's
				// position and rotation.
				newSection.transform.position -= newSection.GetOffset();

				newSection.gameObject.SetActive(true);
				RaycastHit Rayhit;
				// A downward ray from (0, 60, 0) that hits the new section means it covers the
				// origin. This is only logged.
				if(newSection.collider.Raycast(new Ray(new Vector3(0, 60, 0), Vector3.down), out Rayhit, 1000))
				{
					Debug.LogError("Spawned over origin");
				}
			}
			else
			{
				newSection.transform.position = Vector3.zero;
			}
			newSection.Reset();
			movingSections.Add(newSection);					
			availableSections.Remove(newSection);

			AddCoinsToSection(newSection);
		}
		return newSection;
	}

	public Section SpawnSection(Transform connectedTo, Section newSection = null, bool preventTurns = false)
	{
		// Same placement as above, but against a given connector, with preventTurns passed on to
		// the pool lookup.
		if(newSection == null)
		{
			newSection = GetAvailableSection(preventTurns);
		}
		if(newSection != null)
		{
			if(movingSections.Count > 0)
			{
				newSection.transform.position = connectedTo.position;
				newSection.transform.rotation = connectedTo.rotation;

				newSection.transform.position -= newSection.GetOffset();

				newSection.gameObject.SetActive(true);
				RaycastHit Rayhit;
				if(newSection.collider.Raycast(new Ray(new Vector3(0, 60, 0), Vector3.down), out Rayhit, 1000))
				{
					Debug.LogError("Spawned over origin");
				}
			}
			else
			{
				newSection.transform.position = Vector3.zero;
				Debug.LogError("No Sections Moving");
			}
			newSection.Reset();
			movingSections.Add(newSection);					
			availableSections.Remove(newSection);

			AddCoinsToSection(newSection);
		}
		return newSection;
	}

	public Section SpawnTurnSection(Transform connectedTo, Section newSection = null)
	{
		// While spawnExit is set, the exit section replaces the turn. Otherwise a pooled or new
		// turn is placed on the connector.
		if(spawnExit)
		{
			return SpawnExitSection(connectedTo);
		}
		if(newSection == null)
		{
			newSection = GetAvailableTurnSection();
		}
		if(newSection != null)
		{
			if(movingSections.Count > 0)
			{
				newSection.transform.position = connectedTo.position;
				newSection.transform.rotation = connectedTo.rotation;

				newSection.transform.position -= newSection.GetOffset();

				newSection.gameObject.SetActive(true);
				RaycastHit Rayhit;
				if(newSection.collider.Raycast(new Ray(new Vector3(0, 60, 0), Vector3.down), out Rayhit, 1000))
				{
					Debug.LogError("Spawned over origin");
				}
			}
			else
			{
				newSection.transform.position = Vector3.zero;
				Debug.LogError("No Sections Moving");
			}
			newSection.Reset();
			movingSections.Add(newSection);					
			availableSections.Remove(newSection);

			AddCoinsToSection(newSection);
		}
		else
		{
			Debug.LogWarning("Turn was null");
		}
		return newSection;
	}

	Section SpawnExitSection(Transform connectedTo)
	{
		GameObject go = Instantiate(exitSection, new Vector3(0, 0, -100), Quaternion.identity) as GameObject;
		Section exitSectionInstance = null;
		if(go != null)
		{
			exitSectionInstance = go.GetComponent<Section>();
			// The new exit instance is added to the pool first, so SpawnSection's removal from the
			// pool finds it.
			availableSections.Add(exitSectionInstance);
			go.transform.parent = sectionContainer;
		}
		return SpawnSection(connectedTo, exitSectionInstance);
	}

	void AddCoinsToSection(Section section)
	{
		// Lays coins 1.5 units apart along a random food path of the section. Distance left over
		// at the end of one segment carries into the next, so spacing continues across corners.
		FoodPath foodPath = section.GetRandomFoodPath();
		if(foodPath != null)
		{
			float extraDistanceToTravel = 0;
			for(int index = 1; index < foodPath.pathPoints.Length; index++)
			{
				Transform startPoint = foodPath.pathPoints[index - 1];
				Transform endPoint = foodPath.pathPoints[index];
				float originalDistance = (startPoint.position - endPoint.position).magnitude;
				if(originalDistance == 0)
					continue;
				// Example: a 6-unit segment gives a lerpStep of 0.25. Coins go at 0, 0.25, 0.5 and
				// 0.75 (0, 1.5, 3 and 4.5 units), the loop stops at 1.0, and nothing carries over.
				float lerpStep = 1.5f / originalDistance;
				// A carried distance starts the segment at a negative lerp value. Vector3.Lerp and
				// Mathf.Lerp clamp it, so that coin sits on the start point.
				float lerpValue = -(extraDistanceToTravel/originalDistance);
				while(lerpValue + lerpStep <= 1)
				{
					SpawnCoin(GetCoinTypeBySpeed(), Vector3.Lerp(startPoint.position, endPoint.position, lerpValue), Quaternion.AngleAxis(Mathf.Lerp(0, 360, lerpValue), Vector3.up));
					lerpValue += lerpStep;
				}
				if(lerpValue < 1)
				{
					extraDistanceToTravel = (1 - lerpValue) * originalDistance;
				}
				else
				{
					extraDistanceToTravel = 0;
				}
			}
		}
		
		// Random.Range with ints excludes 11, so 0 comes up one time in 11.
		if(section.powerUpSpawnLocation != null && UnityEngine.Random.Range(0, 11) == 0)
			SpawnPowerUp(section.powerUpSpawnLocation.position, section.powerUpSpawnLocation.rotation);
	}

	void AddCoinsToFall()
	{
		// Lays 50 coins on a spiral for the fall. lerpValue runs from 0.1 in steps of 0.017 (0.85
		// / 50) up to 0.933. Radius and height come from the player's fall curves, and the angle
		// makes four turns per unit of lerp. Coin types alternate between 0 and 1.
		int numCoins = 50;
		float startOffset = TURN_DURATION;
		float endOffset = .05f;
		float lerpStep = (1 -startOffset - endOffset) / numCoins;

		for(int index = 0; index < numCoins; index++)
		{
			float lerpValue = index * lerpStep + startOffset;
			float fallWidth = playerController.GetFallWidth(lerpValue);
			float fallHeight = playerController.GetFallHeight(lerpValue);
			SpawnCoin(index%2, new Vector3(fallWidth * Mathf.Cos(lerpValue * Mathf.PI * 2 * 4), fallHeight, fallWidth * Mathf.Sin(lerpValue * Mathf.PI * 2 * 4)), Quaternion.AngleAxis(Mathf.Lerp(0, 360, lerpValue), Vector3.up));
		}
	}

	int GetCoinTypeBySpeed()
	{
		// Speed 8 gives type 1, speed 12 gives 2, and 16 or more gives 3. Anything below 8 gives
		// 0.
		return Mathf.Clamp((int)(playerController.Speed / 4 - 1), 0, 3);
	}

	void SpawnCoin(int coinType, Vector3 spawnPosition, Quaternion spawnRotation)
	{
		// Moves a matching coin from the pool to the moving list and places it. Nothing is placed
		// when no coin of that type can be found or made.
		lastCoinSpawn = Time.time;
		FoodPellet newCoin = GetAvailableCoin(coinType);
		if(newCoin != null)
		{
			movingCoins.Add(newCoin);					
			availableCoins.Remove(newCoin);

			newCoin.transform.position = spawnPosition;
			newCoin.gameObject.SetActive(true);
			newCoin.transform.rotation = spawnRotation;
		}
	}

	void SpawnPowerUp(Vector3 spawnPosition, Quaternion spawnRotation)
	{
		// Random.Range(0, 7) returns 0 to 6, and clamping folds 4, 5 and 6 into 4. So type 4 comes
		// up 3 times in 7, and types 0 to 3 once in 7 each.
		int powerUpType = Mathf.Clamp(UnityEngine.Random.Range(0, 7), 0, 4);
		PowerUpPickup newPowerUp = GetAvailablePowerUp();
		if(newPowerUp != null)
		{
			newPowerUp.SetAsPowerUp((PetSelector.PowerUpType)powerUpType);

			newPowerUp.transform.position = spawnPosition;
			newPowerUp.transform.rotation = spawnRotation;
			newPowerUp.transform.parent = sectionContainer;
			newPowerUp.gameObject.SetActive(true);
			availablePowerUps.Remove(newPowerUp);
			movingPowerUps.Add(newPowerUp);
		}
	}

	PowerUpPickup GetAvailablePowerUp()
	{
		// Returns the first pooled power-up without removing it. A newly made one is added to the
		// pool, so the caller's Remove works the same either way.
		if(availablePowerUps.Count > 0)
			return availablePowerUps[0];

		GameObject powerUpAsset = Resources.Load<GameObject>("PowerUpPickup");
		if(powerUpAsset != null)
		{
			powerUpAsset = Instantiate(powerUpAsset) as GameObject;
		}
		if(powerUpAsset != null)
		{
			PowerUpPickup powerUpPickupInstance = powerUpAsset.GetComponent<PowerUpPickup>();
			if(powerUpPickupInstance != null)
			{
				availablePowerUps.Add(powerUpPickupInstance);
				return powerUpPickupInstance;
			}
		}
		return null;
	}

	FoodPellet GetAvailableCoin(int coinType)
	{
		// Looks for a pooled coin with the requested foodType. Failing that, it instantiates
		// coinPrefab[coinType] at spawnPos and pools it. Types at or beyond the prefab array
		// length give null.
		if(availableCoins.Count > 0)
		{
			for(int i = 0; i < availableCoins.Count; i++)
			{
				if(availableCoins[i].foodType == coinType)
				{
					return availableCoins[i];
				}
			}
		}
		if(coinType < coinPrefab.Length)
		{
			GameObject go = Instantiate(coinPrefab[coinType].gameObject, spawnPos.position, Quaternion.identity) as GameObject;
			FoodPellet newCoin = null;
			if(go != null)
			{
				newCoin = go.GetComponent<FoodPellet>();
				if(newCoin)
				{
					availableCoins.Add(newCoin);
				}
				else
					return null;
			}
			go.transform.parent = sectionContainer;
			return newCoin;
		}
		else
			return null;
	}

	Section GetAvailableSection(bool preventTurns = false)
	{
		// With an empty pool, a random straight prefab is instantiated and pooled. With
		// preventTurns, a non-straight pick starts a wrapping scan for a straight section not
		// tagged OneShot. If none exists, the original random pick is returned.
		if(availableSections.Count > 0)
		{
			// The int Range excludes its upper bound, so any pooled section can be picked here.
			int randomSection = UnityEngine.Random.Range(0, availableSections.Count);
			if(preventTurns && availableSections[randomSection].sectionType != Section.SectionType.Straight)
			{
				for(int i = 0; i < availableSections.Count; i++)
				{					
					// Example: with 5 pooled sections and a random index of 3, the scan visits 3,
					// 4, 0, 1 and 2.
					int index = (randomSection + i) % availableSections.Count;
					bool isStraight = availableSections[index].sectionType == Section.SectionType.Straight;
					bool isOneShot = availableSections[index].CompareTag("OneShot");
					if(isStraight && !isOneShot)
					{
						return availableSections[index];
					}
				}
				Debug.LogWarning("no straight sections found");
			}
			return availableSections[randomSection];
		}
		else
		{
			int randomSection = UnityEngine.Random.Range(0, sectionPrefabs.Length);
			GameObject go = Instantiate(sectionPrefabs[randomSection], spawnPos.position, Quaternion.identity) as GameObject;
			Section newSection = null;
			if(go != null)
			{
				newSection = go.GetComponent<Section>();
				if(newSection != null)
				{
					availableSections.Add(newSection);
					go.transform.parent = sectionContainer;
				}
			}
			return newSection;
		}
	}

	Section GetAvailableTurnSection()
	{
		string foundSections = string.Empty;
		// A pooled turn is found by random draws until a non-straight section comes up. Because
		// GetFirstAvailableTurnIndex found one, a draw eventually hits it. With no pooled turn, a
		// random turn prefab is instantiated and pooled.
		int firstTurnIndex = GetFirstAvailableTurnIndex();
		bool turnsAvailable = firstTurnIndex >= 0;
		if(turnsAvailable)
		{
			int index = 0;
			int attemptedSec = 0;
			do
			{
				attemptedSec++;
				// attemptedSec rises by two per pass, so the first pooled turn is used directly
				// after about 4500 draws.
				if(attemptedSec++ > 9000)
				{
					return availableSections[firstTurnIndex];
				}
				index = UnityEngine.Random.Range(0, availableSections.Count);
				foundSections += " " + index;
			}
			while(availableSections[index].sectionType == Section.SectionType.Straight);
			return availableSections[index];
		}
		else if(turnPrefabs.Length > 0)
		{
			int randomSection = UnityEngine.Random.Range(0, turnPrefabs.Length);
			GameObject go = Instantiate(turnPrefabs[randomSection], spawnPos.position, Quaternion.identity) as GameObject;
			Section newSection = null;
			if(go != null)
			{
				newSection = go.GetComponent<Section>();
				if(newSection != null)
				{
					availableSections.Add(newSection);
					go.transform.parent = sectionContainer;
				}
			}
			return newSection;
		}
		else
		{
			Debug.LogError("No turn prefabs exist");
			return null;
		}
	}

	bool AreTurnsAvailable()
	{
		// True when the pool holds any non-straight section.
		for(int i = 0; i < availableSections.Count; i++)
		{
			if(availableSections[i].sectionType != Section.SectionType.Straight)
			{
				return true;
			}
		}
		return false;
	}

	int GetFirstAvailableTurnIndex()
	{
		// Index of the first non-straight pooled section, or -1 when there is none.
		for(int i = 0; i < availableSections.Count; i++)
		{
			if(availableSections[i].sectionType != Section.SectionType.Straight)
			{
				return i;
			}
		}
		return -1;
	}

    void OnTriggerEnter(Collider c)
    {
        // Touching a collider tagged Section or OneShot enters the Section on that collider's
        // object.
        if(c.CompareTag("Section") || c.CompareTag("OneShot"))
		{
			EnterSection(c.GetComponent<Section>());
		}
    }

	void EnterSection(Section s)
	{
		// Marks the section touched, counts the visit and remembers a transition section.
		s.touched = true;
		sectionsVisited++;
		if(s.isTransition)
		{
			transitionSection = s;
		}
		// Once visits reach the level minimum, spawnExit is raised. With a minimum of 25, the 25th
		// section entered sets it.
		if(sectionsVisited >= exitThresholdMin && spawnExit == false)
		{
			spawnExit = true;
		}

		// The tree processes the section, with the container re-zeroed before and after when the
		// root moves the camera.
		if(spawnTree.GetRootSection().camMover)
		{
			RepositionContainer();
		}
		spawnTree.SectionDeactivate(s);
		if(spawnTree.GetRootSection().camMover)
		{
			RepositionContainer();
		}
	}

	public void SetSectionPrefabs(GameObject[] newSectionPrefabs)
	{
		// Replaces the straight prefab list that GetAvailableSection draws from when the pool is
		// empty.
		sectionPrefabs = newSectionPrefabs;
	}
}
