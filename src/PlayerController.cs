/*
 * Runs the player pet in an endless runner: each frame, Update reads touch or gyro input, places
 * the pet between two lanes, advances the jump, slide or stair-jump timeline, ticks active
 * power-ups and raises the run speed. Physics collisions feed the same state. Walls and liquid
 * kill. Half walls and failed turns count as hits, and a second hit while the first is still
 * active kills. Food fills the power-up meter, and tagged markers start turns, transitions and
 * stair jumps. Death opens the continue screen, and Continue restores the runner. Control can pass
 * to a FallingPetController and back, and an alternate camera is blended between fixed viewpoints
 * while a camera move runs.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PlayerController : MonoBehaviour {

    public enum CollisionState {
        Standing,
        Jumping,
        Sliding,
        StairJumping,
    }
    public enum CameraState {
        To3rd,
        To1st,
        ToFall,
        NotMoving,
    }
    public enum TurnState {
        None,
        Left,
        Right,
        Transition,
        TransitionEnd,
    }
    public enum DeathType {
        Hit,
        Caught, 
        Stuck,
    }
    /// <summary>
    /// Callback raised by TripResponses after a half-wall collision and after a turn attempt that
    /// finds no fitting marker outside turn protection; its bool result is ignored.
    /// </summary>
    public delegate bool TripEvent();
    public TripEvent tripEventHandler;

	/// <summary>
	/// Set by the first instance whose Start runs and never replaced by later ones;
	/// GetDeltaPosition and the autoTurn branch read it instead of this.
	/// </summary>
	public static PlayerController playerController;

    /// <summary>
    /// Doubled by each Continue call, so the cost before any upgrade discount runs 1, 2, 4, 8 and
    /// so on.
    /// </summary>
    public int continueBaseCost = 1;
    private FallingPetController fallingPetController;
    public HandController handController;
    public Animator playerAnimation;

    public PetSelector.PetType petType = PetSelector.PetType.Chinchilla;

    public Transform camera3rdPersonPosition;
    public Transform cameraFallPosition;
	/// <summary>
	/// Physics layers that HandleState assigns to this object during the middle part of a slide or
	/// jump, presumably so the pet passes obstacles set up to ignore that layer.
	/// </summary>
	public const int STANDING_LAYER = 11;
	public const int SLIDING_LAYER = 12;
	public const int JUMPING_LAYER = 13;

    public CameraAttachment transitionCameraAttachment;
    public Animator transitionAnimator;

    /// <summary>
    /// Anything but NotMoving makes Update call HandleCamState each frame until the blend reaches
    /// its target.
    /// </summary>
    public CameraState cameraMoveState = CameraState.NotMoving;
    public Camera altCam;
    public Camera mainCam;

    public GameObject shield;
    public Magnet magnet;
    public GameObject dashWind;
    public GameObject suctionWind;

    public GameObject screenMask;

    public int coinCount;
    public int treatCount;
    public CollisionState collisionState = CollisionState.Standing;
    /// <summary>
    /// Length in seconds of a full jump or slide; HandleState divides elapsed time by it, so 0.9 s
    /// maps to t from 0 to 1.
    /// </summary>
    public float stateDuration = 0.9f;
    /// <summary>
    /// Stair jumps end after this many seconds, and Start divides the stand-to-stair-jump distance
    /// by it to get stairJumpSpeed.
    /// </summary>
    public float stairJumpDuration = 1.09375f;
    public float turnProtectionDuration = 2f;
    /// <summary>
    /// While StairJumping, Speed returns this value instead of speed, so the pet covers the gap
    /// between the two marker transforms in exactly stairJumpDuration seconds.
    /// </summary>
    private float stairJumpSpeed = 1f;
    private float cameraMoveStart = 0f;
    private float cameraMoveDuration = 1f;
    private Transform cameraFromTransform;
    public Costume.CostumePiece backItem;
    public Costume.CostumePiece headItem;

    public TurnState turnState = TurnState.None;


    public bool autoTurn = false;
    public bool invincible = false;
    public bool partialInvincible = false;
    /// <summary>
    /// Set on a successful turn; for turnProtectionDuration seconds afterwards, further turn
    /// attempts that find no marker cost no hit.
    /// </summary>
    public bool turnProtection = false;
    public bool lockJumping = false;
    public bool lockSliding = false;
    public bool lockSpeed = false;
    
	public Transform turnPoint;
    public float turnDistanceAllowance = 2f;
    private float stateStart;
    private float turnProtectionStart = 0f;
    public float playerHeight;
    private bool paused = false;

    /// <summary>
    /// Lane bounds along transform.right; xPercent 0 puts the pet at leftX and 1 at rightX.
    /// </summary>
    private float leftX = -1.5f, rightX = 1.5f;
    /// <summary>
    /// Horizontal position as a fraction from 0 to 1, where 0.5 is centre; mobile input overwrites
    /// it every frame from the gyro roll.
    /// </summary>
    private float xPercent = 0.5f;
    /// <summary>
    /// Upper limit for speed; it rises by 0.1 per second while not invincible and is clamped
    /// between HIT_SPEED and eleven times HIT_SPEED, 2 to 22 with the defaults.
    /// </summary>
    public float MAX_SPEED = 5;
    public float HIT_SPEED = 2;
    private float speed = 5;
    /// <summary>
    /// The power-up can be activated only once meterValue reaches this value; pellets add to
    /// meterValue and a hit resets it to 0.
    /// </summary>
    private float meterMax = 100;
    /// <summary>
    /// Holds a pending first tap on the meter; a second tap within DOUBLE_TAP_THRESHOLD seconds
    /// activates the power-up, otherwise the flag clears.
    /// </summary>
    private bool firstMeterTap = false;
	private float tapTime = -100f;
    private const float DOUBLE_TAP_THRESHOLD = 0.3f;
	public float meterValue = 0;
    private PowerUpEffect playerActivatedPowerUp;

    /// <summary>
    /// Scale targets for the squash poses; only jumpingScale is applied, by HandleState during a
    /// jump.
    /// </summary>
    private Vector3 slidingScale = new Vector3(1f, 0.5f, 1f);
    private Vector3 jumpingScale = new Vector3(0.75f, 1f, 1f);

    public ParticleSystem foodEatParticles;
    public ParticleSystem runParticles;
    public Material[] pelletParticleMaterials;
    public AudioSource audio;
    public AudioSource foodAudio;
    public AudioSource powerUpAudio;
    public AudioSource powerUpLoop;
    
	public AttachmentPoint[] equipSlots;
    public Transform slidingPosition;
    public Transform jumpingPostion;
    public Transform standPosition;
    public Transform stairJumpingPosition;
    public SkinnedMeshRenderer petRenderer;
    public bool dead;
    public bool halfDead = false;
    /// <summary>
    /// After a hit the pet stays halfDead for this many seconds; another hit in that window kills
    /// it, and when it expires Update sends the hand away.
    /// </summary>
    private const float halfDeadDuration = 8.5f;
    private float halfDeadStart = -8.5f;
    public float transitionStart;
    public float transitionCenterDuration = 0.4f;
    public Transform playerContainer;
    public Transform playerData;
    /// <summary>
    /// Target for TurnContainer, which rotates playerContainer toward it while rotating is true.
    /// </summary>
    private Quaternion playerContainerTargetRotation;
    private bool rotating = false;
    public bool waitingOnContinue = false;

    public AudioClip runLoop;
    public AudioClip slideSound;
    public AudioClip jumpSound;
    public AudioClip thudSound;
    public AudioClip tripSound;
    public AudioClip glueSound;
    public AudioClip[] eatClips;
    public AudioClip powerUpActivate;
    public AudioClip powerUpFull;
    public AudioClip powerUpPickup;

    public GameObject windTrailCollection;

    
    /// <summary>
    /// Power-ups currently running; HandlePowerUp ticks them and removes finished ones, and
    /// IsPowerUpTypeActive finds at most one entry per type by returning the first match.
    /// </summary>
    private List<PowerUpEffect> powerUps = new List<PowerUpEffect>();
    public float Speed {
        // Returns 0 while paused, disabled (for example while the falling pet has control) or
        // dead, so anything that moves by this value stops too.
        get {
            if (!paused && enabled && !dead) {
                if (collisionState == CollisionState.StairJumping) {
                    return stairJumpSpeed;
                }
                else
                    return speed; 
            }
            else 
                return 0f;
        }
        set { speed = value; }
    }
    void Start () {
        // Every FallingPetController use below depends on this component; IsFalling,
        // PrepareForFall and the hand-off methods read it without a null check, while GetFallWidth
        // and GetFallHeight return 0 when it is missing.
        fallingPetController = GetComponent<FallingPetController>();
        if (playerAnimation == null) {
            playerAnimation = GetComponentInChildren<Animator>();
        }
        if (handController == null) {
            handController = FindObjectOfType(typeof(HandController)) as HandController;
        }
        // Runs before equipSlots and the particle systems are read anywhere else, because it fills
        // them from the active pet's children.
        InitializePetSelection();
        speed = MAX_SPEED;
        Input.gyro.enabled = true;
		if (playerController == null) {
			playerController = this;
        }
        if (transform.parent != null && playerContainer == null) {
            playerContainer = transform.parent;
        }
        // Example: if the stair-jump marker is 2.1875 units from the stand marker, stairJumpSpeed
        // is 2.1875 / 1.09375 = 2 units per second.
        stairJumpSpeed = (stairJumpingPosition.position - standPosition.position).magnitude / stairJumpDuration;
	}
    /// <summary>
    /// Direction of travel: along the stand-to-stair-jump line during a stair jump, otherwise the
    /// forward of the shared instance's playerData flattened onto the ground plane (not normalised,
    /// so its length shrinks if playerData tilts).
    /// </summary>
    public Vector3 GetDeltaPosition() {
        if (collisionState == CollisionState.StairJumping) {
            return Vector3.Normalize(stairJumpingPosition.position - standPosition.position);
        }
        return new Vector3(playerController.playerData.forward.x, 0, playerController.playerData.forward.z);
    }
	public Transform GetPetTransform(PetSelector.PetType petType) {
        // Each pet form is the child whose index equals the pet type's enum value, so the child
        // order must match the enum order.
        int formIndex = Mathf.Clamp((int)petType, 0, transform.childCount);
		return transform.GetChild(formIndex);
	}
    /// <summary>
    /// Passes through to the falling controller and returns 0 when there is none, as GetFallHeight
    /// does.
    /// </summary>
    public float GetFallWidth(float t) {
        if (fallingPetController != null) {
            return fallingPetController.GetMoveDistance(t);
        }
        else {
            return 0f;
        }
    }
    public float GetFallHeight(float t) {
        if (fallingPetController != null) {
            return fallingPetController.GetHeight(t);
        }
        else {
            return 0f;
        }
    }
    private void InitializePetSelection() {
		// Only the selected form is activated here; the other forms keep whatever active state
		// they have in the scene.
		Transform petTransform = GetPetTransform(PetSelector.selectedPetType);
		petTransform.gameObject.SetActive (true);
		// Collected from all children, so the later attach calls and the hand slot search see
		// slots on every form.
		equipSlots = GetComponentsInChildren<AttachmentPoint> ();
		playerAnimation = petTransform.GetComponentInChildren<Animator> ();
        petRenderer = petTransform.GetComponentInChildren<SkinnedMeshRenderer>();
        if (ColorPicker.selectedTexture != null) {
            SetSkin(ColorPicker.selectedTexture);
        }
		ParticleSystem[] particleSystems = transform.GetComponentsInChildren<ParticleSystem>();
		// Assumes the eat particles are the first ParticleSystem found in the hierarchy and the
		// run particles the second; reordering children swaps their roles.
		foodEatParticles = particleSystems [0];
		runParticles = particleSystems [1];
		audio = petTransform.GetComponent<AudioSource> ();
        if (audio) {
            // The pet's own AudioSource clip becomes the run loop that PlayRunLoops restores after
            // jump and slide sounds.
            runLoop = audio.clip;
        }
        TrailRenderer trailRenderer = petTransform.GetComponentInChildren<TrailRenderer>();
        if (trailRenderer != null) {
            // The trails' parent object is what gets shown and hidden, so all trails under it
            // toggle together; they start hidden.
            if (trailRenderer.transform.parent != null) {
                windTrailCollection = trailRenderer.transform.parent.gameObject;
                HideWindTrails();
            }
            else {
                windTrailCollection = null;
            }
        }
        if (suctionWind != null) {
            // No break, so if several slots are hand slots the suction wind ends up under the last
            // one.
            for (int i = 0; i < equipSlots.Length; i++) {
                if (equipSlots[i].equipSlotType == Costume.CostumePiece.EquipSlot.Hand) {
                    suctionWind.transform.position = equipSlots[i].transform.position;
                    suctionWind.transform.parent = equipSlots[i].transform;
                }
            }
        }
        // Must follow the equipSlots assignment, since AttachItem uses this controller's cached
        // slots.
        if (PetSelector.selectedCostume != null) {
            AttachCostume(PetSelector.selectedCostume, transform);
        }
    
	}
    public void SetSkin(Texture2D tex) {
        if (petRenderer != null) {
            // Accessing material gives this renderer its own material instance, so the texture
            // change does not affect other renderers sharing the asset.
            petRenderer.material.mainTexture = tex;
        }
        else {
            Debug.Log("petRenderer null");
        }
    }
    public static void AttachCostume(Costume costume, Transform parentObject) {
        // A null costume strips every slot instead of attaching anything.
        if (costume == null) {
            RemoveCostume(parentObject);
        }
        else {
            // Loads the pieces first so each has a loadedGameObject for AttachItem to parent.
            costume.LoadAllPieces();
            for (int i = 0; i < costume.costumePieces.Length; i++) {
                AttachItem(costume.costumePieces[i], parentObject.transform);
            }
        }
    }
    public static void AttachItem(Costume.CostumePiece item, Transform parentObject) {
        PlayerController pc = parentObject.GetComponent<PlayerController>();
        // Uses the controller's cached slots when the parent has one, otherwise searches the
        // parent's children, which lets menu previews without a controller share this code.
        AttachmentPoint[] slots = pc != null ? pc.equipSlots : parentObject.GetComponentsInChildren<AttachmentPoint>();
        for (int i = 0; i < slots.Length; i++) {
            // Only the first slot whose type matches receives the item; the method returns right
            // after.
            if (item.equipSlot == slots[i].equipSlotType) {
                if (slots[i].equipment != null) {
                    // The object already in the slot is destroyed before being replaced, so a slot
                    // holds one item at a time.
                    Destroy(slots[i].equipment);
                    slots[i].equipment = null;
                }
                slots[i].equipment = item.loadedGameObject;
                // Snaps the item to the slot, aligns it with the parent's facing, then parents it
                // so it follows the slot's bone.
                item.loadedGameObject.transform.position = slots[i].transform.position;
                item.loadedGameObject.transform.forward = parentObject.transform.forward;
                item.loadedGameObject.transform.parent = slots[i].transform;
                return;
            }
        }
    }
    /// <summary>
    /// Destroys the equipment in every slot of the target and clears the references.
    /// </summary>
    public static void RemoveCostume(Transform parentObject) {
        PlayerController pc = parentObject.GetComponent<PlayerController>();
        AttachmentPoint[] slots = pc != null ? pc.equipSlots : parentObject.GetComponentsInChildren<AttachmentPoint>();
        for (int i = 0; i < slots.Length; i++) {
            if (slots[i].equipment != null) {
                Destroy(slots[i].equipment);
                slots[i].equipment = null;
            }
        }
    }
    public bool IsFalling() {
        // True only between GiveControlToFallingPet and ResumeControl, when the falling controller
        // runs and this component is disabled.
        return fallingPetController.enabled && !this.enabled;
    }
    /// <summary>
    /// Called before the hand-off: positions the falling pet and hides the hand and run particles
    /// while the fall plays.
    /// </summary>
    public void PrepareForFall() {
        fallingPetController.PositionPet();
        handController.Hide();
        HideRunParticles();
    }
    public void GiveControlToFallingPet(ThingMover thingMover) {
        // Disabling this component stops Update, and Speed then returns 0.
        this.enabled = false;
        fallingPetController.enabled = true;
        fallingPetController.Begin(thingMover);
    }
    public void ResumeControl() {
        // Reverses the hand-off and clears paused, which a transition may have set, so input and
        // movement resume at once.
        this.enabled = true;
        fallingPetController.enabled = false;
        playerAnimation.Play("run");
        paused = false;
        handController.Show();
        ShowRunParticles();
    }
    // Update is called once per frame
    void Update () {
        // Camera blending runs even while dead or paused so a started move always completes.
        if (cameraMoveState != CameraState.NotMoving) {
            HandleCamState();
        }
        if (turnProtection && Time.time >= turnProtectionStart + turnProtectionDuration) {
            turnProtection = false;
        }
        // Order matters: input sets xPercent, positioning applies it, and only then the state
        // timeline adjusts height and scale for the frame.
        if (!dead && !paused)
        {
            HandleInput();
            HandlePositioning();
            HandleState();
            HandlePowerUp();

            if (!invincible) {
                // Both limits creep up by 0.1 per second; speed is clamped by MAX_SPEED, so after
                // a hit lowers speed it climbs back at that rate. Example: with HIT_SPEED 2,
                // MAX_SPEED stops at 22.
                MAX_SPEED = Mathf.Clamp(MAX_SPEED + Time.deltaTime * 0.1f, HIT_SPEED, HIT_SPEED * 11f);
                speed = Mathf.Clamp(speed + Time.deltaTime * 0.1f, HIT_SPEED, MAX_SPEED);
            }
            // The half-dead window ends 8.5 s after the last hit that started it, and the hand
            // leaves.
            if (halfDead && Time.time > halfDeadStart + halfDeadDuration)
            {
                halfDead = false;
                handController.Leave();
            }
        }
        else if (collisionState == CollisionState.Jumping) {
            HandleState();
        }
        
	}
    void HandleInput() {
        // During a turn transition steering is ignored and the pet drifts back to centre at one
        // full lane fraction per second.
        if (turnState == TurnState.Transition) {
            xPercent = Mathf.MoveTowards(xPercent, 0.5f, Time.deltaTime);
            return;
        }
        MobileInput();
    }
    void PCInput() {
        // Clicking the left mouse button while the right one is held adds five treats.
        if (Input.GetMouseButtonDown(0) && Input.GetMouseButton(1)) {
            GameStats.AddTreat(5);
        }
        if (collisionState == CollisionState.Standing) {
            // The S key is polled with GetKey, so holding it retries the slide every frame; Slide
            // itself refuses unless standing.
            if (Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKey(KeyCode.S)) {
                if(!playerAnimation.GetBool("Trip")) {
                    Slide();
                }
            }
        }
        if (collisionState != CollisionState.Jumping) {
            if (Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKey(KeyCode.W)) {
                if(!playerAnimation.GetBool("Trip")) {
                    Jump();
                }
            }
        }
        
        if (Input.GetKeyDown(KeyCode.Q)) {
            TurnLeft();
        }
        
        if (Input.GetKeyDown(KeyCode.E)) {
            TurnRight();
        }
        
        Vector3 touchPosition = Input.mousePosition;
        // Flips the mouse y so it matches the top-left origin of the rectangle that
        // HUD.GetMeterRect returns.
        touchPosition.y = Screen.height - touchPosition.y;
        if (Input.GetMouseButtonDown(0)) {
            if (HUD.GetMeterRect().Contains(touchPosition)) {
                if (firstMeterTap) {
                    firstMeterTap = false;
                    ActivatePowerUp();
                } else {
					firstMeterTap = true;
					tapTime = Time.time;
                }
            }
	    }
	    // A first tap left unanswered for more than 0.3 s is forgotten.
	    if (firstMeterTap && Time.time > tapTime + DOUBLE_TAP_THRESHOLD) {
            firstMeterTap = false;
        }


        if (Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A)) {
			xPercent = Mathf.Clamp01(xPercent - Time.deltaTime * 2f);
        }
        else if (Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKey(KeyCode.D)) {
			xPercent = Mathf.Clamp01(xPercent + Time.deltaTime * 2f);
        }
        else if (xPercent > 0.5f) {
            xPercent = Mathf.Clamp(xPercent - Time.deltaTime * 0.75f, 0.5f, 1.0f);
        }
        else if (xPercent < 0.5f) {
            xPercent = Mathf.Clamp(xPercent + Time.deltaTime * 0.75f, 0f, 0.5f);
        }
    }
    void MobileInput() {
        bool validTap = false;
        bool tappedMeter = false;
        if (Input.touchCount > 0) {
            Vector2 tapPos;
            // Only the start of a touch counts as a meter tap, so holding a finger down does not
            // keep toggling firstMeterTap.
            if (TouchInputManager.touchInputManager.DidTouchStart(out tapPos)) {
                if (HUD.GetMeterRect().Contains(tapPos)) {
                    if (firstMeterTap) {
                        validTap = true;
                        tappedMeter = true;
                        ActivatePowerUp();
                        firstMeterTap = false;
                    }
                    else {
                        firstMeterTap = true;
                        tapTime = Time.time;
                    }
                }
            }
            // validTap and tappedMeter are set but not read later in this method.
            Vector2 swipeStart = TouchInputManager.touchInputManager.GetLastSwipeStart();
            if (HUD.GetMeterRect().Contains(swipeStart)) {
                tappedMeter = true;
            }
        }
        
        // Same 0.3 s expiry for a pending meter tap as on the keyboard path.
        if (Time.time > tapTime + DOUBLE_TAP_THRESHOLD) {
            firstMeterTap = false;
        }
        
        
        // Steering on mobile comes only from tilt: xPercent is 1 minus the gyro roll, so a roll of
        // 0.25 places the pet at 0.75 across.
        xPercent = 1 - GyroManager.gyroManager.GetRoll();
    }
    void HandlePositioning() {
		// Lane endpoints are leftX and rightX along the pet's right axis, measured from the world
		// origin, with height taken from the stand marker. Example: xPercent 0.75 gives 0.75 units
		// along right.
		Vector3 start = transform.right * leftX;
        Vector3 end = transform.right * rightX;
        start.y = standPosition.position.y;
        end.y = standPosition.position.y;
        transform.position = Vector3.Lerp(start, end, xPercent);
    }
    public void SetCameraMovement(Transform fromTransform, CameraState destinationState, float duration) {
        // A null start transform is ignored, so no camera move begins and the main camera stays
        // active.
        if (fromTransform != null) {
            cameraMoveDuration = duration;
            cameraFromTransform = fromTransform;
            cameraMoveStart = Time.time;
            cameraMoveState = destinationState;
            SetAltCameraActive(true);
            // The alternate camera starts at the given pose and replaces the main camera until
            // EndCamMovement swaps them back.
            altCam.transform.position = fromTransform.position;
            altCam.transform.rotation = fromTransform.rotation;
        }
    }
    /// <summary>
    /// Moves all four pose markers under a new parent at once so their relative offsets stay
    /// consistent.
    /// </summary>
    void ReParentRelativePositions(Transform newParent) {
        standPosition.parent = newParent;
        slidingPosition.parent = newParent;
        jumpingPostion.parent = newParent;
        stairJumpingPosition.parent = newParent;
    }
    private void EndCamMovement() { 
        cameraMoveState = CameraState.NotMoving;
        SetAltCameraActive(false);
    }
    private void SetAltCameraActive(bool makeActive) {
        altCam.gameObject.SetActive(makeActive);
        mainCam.gameObject.SetActive(!makeActive);
    }
    private void HandleCamState() {
        if (cameraMoveState == CameraState.NotMoving) {
            return;
        }
        // Normalised progress of the blend; a zero duration jumps straight to the end. Example:
        // duration 1 s, 0.25 s elapsed gives t = 0.25.
        float t = cameraMoveDuration > 0f ? Mathf.Clamp01((Time.time - cameraMoveStart) / cameraMoveDuration) : 1f;
        switch (cameraMoveState) {
            case CameraState.To1st:
                // Blends from the start pose to the pet's own transform, the first-person view.
                altCam.transform.position = Vector3.Lerp(cameraFromTransform.position, transform.position, t);
                altCam.transform.rotation = Quaternion.Lerp(cameraFromTransform.rotation, transform.rotation, t);
                // Each case hands control back to the main camera once the blend reaches its
                // target.
                if (t >= 1f) {
                    EndCamMovement();
                }
                break;
            case CameraState.To3rd:
                altCam.transform.position = Vector3.Lerp(cameraFromTransform.position, camera3rdPersonPosition.position, t);
                altCam.transform.rotation = Quaternion.Lerp(cameraFromTransform.rotation, camera3rdPersonPosition.rotation, t);
                if (t >= 1f) {
                    EndCamMovement();
                }
                break;
            case CameraState.ToFall:
                altCam.transform.position = Vector3.Lerp(cameraFromTransform.position, cameraFallPosition.position, t);
                altCam.transform.rotation = Quaternion.Lerp(cameraFromTransform.rotation, cameraFallPosition.rotation, t);
                if (t >= 1f) {
                    EndCamMovement();
                }
                break;
        }

    }
    void HandleState() {
        // Normalised time through the current move, with t = 1 after stateDuration seconds; the
        // cut points below are fractions of it.
        float t = Time.time - stateStart;
        t /= stateDuration;
        switch (collisionState) {
            case CollisionState.Sliding:
				// Between 20% and 80% of a slide the pet sits on the sliding layer; after 80% it
				// returns to standing and the run loop restarts. With 0.9 s, the low window is
				// 0.18 s to 0.72 s.
				if (t > 0.2f && t < 0.8f) {
					if (gameObject.layer != SLIDING_LAYER) {
						gameObject.layer = SLIDING_LAYER;
					}
                }
                else if (t > 0.8f) {
					if (gameObject.layer != STANDING_LAYER) {
						gameObject.layer = STANDING_LAYER;
                        PlayRunLoops();
					}
				}
				// Height lowers to the sliding marker over the first 20% and rises back over the
				// last 20%, then Stand ends the slide.
				if (t <= 0.2f) {
					transform.position = new Vector3(transform.position.x, Mathf.Lerp(standPosition.position.y, slidingPosition.position.y, t / 0.2f), transform.position.z);
                }
                else if (t >= 0.8f) {
                    transform.position = new Vector3(transform.position.x, Mathf.Lerp(standPosition.position.y, slidingPosition.position.y, 1f - (t-0.8f)/0.2f), transform.position.z);
                    if (t >= 1f)
                        Stand();
                }                
                break;
            case CollisionState.Jumping:
				// The jumping layer covers 30% to 70% of the jump, with run particles hidden. When
				// it ends, particles return (unless dead) and the run loop restarts.
				if (t > 0.3f && t < 0.7f) {
					if (gameObject.layer != JUMPING_LAYER) {
                        gameObject.layer = JUMPING_LAYER;
                        HideRunParticles();
					}
                }
                else if (t > 0.7f) {
					if (gameObject.layer != STANDING_LAYER) {
                        gameObject.layer = STANDING_LAYER;
                        if (!dead) {
                            ShowRunParticles();
                        }
                        PlayRunLoops();
					}
				}
                if (t < 0.4f) {
                    // Rises to the jump marker by t = 0.3 and holds there until t = 0.4, since
                    // Lerp clamps values above 1 while scaling toward jumpingScale.
                    transform.position = new Vector3(transform.position.x, Mathf.Lerp(standPosition.position.y, jumpingPostion.position.y, t / 0.3f), transform.position.z);
                    transform.localScale = Vector3.Lerp(Vector3.one, jumpingScale, t/0.3f);
                }
                else if (t >= 0.4f) {
                    // Descends over the remaining 60% of the jump. Example: at t = 0.7 the factor
                    // is 1 - 0.3/0.6 = 0.5, halfway down; Stand ends the jump at t = 1.
                    transform.position = new Vector3(transform.position.x, Mathf.Lerp(standPosition.position.y, jumpingPostion.position.y, 1f - (t-0.4f)/0.6f), transform.position.z);
                    transform.localScale = Vector3.Lerp(Vector3.one, jumpingScale, 1f - (t - 0.4f) / 0.6f);
                    if (t >= 1f)
                        Stand();
                }
                break;
            case CollisionState.Standing:
				break;
            case CollisionState.StairJumping:
                // Stair jumps only wait out stairJumpDuration here; their motion comes from Speed
                // and GetDeltaPosition.
                float t2 = Mathf.Clamp01((Time.time - stateStart) / stairJumpDuration);
				if (t2 >= 1f)
					Stand();
                break;

        }
    }
    /// <summary>
    /// clearHits also clears the hit and death animator flags and forces the run animation, which
    /// Continue needs after a death pose.
    /// </summary>
    void Stand(bool clearHits = false) {
        playerAnimation.SetBool("Jump", false);
        playerAnimation.SetBool("Slide", false);
        if(clearHits) {
            playerAnimation.SetBool("WallHit1", false);
			playerAnimation.SetBool("Trip", false);
			playerAnimation.SetBool("Caught", false);
			playerAnimation.SetBool("Stuck", false);
            playerAnimation.Play("run");
        }
        // Resets the timeline clock so the next move starts at t = 0.
        ChangeState(CollisionState.Standing);
    }
    public void Slide() {
		// Slides can start only from Standing, not mid-jump, and not while tripping or locked.
		if (!lockSliding && !playerAnimation.GetBool("Trip") && collisionState == CollisionState.Standing) {
			playerAnimation.SetBool ("Slide", true);
			ChangeState (CollisionState.Sliding);
            PlaySlideSound();
        }
    }
	public void Jump() {
		// Jumps are allowed from Standing, Sliding or StairJumping; ChangeState restarts the
		// timeline, so a slide breaks into a jump.
		if (!lockJumping && !playerAnimation.GetBool("Trip") && collisionState != CollisionState.Jumping) {
			playerAnimation.SetBool ("Jump", true);
			ChangeState (CollisionState.Jumping);
            PlayJumpSound();
        }
    }
	/// <summary>
	/// Ignores lockJumping and trip state, because a jump marker forces the hop.
	/// </summary>
	void StairJump() {
		playerAnimation.Play ("stairhop");
        PlayJumpSound();    
        ChangeState (CollisionState.StairJumping);
	}
    public void TurnLeft() {
        // Ignored mid-transition so one turn cannot be stacked on another.
        if (turnState == TurnState.Transition) {
            return;
        }
        Transform legalTurnMarker = TestForTurnMarker();
        bool isLegalTurn = false;
        if (legalTurnMarker != null) {
            // A left turn accepts left or T-junction markers; the marker is switched off so it
            // cannot match again, and protection starts.
            if (legalTurnMarker.CompareTag("LeftTurn") || legalTurnMarker.CompareTag("TTurn")) {
                turnState = TurnState.Left;
                turnPoint = legalTurnMarker;
                legalTurnMarker.gameObject.SetActive(false);
                isLegalTurn = true;
                turnProtection = true;
                turnProtectionStart = Time.time;

            }
        }
        // A turn with no fitting marker counts as a hit and fires trip responses, unless a recent
        // valid turn still grants protection.
        if (!isLegalTurn) {
            if (!turnProtection) {
                TakeHit();
                TripResponses();
            }
        }
    }
    /// <summary>
    /// Used by autoTurn with the collided marker; the tag check and turn protection are both
    /// bypassed.
    /// </summary>
    public void TurnLeft(Transform pivot) {
        if (pivot != null) {
            turnState = TurnState.Left;
            turnPoint = pivot;
            turnPoint.gameObject.SetActive(false);
        }
    }
    public void TurnRight() {
        if (turnState == TurnState.Transition) {
            return;
        }
        Transform legalTurnMarker = TestForTurnMarker();
        bool isLegalTurn = false;
        if (legalTurnMarker != null) {
            // Mirrors TurnLeft, accepting right or T-junction markers.
            if (legalTurnMarker.CompareTag("RightTurn") || legalTurnMarker.CompareTag("TTurn")) {
                turnState = TurnState.Right;
                turnPoint = legalTurnMarker;
                legalTurnMarker.gameObject.SetActive(false);
                isLegalTurn = true;
                
                turnProtection = true;
                turnProtectionStart = Time.time;
            }
        }
        if (!isLegalTurn) {
            if (!turnProtection) {
                TakeHit();
                TripResponses();
            }
        }
    }
    /// <summary>
    /// Unlike the left overload, a null pivot here throws at SetActive.
    /// </summary>
    void TurnRight(Transform pivot) {
        turnState = TurnState.Right;
        turnPoint = pivot;
        turnPoint.gameObject.SetActive(false);
    }
    void TripResponses() {
        if (tripEventHandler != null) {
            tripEventHandler();
        }
    }
    /// <summary>
    /// Pausing makes Speed return 0 and stops input and state updates until EndTransition.
    /// </summary>
    public void InitiateTransition() {
        
        transitionStart = Time.time;
        turnState = TurnState.Transition;
        paused = true;
    }
    public void EndTransition() {
        paused = false;
        turnState = TurnState.None;
        turnPoint = null;
    }
    
    PowerUpEffect CreatePowerUpFromType(PetSelector.PowerUpType powerUpType) {
        
        switch (powerUpType) {
            case PetSelector.PowerUpType.Shield:
                // Strength and duration of each player power-up scale with its upgrade slot; Treat
                // and any other type produce null, which ApplyPowerUp ignores.
                return new PowerUpEffectShield(Time.time, PowerUpEffectShield.HitsBasedOnUpgradeLevel(GameStats.GetUpgradeLevel(2)),
                    PowerUpEffectShield.DurationBasedOnUpgradeLevel(GameStats.GetUpgradeLevel(2)), true);
            case PetSelector.PowerUpType.Slow:
                return new PowerUpEffectSlow(Time.time, PowerUpEffectSlow.DurationBasedOnUpgradeLevel(GameStats.GetUpgradeLevel(3)), true);
            case PetSelector.PowerUpType.Dash:
                return new PowerUpEffectFast(Time.time, PowerUpEffectFast.DurationBasedOnUpgradeLevel(GameStats.GetUpgradeLevel(4)), true);
            case PetSelector.PowerUpType.Magnet:
                return new PowerUpEffectMagnet(Time.time, PowerUpEffectMagnet.DurationBasedOnUpgradeLevel(GameStats.GetUpgradeLevel(5)), true);
        }
        return null;
    }
    void ActivatePowerUp() {
        // Activation needs a full meter; the meter is not drained here but reset in HandlePowerUp
        // when the activated power-up finishes, or at once by a hit or EndPowerUps.
        if (meterValue >= meterMax) {
            int index = IsPowerUpTypeActive(PetSelector.selectedPowerUp);
            // If the selected type is already running, for example from a pickup, it is refreshed
            // instead of being added twice, and playerActivatedPowerUp keeps its old value.
            if (index < 0) {
                playerActivatedPowerUp = CreatePowerUpFromType(PetSelector.selectedPowerUp);
                ApplyPowerUp(playerActivatedPowerUp);
            }
            else {
                powerUps[index].Refresh();
            }
            if (powerUpAudio) {
                powerUpAudio.Stop();
                powerUpAudio.clip = powerUpActivate;
                powerUpAudio.Play();
            }
        }
    }
    void ApplyPowerUp(PowerUpEffect newPowerUp) {
        if (newPowerUp != null) {
            // Dash and Slow exclude each other, so starting one ends the other early before the
            // new one is checked for.
            EndConflictingPowerUps(newPowerUp.GetPowerUpType);
            // A type already running is refreshed, and the new instance is dropped without OnStart
            // being called.
            int index = IsPowerUpTypeActive(newPowerUp.GetPowerUpType);
            if (index >= 0) {
                powerUps[index].Refresh();
            }
            else {
                powerUps.Add(newPowerUp);
                newPowerUp.OnStart();
            }
        }
    }
    void EndConflictingPowerUps(PetSelector.PowerUpType activatingPowerUpType) {
        int index = -1;
        switch (activatingPowerUpType) {
            case PetSelector.PowerUpType.Dash:
                index = IsPowerUpTypeActive(PetSelector.PowerUpType.Slow);
                if (index >= 0) {
                    powerUps[index].EndEarly();
                }
                break;
            case PetSelector.PowerUpType.Slow:
                index = IsPowerUpTypeActive(PetSelector.PowerUpType.Dash);
                if (index >= 0) {
                    powerUps[index].EndEarly();
                }
                break;
        }
    }

    /// <summary>
    /// Returns the list index of the first running power-up of the type, or -1 when none runs.
    /// </summary>
    int IsPowerUpTypeActive(PetSelector.PowerUpType pType) {
        for (int i = 0; i < powerUps.Count; i++) {
            if (powerUps[i].GetPowerUpType == pType) {
                return i;
            }
        }
        return -1;
    }
    
    public float GetMeterPercent() {
        // Fraction of the meter filled, clamped to 0..1; a zero maximum yields 0 rather than
        // dividing by zero.
        if(meterMax != 0f){
            return Mathf.Clamp01(meterValue / meterMax);
        }
        return 0f;
    }
    public void HandlePowerUp() {
        
        // The index advances only when nothing is removed, so the element that shifts into slot i
        // after RemoveAt is still updated this frame.
        for (int i = 0; i < powerUps.Count; ) {
               
            powerUps[i].Update();
            if (powerUps[i].Finished) {
                // Only the end of the meter-activated power-up empties the meter and stops the
                // looping power-up sound.
                if(powerUps[i] == playerActivatedPowerUp) {
                    playerActivatedPowerUp = null;
                    meterValue = 0f;
                    powerUpLoop.Stop();
                }
                powerUps.RemoveAt(i);
            }
            else {
                i++;
            }
        }
    }
    Transform TestForTurnMarker() {
        float detectRadius = turnDistanceAllowance;
        // Checks a sphere of radius turnDistanceAllowance centred that far ahead along world
        // forward, limited to physics layer 16, and returns the first collider found.
        Collider[] cols = Physics.OverlapSphere(transform.position + Vector3.forward * detectRadius, detectRadius, 1 << 16);
        if (cols.Length > 0) {
            return cols[0].transform;
        }
        return null;
    }
    public float GetTurnAmount() {
        if (turnPoint == null) {
            return 0;
        }
        else {
            // Signed z distance from the pet to the turn point, 0 when no turn is pending.
            return turnPoint.position.z - transform.position.z;
        }
    }
    public void TurnFinished() {
        turnPoint = null;
        turnState = TurnState.None;
        
        // When bedroom walls are in use, finishing a turn tells the placer to switch off all walls
        // but the current one.
        if (BedroomWallPlacer.UsingBedRoomWalls) {
            BedroomWallPlacer.bedroomWallPlacer.DeactivateAllOtherWalls();
        }
    }
    /// <summary>
    /// Starts a rotation that TurnContainer then runs frame by frame.
    /// </summary>
    public void SetContainerTarget(Quaternion newTarget) {
        playerContainerTargetRotation = newTarget;
        rotating = true;
    }
    public void TurnContainer() {
        if (rotating) {
            float dot = Quaternion.Dot(playerContainer.rotation, playerContainerTargetRotation);
            // A dot of 0.9995 or more is treated as arrival and snaps exactly to the target;
            // otherwise it turns 36 degrees per second, so a 90 degree turn takes about 2.5 s.
            if (dot >= 0.9995f) {
                rotating = false;
                playerContainer.rotation = playerContainerTargetRotation;
            }
            else {
                playerContainer.rotation = Quaternion.RotateTowards(playerContainer.rotation, playerContainerTargetRotation, 36f * Time.deltaTime);
            }
        }

    }
    void ChangeState(CollisionState newState) {
        collisionState = newState;
        stateStart = Time.time;
    }
	private float GetMeterRateIncrease() {
		return GameStats.GetUpgradeLevel (0) * 0.2f + 1f;
	}
    void OnCollisionEnter(Collision collision) {
        Collider col = collision.collider;
        // Full walls kill, subject to invincibility, while level walls kill through
        // DieUnavoidable, which ignores it.
        if (col.CompareTag("Wall")) { //wall
            Die();
        }
        else if (col.CompareTag("LevelWall")) {
            DieUnavoidable();
        }
        else if (col.CompareTag("HalfWall")) { //wall (not tall enough to jump)
			// Invincibility only skips the trip sound and animation; TakeHit makes the same check
			// itself.
			if (!invincible) {
				PlayTripSound();
				playerAnimation.SetBool("Trip", true);
            }
            TakeHit();
            TripResponses();
        }
        else if (col.CompareTag("Liquid")) { //liquid (stuck, automatically die) 
            Die(true);
        }
        else if (col.CompareTag("Coin")) { //coin/treat (small amount of meter fill, small amount of currency, no score)
            // Eaten food is moved far off the track instead of destroyed.
            col.transform.position = new Vector3(0, 0, -100);
			FoodPellet foodPellet = col.gameObject.GetComponent<FoodPellet>();
			bool maxed = false;
			if (foodPellet) {
				// Records whether the meter was already full so the full sound plays only on the
				// pellet that fills it.
				maxed = meterValue >= meterMax;
				coinCount += FoodPellet.GetFoodValue (foodPellet.foodType);
				// Each pellet adds 0.5 times the rate factor from upgrade slot 0. Example: level 3
				// gives 0.5 × 1.6 = 0.8, so 125 pellets fill 100.
				meterValue = Mathf.Clamp (meterValue + 0.5f * GetMeterRateIncrease(), 0f, meterMax);
				foodEatParticles.renderer.material = pelletParticleMaterials[Mathf.Clamp (foodPellet.foodType, 0, pelletParticleMaterials.Length)];
				foodEatParticles.Play();
                if (foodAudio && !foodAudio.isPlaying) {
                    // A random eat clip plays only if the previous one has finished, so rapid
                    // pellets do not cut each other off.
                    int r = UnityEngine.Random.Range(0, eatClips.Length);
                    foodAudio.clip = eatClips[r];
					foodAudio.Play();
				}
                if (meterValue >= meterMax && !maxed) {
                    if (powerUpAudio) {
                        powerUpAudio.Stop();
                        powerUpAudio.clip = powerUpFull;
                        powerUpAudio.Play();
                    }
                }
			} else {
				Debug.Log("food not found");
			}
        }
        else if (col.CompareTag("TransitionPoint")) { //turn point
            InitiateTransition();
            // The turn point recorded is the marker that triggered the transition, along with its
            // camera attachment and animator for the transition sequence.
            turnPoint = col.collider.transform;
            transitionCameraAttachment = turnPoint.GetComponentInChildren<CameraAttachment>();
            transitionAnimator = turnPoint.GetComponentInChildren<Animator>();
        }
        else if (col.CompareTag("PowerUp")) { //power up food (refresh when hit)
            col.transform.position = new Vector3(0, 0, -100);
            PowerUpPickup powerUpPickup = col.GetComponent<PowerUpPickup>();
            if (powerUpPickup) {
                // Treat pickups go straight to the stats; every other type is applied as a pickup
                // power-up, refreshing one of the same type already running.
                if (powerUpPickup.powerUpType == PetSelector.PowerUpType.Treat) {
                    GameStats.AddTreat(1);
                }
                else {
                    ApplyPowerUp(CreatePowerUpFromType(powerUpPickup.powerUpType));
                }
            }
        }
        else if (col.CompareTag("JumpMarker")) {
			StairJump();
		}
        else if (autoTurn) {
            if (col.CompareTag("TTurn") && playerController.turnState == TurnState.None) {
                if (UnityEngine.Random.Range(0, 2) == 0) {
                    TurnRight();
                } else
                    TurnLeft();
            } else if (col.CompareTag("LeftTurn") && playerController.turnState != TurnState.Left) {
                TurnLeft(col.transform);
            } else if (col.CompareTag("RightTurn") && playerController.turnState != TurnState.Right) {
                TurnRight(col.transform);
            }
        }
    }
    void TakeHit() {
        if (invincible) {
            return;
        }
        // Partial invincibility still restarts the trip timer but neither starts the half-dead
        // window nor kills; a hit while not half-dead starts the window, empties the meter and
        // calls in the hand.
        if (!halfDead || partialInvincible) {
            if (!partialInvincible)
            {
                halfDeadStart = Time.time;
                halfDead = true;
                meterValue = 0;
                handController.Enter();
            }
            // Restarts the one-second timer that clears the Trip flag, so repeated hits extend the
            // trip.
            CancelInvoke("EndTrip");
            Invoke("EndTrip", 1f);
        }
        else
        {
            // A second hit inside the half-dead window kills.
            Die();
        }
    }
    void Die(bool stuck = false) {
        if (invincible) {
            return;
        }
        dead = true;
        EndPowerUps();
		EndTrip ();
        HideRunParticles();
        // Both death paths show the screen mask and the continue screen after the same 1.7 s
        // delay.
        Invoke("ShowScreenMask", 1.7f);
        if (stuck) {
            playerAnimation.SetBool("Stuck", true);
            PlayGlueSound();
            MainMenuUI.ShowContinueScreen(ThingMover.currentLevelType, DeathType.Stuck, PetSelector.selectedPetType, 1.7f);
        }
        else {
            // The death type follows state: Stuck for liquid, Caught with a hand grab when already
            // half-dead, otherwise Hit.
            if (!halfDead) {
                playerAnimation.SetBool("WallHit1", true);
                PlayThudSound();
                MainMenuUI.ShowContinueScreen(ThingMover.currentLevelType, DeathType.Hit, PetSelector.selectedPetType, 1.7f);
            }
            else {
                playerAnimation.SetBool("Caught", true);
                handController.Grab();
                PlayThudSound();
                MainMenuUI.ShowContinueScreen(ThingMover.currentLevelType, DeathType.Caught, PetSelector.selectedPetType, 1.7f);
            }
            
        }

    }
    /// <summary>
    /// Same ending as Die except invincibility is not checked and the outcome is always Caught.
    /// </summary>
    void DieUnavoidable() {
        dead = true;
        EndPowerUps();
        EndTrip();
        HideRunParticles();
        Invoke("ShowScreenMask", 1.7f);
        playerAnimation.SetBool("Caught", true);
        handController.Grab();
        PlayThudSound();
        MainMenuUI.ShowContinueScreen(ThingMover.currentLevelType, DeathType.Caught, PetSelector.selectedPetType, 1.7f);
    }
    public int GetContinueCost() {
        int continueUpgradeLevel = GameStats.GetUpgradeLevel(1);
        // Upgrade slot 1 reduces the cost one for one, with a floor of 1. Example: base 8 at level
        // 2 costs 6; base 1 at any level costs 1.
        int cost = continueBaseCost - continueUpgradeLevel;
        if (cost < 1)
            cost = 1;
        return cost;
    }
    public void Continue() {
        dead = false;
        halfDead = false;
        handController.Leave();
        Stand(true);
        HideScreenMask();
        // Each continue doubles the base for the next one.
        continueBaseCost *= 2;
        waitingOnContinue = true;
        // Revives into a four-second slow effect.
        ApplyPowerUp(new PowerUpEffectSlow(Time.time, 4f, false));
    }
    void EndTrip() {
        playerAnimation.SetBool("Trip", false);
    }
    public void EndPowerUps() {
        
        // Ends every running power-up early and clears the list from the front.
        while(powerUps.Count > 0) {
            powerUps[0].EndEarly();
            powerUps.RemoveAt(0);
        }
        // The meter empties only if a player-activated power-up was still running.
        if (playerActivatedPowerUp != null) {
            meterValue = 0;
            playerActivatedPowerUp = null;
        }
    }
    void ShowScreenMask() {
        screenMask.SetActive(true);
    }
    void HideScreenMask() {
        screenMask.SetActive(false);
    }
    public bool AreRunParticlesPlaying() {
        if (runParticles != null) {
            return runParticles.isPlaying;
        }
        return false;
    }
    public void HideRunParticles() {
        if (runParticles != null) {
            runParticles.Stop();
        }
    }
    public void ShowRunParticles() {
        if (runParticles != null) {
            runParticles.Play();
        }
    }
    public void HideWindTrails() {
        if (windTrailCollection != null) {
            windTrailCollection.SetActive(false);
        }
    }
    public void ShowWindTrails() {
        if (windTrailCollection != null) {
            windTrailCollection.SetActive(true);
        }
    }
    public void RollWithoutHit() {
        if (playerAnimation != null) {
            playerAnimation.Play("stumble");
        }
    }
    /// <summary>
    /// One AudioSource serves the run loop and every one-shot effect, so each Play method stops the
    /// current clip and the loop must be restarted after a jump or slide ends.
    /// </summary>
    public void PlayRunLoops() {
        if (audio != null && runLoop != null) {
            if (audio.isPlaying) {
                audio.Stop();
            }
            audio.clip = runLoop;
            audio.loop = true;
            audio.Play();
        }
    }
    public void PauseRunLoops() {
        if (audio != null) {
            if (audio.isPlaying) {
                audio.Stop();
            }
        }
    }
    /// <summary>
    /// Same pattern as the other effect methods: stop, swap in the clip, turn looping off and play;
    /// nothing happens if the source or clip is missing.
    /// </summary>
    public void PlaySlideSound() {
        if (audio != null && slideSound != null) {
            if (audio.isPlaying) {
                audio.Stop();
            }
            audio.clip = slideSound;
            audio.loop = false;
            audio.Play();
        }
    }
    public void PlayJumpSound() {
        if (audio != null && jumpSound != null) {
            if (audio.isPlaying) {
                audio.Stop();
            }
            audio.clip = jumpSound;
            audio.loop = false;
            audio.Play();
        }
    }
    public void PlayThudSound() {
        if (audio != null && thudSound != null) {
            if (audio.isPlaying) {
                audio.Stop();
            }
            audio.clip = thudSound;
            audio.loop = false;
            audio.Play();
        }
    }
    public void PlayTripSound() {
        if (audio != null && tripSound != null) {
            if (audio.isPlaying) {
                audio.Stop();
            }
            audio.clip = tripSound;
            audio.loop = false;
            audio.Play();
        }
    }
    public void PlayGlueSound() {
        if (audio != null && glueSound != null) {
            if (audio.isPlaying) {
                audio.Stop();
            }
            audio.clip = glueSound;
            audio.loop = false;
            audio.Play();
        }
    }
    
}
