/*
 * Absorbs a set number of player trips for a limited time: the constructor hooks BlockHit into the
 * player's trip event, each absorbed trip spends one charge, and the effect is finished when
 * either the time or the charges run out. OnEnd turns off partial invincibility and the shield
 * object and unhooks BlockHit.
 */
using UnityEngine;

public class PowerUpEffectShield : PowerUpEffect {
	
	private int maxBlockedHits = 1;
	private int blockHits = 1;
	
	private float fadeOutDuration = 1f;
	
	public PowerUpEffectShield (float startTime, int blockHits, float duration = 15f, bool controlsHUD = false) {
		this.startTime = startTime;
		this.duration = duration;
		this.controlsHUD = controlsHUD;
		
		this.maxBlockedHits = blockHits;
		this.blockHits = blockHits;
		
		PlayerController.playerController.tripEventHandler += BlockHit;
	}
	
	public static int HitsBasedOnUpgradeLevel(int level) {
		// Level 0 blocks one hit, level 2 blocks three.
		return level + 1;
	}
	
	public static float DurationBasedOnUpgradeLevel(int level) {
		return 15f*(1f+level*0.2f);
	}
	
	public override bool Finished {
		get {
			return base.Finished || blockHits <= 0;
		}
	}
	
	public override PetSelector.PowerUpType GetPowerUpType {
		get {
			return PetSelector.PowerUpType.Shield;
		}
	}
	
	/// <summary>
	/// Returns true when a charge absorbed the trip; the last charge ends the effect at once, and
	/// the next Update then sees Finished and returns without a second OnEnd.
	/// </summary>
	public bool BlockHit () {
		if (blockHits > 0) {
			blockHits--;
			if (blockHits <= 0)
				OnEnd();
			return true;
		}
		return false;
	}
	
	public override void Update () {
		if (Finished) 
			return;
		
		if (controlsHUD)
			ControlHUD();
		
		elapsedTime += Time.deltaTime / Time.timeScale;
		if (Finished)
			OnEnd ();
	}
	
	public override void ControlHUD () {
		if (((duration - elapsedTime) <= fadeOutDuration) ) {
			bool flickerOn = ((Mathf.Repeat(elapsedTime, 0.25f)) > 0.125f);
			if (flickerOn) {
				HUD.inGameHUD.forcedTextureMode = HUD.ForceTextureMode.ForceCharged;
			} else {
				HUD.inGameHUD.forcedTextureMode = HUD.ForceTextureMode.ForceUncharged;
			}
		}
	}
	
	public override void OnStart () {
		PlayerController.playerController.partialInvincible = true;
		PlayerController.playerController.shield.SetActive(true);
	}
	
	protected override void OnEnd () {
		HUD.inGameHUD.forcedTextureMode = HUD.ForceTextureMode.None;
		PlayerController.playerController.partialInvincible = false;
		PlayerController.playerController.shield.SetActive(false);
		PlayerController.playerController.tripEventHandler -= BlockHit;
	}
	
	public override void Refresh () {
		startTime = Time.time;
		elapsedTime = 0;
		// Restores the full charge count as well as the timer.
		blockHits = maxBlockedHits;
	}
}
