/*
 * Keeps player progress in PlayerPrefs behind a singleton that is created on demand and survives
 * scene loads. Many static accessors first touch GameStatsManager, which instantiates the prefab
 * if needed, then read or write a key; treat and pellet balances go through Unibiller instead.
 * Load restores pets, power-ups and colour in that order, pushing each choice into PetSelector,
 * MainMenuUI and ColorPicker, and writes a fresh save when none exists.
 */
using UnityEngine;

public class GameStats : MonoBehaviour
{
	private const string resourceName = "GameStatsManager";
	
	// Save/Load details
	private const string SAVE_EXISTS_KEY		=	"SaveExists";
	private const string FOOD_KEY		=	"Food";
	private const string TREAT_KEY		=	"Treats";
	private const string POWERUP_STATUS_KEY		=	"PowerUp";
	private const string PET_KEY		=	"Pet";
	private const string COSTUME_KEY	=	"Costume";
	private const string COLOR_KEY		=	"Color";
	private const string COSTUME_SELECTION_KEY =	"CostumeSelection";
	private const string UPGRADE_LEVEL_KEY	=	"Upgrade";
	private const string HIGH_SCORE_KEY = "HighScore";
	private const string LONGEST_RUN_KEY = "LongestRun";
	private const string MOST_FOOD_KEY = "MostFood";
	private const string TOTAL_RUNS_KEY = "TotalRuns";
	private const string TOTAL_DISTANCE_KEY = "TotalDistance";
	private const string TOTAL_FOOD_KEY = "TotalFood";
	private const string HAS_PURCHASED_KEY = "Purchased";
	private const string HAS_FACEBOOK = "Facebook";
	private const string HAS_TWITTER = "Twitter";
	
	/// <summary>
	/// Status values stored under indexed keys; anything above LOCKED reads back as unlocked, and
	/// SELECTED marks the current choice.
	/// </summary>
	private const int LOCKED	=	0;
	private const int UNLOCKED	=	1;
	private const int SELECTED	=	2;
	
	public enum StatType { HighScore, LongestRun, MostFood, TotalRuns, TotalDistance, TotalFood }
	
	/// <summary>
	/// Gives an upgrade's starting row in the price table; index 5 and any unknown index give tier
	/// 1.
	/// </summary>
	public static int GetPowerUpPriceTier(int upgradeIndex)
	{
		switch (upgradeIndex)
		{
			case 0:
				return 2;
			case 1:
				return 3;
			case 2:
				return 0;
			case 3:
				return 0;
			case 4:
				return 2;
			case 5:
				default:
				return 1;
		}
	}
	private int[] POWERUP_PRICE_TIERS = new int[] { 2, 3, 0, 0, 2, 1 };
	
	private readonly int[] upgradePriceRange =
	{
		250,
		2500,
		5000,
		10000,
		25000,
		50000,
		100000,
		250000
	};
	
	/// <summary>
	/// Tier plus level indexes the table: tier 2 at level 3 gives index 5, price 50000; any index
	/// outside 0 to 7 returns the top price, 250000. Reading the table through GameStatsManager may
	/// create the manager.
	/// </summary>
	public static int GetUpgradePrice(int priceTier, int upgradeLevel)
	{
		int priceIndex = priceTier + upgradeLevel;
		
		if (priceIndex >= 0 && priceIndex < GameStatsManager.upgradePriceRange.Length)
			return GameStatsManager.upgradePriceRange[priceIndex];
		else 
			return GameStatsManager.upgradePriceRange[GameStatsManager.upgradePriceRange.Length - 1];
	}
	
	#region Data
	private static GameStats gameStats;
	
	private int treats = 0;
	private int food = 0;
	
	/// <summary>
	/// Index 0 of each array starts unlocked; the rest stay locked until loaded or unlocked.
	/// </summary>
	private bool[] powerUpUnlockStatus = new bool[] {true, false, false, false};
	private bool[] petUnlockStatus = new bool[] {true, false, false};
	private bool[] costumeUnlockStatus = new bool[] {true, false, false, false};
	#endregion
	
	#region Services
	/// <summary>
	/// The first instance registered becomes the shared one and is kept across scene loads; any
	/// later instance has its game object destroyed.
	/// </summary>
	public static void RegisterGameStatsManager(GameStats gStats)
	{
		
		if (GameStats.gameStats == null)
		{
			GameStats.gameStats = gStats;
			DontDestroyOnLoad(gStats.gameObject);
		}
		else
		{
			Destroy(gStats.gameObject);
		}
	}
	
	
	/// <summary>
	/// Leaves the manager null when the prefab is missing or has no GameStats component.
	/// </summary>
	public static void CreateGameStats()
	{
		GameObject prefab = Resources.Load<GameObject>(GameStats.resourceName);
		if (prefab != null)
		{
			GameObject newGameStatsGO = GameObject.Instantiate (prefab) as GameObject;
			GameStats newGameStats = newGameStatsGO.GetComponent<GameStats>();
			if (newGameStats != null)
			{
				RegisterGameStatsManager(newGameStats);
			}
		}
	}
	
	/// <summary>
	/// Creates the manager on first use; callers still check for null because creation can fail.
	/// </summary>
	public static GameStats GameStatsManager
	{
		get 
		{ 
			if (!IsGameStatsCreated())
				CreateGameStats(); 
			
			return gameStats; 
		}
	}
	
	public static bool IsGameStatsCreated()
	{
		return gameStats != null;	
	}
		
	#endregion

	#region Services

	/// <summary>
	/// Credits the Unibiller Treats currency; TreatTotal reads that balance back, cast to int.
	/// </summary>
	public static void AddTreat(int treatsAdded = 1)
	{
		Unibiller.CreditBalance (TREAT_KEY, treatsAdded);
	}

	public static int TreatTotal()
	{
		return (int)Unibiller.GetCurrencyBalance (TREAT_KEY);
	}
	
	public static void AddFood(int foodAdded)
	{
		Unibiller.CreditBalance ("Pellets", foodAdded);
	}

	public static int FoodTotal()
	{
		return (int)Unibiller.GetCurrencyBalance ("Pellets");
	}
	
	#region Stat Management
	/// <summary>
	/// Each upgrade has its own key, e.g. index 3 is stored as Upgrade3, defaulting to level 0.
	/// </summary>
	public static int GetUpgradeLevel(int upgradeIndex)
	{
		if (GameStatsManager != null)
			return PlayerPrefs.GetInt(UPGRADE_LEVEL_KEY + upgradeIndex.ToString(), 0);
		
		return 0;
	}
	
	public static void SetUpgradeLevel(int upgradeIndex, int upgradeLevel)
	{
		if (GameStatsManager != null)
		{
			// Index and level must both be 0 to 5; anything else is ignored without error.
			if (upgradeIndex >= 0 && upgradeIndex < 6)
			{
				if (upgradeLevel >= 0 && upgradeLevel < 6)
				{				
					PlayerPrefs.SetInt(UPGRADE_LEVEL_KEY + upgradeIndex.ToString(), upgradeLevel);
				}
			}
		}
	}
	
	/// <summary>
	/// Every stat reads 0 when never stored or when no manager exists.
	/// </summary>
	public static int GetStat(StatType stat)
	{
		if (GameStatsManager != null)
		{
			switch(stat)
			{
			case StatType.HighScore:
				return PlayerPrefs.GetInt(HIGH_SCORE_KEY, 0);
			case StatType.LongestRun:
				return PlayerPrefs.GetInt(LONGEST_RUN_KEY, 0);
			case StatType.MostFood:
				return PlayerPrefs.GetInt(MOST_FOOD_KEY, 0);
			case StatType.TotalDistance:
				return PlayerPrefs.GetInt(TOTAL_DISTANCE_KEY, 0);
			case StatType.TotalFood:
				return PlayerPrefs.GetInt(TOTAL_FOOD_KEY, 0);
			case StatType.TotalRuns:
				return PlayerPrefs.GetInt(TOTAL_RUNS_KEY, 0);
			default:
				return 0;
			}
		}
		return 0;
	}
	
	public static void SetStat(StatType stat, int value)
	{
		if (GameStatsManager != null)
		{
			switch(stat)
			{
			case StatType.HighScore:
				PlayerPrefs.SetInt(HIGH_SCORE_KEY, value);
				break;
			case StatType.LongestRun:
				PlayerPrefs.SetInt(LONGEST_RUN_KEY, value);
				break;
			case StatType.MostFood:
				PlayerPrefs.SetInt(MOST_FOOD_KEY, value);
				break;
			case StatType.TotalDistance:
				PlayerPrefs.SetInt(TOTAL_DISTANCE_KEY, value);
				break;
			case StatType.TotalFood:
				PlayerPrefs.SetInt(TOTAL_FOOD_KEY, value);
				break;
			case StatType.TotalRuns:
				PlayerPrefs.SetInt(TOTAL_RUNS_KEY, value);
				break;
			}
		}
		return;
	}
	
	public static bool HasPurchaseBeenMade()
	{
		if (GameStatsManager != null)
		{
			return PlayerPrefs.GetInt(HAS_PURCHASED_KEY, 1) != 0;
		}
		return false;
	}
	
	public static void SetHasPurchaseBeenMade(bool purchased)
	{
		if (GameStatsManager != null)
		{
			PlayerPrefs.SetInt(HAS_PURCHASED_KEY, purchased ? 1 : 0);
		}
	}

	/// <summary>
	/// Reports true when no manager can be created, false when nothing is stored.
	/// </summary>
	public static bool HasVisitedFacebook()
	{
		if (GameStatsManager != null)
		{
			return PlayerPrefs.GetInt(HAS_FACEBOOK, 0) != 0;
		}
		return true;
	}
	
	public static void SetVisitedFacebook(bool hasVisited)
	{
		if (GameStatsManager != null)
		{
			PlayerPrefs.SetInt(HAS_FACEBOOK, hasVisited ? 1 : 0);
		}
	}
	
	public static bool HasVisitedTwitter()
	{
		if (GameStatsManager != null)
		{
			return PlayerPrefs.GetInt(HAS_TWITTER, 0) != 0;
		}
		return true;
	}
	
	public static void SetVisitedTwitter(bool hasVisited)
	{
		if (GameStatsManager != null)
		{
			PlayerPrefs.SetInt(HAS_TWITTER, hasVisited ? 1 : 0);
		}
	}
	
	#endregion

	#region Save
	/// <summary>
	/// Uses Unity's object-to-bool check, so nothing happens when the manager cannot be created.
	/// </summary>
	public static void Save()
	{
		if (GameStatsManager)
		{
			gameStats._Save();
		}
	}
	
	/// <summary>
	/// Writes the SaveExists marker so _Load finds a save next time, then flushes everything with
	/// PlayerPrefs.Save.
	/// </summary>
	private void _Save()
	{	
		PlayerPrefs.SetInt(SAVE_EXISTS_KEY, 1);
		PlayerPrefs.SetInt(FOOD_KEY, food);
		PlayerPrefs.SetInt(TREAT_KEY, treats);

		_SavePowerUpStatus();	
		_SavePetStatus();
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Only pets 1 and 2 are accepted, as pet 0 starts unlocked; the SELECTED written here is
	/// replaced by the real choice on the next _SavePetStatus.
	/// </summary>
	public void UnlockPet(int index)
	{
		if (index > 0 && index < 3)
		{
			petUnlockStatus[index] = true;
			PlayerPrefs.SetInt(PET_KEY + index.ToString(), SELECTED);
		}
	}
	
	private void _SavePetStatus()
	{
		// The current pet is stored as SELECTED and each other pet as UNLOCKED or LOCKED, so at
		// most one pet key holds SELECTED after a save.
		int selected = Mathf.Clamp ((int)PetSelector.selectedPetType, 0, 3);
		for (int i = 0; i < 3; i++)
		{
			if (i == selected)
			{
				PlayerPrefs.SetInt(PET_KEY + i.ToString(), SELECTED);
			}
			else 
			{			
				bool unlocked = petUnlockStatus[i];
				PlayerPrefs.SetInt(PET_KEY + i.ToString(), unlocked ? UNLOCKED : LOCKED);
			}
		}
	}
	

	/// <summary>
	/// One costume selection is shared by all pets, while unlock flags are kept per pet.
	/// </summary>
	public static int GetCostumeSelection()
	{
		return PlayerPrefs.GetInt(COSTUME_SELECTION_KEY, 0);
	}

	public static void SaveCostumeSelection(int costumeIndex)
	{
		PlayerPrefs.SetInt(COSTUME_SELECTION_KEY, costumeIndex);
	}

	public void UnlockCostume(int petIndex, int costumeIndex)
	{
		costumeUnlockStatus[costumeIndex] = true;
		_SaveCostumeStatus(petIndex, costumeIndex, true);
	}
	
	private void _SaveCostumeStatus(int petIndex, int costumeIndex, bool saveSelection)
	{
		// Key joins pet and costume, e.g. pet 1 costume 2 gives Costume1-2, which
		// GetCostumeUnlocked reads back.
		PlayerPrefs.SetInt(COSTUME_KEY + petIndex.ToString() + '-' + costumeIndex.ToString(), UNLOCKED);
		if (saveSelection)
			SaveCostumeSelection(costumeIndex);
	}
	
	/// <summary>
	/// Never creates the manager; the write is skipped until one exists.
	/// </summary>
	public static void SaveColorIndex(int colorIndex)
	{
		if (IsGameStatsCreated())
		{
			gameStats._SaveColorIndex(colorIndex);
		}
	}
	
	private void _SaveColorIndex(int colorIndex)
	{
		PlayerPrefs.SetInt(COLOR_KEY, colorIndex);
	}
	
	private void _SavePowerUpStatus()
	{
		int selected = Mathf.Clamp ((int)PetSelector.selectedPowerUp, 0, 4);
		for (int i = 0; i < 4; i++)
		{
			if (i == selected)
			{
				PlayerPrefs.SetInt(POWERUP_STATUS_KEY + i.ToString(), SELECTED);
			}
			else 
			{			
				bool unlocked = powerUpUnlockStatus[i];
				PlayerPrefs.SetInt(POWERUP_STATUS_KEY + i.ToString(), unlocked ? UNLOCKED : LOCKED);
			}
		}
	}
	
	#endregion

	#region Load
	public static void Load()
	{
		if (GameStatsManager)
		{
			gameStats._Load();
		}
	}
	
	/// <summary>
	/// With no save marker, writes the current values so later loads take the first branch. Pets
	/// load before colour because SelectColor applies the fur of the selected pet type.
	/// </summary>
	private void _Load()
	{
		if (PlayerPrefs.HasKey(SAVE_EXISTS_KEY))
		{
			food = PlayerPrefs.GetInt(FOOD_KEY);
			treats = PlayerPrefs.GetInt(TREAT_KEY);
			_LoadPetStatus();
			_LoadPowerUpStatus();
			_LoadColor();
		}
		else
		{
			_Save();
		}
	}
	
	private void _LoadPetStatus()
	{
		if (PlayerPrefs.HasKey(SAVE_EXISTS_KEY))
		{
			for (int i = 0; i < 3; i++)
			{
				// Missing keys read as 0, LOCKED; the pet marked SELECTED is selected without
				// saving, then the shared costume selection is applied and equipped.
				int status = PlayerPrefs.GetInt(PET_KEY + i.ToString());
				petUnlockStatus[i] = status > 0;
				int costumeIndex = GameStats.GetCostumeSelection();
	
				if (status >= SELECTED && PetSelector.petSelector)
				{
					PetSelector.petSelector.SelectPet(i, false);
					
					PetSelector.petSelector.SelectCostume(costumeIndex);
					MainMenuUI.TryEquipCostume();
				}				
			}
		}
	}
	
	public static bool GetPetUnlockStatus(int petIndex)
	{
		if (petIndex >= 0 && petIndex < 3)
		{
			if (GameStatsManager)
			{
				return gameStats.petUnlockStatus[petIndex];
			}
		}
		return false;
	}
	
	/// <summary>
	/// Costume 0 is always unlocked; 1 to 3 read the per-pet key, anything else is false, and the
	/// manager is not touched.
	/// </summary>
	public static bool GetCostumeUnlocked(int costumeIndex, int petIndex)
	{
		if (costumeIndex >= 0 && costumeIndex < 4)
		{
			if (costumeIndex == 0)
				return true;
			
			int status = PlayerPrefs.GetInt(COSTUME_KEY + petIndex.ToString() + '-' + costumeIndex.ToString(), 0);
			
			return status != 0;
		}
		return false;
	}
	

	private void _LoadColor()
	{
		if (PlayerPrefs.HasKey(SAVE_EXISTS_KEY))
		{
			int colorIndex = PlayerPrefs.GetInt(COLOR_KEY, 0);
			// Set even without a picker, so a ColorPicker that starts afterwards applies it in
			// Start; SelectColor here also saves the index again.
			ColorPicker.selectedTextureIndex = colorIndex;
			
			if (PetSelector.petSelector.colorPicker)
			{
				PetSelector.petSelector.colorPicker.SelectColor(colorIndex);
			}
		}
	}
	

	private void _LoadPowerUpStatus()
	{
		if (PlayerPrefs.HasKey(SAVE_EXISTS_KEY))
		{
			for (int i = 0; i < 4; i++)
			{
				int status = PlayerPrefs.GetInt(POWERUP_STATUS_KEY + i.ToString());
				powerUpUnlockStatus[i] = status > 0;
				
				// The power-up marked SELECTED becomes current and is pushed to the menu; if
				// several are marked, the last one wins.
				if (status >= SELECTED)
				{
					PetSelector.selectedPowerUp = (PetSelector.PowerUpType)i;
					MainMenuUI.SelectPowerUp(PetSelector.selectedPowerUp);
				}
			}
		}
	}
	#endregion
	#endregion
}
