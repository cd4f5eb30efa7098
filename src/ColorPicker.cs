/*
 * Shows a fur-colour picker that slides in from the right screen edge while customizing, and
 * applies the chosen fur to the selected pet. Update moves a four-state slide along and turns
 * left-clicks into open, close or swatch picks, and OnGUI draws the panel wherever GetDrawRect
 * places it. SelectColor alone sets the renderer texture and both static selection fields, and can
 * save the index through GameStats.
 */
using UnityEngine;

public class ColorPicker : MonoBehaviour
{
	/// <summary>
	/// Shared with GameStats, which writes the loaded colour here; it indexes the fur arrays
	/// directly.
	/// </summary>
	public static int selectedTextureIndex = 0;
	private enum TransitionState
	{
		Extended,
		Extending,
		Retracting,
		Retracted
	};
	
	public PetSelector petSelector;
	
	public Texture2D panel;
	public Texture2D swatches;
	
	private Rect panelRect;
	private Rect outterCollision;
	private Rect swatchCollision;
	private Rect extendedRect;
	private Rect swatchSource;
	
	public Texture2D[] chinchillaFurs;
	public Texture2D[] hamsterFurs;
	public Texture2D[] rabbitFurs;
	public static Texture2D selectedTexture;
	
	public bool active = true;
	
	private TransitionState transitionState = TransitionState.Retracted;
	private float transitionStart;
	private float transitionDuration = 0.25f;
		
	void Start()
	{
	 	float widthRatio = 0.5f;
		// On a 1920x1080 screen: diameter 432, panel 216x432 at y 432, x = 1920 - 108 = 1812, so
		// only the left half of the retracted panel is on screen.
		float diameter = Screen.height * 0.4f;
		
		panelRect = new Rect (0,
								Screen.height * 0.4f,
								diameter * widthRatio,
								diameter);
		panelRect.x = Screen.width - (panelRect.width * 0.5f);
		
		extendedRect = new Rect (panelRect.x - (panelRect.width * 0.5f),
									panelRect.y,
									panelRect.width,
									panelRect.height);
		// Open/close tap area is the on-screen half of the retracted panel (1812 to 1920); Open
		// and Close move its x so it covers the left half of the panel being shown.
		outterCollision = new Rect (panelRect.x,
									panelRect.y,
									panelRect.width * 0.5f,
									panelRect.height);
		// Swatch area is the right half of the extended panel (1812 onward), overlapping the
		// retracted tab; Update tests outterCollision first, so a tap there opens instead.
		swatchCollision = new Rect (extendedRect.center.x,
									extendedRect.y,
									extendedRect.width,
									extendedRect.height);
		
		swatchSource = new Rect (0.33333f, 0.0f, 0.33333f, 1.0f);
		if (petSelector == null)
		{
			petSelector = GameObject.FindObjectOfType<PetSelector>();
		}
		
		// Applies the stored index without saving it again.
		SelectColor (selectedTextureIndex, false);
	}
	
	public bool IsActive()
	{
		return MainMenuUI.IsCustomizing();
	}
	
	void Update()
	{
		if (IsActive() == false)
			return;
		
		// A slide ends by elapsed time; until then clicks do nothing, since only Extended and
		// Retracted react.
		if (transitionState == TransitionState.Extending && Time.time > transitionStart + transitionDuration)
		{
			transitionState = TransitionState.Extended;
		}
		
		if (transitionState == TransitionState.Retracting && Time.time > transitionStart + transitionDuration)
		{
			transitionState = TransitionState.Retracted;
		}
		
		if (Input.GetMouseButtonDown(0))
		{
			// Input.mousePosition counts y from the bottom, these rects from the top, so y is
			// flipped.
			Vector2 mousePos = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
			if (outterCollision.Contains(mousePos))
			{
				if (transitionState == TransitionState.Extended)
				{
					Close ();
				}
				else if (transitionState == TransitionState.Retracted && !MainMenuUI.IsConfirming())
				{
					Open ();
				}
			}
			else if (swatchCollision.Contains(mousePos))
			{
				if (transitionState == TransitionState.Extended)
				{
					// Four equal rows: a tap 250 pixels below the top of a 432-high area gives 250
					// / 108 = 2.3, row 2; the clamp keeps the bottom edge at 3.
					int choosenColor = Mathf.Clamp ((int)((mousePos.y - swatchCollision.y) / (swatchCollision.height/4.0f)), 0, 3);
					SelectColor (choosenColor);									
				}
			}
		}
	}
	
	public void UpdateSelectedTexture(bool resetIndex = false)
	{
		if (resetIndex)
			selectedTextureIndex = 0;
		
		if (PetSelector.petSelector != null)
		{
			switch (PetSelector.selectedPetType)
			{
			case PetSelector.PetType.Chinchilla:
				selectedTexture = chinchillaFurs[selectedTextureIndex];
				break;
			case PetSelector.PetType.Hamster:
				selectedTexture = hamsterFurs[selectedTextureIndex];
				break;
			case PetSelector.PetType.Rabbit:
				selectedTexture = rabbitFurs[selectedTextureIndex];
				break;
			}
		}
		else
		{
			selectedTextureIndex = 0;
			selectedTexture = chinchillaFurs[0];
		}
		
		SelectColor (selectedTextureIndex);
	}
	
	/// <summary>
	/// Uses the fur array of the current pet type, treating unknown types as chinchilla, so color
	/// must index that array. Does nothing when this component has no petSelector reference.
	/// </summary>
	public void SelectColor(int color, bool saveSelection = true)
	{
		if (petSelector != null)
		{
			SkinnedMeshRenderer renderer = PetSelector.petSelector.GetSelectedPetsRenderer();
			
			switch (PetSelector.selectedPetType)
			{
			case PetSelector.PetType.Chinchilla:
			default:
				renderer.material.mainTexture = chinchillaFurs[color];
				selectedTexture = chinchillaFurs[color];
				break;
			case PetSelector.PetType.Hamster:
				renderer.material.mainTexture = hamsterFurs[color];
				selectedTexture = hamsterFurs[color];
				break;
			case PetSelector.PetType.Rabbit:
				renderer.material.mainTexture = rabbitFurs[color];
				selectedTexture = rabbitFurs[color];
				break;
			}
			selectedTextureIndex = color;
			
			if (saveSelection)
			{
				GameStats.SaveColorIndex(color);
			}
		}
	}
	
	public void Open()
	{
		transitionState = TransitionState.Extending;
		transitionStart = Time.time;
		outterCollision.x = extendedRect.x;
	}
	
	public void Close()
	{
		transitionState = TransitionState.Retracting;
		transitionStart = Time.time;
		outterCollision.x = panelRect.x;
	}
	
	/// <summary>
	/// During a slide x moves linearly between the two rest positions over 0.25 seconds, clamped so
	/// a late frame lands exactly on the end.
	/// </summary>
	private Rect GetDrawRect()
	{
		float mixValue = 0;
		switch (transitionState)
		{	
		case TransitionState.Extended:
			return extendedRect;
		case TransitionState.Extending:
			mixValue = Mathf.Clamp01((Time.time - transitionStart) / transitionDuration);
			return new Rect ( Mathf.Lerp (panelRect.x, extendedRect.x, mixValue),
						panelRect.y,
						panelRect.width,
						panelRect.height);
		case TransitionState.Retracting:
			mixValue = Mathf.Clamp01((Time.time - transitionStart) / transitionDuration);
			return new Rect ( Mathf.Lerp (extendedRect.x, panelRect.x, mixValue),
						panelRect.y,
						panelRect.width,
						panelRect.height);
		case TransitionState.Retracted:
		default:
			return panelRect;
		}
	}
	
	/// <summary>
	/// UV rect picking one third-wide column of the swatch texture: hamster left, chinchilla
	/// middle, rabbit right; middle is the fallback.
	/// </summary>
	public Rect GetSwatchSource()
	{
		if (petSelector != null)
		{
			switch (PetSelector.selectedPetType)
			{
				case PetSelector.PetType.Chinchilla:
					return new Rect (0.33333f, 0.0f, 0.33333f, 1.0f);
					
				case PetSelector.PetType.Hamster:
					return new Rect (0.0f, 0.0f, 0.33333f, 1.0f);
					
				case PetSelector.PetType.Rabbit:
					return new Rect (0.66666f, 0.0f, 0.33333f, 1.0f);
			}
		}
		return new Rect (0.33333f, 0.0f, 0.33333f, 1.0f);
	}
	
	public void DrawPicker()
	{
		Rect drawRect = GetDrawRect ();
		Rect swatchRect = new Rect (drawRect.center.x, 
										drawRect.y, 
										drawRect.width * 0.5f, 
										drawRect.height);
		
		Rect swatchSource = GetSwatchSource ();
		
		Graphics.DrawTexture (GetDrawRect(), panel);
		Graphics.DrawTexture (swatchRect, swatches, swatchSource, 0, 0, 0, 0);
	}
	
	void OnGUI()
	{
		if (IsActive())
			DrawPicker();
	}
}
