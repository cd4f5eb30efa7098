/*
 * Slows the game while active: Update eases Time.timeScale from 1 down to minTimeScale over
 * fadeInDuration, holds it, and eases it back to 1 over the last fadeOutDuration real seconds.
 * OnEnd restores a scale of 1 and clears the forced HUD texture.
 */
using UnityEngine;

public class PowerUpEffectSlow : PowerUpEffect {
	
	private float fadeInDuration = 0.25f;
	private float fadeOutDuration = 2f;
	private float minTimeScale = 0.5f;
	
	public PowerUpEffectSlow (float startTime, float duration = 5f, bool controlsHUD = false) {
		this.startTime = startTime;
		this.duration = duration;
		this.controlsHUD = controlsHUD;
	}
	
	public static float DurationBasedOnUpgradeLevel(int level) {
		return 5f * (1f + level*0.2f);
	}
	
	public override PetSelector.PowerUpType GetPowerUpType {
		get {
			return PetSelector.PowerUpType.Slow;
		}
	}

	public override void Update () {
		float frac = 0.0f;
		
		if (Finished) 
			return;
		
		// Example: at elapsedTime 0.125 of a 0.25 s fade-in, frac is 0.5 and the scale is Lerp(1,
		// 0.5, 0.5) = 0.75.
		if (elapsedTime <= fadeInDuration) {
			if (fadeInDuration > 0) {
				frac = Mathf.Clamp01(elapsedTime/fadeInDuration);
			} else {
				frac = 1;
			}
			Time.timeScale = Mathf.Lerp (1.0f, minTimeScale, frac);
		} else if ((duration - elapsedTime) <= fadeOutDuration) {
			if (fadeOutDuration > 0) {
				frac = 1f - Mathf.Clamp01((duration-elapsedTime)/fadeOutDuration);
			} else {
				frac = 1;
			}
			Time.timeScale = Mathf.Lerp (minTimeScale, 1.0f, frac);
		} 
		
		if (controlsHUD)
			ControlHUD();
		
		// At scale 0.5 a scaled 0.008 s becomes 0.016 real seconds.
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
	
	protected override void OnEnd () {
		Time.timeScale = 1.0f;
		HUD.inGameHUD.forcedTextureMode = HUD.ForceTextureMode.None;
	}
	
	public override void Refresh () {
		startTime = Time.time;
		// With fadeInDuration at 0, the fade-in branch is skipped once elapsedTime is above 0.
		fadeInDuration = 0;
	}
}
