/*
 * Runs the pet chooser. It keeps one of the selection GameObjects shown, records the chosen pet
 * type, costume index and costume, and dresses the displayed model. Awake caches each pet's
 * Animator and SkinnedMeshRenderer, builds the per-pet costume tables, selects the first pet,
 * starts music if none exists, switches the menu to Title and loads GameStats. Every pet change
 * goes through the private SelectPet(GameObject), which takes the type from the object's tag.
 * Costume browsing only changes costumeIndex until TryEquipSelected looks the costume up, attaches
 * it, and saves the index if it is unlocked.
 */
using UnityEngine;

public class PetSelector : MonoBehaviour {

	/// <summary>
	/// The int value of each type is used as an index into selections, animators, petRenderers and
	/// GameStats pet data, so the selections array must follow the order Hamster, Chinchilla,
	/// Rabbit.
	/// </summary>
	public enum PetType{
		Hamster, Chinchilla, Rabbit
	}

	public enum PowerUpType{
		Shield, Slow, Dash, Magnet, Treat
	}

	public ColorPicker colorPicker;

	public GameObject[] selections;
	public GameObject selectedPet;

	public Texture2D[] powerUpIcons;

	Costume[] chinchillaCostumes;
	Costume[] hamsterCostumes;
	Costume[] rabbitCostumes;

	/// <summary>
	/// Static so it can be read without an instance. Index 0 of each table is null, which means no
	/// costume.
	/// </summary>
	public static Costume selectedCostume;
	public int costumeIndex;

	public static PetType selectedPetType;

	public static PowerUpType selectedPowerUp;

	private Rect StartButtonRect;

	Animator[] animators;
	SkinnedMeshRenderer[] petRenderers;

	/// <summary>
	/// Only the first instance's Awake sets this, and later instances leave it alone.
	/// </summary>
	public static PetSelector petSelector = null;

	/// <summary>
	/// The enum value is what serves as the GameStats pet index.
	/// </summary>
	public static int GetPetSelectionIndex()
	{
		return (int)selectedPetType;
	}

	public static bool IsSelectedPetUnlocked()
	{
		return GameStats.GetPetUnlockStatus(GetPetSelectionIndex());
	}

	/// <summary>
	/// Index 0 is free, 1 costs 5000 and 2 costs 25000. Any other index gives 0.
	/// </summary>
	public static int GetPetCost(int petIndex)
	{
		int result = 0;
		
		switch(petIndex)
		{
		case 0:
			result = 0;
			break;
		case 1:
			result = 5000;
			break;
		case 2:
			result = 25000;
			break;

		}
		
		return result;
	}

	void Awake(){
		// Stops the device screen from sleeping while this runs.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		if (petSelector == null) {
			petSelector = this;
		}

		colorPicker = GetComponentInChildren<ColorPicker>();
		animators = new Animator[selections.Length];
		petRenderers = new SkinnedMeshRenderer[selections.Length];
		for(int i = 0; i < 3; i++)
		{
			animators[i] = selections[i].GetComponentInChildren<Animator>();
			petRenderers[i] = selections[i].GetComponentInChildren<SkinnedMeshRenderer>();
			if(i != 0)
			{
				selections[i].gameObject.SetActive(false);		//deactivates all but the first
			}
		}

		for(int i = 0; i < animators.Length; i++)
		{
			// Speed 0 freezes every model, and SelectPet then sets speed 1 on the pet it shows.
			animators[i].speed = 0;
		}

		SetupCostumeInfo();

		// Passing false skips resetting the saved colour index to 0 during startup.
		SelectPet(selections[0], false);

		//Menu related stuff 

		StartButtonRect = new Rect(Screen.width * 0.2f, Screen.height * 0.05f, Screen.width * 0.6f, Screen.height * 0.2f);

		// Music is only created when no MusicManager exists, and song 0 only plays if creation
		// reports success.
		if(!MusicManager.IsMusicManagerAvailable())
		{
			if(MusicManager.CreateMusicManager())
			{
				MusicManager.PlaySong(0, 2.0f);
			}
		}

		MainMenuUI.ChangeUIState(MainMenuUI.UIState.Title);

		// Both passes show only the pet matching selectedPetType, which the SelectPet call above
		// has already set.
		SetAllPetsIdle();
		GameStats.Load();
		SetAllPetsRandomIdle();
	}

	/// <summary>
	/// Each table has four entries. Entry 0 is null for no costume, and entries 1 to 3 each get one
	/// Back piece and one Head piece. GetTotalCostumes returns the table length, so costume indices
	/// run 0..3.
	/// </summary>
	void SetupCostumeInfo()
	{
		//Chinchillas
		chinchillaCostumes = new Costume[4];
		chinchillaCostumes[0] = null;

		chinchillaCostumes[1] = new Costume("ChinchillaPilot", 2);
		chinchillaCostumes[1].costumePieces[0] = new Costume.CostumePiece(Costume.CostumePiece.EquipSlot.Back, "ChinchillaPilotScarf");
		chinchillaCostumes[1].costumePieces[1] = new Costume.CostumePiece(Costume.CostumePiece.EquipSlot.Head, "ChinchillaPilotGoggles");

		chinchillaCostumes[2] = new Costume("ChinchillaSpace", 2);
		chinchillaCostumes[2].costumePieces[0] = new Costume.CostumePiece(Costume.CostumePiece.EquipSlot.Head, "ChinchillaSpaceHelmet");
		chinchillaCostumes[2].costumePieces[1] = new Costume.CostumePiece(Costume.CostumePiece.EquipSlot.Back, "ChinchillaSpaceBack");
		
		chinchillaCostumes[3] = new Costume("ChinchillaFireman", 2);
		chinchillaCostumes[3].costumePieces[0] = new Costume.CostumePiece(Costume.CostumePiece.EquipSlot.Head, "ChinchillaFiremanHat");
		chinchillaCostumes[3].costumePieces[1] = new Costume.CostumePiece(Costume.CostumePiece.EquipSlot.Back, "ChinchillaFiremanExtinguisher");

		//Hamsters
		hamsterCostumes = new Costume[4];
		hamsterCostumes[0] = null;
		
		hamsterCostumes[1] = new Costume("HamsterGentleman", 2);
		hamsterCostumes[1].costumePieces[0] = new Costume.CostumePiece(Costume.CostumePiece.EquipSlot.Back, "HamsterGentlemanBowtie");
		hamsterCostumes[1].costumePieces[1] = new Costume.CostumePiece(Costume.CostumePiece.EquipSlot.Head, "HamsterGentlemanHat");
		
		hamsterCostumes[2] = new Costume("HamsterMenace", 2);
		hamsterCostumes[2].costumePieces[0] = new Costume.CostumePiece(Costume.CostumePiece.EquipSlot.Back, "HamsterMenaceBackpack");
		hamsterCostumes[2].costumePieces[1] = new Costume.CostumePiece(Costume.CostumePiece.EquipSlot.Head, "HamsterMenaceHat");
		
		hamsterCostumes[3] = new Costume("HamsterSuper", 2);
		hamsterCostumes[3].costumePieces[0] = new Costume.CostumePiece(Costume.CostumePiece.EquipSlot.Back, "HamsterSuperCape");
		hamsterCostumes[3].costumePieces[1] = new Costume.CostumePiece(Costume.CostumePiece.EquipSlot.Head, "HamsterSuperGoggles");
		
		//Rabbits
		rabbitCostumes = new Costume[4];
		rabbitCostumes[0] = null;
		
		rabbitCostumes[1] = new Costume("RabbitBandito", 2);
		rabbitCostumes[1].costumePieces[0] = new Costume.CostumePiece(Costume.CostumePiece.EquipSlot.Back, "RabbitBanditoBandalier");
		rabbitCostumes[1].costumePieces[1] = new Costume.CostumePiece(Costume.CostumePiece.EquipSlot.Head, "RabbitBanditoHat");
		
		rabbitCostumes[2] = new Costume("RabbitKnight", 2);
		rabbitCostumes[2].costumePieces[0] = new Costume.CostumePiece(Costume.CostumePiece.EquipSlot.Back, "RabbitKnightShield");
		rabbitCostumes[2].costumePieces[1] = new Costume.CostumePiece(Costume.CostumePiece.EquipSlot.Head, "RabbitKnightHelm");
		
		rabbitCostumes[3] = new Costume("RabbitPirate", 2);
		rabbitCostumes[3].costumePieces[0] = new Costume.CostumePiece(Costume.CostumePiece.EquipSlot.Back, "RabbitPirateSword");
		rabbitCostumes[3].costumePieces[1] = new Costume.CostumePiece(Costume.CostumePiece.EquipSlot.Head, "RabbitPirateHat");
	}

	public void EnterDisplayMode()
	{
		SetAllPetsRandomIdle();
	}

	public void EnterCustomizeMode()
	{
		SetAllPetsIdle();
	}

	/// <summary>
	/// Each pet is activated before its animator is touched, then every pet except the selected one
	/// is hidden again. All pets are turned to face negative z.
	/// </summary>
	public void SetAllPetsRandomIdle()
	{
		for(int i = 0; i < animators.Length; i++)
		{
			selections[i].gameObject.SetActive(true);
			animators[i].SetBool("Cycling", true);
			if(i != (int)selectedPetType)
			{
				selections[i].gameObject.SetActive(false);
			}
			selections[i].transform.forward = -Vector3.forward;
		}
	}

	/// <summary>
	/// Same activate-then-hide pattern as SetAllPetsRandomIdle, but it forces the idle state and
	/// turns Cycling off.
	/// </summary>
	public void SetAllPetsIdle()
	{
		for(int i = 0; i < animators.Length; i++)
		{
			selections[i].gameObject.SetActive(true);
			animators[i].Play("idle");
			animators[i].SetBool("Cycling", false);
			if(i != (int)selectedPetType)
			{
				selections[i].gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Indices outside selections are ignored.
	/// </summary>
	public void SelectPet(int index, bool save = true){
		if(index >= 0 && index < selections.Length)
		{
			SelectPet(selections[index], save);
			costumeIndex = 0;
		}
	}

	/// <summary>
	/// Wraps forward, so with three pets Rabbit (2) goes to 0.
	/// </summary>
	public void SelectNextPet(){
		int target = ((int)selectedPetType + 1) % selections.Length;
		SelectPet(selections[target], true); 
		costumeIndex = 0;
	}

	/// <summary>
	/// Wraps backward, so 0 goes to selections.Length - 1.
	/// </summary>
	public void SelectPreviousPet(){
		int target = (int)selectedPetType - 1;
		if(target < 0)
		{
			target = selections.Length - 1;
		}
		SelectPet(selections[target], true);
		costumeIndex = 0;
	}

	/// <summary>
	/// Indices outside the current pet's table are ignored. The costume is not worn until
	/// TryEquipSelected runs.
	/// </summary>
	public void SelectCostume(int index){
		int totalCostumes = GetTotalCostumes(selectedPetType);
		if(index >= 0 && index < totalCostumes)
		{
			costumeIndex = index;
		}
	}

	/// <summary>
	/// Example: with four costumes, index 3 wraps to 0.
	/// </summary>
	public void SelectNextCostume(){
		int totalCostumes = GetTotalCostumes(selectedPetType);
		costumeIndex = (costumeIndex + 1) % totalCostumes;
	}

	/// <summary>
	/// Index 0 wraps to totalCostumes - 1, which is 3 with four costumes.
	/// </summary>
	public void SelectPreviousCostume(){
		int totalCostumes = GetTotalCostumes(selectedPetType);
		costumeIndex--;
		if(costumeIndex < 0)
		{
			costumeIndex = totalCostumes - 1;
		}
	}

	public int GetTotalCostumes(PetType petType)
	{
		int result = 0;
		switch(petType)
		{
		case PetType.Chinchilla:
			result = chinchillaCostumes.Length;
			break;
		case PetType.Hamster:
			result = hamsterCostumes.Length;
			break;
		case PetType.Rabbit:
			result = rabbitCostumes.Length;
			break;
		}
		return result;
	}

	/// <summary>
	/// Index 0 gives a null costume. The pet is first stripped by attaching null and then dressed
	/// in selectedCostume. The costume is shown even when it is locked, but the index is saved only
	/// when GameStats reports it unlocked.
	/// </summary>
	public void TryEquipSelected(){
		
		switch(selectedPetType)
		{
		case PetType.Chinchilla:
			selectedCostume = chinchillaCostumes[costumeIndex];
			break;
		case PetType.Hamster:
			selectedCostume = hamsterCostumes[costumeIndex];
			break;
		case PetType.Rabbit:
			selectedCostume = rabbitCostumes[costumeIndex];
			break;
		}

		PlayerController.AttachCostume(null, selectedPet.transform);	//resetting 

		Animator petAnimator = selectedPet.GetComponentInChildren<Animator>();
		
		if(petAnimator)
		{
		}
		PlayerController.AttachCostume(selectedCostume, selectedPet.transform);	//then add the costumes back 

		if(GameStats.GetCostumeUnlocked(costumeIndex, (int)selectedPetType))
		{
			GameStats.SaveCostumeSelection(costumeIndex);
		}
	}

	/// <summary>
	/// Returns null when the type's index falls outside the cached renderers.
	/// </summary>
	public SkinnedMeshRenderer GetSelectedPetsRenderer()
	{
		int index = (int)selectedPetType;
		if(index >= 0 && index < petRenderers.Length)
		{
			return petRenderers[index];
		}
		
		return null;
	}

	/// <summary>
	/// The previous pet is reset to scale 1, frozen and hidden before the new one is shown and set
	/// to animate at speed 1.
	/// </summary>
	void SelectPet(GameObject pet, bool saveCostumeStatus = true)
	{
		if(selectedPet != null)
		{
			selectedPet.transform.localScale = new Vector3(1, 1, 1);
			Animator selectedAnimator = selectedPet.GetComponentInChildren<Animator>();
			
			if(selectedAnimator != null)
			{
				selectedAnimator.speed = 0;
				}
			
			selectedPet.SetActive(false);
		}
			
		selectedPet = pet;
		selectedPet.SetActive(true);
		
		Animator newAnimator = selectedPet.GetComponentInChildren<Animator>();
		if(newAnimator != null)
		{
			newAnimator.speed = 1;
			}
	
		// When saving, the colour index goes back to 0 so the previous pet's colour choice does
		// not carry over.
		if(saveCostumeStatus)
		{
			GameStats.SaveColorIndex(0); // so don't have the costume carried over to the pet with the colorchoice
		} 
		
		//Determine type of selection..
		if(selectedPet.CompareTag("SelectorChinchilla"))
		{
			// The type comes only from the tag: any object tagged neither SelectorChinchilla nor
			// SelectorHamster falls to the Rabbit branch. Each branch starts on the null costume
			// at index 0.
			selectedPetType = PetType.Chinchilla;
			selectedCostume = chinchillaCostumes[0];
			costumeIndex = 0;
		}
		else if(selectedPet.CompareTag("SelectorHamster"))
		{
			selectedPetType = PetType.Hamster;
			selectedCostume = hamsterCostumes[0];
			costumeIndex = 0;
		}
		else
		{
			selectedPetType = PetType.Rabbit;
			selectedCostume = rabbitCostumes[0];
			costumeIndex = 0;
		}

		// Runs after selectedPetType is updated, so the picker refreshes against the new pet and
		// then closes.
		colorPicker.UpdateSelectedTexture(true);
		colorPicker.Close();
	}
}
