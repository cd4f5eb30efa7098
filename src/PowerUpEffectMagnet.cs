/*
 * Keeps the player's magnet and suction wind on for duration real seconds, flickering the HUD in
 * the last fadeOutDuration second and switching everything off in OnEnd.
 */
using UnityEngine;

public class PowerUpEffectMagnet : PowerUpEffect {
	
	private float fadeOutDuration = 1f;
	
	public PowerUpEffectMagnet (float startTime, float duration = 15f, bool controlsHUD = false) {
		this.startTime = startTime;
		this.duration = duration;
		this.controlsHUD = controlsHUD;
	}
	
	public static float DurationBasedOnUpgradeLevel(int level) {
		// Level 1 gives 15 × 1.2 = 18 seconds.
		return 15f*(1f+level*0.2f);
	}
	
	public override PetSelector.PowerUpType GetPowerUpType {
		get {
			return PetSelector.PowerUpType.Magnet;
		}
	}
	
	public override void Update () {
		if (Finished) 
			return;
		
		if (controlsHUD)
			ControlHUD();
		
		// Dividing by timeScale counts real seconds even while another effect changes
		// Time.timeScale.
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
		PlayerController.playerController.magnet.ActivateMagnet();
		PlayerController.playerController.suctionWind.SetActive(true);
	}
	
	protected override void OnEnd () {
		HUD.inGameHUD.forcedTextureMode = HUD.ForceTextureMode.None;
		PlayerController.playerController.magnet.DeactivateMagnet();
		PlayerController.playerController.suctionWind.SetActive(false);
	}
	
	public override void Refresh () {
		// Only startTime is reset; elapsedTime, and so the time left, is unchanged.
		startTime = Time.time;
	}
}
