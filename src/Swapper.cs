/*
 * Lets the player spin the selected pet around the vertical axis by dragging while customization
 * is open. Each frame Update reads the mouse, feeds the drag delta through SmoothInput and rotates
 * by the smoothed x value. Releasing the button starts a timer, and a few seconds later Reorient
 * begins a slow constant spin that lasts until the next drag inside the area.
 */
using UnityEngine;

public class Swapper : MonoBehaviour {

    public GameObject rotatingPet;
    public Vector2 turnSpeeds = new Vector2(1, 1);
    
    private Quaternion baseRotation;
    private Quaternion stoppedRotation;
    private float lastRotateTime;

    private bool reorienting = false;
    public float zeroThreshold = 0.5f;
    private float reorientDuration = 1.5f;
    private float reorientWaitTime = 4f;

    private bool mouseClickInArea = false;
    private Vector3 prevMPos;
    private Vector3 mPos;
    private Vector3 smoothedDeltaMPos;
    private Rect rotationArea;

    // Use this for initialization
    void Start()
    {
        baseRotation = Quaternion.Euler(0, 90, 0);
        // The rectangle uses GUI coordinates with the origin at the top left, covering 20% to 80%
        // of the width and 30% to 90% of the height measured from the top.
        rotationArea = new Rect(Screen.width * 0.2f, Screen.height * 0.3f, Screen.width * 0.6f, Screen.height * 0.6f);
    }

    // Update is called once per frame
    void Update()
    {
        if (!MainMenuUI.IsCustomizing()) return;

        rotatingPet = PetSelector.petSelector.selectedPet;

        if (Input.GetMouseButtonDown(0))
        {
            mPos = Input.mousePosition;
            // Input.mousePosition has its origin at the bottom left, so y is flipped to match
            // rotationArea.
            mPos.y = Screen.height - mPos.y;
            mouseClickInArea = rotationArea.Contains(mPos);
        }

        if (Input.GetMouseButtonUp(0))
        {
            lastRotateTime = Time.time;
            stoppedRotation = rotatingPet.transform.rotation;
            mouseClickInArea = false;
        }

        // Reorienting is switched on only within the window from 4 to 5.5 seconds after release;
        // once set, the flag stays on until a drag inside the area clears it.
        if(Time.time > lastRotateTime + reorientWaitTime && Time.time < lastRotateTime + reorientWaitTime + reorientDuration && !reorienting)
        {
            reorienting = true;            
        }        

        if (Input.GetMouseButton(0) && mouseClickInArea)
        {
            reorienting = false;
            
            if(Input.GetMouseButtonDown(0))
            {                
                prevMPos = Input.mousePosition;
            }
            else
            {                
                prevMPos = mPos;
            }

            mPos = Input.mousePosition;

            Vector3 deltaMPos = mPos - prevMPos;
            SmoothInput(deltaMPos);

            // The sign of the smoothed x delta is inverted before it is scaled by turnSpeeds.x.
            rotatingPet.transform.RotateAround(Vector3.up, -smoothedDeltaMPos.x * turnSpeeds.x);
        }
        else
        {
            SmoothInput(Vector3.zero);
        }

        if(reorienting)
        {
            Reorient();
        }
    }

    void SmoothInput(Vector3 deltaMPos)
    {
        smoothedDeltaMPos += deltaMPos;
        // Adding and then quartering acts as a decay: a single x delta of 8 gives 2, then 0.5 on
        // an idle frame (not below the threshold, so it stays), then 0.125, which snaps to 0.
        smoothedDeltaMPos *= 0.25f;
        if (smoothedDeltaMPos.x > -zeroThreshold && smoothedDeltaMPos.x < zeroThreshold)
            smoothedDeltaMPos.x = 0;
        if (smoothedDeltaMPos.y > -zeroThreshold && smoothedDeltaMPos.y < zeroThreshold)
            smoothedDeltaMPos.y = 0;
        if (smoothedDeltaMPos.z > -zeroThreshold && smoothedDeltaMPos.z < zeroThreshold)
            smoothedDeltaMPos.z = 0;
        smoothedDeltaMPos = Vector3.ClampMagnitude(smoothedDeltaMPos, 5f);
    }

    void Reorient()
    {
        float proportion = Mathf.Clamp01((Time.time - lastRotateTime - reorientWaitTime) / reorientDuration);
        
        rotatingPet.transform.RotateAround(Vector3.up, 0.01f * turnSpeeds.x);
    }
}
