/*
 * Starts a PropAnimator once, either when a collider enters a trigger or touches this object, or
 * when a distance or time-to-reach test against the main camera passes in Update. The triggered
 * flag keeps it from firing again until Reset, which also rewinds the prop and stops this object's
 * sound.
 */
using UnityEngine;

public class PropTrigger : MonoBehaviour {
	public enum TriggerType {
		TriggerArea, Distance, ZDistance, TimeBeforeReached, CollisionComponent
	};

	public TriggerType triggerType = TriggerType.TimeBeforeReached;
	public PropAnimator prop;
	public float triggerDistance = 10f;
	public float timeBeforeReached = 3f;
	public bool repositionParticles = false;
	
	
	private bool triggered = false;
	
	private AudioSource soundEffect;
	
	private void Awake () {
		soundEffect = this.GetComponent<AudioSource>();
	}
	
	public void ManualTrigger () {
		if (prop) {
			prop.Play();
			// Set only when a prop exists, so a missing prop leaves the trigger armed.
			triggered = true;
		}
	}
	
	private void OnTriggerEnter(Collider c) {
		if (triggerType == TriggerType.TriggerArea && !triggered) {
			// Optionally moves the particles to the entering object's position.
			if (repositionParticles && prop) {
				prop.RepositionParticles(c.transform.position);
			}
			ManualTrigger();
		}
	}
	
	private void OnCollisionEnter(Collision c)
	{
		if (triggerType == TriggerType.CollisionComponent && !triggered) {
			if (repositionParticles && prop) {
				prop.RepositionParticles(c.transform.position);
			}
			ManualTrigger();
		}
	}
	
	private void Update () {
		
		// The event-based modes are handled by the collision callbacks, so Update only polls the
		// distance modes.
		if (triggerType == TriggerType.TriggerArea || triggerType == TriggerType.CollisionComponent || prop == null)
			return;
		
		if (triggered)
			return;
		
		switch(triggerType) {
		case TriggerType.Distance: 
			if (GetDirectDistance () < triggerDistance) {
				ManualTrigger();
			}
			break;
		case TriggerType.ZDistance: 
			// The Z distance is signed, so a prop already behind the camera gives a negative value
			// and also triggers.
			if (GetZDistance () < triggerDistance) {
				ManualTrigger();
			}
			break;
		case TriggerType.TimeBeforeReached: 
			float distance = GetDirectDistance ();
			float timeTilReached = float.MaxValue;
			if (PlayerController.playerController.Speed != 0) {
				// Example: 30 units away at speed 12 is 2.5 s, under the default 3 s, so the prop
				// starts. A speed of 0 leaves MaxValue and never triggers.
				timeTilReached = distance/PlayerController.playerController.Speed;
			}
			if (timeTilReached < timeBeforeReached) {
				ManualTrigger();
			}
			break;
		}
	}
	
	private float GetZDistance () {
		return (prop.transform.position.z - Camera.mainCamera.transform.position.z);
	}
	
	private float GetDirectDistance () {
		return (prop.transform.position - Camera.mainCamera.transform.position).magnitude;
	}
	
	private void TryPlaySound () {
		if (soundEffect != null) {
			soundEffect.Play();
		}
	}
	
	public void Reset () {
		this.triggered = false;
		this.prop.Reset();
		if (soundEffect != null) {
			if (soundEffect.isPlaying)
				soundEffect.Stop();
		}
	}
}
