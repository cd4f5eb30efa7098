/*
 * Drives a timed fall of the pet from FallStageManager.initialFallHeight down to height 0 while
 * gyro tilt steers it horizontally. Begin records the start time and enables the component. Each
 * Update turns the elapsed time into t in 0..1 over fallTime seconds, then places the pet and the
 * camera from that t. The steering range shrinks from maxMoveDistance to zero as t grows, and past
 * t 0.95 the camera blends into the player's third-person pose. Once t reaches 1, End hands
 * control back to PlayerController and reactivates the level through the ThingMover passed to
 * Begin.
 */
using UnityEngine;

using TouchScript;
using TouchScript.Gestures;

public class FallingPetController : MonoBehaviour {

    public Transform pet;

    private ThingMover thingMover;

    /// <summary>
    /// Time.time at Begin, which t is measured from.
    /// </summary>
    private float fallStart;
    private float fallTime = 6f;  
  
    /// <summary>
    /// Steering fractions in 0..1 where 0.5 is centred. An xPercent of 0 is full left and a
    /// zPercent of 0 is full forward.
    /// </summary>
    private float xPercent = 0.5f;
    private float zPercent = 0.5f;
    private float minMoveDistance = 0f;
    private float maxMoveDistance = 3f;
    private float t = 0;

    private Vector3 cameraFallPosition;

    public void PositionPet() {
        if (pet == null) {
            pet = PlayerController.playerController.transform;
        }
        Vector3 petPosition = pet.position;
        // Start height of the fall, the one GetHeight starts from, so the first frame does not
        // jump.
        petPosition.y = FallStageManager.initialFallHeight;
        pet.position = petPosition;
        
    }

    /// <summary>
    /// Enabling here starts Update. The thingMover stored here is what End later reactivates the
    /// level through.
    /// </summary>
    public void Begin(ThingMover thingMover) {
        if (pet == null) {
            pet = PlayerController.playerController.transform;
        }
        enabled = true;
        fallStart = Time.time;
        this.thingMover = thingMover;
    }

    private void End() {
        PlayerController.playerController.ResumeControl();
        PlayerController.playerController.RollWithoutHit();
        Camera.main.transform.parent = PlayerController.playerController.transform.parent;

        thingMover.ReactivateLevel();
        PlayerController.playerController.PlayRunLoops();
        PlayerController.playerController.HideWindTrails();
    }

    void Update() {

        // Example: 3 s after Begin with fallTime 6, t is 0.5, so the height is half the start
        // height and the steering range is 1.5.
        t = Mathf.Clamp01((Time.time - fallStart) / fallTime);

        HandleInput();
        HandlePositioning();

        // From t 0.9 onward the stage manager is destroyed, and the null check skips the call once
        // fallStageManager is null.
        if (t > .9f && FallStageManager.fallStageManager != null)
        {
            FallStageManager.DestroyFallStageManager();
           
        }
        if (t > .95f) {

            // cameraT runs 0..1 over the last 5% of the fall, so t 0.975 gives 0.5. The blend
            // starts from cameraFallPosition, which PositionCamera wrote earlier in this frame,
            // and overrides that position.
            float cameraT = (t - .95f) / .05f;
            Camera.main.transform.position = 
                Vector3.Lerp(cameraFallPosition, PlayerController.playerController.camera3rdPersonPosition.position, cameraT);
            Camera.main.transform.rotation =
                Quaternion.Lerp(PlayerController.playerController.cameraFallPosition.rotation, PlayerController.playerController.camera3rdPersonPosition.rotation, cameraT);
        }

        if (t >= 1) {
            End();
        }
    }

    void HandlePositioning() {
        float moveDistance = GetMoveDistance();
        // The position is rebuilt from the origin every frame, so x and z come only from the
        // current steering and range and never build up over frames.
        pet.position = new Vector3(0, GetHeight(), 0);

        // Example: a range of 2 and an xPercent of 0.75 lerp from -2 to +2 along pet.right, which
        // gives +1.
        Vector3 leftSide = pet.right * -moveDistance;
        Vector3 rightSide = pet.right * moveDistance;
        pet.position += Vector3.Lerp(leftSide, rightSide, xPercent);
        
        // Uses the same moveDistance for depth so both axes shrink together as the fall ends.
        Vector3 forwardSide = pet.forward * moveDistance;
        Vector3 backSide = -pet.forward * moveDistance;
        pet.position += Vector3.Lerp(forwardSide, backSide, zPercent);

        PositionCamera();
    }

    public void PositionCamera() {
        Vector3 playerPosition = PlayerController.playerController.transform.position;

        // This is the offset from the player to the fall camera marker. It grows from zero to full
        // over t 0.05..0.1 and is then lifted by the pet's height. For example, t 0.075 gives camT
        // 0.5 and half the offset.
        Vector3 dest = 
            PlayerController.playerController.cameraFallPosition.position - playerPosition;
         float camT = Mathf.Clamp01((t - .05f) / .05f);
         dest *= camT;
        dest.y +=  pet.position.y;

        cameraFallPosition = dest;
        Camera.main.transform.position = cameraFallPosition;
        }

    float GetMoveDistance() {
        return Mathf.Lerp(maxMoveDistance, minMoveDistance, t);
    }

    /// <summary>
    /// This overload and GetHeight(float) apply the same curves to any fraction T instead of the
    /// current t.
    /// </summary>
    public float GetMoveDistance(float T) {
        return Mathf.Lerp(maxMoveDistance, minMoveDistance, T);
    }

    float GetHeight() {
        return Mathf.Lerp(FallStageManager.initialFallHeight, 0, t);
    }

    public float GetHeight(float T) {
        return Mathf.Lerp(FallStageManager.initialFallHeight, 0, T);
    }

    void HandleInput() {
       MobileInput();
    }

    /// <summary>
    /// In keyboard steering, held keys move a fraction by 2 per second, and with no key it drifts
    /// back to 0.5 at 0.75 per second without passing it. Arrow keys act only on the frame they go
    /// down, while A, D, W and S act while held.
    /// </summary>
    void PCInput() {
        if (Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A)) {
            xPercent = Mathf.Clamp01(xPercent - Time.deltaTime * 2);
        } else if (Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKey(KeyCode.D)) {
            xPercent = Mathf.Clamp01(xPercent + Time.deltaTime * 2);
        } else if (xPercent > .5f) {
            xPercent = Mathf.Clamp(xPercent - Time.deltaTime * .75f, .5f, 1);
        } else if (xPercent < .5f) {
            xPercent = Mathf.Clamp(xPercent + Time.deltaTime * .75f, 0, .5f);
        }

        if (Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKey(KeyCode.W)) {
            zPercent = Mathf.Clamp01(zPercent - Time.deltaTime * 2);
        } else if (Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKey(KeyCode.S)) {
            zPercent = Mathf.Clamp01(zPercent + Time.deltaTime * 2);
        } else if (zPercent > .5f) {
            zPercent = Mathf.Clamp(zPercent - Time.deltaTime * .75f, .5f, 1);
        } else if (zPercent < .5f) {
            zPercent = Mathf.Clamp(zPercent + Time.deltaTime * .75f, 0, .5f);
        }
    }

    /// <summary>
    /// Using 1 minus the roll means a higher roll lowers xPercent and so moves toward the left
    /// side. Pitch maps straight to zPercent.
    /// </summary>
    void MobileInput() {
        xPercent = 1 - GyroManager.gyroManager.GetRoll();
        zPercent = GyroManager.gyroManager.GetPitch();
    }
}
