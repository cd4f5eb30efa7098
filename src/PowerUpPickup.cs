/*
 * Shows a pickup either as its treat object or as a sub-renderer textured by power-up type,
 * applying the inspector-set type on Start. SetType only records the type, so SetAsPowerUp must be
 * called for the visuals to change.
 */
using UnityEngine;

public class PowerUpPickup : MonoBehaviour {
	public PetSelector.PowerUpType powerUpType;
	public Texture2D[] textures;
	public Renderer subRenderer;
	public GameObject treat;

    // Use this for initialization
    void Start()
    {
        SetAsPowerUp(powerUpType);
    }

	public void SetType(PetSelector.PowerUpType newType)
	{
		powerUpType = newType;
	}

	public void SetAsPowerUp(PetSelector.PowerUpType newType){

		powerUpType = newType;

		// Without a sub-renderer the type is stored but nothing visible changes.
		if (subRenderer != null) {

			if(newType == PetSelector.PowerUpType.Treat)
			{
				subRenderer.enabled = false;

				if(treat != null)
				{
					treat.SetActive(true);
				}
			}else{

				subRenderer.enabled = true;

				if(treat != null)
				{
					treat.SetActive(false);
				}
				
				// The enum's numeric value indexes textures, so a type with value 2 uses
				// textures[2]; an out-of-range value logs an error and leaves the previous texture
				// in place.
				int powerIndex = (int)newType;
				if(powerIndex >= 0 && powerIndex < textures.Length)
				{
					subRenderer.material.mainTexture = textures[powerIndex];
				}else{
					Debug.LogError("Powerup type out of tex range");
				}
			}
		}
	}

}
