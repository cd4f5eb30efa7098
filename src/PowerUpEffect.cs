/*
 * Base for a timed power-up: subclasses advance elapsedTime in Update, and Finished turns true
 * once it passes duration, while OnStart, OnEnd and Refresh do nothing here.
 */
using UnityEngine;

public class PowerUpEffect {
	
	protected float startTime;
	protected float elapsedTime;
	
	protected float duration;
	
	protected bool controlsHUD;
	
	public PowerUpEffect () {
		
	}
	
	// Default behaviors that are frequently overwritten
	
	public virtual bool Finished {
		get {
			return (this.elapsedTime > this.duration);
		}
	}
	
	public virtual PetSelector.PowerUpType GetPowerUpType {
		get {
			return PetSelector.PowerUpType.Shield;
		}
	}
	
	public virtual void Update () {
		
	}
	
	public virtual void ControlHUD () {
		
	}
	
	public virtual void OnStart () {
		
	}
	
	protected virtual void OnEnd () {
		
	}
	
	public virtual void Refresh () {
	}
	
	// for when we die I suppose
	public virtual void EndEarly () {
		// This makes Finished true, so the subclasses' Update methods return at once without
		// calling OnEnd a second time.
		this.elapsedTime = float.MaxValue;
		this.OnEnd();
	}
}
