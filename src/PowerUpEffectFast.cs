/*
 * Speeds the game up while active: Update eases Time.timeScale from 1 up to maxTimeScale, holds
 * it, and eases it back to 1 over the last fadeOutDuration seconds, counting elapsed time in real
 * seconds. OnStart and OnEnd switch the player's auto-turn, invincibility and wind object on and
 * off.
 */
using UnityEngine;

public class PowerUpEffectFast : PowerUpEffect {

	private float fadeInDuration = 0.25f;
	private float fadeOutDuration = 2f;
	private float maxTimeScale = 2f;
	
	public PowerUpEffectFast (float startTime, float duration = 5f, bool controlsHUD = false) {
		this.startTime = startTime;
		this.duration = duration;
		this.controlsHUD = controlsHUD;
	}
	
	public static float DurationBasedOnUpgradeLevel(int level) {
		// Each level adds 20%: level 2 gives 5 × 1.4 = 7 seconds.
		return 5f * (1f + level*0.2f);
	}
	
	public override PetSelector.PowerUpType GetPowerUpType {
		get {
			return PetSelector.PowerUpType.Dash;
		}
	}
	
	public override void Update () {
		float frac = 0.0f;
		
		if (Finished) 
			return;
		
		if (elapsedTime <= fadeInDuration) {
			if (fadeInDuration > 0) {
				frac = Mathf.Clamp01(elapsedTime/fadeInDuration);
			} else {
				frac = 1;
			}
			Time.timeScale = Mathf.Lerp (1.0f, maxTimeScale, frac);
		} else if ((duration - elapsedTime) <= fadeOutDuration) {
			if (fadeOutDuration > 0) {
				// Example: duration 5 and elapsedTime 4 leave 1 s of the 2 s fade, so frac is 0.5
				// and the scale is 1.5.
				frac = 1f - Mathf.Clamp01((duration-elapsedTime)/fadeOutDuration);
			} else {
				frac = 1;
			}
			Time.timeScale = Mathf.Lerp (maxTimeScale, 1.0f, frac);
		} 
		
		if (controlsHUD)
			ControlHUD();
		
		// deltaTime is already scaled, so dividing by timeScale counts real seconds: at scale 2 a
		// scaled 0.032 s adds 0.016.
		elapsedTime += Time.deltaTime / Time.timeScale;
		if (Finished)
			OnEnd ();
	}
	
	public override void ControlHUD () {
		if (((duration - elapsedTime) <= fadeOutDuration) ) {
			// Repeat cycles every 0.25 s, so during the fade-out the HUD alternates between
			// charged and uncharged every 0.125 s.
			bool flickerOn = ((Mathf.Repeat(elapsedTime, 0.25f)) > 0.125f);
			if (flickerOn) {
				HUD.inGameHUD.forcedTextureMode = HUD.ForceTextureMode.ForceCharged;
			} else {
				HUD.inGameHUD.forcedTextureMode = HUD.ForceTextureMode.ForceUncharged;
			}
		}
	}
	
	public override void OnStart () {
		PlayerController.playerController.autoTurn = true;
		PlayerController.playerController.invincible = true;
		PlayerController.playerController.dashWind.SetActive(true);
	}
	
	protected override void OnEnd () {
		Time.timeScale = 1.0f;
		HUD.inGameHUD.forcedTextureMode = HUD.ForceTextureMode.None;
		PlayerController.playerController.autoTurn = false;
		PlayerController.playerController.invincible = false;
		PlayerController.playerController.dashWind.SetActive(false);
	}
	
	public override void Refresh () {
		startTime = Time.time;
		elapsedTime = 0;
		// With no fade-in, the next Update sees elapsedTime 0, sets frac to 1 and jumps straight
		// to maxTimeScale.
		fadeInDuration = 0;
	}
}
