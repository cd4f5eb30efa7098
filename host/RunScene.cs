// Scene 1, the run, and the resources the run scripts load by name: PowerUpPickup, FallStageManager, the HUD's
// power-up icons and the end-screen banners.
using System;
using UnityEngine;
using TouchScript.Gestures;

public static class RunScene
{
	/// <summary>
	/// RegisterResources fills this array, and Build hands it to each run's ThingMover.
	/// RegisterResources must therefore run before Build, or the mover gets a null array.
	/// </summary>
	static GameObject[] pelletPrefabs;

	/// <summary>
	/// This is replaced on every Build, so it always refers to the mover of the latest run.
	/// </summary>
	public static ThingMover Mover { get; private set; }

	public static void RegisterResources()
	{
		// One prefab per food type, 0 to 3. The index of each slot is its food type.
		pelletPrefabs = new GameObject[4];
		for (int type = 0; type < pelletPrefabs.Length; type++)
		{
			// A for variable is shared by every iteration. Without this copy, each builder would
			// capture the final value 4, and an Instantiate after the loop would build "Pellet4"
			// with foodType 4.
			int foodType = type;
			// A null name keeps pellets out of the named resources, so they are reached only
			// through this array.
			pelletPrefabs[type] = Engine.RegisterPrefab(null, () => Pellet(foodType));
		}
		Engine.RegisterPrefab("PowerUpPickup", Pickup);
		Engine.RegisterPrefab("FallStageManager", () =>
		{
			GameObject go = new GameObject("FallStageManager");
			go.AddComponent<FallStageManager>().yardTile = Boot.Child(go.transform, "YardTile");
			return go;
		});
		foreach (string icon in new string[] { "hud_powerup_shield", "hud_powerup_slow", "hud_powerup_dash", "hud_powerup_vacuum" })
		{
			Engine.RegisterResource(icon, Boot.Tex(icon));
			Engine.RegisterResource(icon + "_full", Boot.Tex(icon + "_full"));
		}
		// Twenty-seven end-screen banners, one per level, way of dying and pet (3 × 3 × 3). Each
		// name joins the three parts, for example "grass_hit_chin". The pet part is "chin", not
		// "chinchilla".
		foreach (string level in new string[] { "kid_", "grass_", "stairs_" })
		{
			foreach (string death in new string[] { "catch_", "hit_", "stick_" })
			{
				foreach (string pet in new string[] { "chin", "hamster", "rabbit" })
				{
					Engine.RegisterResource(level + death + pet, Boot.Tex(level + death + pet));
				}
			}
		}
	}

	static GameObject Pellet(int type)
	{
		// The name, foodType and look all carry the same number. Pellet type 2, for example, is
		// "Pellet2" with look "pellet_2".
		GameObject go = new GameObject("Pellet" + type);
		Boot.Box(go, new Vector3(0.5f, 0.5f, 0.5f), Vector3.zero, "Coin");
		go.AddComponent<FoodPellet>().foodType = type;
		go.AddComponent<PelletSpin>();
		Boot.Look(go, "pellet_" + type);
		return go;
	}

	static GameObject Pickup()
	{
		GameObject go = new GameObject("PowerUpPickup");
		Boot.Box(go, new Vector3(1f, 1f, 1f), new Vector3(0f, 0.5f, 0f), "PowerUp");
		PowerUpPickup pickup = go.AddComponent<PowerUpPickup>();
		// Four pickup textures in the order shield, slow, dash, magnet. This matches the order of
		// the HUD icons and the menu's power-up selections.
		pickup.textures = Boot.Texs("pickup_shield", "pickup_slow", "pickup_dash", "pickup_magnet");
		// The icon and the treat both sit half a unit above the pickup's origin. Only the icon
		// spins, about Vector3.up.
		GameObject icon = Boot.Child(go.transform, "Icon", 0f, 0.5f, 0f);
		pickup.subRenderer = icon.AddComponent<Renderer>();
		icon.AddComponent<Spin>().axis = Vector3.up;
		pickup.treat = Boot.Child(go.transform, "Treat", 0f, 0.5f, 0f);
		Boot.Look(pickup.treat, "treat");
		return go;
	}

	public static void Build()
	{
		new GameObject("TouchInputManager").AddComponent<TouchInputManager>();
		new GameObject("GyroManager").AddComponent<GyroManager>();
		GameObject spinner = new GameObject("FlickSpinner");
		Boot.Look(spinner, "flick_spinner");
		// The spinner is built first so that its Rigidbody already exists when it becomes the
		// flick rotator's target.
		GameObject swipe = new GameObject("SwipeInput");
		swipe.AddComponent<FlickGesture>();
		swipe.AddComponent<SwipeGestureHandler>();
		swipe.AddComponent<FlickExample_Rotator>().Target = spinner.AddComponent<Rigidbody>();

		GameObject data = new GameObject("PlayerData");
		GameObject sections = new GameObject("SectionContainer");
		GameObject moverObject = new GameObject("ThingMover");
		Boot.Box(moverObject, new Vector3(0.2f, 4f, 0.2f), Vector3.zero, null, true);
		moverObject.AddComponent<Rigidbody>();
		ThingMover mover = Mover = moverObject.AddComponent<ThingMover>();
		mover.sectionContainer = sections.transform;
		mover.coinPrefab = pelletPrefabs;
		// The spawn point is 50 units below the mover. CAMDIRECTION is a child placed at the
		// mover's origin.
		mover.spawnPos = Boot.Child(moverObject.transform, "SpawnPoint", 0f, -50f, 0f).transform;
		mover.CAMDIRECTION = Boot.Child(moverObject.transform, "CameraDirection").transform;

		Transform rig = new GameObject("PlayerContainer").transform;
		GameObject player = Boot.Child(rig, "Player");
		player.tag = "Player";
		player.layer = PlayerController.STANDING_LAYER;
		// The forms must be added before any other child of the player so that they take the first
		// three child slots in this order. The particles, power-up effects and audio children all
		// come after them.
		foreach (string form in new string[] { "Hamster", "Chinchilla", "Rabbit" })
		{
			PetForm(player.transform, form);
		}
		PlayerController pet = Boot.Art(player.AddComponent<PlayerController>());
		// The falling controller starts disabled, so it gets OnEnable only when it is switched on.
		player.AddComponent<FallingPetController>().enabled = false;
		player.AddComponent<Rigidbody>();
		Boot.Box(player, new Vector3(0.8f, 1f, 0.8f), new Vector3(0f, 0.5f, 0f));
		GameObject eat = Boot.Child(player.transform, "EatParticles", 0f, 0.5f, 0.5f);
		eat.AddComponent<ParticleSystem>();
		eat.AddComponent<Renderer>();
		Boot.Child(player.transform, "RunParticles").AddComponent<ParticleSystem>();
		pet.shield = Hidden(player.transform, "Shield");
		GameObject magnet = Hidden(player.transform, "Magnet");
		// The magnet's box is 8 wide, 3 high and 16 long, centred 4 units ahead of the player, and
		// it starts disabled.
		Boot.Box(magnet, new Vector3(8f, 3f, 16f), new Vector3(0f, 0.5f, 4f)).enabled = false;
		magnet.AddComponent<Rigidbody>();
		pet.magnet = magnet.AddComponent<Magnet>();
		pet.dashWind = Hidden(player.transform, "DashWind");
		// Two materials are needed because the trail scrolls the one at index 1, at rate (0, -1).
		pet.dashWind.GetComponent<Renderer>().materials = new Material[] { new Material(), new Material() };
		Scroll_Trail trail = pet.dashWind.AddComponent<Scroll_Trail>();
		trail.scrollRate = new Vector2(0f, -1f);
		trail.scrollingMaterialIndex = 1;
		pet.suctionWind = Hidden(player.transform, "SuctionWind");
		// Six up and four back, tilted 55 degrees down so it looks at the player from above.
		pet.cameraFallPosition = Boot.Child(player.transform, "CameraFallPosition", 0f, 6f, -4f).transform;
		pet.cameraFallPosition.localRotation = Quaternion.Euler(55f, 0f, 0f);
		pet.foodAudio = Boot.Child(player.transform, "FoodAudio").AddComponent<AudioSource>();
		pet.powerUpAudio = Boot.Child(player.transform, "PowerUpAudio").AddComponent<AudioSource>();
		pet.powerUpLoop = Boot.Child(player.transform, "PowerUpLoop").AddComponent<AudioSource>();
		// Four materials, as many as there are pellet types.
		pet.pelletParticleMaterials = new Material[] { new Material(), new Material(), new Material(), new Material() };
		pet.eatClips = new AudioClip[] { Boot.Clip("eat_0", 0.3f), Boot.Clip("eat_1", 0.3f), Boot.Clip("eat_2", 0.3f) };
		pet.playerData = data.transform;
		// The stand, slide, jump and stair-jump positions are children of the rig, not of the
		// player, so they do not move with the player.
		pet.standPosition = Boot.Child(rig, "StandPosition").transform;
		pet.slidingPosition = Boot.Child(rig, "SlidingPosition", 0f, -0.6f, 0f).transform;
		pet.jumpingPostion = Boot.Child(rig, "JumpingPosition", 0f, 1.6f, 0f).transform;
		pet.stairJumpingPosition = Boot.Child(rig, "StairJumpingPosition", 0f, 0.5f, 1f).transform;
		// The same pose as both run cameras: three up, five back, tilted 15 degrees.
		pet.camera3rdPersonPosition = Boot.Child(rig, "Camera3rdPerson", 0f, 3f, -5f).transform;
		pet.camera3rdPersonPosition.localRotation = Quaternion.Euler(15f, 0f, 0f);
		// Both cameras carry the MainCamera tag. The alt camera is switched off, so only the main
		// one is active at first.
		pet.mainCam = RunCamera(rig, "Main Camera");
		pet.altCam = RunCamera(rig, "Alt Camera");
		pet.altCam.gameObject.SetActive(false);
		pet.screenMask = Hidden(rig, "ScreenMask");
		pet.handController = Hand(rig);

		GameObject hudObject = new GameObject("HUD");
		HUD hud = hudObject.AddComponent<HUD>();
		hud.meterTex = Boot.Tex("meterTex", 128, 256);
		Boot.Art(hud).textStyle = new GUIStyle();
		hud.glowParticleCollection = Boot.Child(hudObject.transform, "GlowParticles").transform;
		Boot.Child(hud.glowParticleCollection, "Glow").AddComponent<ParticleEmitter>();

		GameObject shadow = new GameObject("Shadow");
		Boot.Look(shadow, "shadow");
		Follower follower = shadow.AddComponent<Follower>();
		follower.target = player.transform;
		follower.speed = 10f;
		GameObject gyroDisplay = new GameObject("GyroDisplay");
		Boot.Look(Boot.Child(gyroDisplay.transform, "Device"), "gyro_device");
		GameObject indicator = new GameObject("GravityIndicator");
		Boot.Look(indicator, "gravity_indicator");
		gyroDisplay.AddComponent<GyroSync>().gravIndicator = indicator.transform;
	}

	/// <summary>
	/// Builds a child whose look has its own name and switches it off. The engine skips inactive
	/// objects when it awakens a finished build, so their behaviours get Awake only when they are
	/// first switched on.
	/// </summary>
	static GameObject Hidden(Transform parent, string name)
	{
		GameObject go = Boot.Child(parent, name);
		Boot.Look(go, name);
		go.SetActive(false);
		return go;
	}

	/// <summary>
	/// Both run cameras are built here with the same pose and a far clip plane of 500. They differ
	/// only in name and in which one is active.
	/// </summary>
	static Camera RunCamera(Transform rig, string name)
	{
		GameObject go = Boot.Child(rig, name, 0f, 3f, -5f);
		go.transform.localRotation = Quaternion.Euler(15f, 0f, 0f);
		go.tag = "MainCamera";
		Camera camera = go.AddComponent<Camera>();
		camera.farClipPlane = 500f;
		return camera;
	}

	// The three forms are the player's first children, in PetType order; only the chosen one is switched on.
	static void PetForm(Transform player, string name)
	{
		GameObject form = Boot.Child(player, name);
		form.AddComponent<Animator>();
		AudioSource runLoop = form.AddComponent<AudioSource>();
		// The clip name follows the form, for example "Rabbit_run_loop".
		runLoop.clip = Boot.Clip(name + "_run_loop");
		Boot.Child(form.transform, name + "Mesh").AddComponent<SkinnedMeshRenderer>();
		Boot.Child(form.transform, "Head", 0f, 1f, 0.2f).AddComponent<AttachmentPoint>().equipSlotType = Costume.CostumePiece.EquipSlot.Head;
		Boot.Child(form.transform, "Back", 0f, 0.7f, -0.3f).AddComponent<AttachmentPoint>().equipSlotType = Costume.CostumePiece.EquipSlot.Back;
		// The run forms add a Hand attachment point, which the menu pets lack.
		Boot.Child(form.transform, "Hand", 0.3f, 0.4f, 0.3f).AddComponent<AttachmentPoint>().equipSlotType = Costume.CostumePiece.EquipSlot.Hand;
		Boot.Child(Boot.Child(form.transform, "WindTrails").transform, "Trail").AddComponent<TrailRenderer>();
		form.SetActive(false);
	}

	static HandController Hand(Transform rig)
	{
		// The hand starts at the same spot as offScreenPoint, ten units behind the rig. Its three
		// points are children of the rig, not of the hand, so they stay fixed while the hand
		// moves.
		GameObject go = Boot.Child(rig, "Hand", 0f, 1.5f, -10f);
		go.AddComponent<AudioSource>();
		HandController hand = Boot.Art(go.AddComponent<HandController>());
		hand.handAnimator = Boot.Child(go.transform, "HandModel").AddComponent<Animator>();
		Boot.Look(hand.handAnimator.gameObject, "hand");
		hand.visiblePoint = Boot.Child(rig, "HandVisiblePoint", 0f, 1.5f, -2.5f).transform;
		hand.grabPoint = Boot.Child(rig, "HandGrabPoint", 0f, 0.8f, -0.5f).transform;
		hand.offScreenPoint = Boot.Child(rig, "HandOffScreenPoint", 0f, 1.5f, -10f).transform;
		return hand;
	}
}
