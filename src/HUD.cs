using UnityEngine;

public class HUD : MonoBehaviour 
{
	public	static	HUD			inGameHUD;

	//	HUD ELEMENTS
	public	Texture2D			meterTex;
	public	Texture2D			meterFillTex;			//	the texture that will fill with charge
	
	public	Texture2D			powerUpTex;
	public	Texture2D			powerUpChargedTex;
	
	public	Texture2D			scorePanelTex;
	public	Texture2D			wheelTex;
	
	public	GUIStyle			textStyle;

	Rect						meterRect;				//	where the meter will be drawn
	Rect						powerUpRect;			//	where the icon for the power up will be drawn
	
	/// <summary>
	/// These are UV source strips of the fill texture. The uncharged strip is y 0 to 0.2 and the
	/// charged strip is y 0.8 to 1.0.
	/// </summary>
	Rect						fillSource = new Rect(0.0f, 0.0f, 1.0f, 0.2f);
	Rect						fillSourceCharged = new Rect(0.0f, 0.8f, 1.0f, 0.2f);
	Rect						fillRect;
	float						fillLowerEdge;			//	the relative uv y-scale that will be the lower edge of the fill texture
	float						fillUpperEdge;			//	the relative ux y-scale that will be the upper edge
	
	float						meterCharge;			//	the charge value as of the last repaint

	public ForceTextureMode		forcedTextureMode = ForceTextureMode.None;	// Allow for forcing the charged/non-charged UI

	Rect						scorePanelRect;
	Rect						distancePanelRect;
	Rect						scoreRect1, scoreRect2;		//	the two text boxes
	float						scorePanelPadding;		//	the distance between the text and the edge of the panel, on the left side
	
	Rect						wheelRect;
	float						wheelAngle;				//	the angle to draw the wheel

	string						scoreString = string.Empty;
	string						distanceString = string.Empty;

	public Transform			glowParticleCollection;
	ParticleEmitter[]			glowParticles;

	ThingMover					thingMover;

	Ray							r;

	void Update()	//	the wheel
	{
		// The turn rate is negative or zero, and Repeat keeps the angle within 0 to 360 so it
		// never grows without bound.
		wheelAngle = Mathf.Repeat(Time.deltaTime * GetWheelTurnRate() + wheelAngle, 360f);
	}
	
	//	public functions
	public static Rect GetMeterRect()
	{
		if (inGameHUD != null) return inGameHUD.meterRect;
		return new Rect(0.0f, 0.0f, 0.0f, 0.0f);
	}
	
	//	monobehaviour functions
	void Start() 
	{
		// Only the first HUD to start becomes the static instance. Until one exists, GetMeterRect
		// returns an all-zero Rect.
		if (inGameHUD == null) inGameHUD = this;

		thingMover = FindObjectOfType(typeof(ThingMover)) as ThingMover;

		//	calculate all Rects first
		float textureAspect = (float)meterTex.height / meterTex.width;
		float barWidth = Screen.width * 0.2f ;
		meterRect = new Rect(0f, 0f, barWidth, barWidth * textureAspect);
		powerUpRect = new Rect(0f, 0f, barWidth, barWidth);

		LoadPowerUpIcon();
		
		// The fill grows upward from the lower edge. With a meter 100 high, it spans y 96 to y 15,
		// so a full fill is 81 high.
		fillLowerEdge = meterRect.height * 0.96f;			//	the fill will look like 'filled'
		fillUpperEdge = meterRect.height * 0.15f;
		fillRect = new Rect(meterRect.width * 0.14f, fillLowerEdge, 
		                    meterRect.width * 0.45f, 0f);
	
		//	the score and distance panel
		float panelAspect = 0.25f;
		float panelWidth = 0.2f * Screen.width;
		distancePanelRect = new Rect(0f, 0f, panelWidth, panelWidth * panelAspect);
		distancePanelRect.x = Screen.width - distancePanelRect.width;
		
		scorePanelRect = new Rect(distancePanelRect.x, distancePanelRect.y + distancePanelRect.height, 
		                          distancePanelRect.width, distancePanelRect.height);
		
		float boxPanelRatio = 0.95f;	//	eh... this part is a little complicated
		scoreRect1 = new Rect(distancePanelRect.x, distancePanelRect.y, 
		                        distancePanelRect.width * boxPanelRatio, distancePanelRect.height);	
		scoreRect2 = new Rect(scoreRect1.x, scoreRect1.y + scoreRect1.height, 
		                        scoreRect1.width, scoreRect1.height);

		scorePanelPadding = scorePanelRect.width * 0.07f;
		float fontScale = Screen.height / 1536f;
		// Lerp clamps the factor, so the font reaches 40 at a screen height of 1536 and never goes
		// above it. A height of 768 gives 20.
		textStyle.fontSize = (int) Mathf.Lerp(0f, 40f, fontScale);		//	calculate the font size

		// The wheel is twice the panel width and is centred on the top-right screen corner, so
		// only one quarter of it shows.
		wheelRect = new Rect(0f, 0f, scorePanelRect.width * 2.0f, scorePanelRect.width * 2.0f);
		wheelRect.x = Screen.width - (wheelRect.width * 0.5f);
		wheelRect.y = wheelRect.height * -0.5f;

		Vector3 powerUpCenter = powerUpRect.center;
		// GUI rects measure y from the top and screen points from the bottom, so y is flipped
		// before casting the ray.
		powerUpCenter.y = Screen.height - powerUpCenter.y;
		r = Camera.mainCamera.ScreenPointToRay(powerUpCenter);
		// The glow is placed 9 units along the ray through the icon centre, so it appears behind
		// the icon.
		Vector3 particlePosition = r.origin + r.direction * 9f;
		glowParticleCollection.position = particlePosition;

		glowParticles = glowParticleCollection.GetComponentsInChildren<ParticleEmitter>();

	}
	
	void LoadPowerUpIcon() 
	{
		switch (PetSelector.selectedPowerUp)
		{
		case PetSelector.PowerUpType.Shield:
			powerUpTex = Resources.Load<Texture2D>("hud_powerup_shield");
			powerUpChargedTex = Resources.Load<Texture2D>("hud_powerup_shield_full");
			break;
		case PetSelector.PowerUpType.Slow:
			powerUpTex = Resources.Load<Texture2D>("hud_powerup_slow");
			powerUpChargedTex = Resources.Load<Texture2D>("hud_powerup_slow_full");
			break;
		case PetSelector.PowerUpType.Dash:
			powerUpTex = Resources.Load<Texture2D>("hud_powerup_dash");
			powerUpChargedTex = Resources.Load<Texture2D>("hud_powerup_dash_full");
			break;
		
		case PetSelector.PowerUpType.Magnet:
			powerUpTex = Resources.Load<Texture2D>("hud_powerup_vacuum");
			powerUpChargedTex = Resources.Load<Texture2D>("hud_powerup_vacuum_full");
			break;
		}
	}

	//	helper functions
	float GetWheelTurnRate()
	{
		// Speed is capped at 25, which gives -60 degrees per second. A speed of 12.5 gives -30.
		return (Mathf.Clamp01(PlayerController.playerController.Speed / 25f) * -60f);
	}
	
	/// <summary>
	/// Each panel is moved left by its text width plus the padding. This keeps the panel edge just
	/// past the right-aligned text. Distance follows scoreRect1 and score follows scoreRect2.
	/// </summary>
	void RepositionPanels()
	{
		Vector2 distanceSize = textStyle.CalcSize(new GUIContent(distanceString));
		distancePanelRect.x = scoreRect1.xMax - distanceSize.x - scorePanelPadding;
		
		Vector2 scoreSize = textStyle.CalcSize(new GUIContent(scoreString));
		scorePanelRect.x = scoreRect2.xMax - scoreSize.x - scorePanelPadding;
	}
	
	void OnGUI()
	{
		// Charge is sampled only here, once per repaint. The "filled" flag therefore compares one
		// repaint with the previous one.
		if (Event.current.type.Equals(EventType.Repaint))		//	mobile devices will throw a bunch of errors otherwise
		{
			//	check if the meter was previously filled
			bool filled = (meterCharge >= 1f) ? true : false;
			meterCharge = PlayerController.playerController.GetMeterPercent();
			// Emitters start when charge first reaches 1. They stop only after it drops to 0 or
			// below, not when it merely falls under 1.
			if (!filled && meterCharge >= 1f) foreach (ParticleEmitter p in glowParticles) p.emit = true;
			else if (filled && meterCharge <= 0f) foreach (ParticleEmitter p in glowParticles) p.emit = false;

			// With the 100-high example, a charge of 0.5 gives a height of 40.5 and y of 55.5.
			fillRect.height = (meterCharge * (fillLowerEdge - fillUpperEdge));		//	find how low the fill edge should be
			fillRect.y = fillLowerEdge - fillRect.height;				//	adjust fill region for low charge
			Graphics.DrawTexture(fillRect, meterFillTex, (UseChargeTexture()) ? fillSourceCharged : fillSource, 0, 0, 0, 0);
			Graphics.DrawTexture(powerUpRect, (UseChargeTexture()) ? powerUpChargedTex : powerUpTex);
			Graphics.DrawTexture(meterRect, meterTex);
			
			//	cache the GUI matrix
			Matrix4x4 previousMatrix = GUI.matrix;
			// The rotation changes GUI.matrix, so it must be restored before drawing anything
			// else.
			GUIUtility.RotateAroundPivot(wheelAngle, wheelRect.center);		//	draw the wheel relative to the matrix pivot
			Graphics.DrawTexture(wheelRect, wheelTex);
			GUI.matrix = previousMatrix;		//	reset the matrix for... other stuff
			
			//	draw the score and distance panels
			Graphics.DrawTexture(scorePanelRect, scorePanelTex);
			Graphics.DrawTexture(distancePanelRect, scorePanelTex);
			
			//	draw the score and distance texts
			scoreString = PlayerController.playerController.coinCount.ToString();
			distanceString = ((int)thingMover.distanceCovered).ToString() + "cm";
			// This must run after the strings are updated, because the panel positions depend on
			// the current text widths.
			RepositionPanels();		//	readjust the position of the score panel
			
			GUI.Label(scoreRect1, distanceString, textStyle);
			GUI.Label(scoreRect2, scoreString, textStyle);
		}
	}
	
	/// <summary>
	/// A forced mode overrides the real charge for both the fill strip and the icon.
	/// </summary>
	bool UseChargeTexture()
	{
		switch(forcedTextureMode)
		{
		case ForceTextureMode.ForceCharged:
			return true;
		case ForceTextureMode.ForceUncharged:
			return false;
		default:
			return (meterCharge >= 1f);
		}
	}
	
	public enum ForceTextureMode
	{
		None 			= 0,
		ForceCharged	= 1,
		ForceUncharged	= 2,
	}
}
