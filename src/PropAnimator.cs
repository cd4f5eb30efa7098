/*
 * Drives one scenery prop's Animator, AudioSource and particle systems: Reset freezes them at the
 * start and Play sets them going. The component removes itself in Awake when there is no Animator.
 */
using UnityEngine;

public class PropAnimator : MonoBehaviour {

	private Animator anim;
	private AudioSource audio;
	
	public ParticleSystem[] particles;
	
	private float baseSpeed;
	
	private void Awake()
	{
		anim = this.GetComponent<Animator>();
		audio = this.GetComponent<AudioSource>();
		if (anim == null) {
			Destroy (this);
			return;
		} else {
			// Saved so Play can restore the speed after Reset sets it to 0.
			baseSpeed = anim.speed;
		}
	}
	
	public void Reset () {
		if (anim) {
			anim.speed = 0;
			// Speed 0 plus normalized time 0 holds the animation on its first frame until Play.
			anim.ForceStateNormalizedTime(0.0f);
		}
		if (audio)
			audio.Stop();
		if (particles != null) {
			for (int i=0; i<particles.Length; i++) { 
				if (particles[i] != null) {
					particles[i].Stop();
				}
			}
		}
	}
	
	public void RepositionParticles (Vector3 newPosition) {
		for (int i=0; i<particles.Length; i++) { 
			particles[i].transform.position = newPosition;
		}
	}
	
	public void Play () {
		if (anim)
			anim.speed = baseSpeed;
		
		if (audio) {
			// Stopping first restarts the clip from the beginning.
			audio.Stop();
			audio.Play();
		}
		if (particles != null) {
			for (int i=0; i<particles.Length; i++) { 
			if (particles[i] != null) {
					particles[i].Play();
				}
			}
		}
	}
}
