/*
 * Drives a hand object through a small state machine that Update advances each frame. Enter, Leave
 * and Grab pick a new state through ChangeState, which also records the start time that the timed
 * moves measure from. Entering moves from offScreenPoint to visiblePoint and then switches to
 * Visible, where Sway wobbles around visiblePoint. Grab and Leaving start from the position stored
 * when they were called, so they begin wherever the hand was mid-sway.
 */
using UnityEngine;

public class HandController : MonoBehaviour
{

	public Animator						handAnimator;

	public HandState					handstate;
	
	//Variables for sway state
	public Transform					visiblePoint;
	public float						swayMagnitude = 5.0f;

	//Grabbing Variables
	public Transform					grabPoint;
	float								grabDuration = 0.5f;

	//Transitiioning Variables
	public Transform					offScreenPoint;
	float								enterDuration = 0.75f;

	Vector3								transitionStartPosition;
	float								swayTimer;
	float								startTime;

	//Audio
	AudioSource							audio;
	public AudioClip					appearAudio;
	public AudioClip					grabAudio;

	void Start ()
	{
		if (handAnimator == null)
		{
			handAnimator = GetComponentInChildren<Animator>();
		}
		audio = GetComponent<AudioSource>();
	}

	// Update is called once per frame
	void Update ()
	{
		switch (handstate)		//	handles the logic for each state
		{	
		case HandState.Visible:		//	sway from side to side
			Sway();
			break;
		case HandState.Grab:
			// Progress is clamped to 0..1; for example, 0.25 s after grabbing, with grabDuration
			// 0.5, the hand is halfway to grabPoint.
			float interpolation = Mathf.Clamp01((Time.time - startTime) / grabDuration);
			transform.position = Vector3.Lerp(transitionStartPosition, grabPoint.position, interpolation);
			break;
		case HandState.Entering:
			interpolation = Mathf.Clamp01((Time.time - startTime) / enterDuration);
			transform.position = Vector3.Lerp(offScreenPoint.position, visiblePoint.position, interpolation);	//	move the hand
			if (interpolation >= 1.0f)	//	update the state when the hand's reached its position
			{
				ChangeState(HandState.Visible);
				// Resetting here starts the sway at sin(0), so the first Visible frame sits at
				// visiblePoint with no jump.
				swayTimer = 0f;
			}
			break;
		case HandState.Leaving:
			interpolation = Mathf.Clamp01((Time.time - startTime) / enterDuration);
			transform.position = Vector3.Lerp(transitionStartPosition, offScreenPoint.position, interpolation);		//	move the arm off-screen
			break;
		}
	}
	
	public void Sway()		
	{
		// At 3 radians per second, one side-to-side cycle on x takes about 2.1 s. The z term uses
		// half that rate, so it cycles half as often; with swayMagnitude 5, each axis stays within
		// ±5 of visiblePoint.
		swayTimer += Time.deltaTime * 3.0f;		//	increment the timer
		//	calculate the sway offset
		Vector3 sway = new Vector3(Mathf.Sin(swayTimer) * swayMagnitude, 0.0f, Mathf.Sin(swayTimer * 0.5f) * swayMagnitude);
		//	apply offset
		transform.position = (visiblePoint.position + sway);
	}
	
	public void ChangeState(HandState newHandState)
	{
		handstate = newHandState;
		startTime = Time.time;
	}
	
	public void Enter()		//	transition to Entering state
	{
		// The sound and Show run even when the state is unchanged, for example when Enter is
		// called while the hand is already Visible.
		if (handstate == HandState.Invisible || handstate == HandState.Leaving) ChangeState(HandState.Entering);
		PlaySound(HandSounds.Appear);
		Show();
	}

	public void Leave()			//	transition to Leaving state
	{
		if (handstate != HandState.Invisible && handstate != HandState.Leaving)
		{
			ChangeState(HandState.Leaving);
			// This is captured so the Leaving lerp starts from the current position rather than
			// from a fixed point.
			transitionStartPosition = transform.position;

			if (handAnimator)
			{
				handAnimator.SetBool("Grab", false);
			}
		}
	}
	
	public void Grab()				//	transition to Grabbing state
	{	
		ChangeState(HandState.Grab);
		transitionStartPosition = transform.position;
		PlaySound(HandSounds.Grab);

		if (handAnimator)
		{
			handAnimator.SetBool("Grab", true);
		}
	}
	
	public void Hide()
	{
		gameObject.SetActive(false);
	}
	
	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void PlaySound(HandSounds sound)
	{
		switch(sound)
		{
		case HandSounds.Appear:
			audio.Stop();
			audio.clip = appearAudio;
			audio.Play();
			break;

		case HandSounds.Grab:
			audio.Stop();
			audio.clip = grabAudio;
			audio.Play();
			break;
		}
	}

	public enum HandSounds
	{
		Appear,
		Grab,
	}
	
	public enum HandState
	{
		Invisible,
		Visible,
		Grab,
		Entering,
		Leaving,
	}
}
