/*
 * Runs the game's menu screens from one persistent component that is both the menu prefab's
 * MonoBehaviour and a static facade. Static entry points such as ChangeUIState, ShowTitle and
 * ShowContinueScreen reach the shared instance through mainUI, creating it from the prefab when
 * needed, and switch its uiState together with the base class's active layer. Every button is
 * built once in SetupButtons and SetupMenuOptions and tagged with a mask of GUILAYER flags naming
 * the screens it appears on. Pet, costume and upgrade purchases go through Unibiller debits and
 * then GameStats. Update drives upgrade scrolling and the continue countdown, and OnGUI paints
 * panels, numbers and overlays around the base class's Draw.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Instance members are reached from static methods only through mainUI, so any static call made
/// before CreateMenuUI or Initialize has run sees no menu and mostly does nothing.
/// </summary>
public class MainMenuUI : PopUpBase
{
    // gui layers
    public const int GUILAYER_TITLE = 2;
    /// <summary>
    /// Each GUILAYER value, including the title's 2, is a distinct power of two, so a button can
    /// list several screens by OR-ing them into one layer mask; 1 and 32 are not used by any of
    /// these constants.
    /// </summary>
    public const int GUILAYER_OPTIONS = 4;
    public const int GUILAYER_PAUSE = 8;
    public const int GUILAYER_SCORE = 16;
    public const int GUILAYER_PETSELECT = 64;
    public const int GUILAYER_FREE = 128;
    public const int GUILAYER_CREDITS = 256;
    public const int GUILAYER_UPGRADES = 512;
    public const int GUILAYER_GETMORE = 1024;
    public const int GUILAYER_CUSTOMIZE = 2048;
    public const int GUILAYER_POWERUPSELECT = 4096;
    public const int GUILAYER_CONTINUE = 8192;
    public const int GUILAYER_STATS = 16384;

    /// <summary>
    /// Shared instance behind all static entry points; CreateMenuUI and Initialize both assign it,
    /// and it stays null until one has run, which is why the static methods that use it test it
    /// first.
    /// </summary>
    static MainMenuUI mainUI;
    // dependencies
    public ThingMover thingMover;
    public ApplifierImpactManager adManager;
    /// <summary>
    /// Set at the end of Initialize so that Start, which runs later on the freshly instantiated
    /// prefab, does not build every button a second time after CreateMenuUI already did.
    /// </summary>
    private bool initialized;
    // states
    public enum UIState
    {
        Title,
        Options,
        Pause,
        Score,
        Playing,
        PetSelect,
        FreeStuff,
        Credits,
        Upgrades,
        GetMore,
        Hidden,
        Customize,
        PowerUpSelect,
        Continue,
        Stats
    };
    /// <summary>
    /// Logical screen, written together with the active layer in ChangeUIState. Playing and Hidden
    /// have no GUILAYER constant of their own, so OnGUI checks uiState rather than activeLayer when
    /// it needs to tell them apart.
    /// </summary>
    public UIState uiState;
    // textures
    public Texture2D titleTexture;
    public Texture2D creditsTexture;
    public Texture2D statsTexture;
    public Texture2D[] menuOptionTextures;
    public Texture2D lowerButtonSheet;
    public Texture2D playAgainButtonTexture;
    public Texture2D dressupButtonTexture;
    public Texture2D powerUpSelectionButtonTexture;
    /// <summary>
    /// Normalized sub-rectangles of lowerButtonSheet, indexed by the LowerButtons values;
    /// SetupLowerButtonSheetSources must fill it before SetupButtons reads any slot.
    /// </summary>
    Rect[] lowerButtonSheetSources;
    public Texture2D[] freeStuffTextures;
    public Texture2D[] upgradeTextures;
    public Texture2D[] powerUpSelectionTextures;
    public Texture2D powerUpSelectionHighlightTexture;
    public Texture2D upgradeDescriptionTextures;
    public Texture2D freeStuffDescriptionTextures;
    public Texture2D powerUpDescriptionTextures;
    public Texture2D[] purchaseTextures;
    public Texture2D noCostumeIcon;
    public Texture2D lockTexture;
    public Texture2D scoreScreenTexture;
    public Texture2D scoreScreenBanner;
    public Texture2D leftArrow;
    public Texture2D rightArrow;
    public Texture2D continueTitle;
    public Texture2D continueMeter;
    public Texture2D continueMeterBG;
    public Texture2D yesButton;
    public Texture2D noButton;
    public Texture2D foodIcon;
    public Texture2D treatIcon;
    public Texture2D upgradeMarkSheet;
    public Texture2D upgradeButtonSheet;
    public Texture2D confirmPurchaseTexture;
    public Texture2D confirmCantAffordTexture;
    enum PurchaseConfirmState
    {
        NotDisplayed,
        ConfirmPurchase,
        ConfirmCantAfford
    }
    /// <summary>
    /// NotDisplayed hides the dialog; the other two values decide which art DrawConfirmation paints
    /// and whether the Yes button buys or opens the store.
    /// </summary>
    PurchaseConfirmState purchaseConfirmState;
	/// <summary>
	/// Written in both affordable and unaffordable cases so the dialog can always show the price.
	/// </summary>
	int confirmPrice;
    public enum PurchaseType
    {
        Pet,
        Costume
    }
    /// <summary>
    /// Only updated when the player can afford the item; in the can't-afford state the old value
    /// stays, but AcceptPurchase does not read it then.
    /// </summary>
    PurchaseType purchaseType;
    /// <summary>
    /// Pet index for pet purchases, costume index for costume purchases, as chosen by TryBuyPet and
    /// TryBuyCostume.
    /// </summary>
    int purchaseIndex;
    // layout
    Rect[] numberCharacterSources = new Rect[10];
    /// <summary>
    /// Large-digit cells, indexed 0–9 like the small set above; both arrays are filled by
    /// SetupNumberCharacterSourceRects and looked up by digit in DrawNumber.
    /// </summary>
    Rect[] numberCharacterLargeSources = new Rect[10];
    /// <summary>
    /// Screen area of the chosen power-up button, where OnGUI paints the highlight; it is an empty
    /// default Rect until SelectPowerUp first succeeds.
    /// </summary>
    Rect powerUpSelectionRect;
    public Button costumeIcon;
    public Button facebookButton;
    public Button twitterButton;
    public Button petLockButton;
    /// <summary>
    /// Gap between menu tiles, 5% of screen height, set in SetupMenuOptions and reused by
    /// PositionUpgrades as the row spacing of the upgrade list.
    /// </summary>
    float padding;
    /// <summary>
    /// Bounds of a three-by-three tile grid plus padding, centred on screen; the panel backgrounds,
    /// score anchors, stat lines and confirm dialog are all placed relative to it.
    /// </summary>
    Rect menuPanel;
    /// <summary>
    /// Inner 90% of menuPanel; scrolled upgrade rows are clipped against it and the get-more grid
    /// is divided out of it.
    /// </summary>
    Rect upgradeClipRect;
    Rect endBannerRect;
    Rect continueMeterRect;
    Rect confirmRect;
    Rect powerupLockRect1;
    Rect powerupLockRect2;
    Vector2 confirmCostPosition;
    Vector2 confirmTotalFundsPosition;
    // scrolling
    float upgradeScrollOffset;
    /// <summary>
    /// Largest scroll offset in pixels; UpdateUpgradeScroll keeps upgradeScrollOffset within 0 and
    /// this value.
    /// </summary>
    float maxScrollOffset;
    /// <summary>
    /// Top-left of the first upgrade row at zero scroll, captured while the rows are built.
    /// </summary>
    Vector2 unscrolledUpgradePosition;
    // button IDs
    const int POWERUP_BUTTON_ID_START = 20;
    /// <summary>
    /// ID ranges keep click callbacks apart: get-more items use 0–5, free items 10–13, power-ups
    /// from 20 and upgrade purchase buttons 30–35.
    /// </summary>
    const int FREE_ITEM_BUTTON_ID = 10;
    const int GET_MORE_BUTTON_ID = 0;
    const int UPGRADE_PURCHASE_ID_START = 30;
    // score screen
    public enum HamsterLoseTypes
    {
        RoomCaught,
        RoomHit,
        RoomStuck,
        StairCaught,
        StairHit,
        StairStuck
    }
    // continue menu
    float continueDuration = 6;
    /// <summary>
    /// Right-edge anchors for the total score, distance and food lines on the score panel, filled
    /// in SetupMenuOptions.
    /// </summary>
    Vector3[] scoreScreenTextPositions = new Vector3[3];
    float appearTime;
    float lastRunDistance;
    int selectCostumeIndex;
    // options
    private enum LowerButtons
    {
        /// <summary>
        /// Member order matters: each value indexes the eight-slot lowerButtonSheetSources array.
        /// </summary>
        Back,
        Play,
        Menu,
        Upgrades,
        Next,
        Restart,
        Resume,
        Free
    }
    public enum MenuOptions
    {
        GetCoins,
        FreeStuff,
        Updgrades,
        CritterSelect,
        Objectives,
        Stats,
        Leaderboard,
        MoreGames,
        Credits,
        Upgrades
    }
    /// <summary>
    /// Upgrade icon buttons in row order; PositionUpgrades places each by its list index, and
    /// UpdateUpgradeScroll does nothing while the list is empty.
    /// </summary>
    public List<Button> scrollingUpgrades = new List<Button>();
    /// <summary>
    /// Description, mark and purchase children of the upgrade icons; on scroll only their clipping
    /// is recomputed, they are not moved directly.
    /// </summary>
    public List<Button> scrollingUpgradeInfos = new List<Button>();
    /// <summary>
    /// One list per upgrade row: five level marks at slots 0–4 followed by the purchase button at
    /// slot 5, a layout UpdateUpgradeEntry depends on.
    /// </summary>
    List<Button>[] upgradeMarks = new List<Button>[6];
    public enum NumberAlignment
    {
        Left,
        Center,
        Right
    }
    /// <summary>
    /// Yes and No buttons of the purchase dialog, shown and hidden together by ShowPurchaseConfirm
    /// and ClosePurchaseConfirm.
    /// </summary>
    List<Button> confirmButtons = new List<Button>();

    /// <summary>
    /// Resources path of the prefab that CreateMenuUI instantiates.
    /// </summary>
    public static string resourcePath = "MenuHandler";
    /// <summary>
    /// Instantiates the menu prefab and initializes its MainMenuUI right away; returns false when
    /// the instance carries no such component. Because Initialize runs here, the later Start on the
    /// same object skips it.
    /// </summary>
    public static bool CreateMenuUI()
    {
        GameObject uiPrefab = Resources.Load(resourcePath) as GameObject;
        GameObject menuObject = (GameObject)Instantiate(uiPrefab);
        mainUI = menuObject.GetComponent<MainMenuUI>();
        if (mainUI)
        {
            mainUI.Initialize();
        }
        return (mainUI != null);
    }

    /// <summary>
    /// Central screen switch: creates the menu if needed, sets the layer before uiState, reverts a
    /// locked pet selection and finally closes any purchase dialog. Closing comes last because
    /// ClosePurchaseConfirm reads activeLayer to decide whether the pet lock should show.
    /// </summary>
    public static void ChangeUIState(UIState newState)
    {
        if (mainUI == null)
        {
            // circuit breaker in case menu isn't spun up yet
            CreateMenuUI();
        }
        if (mainUI != null)
        {
            // turn on new layer
            mainUI.SetActiveLayer(GetLayerFromState(newState));
            mainUI.uiState = newState;

            // A locked pet must not remain highlighted when screens change; SelectPet(0, true)
            // reverts to pet index 0.
            if(!PetSelector.IsSelectedPetUnlocked())
            {
                PetSelector.petSelector.SelectPet(0, true);
            }
            mainUI.ClosePurchaseConfirm();
        }
    }

    /// <summary>
    /// Returns an exponent n for which 1 &lt;&lt; n equals the state's GUILAYER constant: Title 1
    /// gives 2, Options 2 gives 4, Score 4 gives 16, Stats 14 gives 16384. Hidden returns 0 and
    /// Playing falls to the default 5, whose powers 1 and 32 match no GUILAYER constant, so no
    /// layer mask built here names those states.
    /// </summary>
    public static int GetLayerFromState(UIState newState)
    {
        switch (newState)
        {
            case UIState.Title:
                return 1;
            case UIState.Options:
                return 2;
            case UIState.Score:
                return 4;
            case UIState.Pause:
                return 3;
            case UIState.PetSelect:
                return 6;
            case UIState.FreeStuff:
                return 7;
            case UIState.Credits:
                return 8;
            case UIState.Upgrades:
                return 9;
            case UIState.GetMore:
                return 10;
            case UIState.Customize:
                return 11;
            case UIState.PowerUpSelect:
                return 12;
            case UIState.Continue:
                return 13;
            case UIState.Stats:
                return 14;
            case UIState.Hidden:
                return 0;
            default:
                return 5;
        }
    }

    /// <summary>
    /// Builds a Resources name from level, death cause and pet in that order: Yard, Hit and Rabbit
    /// give grass_hit_rabbit. An enum value missing from a switch adds nothing, so the name can
    /// come out partial.
    /// </summary>
    public static string GetEndScreenPath(LevelAssets.LevelType levelType, PetSelector.PetType pet, PlayerController.DeathType deathType)
    {
        string path = string.Empty;
        switch (levelType)
        {
            case LevelAssets.LevelType.Bedroom:
                path = "kid_";
                break;
            case LevelAssets.LevelType.Yard:
                path = "grass_";
                break;
            case LevelAssets.LevelType.Stairs:
                path = "stairs_";
                break;
        }
        switch (deathType)
        {
            case PlayerController.DeathType.Caught:
                path += "catch_";
                break;
            case PlayerController.DeathType.Hit:
                path += "hit_";
                break;
            case PlayerController.DeathType.Stuck:
                path += "stick_";
                break;
        }
        switch (pet)
        {
            case PetSelector.PetType.Chinchilla:
                path += "chin";
                break;
            case PetSelector.PetType.Hamster:
                path += "hamster";
                break;
            case PetSelector.PetType.Rabbit:
                path += "rabbit";
                break;
        }
        return path;
    }

    /// <summary>
    /// In scene 0 it switches to Options and, if the current costume is locked for the selected
    /// pet, falls back to costume 0 and re-equips; in any other scene it only loads scene 0 and
    /// leaves the state untouched.
    /// </summary>
    public static void ShowOptions()
    {
        if (Application.loadedLevel == 0)
        {
            if (mainUI)
            {
                ChangeUIState(UIState.Options);
                if(!GameStats.GetCostumeUnlocked(
                    PetSelector.petSelector.costumeIndex,
                    PetSelector.GetPetSelectionIndex()))
                {
                    PetSelector.petSelector.SelectCostume(0);
                    mainUI.EquipItem();
                }
            }
        }
        else
        {
            Application.LoadLevel(0);
        }
    }

    /// <summary>
    /// Compares cost with GameStats.FoodTotal: holding 6000 food, a 5000 cost opens ConfirmPurchase
    /// and records type and index, while holding 4000 opens ConfirmCantAfford and records only the
    /// price. Both branches reveal the Yes and No buttons and hide the pet lock button.
    /// </summary>
    public void ShowPurchaseConfirm(int cost, PurchaseType purchaseType, int purchaseIndex)
    {
        int currentFunds = GameStats.FoodTotal();
        if (currentFunds >= cost)
        {
            purchaseConfirmState = PurchaseConfirmState.ConfirmPurchase;
            confirmPrice = cost;
            this.purchaseType = purchaseType;
            this.purchaseIndex = purchaseIndex;
        }
        else
        {
            confirmPrice = cost;
            purchaseConfirmState = PurchaseConfirmState.ConfirmCantAfford;
        }
        for (int it = 0; it < confirmButtons.Count; it++)
        {
            confirmButtons[it].active = true;
            confirmButtons[it].hidden = false;
        }
        ShowPetLock(false);
    }

    /// <summary>
    /// Yes-button handler. In ConfirmPurchase it debits confirmPrice from the Pellets balance and
    /// unlocks only if that debit succeeds; in the can't-afford state Yes opens the get-more store
    /// instead. The dialog closes in every case, which also refreshes the pet lock for the new
    /// unlock state.
    /// </summary>
    public void AcceptPurchase()
    {
        if (purchaseConfirmState == PurchaseConfirmState.ConfirmPurchase)
        {
            if (Unibiller.DebitBalance("Pellets", confirmPrice))
            {
				switch(purchaseType)
                {
                    case PurchaseType.Pet:
                        // Pets unlock by purchaseIndex alone, while costumes unlock for whichever
                        // pet is selected when Yes is pressed; changing pet closes the dialog,
                        // which keeps the two in step.
                        GameStats.GameStatsManager.UnlockPet(purchaseIndex);
                        ShowPetLock(false);
                        break;
                    case PurchaseType.Costume:
                        GameStats.GameStatsManager.UnlockCostume(
                            PetSelector.GetPetSelectionIndex(),
                            purchaseIndex);
                        break;
                }
            }
        }
        else
        {
            OpenGetMore();
        }
        ClosePurchaseConfirm();
    }

    /// <summary>
    /// Hides and disables both dialog buttons, then shows the pet lock only when the pet-select
    /// layer is active and the highlighted pet is locked, so calling this is also how the lock's
    /// visibility is recomputed.
    /// </summary>
    public void ClosePurchaseConfirm()
    {
        purchaseConfirmState = PurchaseConfirmState.NotDisplayed;
        for (int it = 0; it < confirmButtons.Count; it++)
        {
            confirmButtons[it].active = false;
            confirmButtons[it].hidden = true;
        }
        if (!PetSelector.IsSelectedPetUnlocked() &&
            activeLayer == GUILAYER_PETSELECT)
        {
            ShowPetLock(true);
        }
        else
        {
            ShowPetLock(false);
        }
    }

    public static void ShowPause()
    {
        if (mainUI)
        {
            ChangeUIState(UIState.Pause);
        }
    }

    /// <summary>
    /// Opens the continue offer and loads the matching end-screen banner. With a positive delay it
    /// switches to Hidden straight away and Invoke reopens Continue after delay seconds; because
    /// uiState is Hidden meanwhile, Update's countdown does not run during the wait.
    /// </summary>
    public static void ShowContinueScreen(LevelAssets.LevelType levelType, PlayerController.DeathType deathType, PetSelector.PetType petType, float delay)
    {
        if (mainUI)
        {
            ChangeUIState(UIState.Continue);
            // Covers the no-delay case; the delayed path resets it again in _RevealContinueScreen
            // so the countdown starts at the reveal.
            mainUI.continueStartTime = Time.time;
            LoadEndScreen(GetEndScreenPath(levelType, petType, deathType));
            if (delay > 0)
            {
                mainUI.HideUI();
                mainUI.RevealContinueScreen(delay);
                mainUI.appearTime = Time.time + delay;
            }
        }
    }

    public static void TryEquipCostume()
    {
        if (mainUI)
        {
            mainUI.EquipItem();
        }
    }

    /// <summary>
    /// Yes on the continue screen: charges the player's continue cost in Treats and, only if the
    /// debit succeeds, resumes the run and switches to Playing. On failure the screen and its timer
    /// simply carry on.
    /// </summary>
    void ContinueRun()
    {
        if (PlayerController.playerController)
        {
            int cost = PlayerController.playerController.GetContinueCost();
            if (Unibiller.DebitBalance("Treats", cost))
            {
                PlayerController.playerController.Continue();
                ChangeUIState(UIState.Playing);
            }
        }
    }

    /// <summary>
    /// Reached from the No button or from Update once the timer runs out. Switching to Score first
    /// matters because Update would otherwise call this again every frame, adding the coins and
    /// counting the run repeatedly.
    /// </summary>
    void ProcedeToScore()
    {
        ChangeUIState(UIState.Score);
        GameStats.AddFood(PlayerController.playerController.coinCount);
        UpdateLifetimeStats();
        GameStats.Save();
    }

    /// <summary>
    /// Best-of stats change only on a strictly higher value, totals always grow. Example: 120 coins
    /// and a distance of 830.7 give a run score of 120 + 830 = 950, which replaces HighScore only
    /// if it was below 950, while TotalRuns rises by one and TotalDistance by 830.
    /// </summary>
    void UpdateLifetimeStats()
    {
        int currentBest = GameStats.GetStat(GameStats.StatType.HighScore);
        int currentRun = PlayerController.playerController.coinCount + (int)mainUI.lastRunDistance;
        if(currentRun > currentBest)
        {
            GameStats.SetStat(GameStats.StatType.HighScore, currentRun);
        }
        currentBest = GameStats.GetStat(GameStats.StatType.LongestRun);
        currentRun = (int)mainUI.lastRunDistance;
        if (currentRun > currentBest)
        {
            GameStats.SetStat(GameStats.StatType.LongestRun, currentRun);
        }
        currentBest = GameStats.GetStat(GameStats.StatType.MostFood);
        currentRun = PlayerController.playerController.coinCount;
        if (currentRun > currentBest)
        {
            GameStats.SetStat(GameStats.StatType.MostFood, currentRun);
        }
        currentRun = GameStats.GetStat(GameStats.StatType.TotalRuns) + 1;
        GameStats.SetStat(GameStats.StatType.TotalRuns, currentRun);
        currentRun = GameStats.GetStat(GameStats.StatType.TotalDistance) + (int)mainUI.lastRunDistance;
        GameStats.SetStat(GameStats.StatType.TotalDistance, currentRun);
        currentRun = GameStats.GetStat(GameStats.StatType.TotalFood) + PlayerController.playerController.coinCount;
        GameStats.SetStat(GameStats.StatType.TotalFood, currentRun);
    }

    /// <summary>
    /// Stores the distance read later by the score screen and UpdateLifetimeStats; without a menu
    /// instance the call has no effect.
    /// </summary>
    public static void SetLastRunDistance(float distance, float score)
    {
        if (mainUI != null)
        {
            mainUI.lastRunDistance = distance;
        }
    }

    void HideUI()
    {
        ChangeUIState(UIState.Hidden);
    }

    /// <summary>
    /// Invoke resolves the method by its name string, so renaming _RevealContinueScreen would
    /// silently stop the delayed reveal.
    /// </summary>
    void RevealContinueScreen(float delay)
    {
        Invoke("_RevealContinueScreen", delay);
    }

    /// <summary>
    /// Restarting the clock here makes the countdown measure from when the screen becomes visible.
    /// </summary>
    void _RevealContinueScreen()
    {
        ChangeUIState(UIState.Continue);
        continueStartTime = Time.time;
    }

    /// <summary>
    /// Back-button handler. From Customize or PowerUpSelect it returns to pet select, sets every
    /// pet to a random idle and drops a locked costume back to index 0; from any other state it
    /// goes to Title.
    /// </summary>
    public static void ShowTitle()
    {
        if (mainUI)
        {
            if (mainUI.uiState == UIState.Customize ||
                mainUI.uiState == UIState.PowerUpSelect)
            {
                mainUI.OpenCritterSelect();
                PetSelector.petSelector.SetAllPetsRandomIdle();
                if(!GameStats.GetCostumeUnlocked(
                    PetSelector.petSelector.costumeIndex,
                    PetSelector.GetPetSelectionIndex()))
                {
                    PetSelector.petSelector.SelectCostume(0);
                    mainUI.EquipItem();
                }
            }
            else
            {
                ChangeUIState(UIState.Title);
            }
        }
    }

    /// <summary>
    /// Refuses to start while the selected pet or its costume is locked. Otherwise it switches to
    /// Playing, saves, loads scene 1 and starts the music; DontDestroyOnLoad in Initialize keeps
    /// this menu alive through that load.
    /// </summary>
    public static void StartPlaying()
    {
        if(!PetSelector.IsSelectedPetUnlocked() ||
            !GameStats.GetCostumeUnlocked(
                    PetSelector.petSelector.costumeIndex,
                    PetSelector.GetPetSelectionIndex()))
        {
            return;
        }
        if (mainUI)
        {
            ChangeUIState(UIState.Playing);
        }
        GameStats.Save();
        Application.LoadLevel(1);
        MusicManager.PlaySong(1, 2, 1);
    }

    /// <summary>
    /// Covers a menu placed in the scene directly rather than created through CreateMenuUI.
    /// </summary>
    void Start()
    {
        if (!initialized)
        {
            Initialize();
        }
    }

    /// <summary>
    /// Builds all buttons, positions the upgrade list at its current offset and starts on exponent
    /// 1, the title screen by GetLayerFromState. Only after that does the object survive scene
    /// loads and become the shared instance.
    /// </summary>
    void Initialize()
    {
        SetupButtons();
        UpdateUpgradeScroll();
        SetActiveLayer(1);
        DontDestroyOnLoad(gameObject);
        mainUI = this;
        initialized = true;
    }

    /// <summary>
    /// Swaps the score banner texture; a name with no matching resource leaves the banner null.
    /// </summary>
    static void LoadEndScreen(string path)
    {
        if (mainUI != null)
        {
            mainUI.scoreScreenBanner = Resources.Load<Texture2D>(path);
        }
    }

    /// <summary>
    /// Only left-button input over the left 70% of the screen width scrolls the upgrade list. On
    /// the continue screen, once continueDuration seconds have passed since continueStartTime, the
    /// run moves to the score screen.
    /// </summary>
    public override void Update()
    {
        switch (uiState)
        {
            case UIState.Upgrades:
                if (Input.GetMouseButton(0) && mousePosition.x < Screen.width * 0.7f)
                {
                    UpdateUpgradeScroll();
                }
                break;
            case UIState.Continue:
                // Fraction of the countdown used, clamped to 0–1; with the default 6 seconds, 3
                // seconds in gives 0.5.
                float ratio = Mathf.Clamp01((Time.time - continueStartTime) / (continueDuration));
                if (ratio >= 1f)
                {
                    ProcedeToScore();
                }
                break;
        }
        base.Update();
    }

    /// <summary>
    /// Applies one frame of drag. The step is capped at 2% of screen height, so on a
    /// 1000-pixel-tall screen a 50-pixel jump in mouse position moves the list only 20 pixels.
    /// </summary>
    void UpdateUpgradeScroll()
    {
        float offsetLimit = Screen.height * 0.02f;
        float deltaOffset = Mathf.Clamp(previousMousePosition.y - mousePosition.y, -offsetLimit, offsetLimit);

        // The drag is added once a frame; an empty list means no scrolling at all.
        if (scrollingUpgrades.Count > 0)
        {
            // The offset is clamped between 0 and maxScrollOffset before rows are placed, so the
            // list cannot scroll past either end.
            upgradeScrollOffset = Mathf.Clamp(upgradeScrollOffset + deltaOffset, 0, maxScrollOffset);
            PositionUpgrades(upgradeScrollOffset);
        }

    }

    /// <summary>
    /// Creates the fixed buttons of every screen. Sizes derive from a bottom bar 6.5% of screen
    /// height tall, widened by each sprite's aspect ratio, and each button's layer mask lists the
    /// screens it shows on, so one Play button serves title, options, pet select and more.
    /// SetupMenuOptions must run before the confirm buttons because it computes confirmRect.
    /// </summary>
    public override void SetupButtons()
    {
        SetupLowerButtonSheetSources();
        // Width-to-height ratio of the Play sprite; on a 1080-pixel-tall screen the bar is 70.2
        // pixels high and about 213.6 wide.
        float ratio = 3.042683f;
        float height = Screen.height * 0.065f;
        float width = height * ratio;
        Rect centeredButtonRect = new Rect((Screen.width - width) * 0.5f, Screen.height - height, width, height);

        Button newButton = new Button(centeredButtonRect, null, StartPlaying, lowerButtonSheet);
        newButton.SetSourceRect(lowerButtonSheetSources[(int)LowerButtons.Play]);
        newButton.layer = GUILAYER_TITLE | GUILAYER_OPTIONS | GUILAYER_PETSELECT | GUILAYER_FREE | GUILAYER_CREDITS | GUILAYER_UPGRADES | GUILAYER_CUSTOMIZE | GUILAYER_POWERUPSELECT;
        buttons.Add(newButton);

        float buttonWidth = 3.5f * height;
        Rect buttonRect = new Rect((Screen.width - buttonWidth) * 0.5f, centeredButtonRect.y, buttonWidth, centeredButtonRect.height);
        newButton = new Button(buttonRect, null, null, lowerButtonSheet);
        newButton.SetSourceRect(lowerButtonSheetSources[(int)LowerButtons.Resume]);
        newButton.layer = GUILAYER_PAUSE;
        buttons.Add(newButton);

        buttonWidth = 4.2865853f * height;
        buttonRect = new Rect((Screen.width - buttonWidth) * 0.5f, centeredButtonRect.y, buttonWidth, centeredButtonRect.height);
        newButton = new Button(buttonRect, null, null, lowerButtonSheet);
        newButton.SetSourceRect(lowerButtonSheetSources[(int)LowerButtons.Upgrades]);
        newButton.layer = GUILAYER_SCORE;

        buttonWidth = 4.1666665f * height * 1.5f;
        buttonRect = new Rect((Screen.width - buttonWidth) * 0.5f, centeredButtonRect.y - centeredButtonRect.height * 1.8f, buttonWidth, centeredButtonRect.height * 1.5f);
        newButton = new Button(buttonRect, StartPlaying, null, playAgainButtonTexture);
        newButton.layer = GUILAYER_SCORE;
        buttons.Add(newButton);
        buttonWidth = 2f * height * 3f;
        // Continue-screen title 30% down the screen; its rect then seeds continueMeterRect just
        // below it.
        buttonRect = new Rect((Screen.width - buttonWidth) * 0.5f, Screen.height * 0.3f, buttonWidth, centeredButtonRect.height * 3f);
        newButton = new Button(buttonRect, null, null, continueTitle);
        newButton.layer = GUILAYER_CONTINUE;
        buttons.Add(newButton);

        // The meter starts one tenth of the title's height below the title's bottom edge, keeps
        // its width, and is a quarter as tall as it is wide.
        continueMeterRect = buttonRect;
        continueMeterRect.y += continueMeterRect.height * 1.1f;
        continueMeterRect.height = continueMeterRect.width * 0.25f;

        buttonWidth = 1.4895834f * height * 1.5f;
        // Yes begins 1.125 button widths left of centre and No is moved 1.25 widths right, leaving
        // a gap of a quarter width centred on screen.
        buttonRect = new Rect(Screen.width * 0.5f - buttonWidth * 1.125f, continueMeterRect.yMax, buttonWidth, height * 1.5f);
        newButton = new Button(buttonRect, ContinueRun, null, yesButton);
        newButton.layer = GUILAYER_CONTINUE;
        buttons.Add(newButton);
        buttonRect.x += buttonRect.width * 1.25f;
        newButton = new Button(buttonRect, ProcedeToScore, null, noButton);
        newButton.layer = GUILAYER_CONTINUE;
        buttons.Add(newButton);

        buttonWidth = 4.1666665f * height * 1.5f;
        // Dress-up button 20% down; the power-up select button is stacked one button height plus
        // 2% of screen height above it.
        buttonRect = new Rect((Screen.width - buttonWidth) * 0.5f, Screen.height * 0.2f, buttonWidth, centeredButtonRect.height * 1.5f);
        newButton = new Button(buttonRect, OpenCritterCustomize, null, dressupButtonTexture);
        newButton.layer = GUILAYER_PETSELECT;
        buttons.Add(newButton);
        buttonRect.y -= buttonRect.height + Screen.height * 0.02f;
        newButton = new Button(buttonRect, OpenPowerUpSelect, null, powerUpSelectionButtonTexture);
        newButton.layer = GUILAYER_PETSELECT;
        buttons.Add(newButton);


        // The bottom-bar rect is reused: Menu is pinned to the right edge here and Back to the
        // left edge next, beside the centred Play button.
        centeredButtonRect.x = Screen.width - centeredButtonRect.width;
        newButton = new Button(centeredButtonRect, null, ShowOptions, lowerButtonSheet);
        newButton.SetSourceRect(lowerButtonSheetSources[(int)LowerButtons.Menu]);
        newButton.layer = GUILAYER_TITLE | GUILAYER_PAUSE | GUILAYER_SCORE | GUILAYER_PETSELECT | GUILAYER_FREE | GUILAYER_CREDITS | GUILAYER_UPGRADES | GUILAYER_GETMORE | GUILAYER_STATS;
        buttons.Add(newButton);

        centeredButtonRect.x = 0;
        newButton = new Button(centeredButtonRect, null, ShowTitle, lowerButtonSheet);
        newButton.SetSourceRect(lowerButtonSheetSources[(int)LowerButtons.Back]);
        newButton.layer = GUILAYER_OPTIONS | GUILAYER_CUSTOMIZE | GUILAYER_POWERUPSELECT;
        buttons.Add(newButton);

        newButton = new Button(centeredButtonRect, OpenFreeStuff, null, upgradeDescriptionTextures);
        newButton.SetSourceRect(lowerButtonSheetSources[(int)LowerButtons.Free]);
        newButton.layer = GUILAYER_GETMORE;
        buttons.Add(newButton);

        buttonWidth = 3.7317073f * height;
        buttonRect = new Rect(centeredButtonRect.x, centeredButtonRect.y, buttonWidth, centeredButtonRect.height);
        newButton = new Button(buttonRect, null, null, lowerButtonSheet);
        newButton.SetSourceRect(lowerButtonSheetSources[(int)LowerButtons.Restart]);
        newButton.layer = GUILAYER_PAUSE;
        buttons.Add(newButton);
        newButton = new Button(centeredButtonRect, null, ShowOptions, lowerButtonSheet);
        newButton.SetSourceRect(lowerButtonSheetSources[(int)LowerButtons.Next]);
        newButton.layer = GUILAYER_SCORE;

        // Full-width title whose height is 0.3613 of its width, about 694 pixels on a
        // 1920-pixel-wide screen.
        float titleWidth = Screen.width * 1f;
        Rect titleRect = new Rect(Screen.width * 0f, Screen.height * 0.15f, titleWidth, titleWidth * 0.36132812f);
        newButton = new Button(titleRect, null, null, titleTexture);
        newButton.active = false;
        newButton.layer = GUILAYER_TITLE;
        buttons.Add(newButton);

        // Pet-cycling arrows are squares 12% of screen height, at the left and right edges 42% of
        // the way down.
        Rect leftArrowRect = new Rect(0, Screen.height * 0.42f, Screen.height * 0.12f, Screen.height * 0.12f);

        newButton = new Button(leftArrowRect, CyclePetSelectionLeft, null, leftArrow);
        newButton.layer = GUILAYER_PETSELECT;
        buttons.Add(newButton);

        leftArrowRect.x = Screen.width - leftArrowRect.width;
        newButton = new Button(leftArrowRect, CyclePetSelectionRight, null, rightArrow);
        newButton.layer = GUILAYER_PETSELECT;
        buttons.Add(newButton);

        // Left arrow, costume icon and right arrow sit end to end from 0.24 screen heights left of
        // centre, so the 0.16-high icon is centred exactly. The icon alone is made 19% taller, and
        // the height is divided back before the right arrow is placed.
        Rect arrowRect = new Rect(Screen.width * 0.5f - Screen.height * 0.24f, Screen.height * 0.16f, Screen.height * 0.16f, Screen.height * 0.16f);
        newButton = new Button(arrowRect, CycleItemSelectionLeft, null, leftArrow);
        newButton.layer = GUILAYER_CUSTOMIZE;
        buttons.Add(newButton);
        arrowRect.x = arrowRect.xMax;
        arrowRect.height *= 1.19f;
        newButton = new Button(arrowRect, TryBuyCostume,
            null, noCostumeIcon);
        newButton.layer = GUILAYER_CUSTOMIZE;
        costumeIcon = newButton;
        buttons.Add(newButton);
        arrowRect.height /= 1.19f;
        arrowRect.x = arrowRect.xMax;
        newButton = new Button(arrowRect, CycleItemSelectionRight, null, rightArrow);
        newButton.layer = GUILAYER_CUSTOMIZE;
        buttons.Add(newButton);

        // Must run before the confirm buttons, which sit on the dialog's bottom edge, Yes 12% in
        // from its left side and No 12% in from its right.
        SetupMenuOptions();
        float buttonAspect = 1.4895834f;
        buttonRect = new Rect(confirmRect.x + confirmRect.width * 0.12f,
            confirmRect.yMax - height * 1.25f, height * 1.25f * buttonAspect, height * 1.25f);
        newButton = new Button(buttonRect, AcceptPurchase, null, yesButton);
        newButton.layer = GUILAYER_PETSELECT | GUILAYER_CUSTOMIZE;
        confirmButtons.Add(newButton);
        buttons.Add(newButton);
        buttonRect.x = confirmRect.xMax - buttonRect.width - confirmRect.width * 0.12f;
        newButton = new Button(buttonRect, ClosePurchaseConfirm, null, noButton);
        newButton.layer = GUILAYER_PETSELECT | GUILAYER_CUSTOMIZE;
        confirmButtons.Add(newButton);
        buttons.Add(newButton);

        // Pet lock is a square 35% of screen width, centred on screen; clicking it offers the
        // highlighted pet for sale.
        Rect petLockRect = new Rect(0, 0, Screen.width * 0.35f, Screen.width * 0.35f);
        petLockRect.center = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
        petLockButton = new Button(petLockRect, TryBuyPet, null, lockTexture);
        petLockButton.layer = GUILAYER_PETSELECT;
        buttons.Add(petLockButton);

        // Starts with the dialog closed and the lock hidden, whatever pet is selected.
        ClosePurchaseConfirm();
        ShowPetLock(false);
    }

    /// <summary>
    /// Lays out the option grid, free-stuff, power-up and upgrade lists, score anchors and get-more
    /// grid around one central tile 20% of screen height tall with a 0.7926 width ratio. On a
    /// 1000-pixel-tall screen a tile is 158.5 by 200 and, with 50-pixel padding, menuPanel is 675.5
    /// by 800.
    /// </summary>
    public void SetupMenuOptions()
    {
        padding = Screen.height * 0.05f;
        float aspectRatio = 0.79256964f;
        Rect fourthRect = new Rect(0, 0, Screen.height * 0.2f * aspectRatio, Screen.height * 0.2f);
        fourthRect.center = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
        menuPanel = fourthRect;
        menuPanel.width = fourthRect.width * 3 + padding * 4;
        menuPanel.height = fourthRect.height * 3 + padding * 4;
        menuPanel.center = fourthRect.center;

        // Dialog is 85% of the panel's width with a 1.698 width-to-height ratio; the price is
        // centred 52% down it and a second anchor lies 45% of its width further right.
        float confirmAspect = 1.6981132f;
        confirmRect = new Rect(0, 0, menuPanel.width * 0.85f, (menuPanel.width * 0.85f) / confirmAspect);
        confirmRect.center = menuPanel.center;
        confirmCostPosition = new Vector2(confirmRect.x + confirmRect.width * 0.5f, confirmRect.y + confirmRect.height * 0.52f);
        confirmTotalFundsPosition = new Vector2(confirmCostPosition.x + confirmRect.width * 0.45f, confirmRect.y + confirmRect.height * 0.52f);

        // main panel
        Button newButton = new Button(fourthRect, GetOptionClickResponse(4), null, menuOptionTextures[4], null);
        newButton.layer = GUILAYER_OPTIONS;
        buttons.Add(newButton);
        // Visits the eight neighbours of the centre tile; index (x + 1) + 3(y + 1) numbers the
        // grid 0–8 row by row, so the centre is 4, already added above, and 7 and 8 on the bottom
        // row are skipped, leaving options 0–6.
        Rect optionRect = fourthRect;
        for (int y = -1; y <= 1; y++)
        {
            for (int x = -1; x <= 1; x++)
            {
                if (x == 0 && y == 0)
                {
                    continue;
                }
                int index = (x + 1) + ((y + 1) * 3);
                if (index > 6)
                {
                    continue;
                }
                optionRect.x = fourthRect.x + (fourthRect.width + padding) * x;
                optionRect.y = fourthRect.y + (fourthRect.height + padding) * y;
                // Among the neighbours only tile 6, bottom-left, reaches this taller branch, being
                // drawn 17% taller than the others.
                if(index == 4 || index == 6)
                {
                    newButton = new Button(new Rect(optionRect.x,
                        optionRect.y, optionRect.width, optionRect.height * 1.17f),
                        GetOptionClickResponse(index), null,
                        menuOptionTextures[index],
                        null);
                }
                else
                {
                    newButton = new Button(optionRect, GetOptionClickResponse(index), null, menuOptionTextures[index], null);
                }
                newButton.layer = GUILAYER_OPTIONS;
                buttons.Add(newButton);
            }
        }
        // free stuff panel
        optionRect = new Rect(fourthRect.x - (fourthRect.width + padding * 1.5f), menuPanel.top - fourthRect.height, fourthRect.height, fourthRect.height);
        // Four rows spaced one tile height apart from two tiles above the panel centre; each gets
        // a description child to its right whose source cell is (y + 2 + 2) mod 4, so row 0 reads
        // cell 2.
        for (int y = -2; y <= 1; y++)
        {
            optionRect.y = menuPanel.center.y + fourthRect.height * y;
            int index = (y + 2);
            // The texture index is clamped, so with fewer than four textures the last one is
            // reused.
            newButton = new Button(optionRect, GetFreeClickResponse(index), null, freeStuffTextures[Mathf.Clamp(index, 0, freeStuffTextures.Length - 1)], null);
            newButton.layer = GUILAYER_FREE;
            newButton.ID = index + FREE_ITEM_BUTTON_ID;
            buttons.Add(newButton);
            // The social buttons are kept so UpdateFreeButtonVisibility can hide them once
            // visited.
            if (index == 2)
            {
                facebookButton = newButton;
            }
            if (index == 3)
            {
                twitterButton = newButton;
            }

            Rect infoRect = new Rect(optionRect.width, optionRect.height * 0.1f, optionRect.width * 2, optionRect.height);
            ChildButton cB = new ChildButton(newButton, infoRect, null, null, freeStuffDescriptionTextures);
            cB.SetSourceRect(GetFreeDescriptionSourceFromIndex(y + 2));
            cB.layer = GUILAYER_FREE;
            cB.ID = index + FREE_ITEM_BUTTON_ID;
            buttons.Add(cB);
        }


        // power up selection
        optionRect = new Rect(fourthRect.x - (fourthRect.width + padding * 1.5f), menuPanel.top - fourthRect.height, fourthRect.height, fourthRect.height);
        Rect optionInnerRect = new Rect(optionRect.x, optionRect.y, optionRect.width * 0.8f, optionRect.height * 0.8f);
        optionInnerRect.center = optionRect.center;
        // Same four rows at 0.9 tile-height spacing with squares 80% of the outer size. Here the
        // description source is given y itself, so power-up row 0 reads cell 0, unlike the
        // free-stuff rows.
        for (int y = -2; y <= 1; y++)
        {
            optionInnerRect.y = (menuPanel.center.y + fourthRect.height * 0.9f * y);
            int index = Mathf.Clamp((y + 2), 0, powerUpSelectionTextures.Length - 1);
            newButton = new Button(optionInnerRect, null, null, powerUpSelectionTextures[index]);
            newButton.layer = GUILAYER_POWERUPSELECT;
            newButton.ID = POWERUP_BUTTON_ID_START + index;
            newButton.SetClickResponseCallback(SelectPowerUp);
            buttons.Add(newButton);
            // Rects of power-ups 2 and 3 are kept so DrawPowerUpLocks can paint locks over them.
            if (index == 2)
            {
                powerupLockRect1 = optionInnerRect;
            }
            if (index == 3)
            {
                powerupLockRect2 = optionInnerRect;
            }

            Rect infoRect = new Rect(optionRect.width, optionRect.height * 0.0f, optionRect.width * 2, optionRect.height);
            ChildButton cB = new ChildButton(newButton, infoRect, null, null, powerUpDescriptionTextures);
            cB.SetSourceRect(GetFreeDescriptionSourceFromIndex(y));
            cB.layer = GUILAYER_POWERUPSELECT;
            cB.ID = POWERUP_BUTTON_ID_START + index;
            buttons.Add(cB);
        }

        // upgrades
        optionRect = new Rect(fourthRect.x - (fourthRect.width + padding), fourthRect.top, fourthRect.height * 0.8f, fourthRect.height * 0.8f);
        // Six rows, y from -1 to 4, a tile height apart; the first row's position becomes the
        // zero-scroll origin. Each row adds an icon, a description child, five level marks and a
        // purchase child, and row y + 1 indexes the textures, cells and upgradeMarks.
        for (int y = -1; y < 5; y++)
        {
            optionRect.y = fourthRect.y + fourthRect.height * y;
            if (y == -1)
            {
                unscrolledUpgradePosition = new Vector2(optionRect.x, optionRect.y);
            }
            newButton = new Button(optionRect, null, null, upgradeTextures[y + 1], null);
            newButton.layer = GUILAYER_UPGRADES;
            buttons.Add(newButton);
            scrollingUpgrades.Add(newButton);

            Rect infoRect = new Rect(optionRect.width, 0, optionRect.width * 2, optionRect.height);
            ChildButton cB = new ChildButton(newButton, infoRect, null, null, upgradeDescriptionTextures, null);
            cB.SetSourceRect(GetUpgradeDescriptionSourceFromIndex(y + 1));
            cB.layer = GUILAYER_UPGRADES;
            buttons.Add(cB);
            scrollingUpgradeInfos.Add(cB);

            // marks
            upgradeMarks[y + 1] = new List<Button>();
            Vector2 marksPosition = new Vector2(optionRect.width + optionRect.width * 0.1f, infoRect.height * 0.5f);
            // Five marks side by side, each 23% of the description width, starting one tenth of
            // the icon width past the icon at half the row height.
            for (int it = 0; it < 5; it++)
            {
                Rect markRect = new Rect(marksPosition.x + it * infoRect.width * 0.23f, marksPosition.y, infoRect.width * 0.23f, infoRect.width * 0.23f * 0.75f);
                ChildButton button = new ChildButton(newButton, markRect, null, null, upgradeMarkSheet);
                button.SetSourceRect(GetUpgradeMarkSource(y + 1, it));
                button.layer = GUILAYER_UPGRADES;
                buttons.Add(button);
                scrollingUpgradeInfos.Add(button);
                upgradeMarks[y + 1].Add(button);
            }

            // purchase
            Rect purchaseRect = new Rect(optionRect.width + optionRect.width * 2.0f, optionRect.height * 0.9f, optionRect.height * 0.3f * 2f, optionRect.height * 0.3f);
            ChildButton purchaseButton = new ChildButton(newButton, purchaseRect, null, null, upgradeButtonSheet);
            purchaseButton.SetSourceRect(GetUpgradePurchaseSource(y + 1));
            purchaseButton.layer = GUILAYER_UPGRADES;
            purchaseButton.ID = y + 1 + UPGRADE_PURCHASE_ID_START;
            purchaseButton.SetClickResponseCallback(PurchaseUpgrade);
            buttons.Add(purchaseButton);
            scrollingUpgradeInfos.Add(purchaseButton);
            upgradeMarks[y + 1].Add(purchaseButton);
        }
        // Room for three 80%-tile rows plus two paddings: on a 1000-pixel-tall screen 3 · 160 + 2
        // · 50 = 580 pixels of scroll.
        maxScrollOffset = optionRect.height * 3 + padding * 2;
        // scrolling window
        upgradeClipRect = new Rect(menuPanel.x + menuPanel.width * 0.05f, menuPanel.y + menuPanel.height * 0.05f,
            menuPanel.width * 0.9f, menuPanel.height * 0.9f);

        // score panel
        endBannerRect = new Rect(menuPanel.x + menuPanel.width * 0.07f, menuPanel.y + menuPanel.width * 0.05f, menuPanel.width * 0.86f, menuPanel.height * 0.5f);
        // Three right-aligned score lines at 90% of the panel width, 70%, 76.4% and 82.7% of its
        // height down.
        scoreScreenTextPositions[0] = new Vector3(menuPanel.x + menuPanel.width * 0.9f, menuPanel.y + menuPanel.height * 0.7f);
        scoreScreenTextPositions[1] = new Vector3(menuPanel.x + menuPanel.width * 0.9f, menuPanel.y + menuPanel.height * 0.764f);
        scoreScreenTextPositions[2] = new Vector3(menuPanel.x + menuPanel.width * 0.9f, menuPanel.y + menuPanel.height * 0.827f);

        SetupNumberCharacterSourceRects();
        SetupGetMore(new Rect(fourthRect.x,
            fourthRect.y, fourthRect.width,
            fourthRect.height * 1.17f));
    }

    /// <summary>
    /// Shifts the index by two modulo 4 and picks one cell of a two-by-two sheet: 0 → cell 2 at (0,
    /// 0), 1 → cell 3 at (0.5, 0), 2 → cell 0 at (0, 0.5). In C# an index below -2 leaves a
    /// negative remainder and a cell outside the sheet.
    /// </summary>
    Rect GetFreeDescriptionSourceFromIndex(int index)
    {
        index = (index + 2) % 4;
        Rect sourceRect = new Rect((index % 2) * 0.5f, 0.5f - (index / 2) * 0.5f, 0.5f, 0.5f);
        return sourceRect;
    }

    /// <summary>
    /// Six cells filled column by column, three per column, in rows 0.25 tall: index 4 gives x 0.5
    /// and y 0.75 - 0.25 = 0.5.
    /// </summary>
    Rect GetUpgradeDescriptionSourceFromIndex(int index)
    {
        Rect sourceRect = new Rect((index / 3) * 0.5f, 0.75f - (index % 3) * 0.25f, 0.5f, 0.25f);
        return sourceRect;
    }

    /// <summary>
    /// Cells on a three-wide grid numbered row by row; upgrades 1 and 2 add five to levels 0–4 to
    /// use a second run of cells. Upgrade 1 at level 2 becomes 7, giving x 0.3333, y 0.25; the
    /// owned-mark cell 11 gives x 0.6666, y 0.
    /// </summary>
    Rect GetUpgradeMarkSource(int upgradeIndex, int upgradeLevel)
    {
        if (upgradeIndex == 1 || upgradeIndex == 2)
        {
            if (upgradeLevel < 5)
            {
                upgradeLevel += 5;
            }
        }
        Rect sourceRect = new Rect((upgradeLevel % 3) * 0.3333f, 0.75f - (upgradeLevel / 3) * 0.25f, 0.3333f, 0.25f);
        return sourceRect;
    }

    /// <summary>
    /// Two columns with rows 0.25 tall: index 5 gives x 0.5, y 0.75 - 2 · 0.25 = 0.25; indexes
    /// above 7 give a negative y.
    /// </summary>
    Rect GetUpgradePurchaseSource(int index)
    {
        Rect sourceRect = new Rect((index % 2) * 0.5f, 0.75f - (index / 2) * 0.25f, 0.5f, 0.25f);
        return sourceRect;
    }

    /// <summary>
    /// Six matches the upgrade rows built in SetupMenuOptions and the length of upgradeMarks.
    /// </summary>
    public void UpdateAllUpgradeEntries()
    {
        for (int it = 0; it < 6; it++)
        {
            UpdateUpgradeEntry(it);
        }
    }

    /// <summary>
    /// Marks below the owned level show the owned cell 11, the rest their own empty cell. At level
    /// 5 or more the purchase button in slot 5 is hidden and disabled; otherwise its sprite is
    /// price tier plus level, so tier 2 at level 1 uses purchase cell 3.
    /// </summary>
    void UpdateUpgradeEntry(int upgradeIndex)
    {
        if (upgradeIndex >= 0 && upgradeIndex < upgradeMarks.Length)
        {
            int upgradeLevel = GameStats.GetUpgradeLevel(upgradeIndex);
            for (int it = 0; it < 5; it++)
            {
                if (it < upgradeLevel)
                {
                    upgradeMarks[upgradeIndex][it].SetSourceRect(GetUpgradeMarkSource(upgradeIndex, 11));
                }
                else
                {
                    upgradeMarks[upgradeIndex][it].SetSourceRect(GetUpgradeMarkSource(upgradeIndex, it));
                }
            }
            if (upgradeLevel >= 5)
            {
                upgradeMarks[upgradeIndex][5].hidden = true;
                upgradeMarks[upgradeIndex][5].active = false;
            }
            else
            {
                int purchaseID = GameStats.GetPowerUpPriceTier(upgradeIndex) + upgradeLevel;
                upgradeMarks[upgradeIndex][5].SetSourceRect(GetUpgradePurchaseSource(purchaseID));
            }
        }
    }

    /// <summary>
    /// Small digits lie in one row of cells 1/32 wide at y 0.21875; large digits fill the right
    /// half, 0–4 at y 0.125 and 5–9 at y 0, so large 7 sits at x 0.7, y 0.
    /// </summary>
    void SetupNumberCharacterSourceRects()
    {
        for (int it = 0; it < 10; it++)
        {
            numberCharacterSources[it] = new Rect(it * 0.03125f, 0.21875f, 0.03125f, 0.03125f);
            numberCharacterLargeSources[it] = new Rect((it % 5) * 0.1f + 0.5f, 0.125f + (it / 5) * -0.125f, 0.1f, 0.125f);
        }
    }

    /// <summary>
    /// Each case prices the next level from that upgrade's tier and current level, debits Pellets
    /// and, only when the debit succeeds, raises the level by one, capped at 5, and refreshes that
    /// row.
    /// </summary>
    void PurchaseUpgrade(Button b)
    {
        int cost = 0;
        switch (b.ID)
        {
            case UPGRADE_PURCHASE_ID_START + 0:
                cost = GameStats.GetUpgradePrice(GameStats.GetPowerUpPriceTier(0), GameStats.GetUpgradeLevel(0));
                if (Unibiller.DebitBalance("Pellets", cost))
                {
                    GameStats.SetUpgradeLevel(0, Mathf.Clamp(GameStats.GetUpgradeLevel(0) + 1, 0, 5));
                    UpdateUpgradeEntry(0);
                }
                break;
            case UPGRADE_PURCHASE_ID_START + 1:
                cost = GameStats.GetUpgradePrice(GameStats.GetPowerUpPriceTier(1), GameStats.GetUpgradeLevel(1));
                if (Unibiller.DebitBalance("Pellets", cost))
                {
                    GameStats.SetUpgradeLevel(1, Mathf.Clamp(GameStats.GetUpgradeLevel(1) + 1, 0, 5));
                    UpdateUpgradeEntry(1);
                }
                break;
            case UPGRADE_PURCHASE_ID_START + 2:
                cost = GameStats.GetUpgradePrice(GameStats.GetPowerUpPriceTier(2), GameStats.GetUpgradeLevel(2));
                if (Unibiller.DebitBalance("Pellets", cost))
                {
                    GameStats.SetUpgradeLevel(2, Mathf.Clamp(GameStats.GetUpgradeLevel(2) + 1, 0, 5));
                    UpdateUpgradeEntry(2);
                }
                break;
            case UPGRADE_PURCHASE_ID_START + 3:
                cost = GameStats.GetUpgradePrice(GameStats.GetPowerUpPriceTier(3), GameStats.GetUpgradeLevel(3));
                if (Unibiller.DebitBalance("Pellets", cost))
                {
                    GameStats.SetUpgradeLevel(3, Mathf.Clamp(GameStats.GetUpgradeLevel(3) + 1, 0, 5));
                    UpdateUpgradeEntry(3);
                }
                break;
            case UPGRADE_PURCHASE_ID_START + 4:
                cost = GameStats.GetUpgradePrice(GameStats.GetPowerUpPriceTier(4), GameStats.GetUpgradeLevel(4));
                if (Unibiller.DebitBalance("Pellets", cost))
                {
                    GameStats.SetUpgradeLevel(4, Mathf.Clamp(GameStats.GetUpgradeLevel(4) + 1, 0, 5));
                    UpdateUpgradeEntry(4);
                }
                break;
            case UPGRADE_PURCHASE_ID_START + 5:
                cost = GameStats.GetUpgradePrice(GameStats.GetPowerUpPriceTier(5), GameStats.GetUpgradeLevel(5));
                if (Unibiller.DebitBalance("Pellets", cost))
                {
                    GameStats.SetUpgradeLevel(5, Mathf.Clamp(GameStats.GetUpgradeLevel(5) + 1, 0, 5));
                    UpdateUpgradeEntry(5);
                }
                break;
        }
        // Runs whether or not anything was bought; an ID outside 30–35 only saves.
        GameStats.Save();
    }

    /// <summary>
    /// Splits upgradeClipRect into two columns of three cells and centres an itemRect-sized button
    /// in each; the index runs down a column first, so the right column holds 3–5, and each ID
    /// equals its index.
    /// </summary>
    void SetupGetMore(Rect itemRect)
    {
        Rect buttonRect = upgradeClipRect;
        buttonRect.width *= 0.5f;
        buttonRect.height *= 0.3333f;
        for (int x = 0; x < 2; x++)
        {
            for (int y = 0; y < 3; y++)
            {
                int index = y + x * 3;
                buttonRect.x = upgradeClipRect.x + buttonRect.width * x;
                buttonRect.y = upgradeClipRect.y + buttonRect.height * y;
                Rect purchaseItemRect = itemRect;
                purchaseItemRect.center = buttonRect.center;
                Button newButton = new Button(purchaseItemRect, null, null, purchaseTextures[index], null);
                newButton.layer = GUILAYER_GETMORE;
                newButton.ID = GET_MORE_BUTTON_ID + index;
                newButton.SetClickResponseCallback(TryPurchaseItem);
                buttons.Add(newButton);
            }
        }
    }

    /// <summary>
    /// Row i is placed at origin + i · (height + padding) - offset; with height 160, padding 50 and
    /// offset 100, row 2 lands 320 below the origin. Rows crossing the window's top or bottom are
    /// clipped by their overhang, capped at their own height, and rows fully inside are unclipped.
    /// </summary>
    void PositionUpgrades(float scrollOffset)
    {
        for (int it = 0; it < scrollingUpgrades.Count; it++)
        {
            float yPos = unscrolledUpgradePosition.y + (scrollingUpgrades[it].area.height + padding) * it - scrollOffset;
            scrollingUpgrades[it].area.y = yPos;
            float clipPixels = 0; // how many pixels are clipped
            if (scrollingUpgrades[it].area.y < upgradeClipRect.y)
            {
                clipPixels = Mathf.Clamp(upgradeClipRect.y - scrollingUpgrades[it].area.y, 0, scrollingUpgrades[it].area.height);
                scrollingUpgrades[it].ClipArea(0, 0, clipPixels, 0);
            }
            else if (scrollingUpgrades[it].area.yMax > upgradeClipRect.yMax)
            {
                clipPixels = Mathf.Clamp(scrollingUpgrades[it].area.yMax - upgradeClipRect.yMax, 0, scrollingUpgrades[it].area.height);
                scrollingUpgrades[it].ClipArea(0, 0, 0, clipPixels);
            }
            else
            {
                scrollingUpgrades[it].DeClipArea();
            }
        }

        // Child elements are not moved here; their clipping is judged from the Position they
        // report.
        for (int it = 0; it < scrollingUpgradeInfos.Count; it++)
        {
            float yPos = unscrolledUpgradePosition.y + (scrollingUpgradeInfos[it].area.height + padding) * it - scrollOffset;
            float clipPixels = 0; // how many pixels are clipped
            if (scrollingUpgradeInfos[it].Position.y < upgradeClipRect.y)
            {
                clipPixels = Mathf.Clamp(upgradeClipRect.y - scrollingUpgradeInfos[it].Position.y, 0, scrollingUpgradeInfos[it].area.height);
                scrollingUpgradeInfos[it].ClipArea(0, 0, clipPixels, 0);
            }
            else if (scrollingUpgradeInfos[it].Position.y + scrollingUpgradeInfos[it].area.height > upgradeClipRect.yMax)
            {
                clipPixels = Mathf.Clamp(scrollingUpgradeInfos[it].Position.y + scrollingUpgradeInfos[it].area.height - upgradeClipRect.yMax, 0, scrollingUpgradeInfos[it].area.height);
                scrollingUpgradeInfos[it].ClipArea(0, 0, 0, clipPixels);
            }
            else
            {
                scrollingUpgradeInfos[it].DeClipArea();
            }
        }
    }

    /// <summary>
    /// Maps the option grid index to its handler; 4 is the centre tile, and any index without a
    /// case gets no handler.
    /// </summary>
    public Button.ClickEvent GetOptionClickResponse(int optionIndex)
    {
        switch (optionIndex)
        {
            case 0:
                return OpenGetMore;
            case 1:
                return OpenFreeStuff;
            case 2:
                return OpenUpgrades;
            case 3:
                return OpenStats;
            case 4:
                return OpenCritterSelect;
            case 5:
                return OpenMoreGames;
            case 6:
                return OpenCredits;
        }
        return null;
    }

    /// <summary>
    /// Rows 0 and 1 are the food and treat video offers, 2 and 3 the social links; other indexes
    /// get no handler.
    /// </summary>
    public Button.ClickEvent GetFreeClickResponse(int freeButtonIndex)
    {
        switch (freeButtonIndex)
        {
            case 2:
                return GetFreeFacebook;
            case 3:
                return GetFreeTwitter;
            case 0:
                return GetFreeVideoFood;
            case 1:
                return GetFreeVideoTreat;
        }
        return null;
    }

    /// <summary>
    /// Both social buttons are assigned in the same loop of SetupMenuOptions, so the single null
    /// check covers them; each is hidden and disabled once its visit has been recorded.
    /// </summary>
    void UpdateFreeButtonVisibility()
    {
        if (facebookButton != null)
        {
            if (GameStats.HasVisitedFacebook())
            {
                facebookButton.hidden = true;
                facebookButton.active = false;
            }
            else
            {
                facebookButton.hidden = false;
                facebookButton.active = true;
            }
            if (GameStats.HasVisitedTwitter())
            {
                twitterButton.hidden = true;
                twitterButton.active = false;
            }
            else
            {
                twitterButton.hidden = false;
                twitterButton.active = true;
            }
        }
    }

    public void OpenGetMore()
    {
        ChangeUIState(UIState.GetMore);
    }

    /// <summary>
    /// Hands the get-more button's ID, 0–5, to the store manager as the item number; nothing
    /// happens when no manager exists.
    /// </summary>
    public void TryPurchaseItem(Button b)
    {
        if (UniBillManager.uniBillManager != null)
        {
            UniBillManager.uniBillManager.BuyItem(b.ID);
        }
    }

    /// <summary>
    /// Visibility is refreshed after the switch so already visited links stay hidden.
    /// </summary>
    public void OpenFreeStuff()
    {
        ChangeUIState(UIState.FreeStuff);
        UpdateFreeButtonVisibility();
    }

    /// <summary>
    /// Marks and purchase sprites are rebuilt from saved levels each time the screen opens.
    /// </summary>
    public void OpenUpgrades()
    {
        ChangeUIState(UIState.Upgrades);
        UpdateAllUpgradeEntries();
    }

    /// <summary>
    /// ChangeUIState may show the lock through ClosePurchaseConfirm; it is hidden again on entry
    /// here.
    /// </summary>
    public void OpenCritterSelect()
    {
        ChangeUIState(UIState.PetSelect);
        ShowPetLock(false);
    }

    /// <summary>
    /// False whenever no menu exists.
    /// </summary>
    public static bool IsCustomizing()
    {
        if(mainUI != null)
        {
            return mainUI.uiState == UIState.Customize;
        }
        return false;
    }
    /// <summary>
    /// True while either dialog variant is open; false without a menu.
    /// </summary>
    public static bool IsConfirming()
    {
        if (mainUI != null)
        {
            return mainUI.purchaseConfirmState != PurchaseConfirmState.NotDisplayed;
        }
        return false;
    }

    /// <summary>
    /// A locked pet cannot be dressed, so the call is ignored; otherwise the costume icon is
    /// refreshed before the pet selector enters customize mode.
    /// </summary>
    public void OpenCritterCustomize()
    {
        if (!PetSelector.IsSelectedPetUnlocked())
        {
            return;
        }
        ChangeUIState(UIState.Customize);
        UpdateCostumeIcon();
        PetSelector.petSelector.EnterCustomizeMode();
    }
	
	public void OpenPowerUpSelect()
    {
        ChangeUIState(UIState.PowerUpSelect);
    }

    public void OpenObjectives()
    {
    }

    public void OpenStats()
    {
        ChangeUIState(UIState.Stats);
    }

    public void OpenLeaderBoards()
    {
    }

    /// <summary>
    /// Passes a market search URI to the operating system through Application.OpenURL.
    /// </summary>
    public void OpenMoreGames()
    {
        Application.OpenURL("market://search?q=pub:Example+Studio");
    }

    public void OpenCredits()
    {
        ChangeUIState(UIState.Credits);
    }

    /// <summary>
    /// The page opens on every click, but the 500 food reward, the visited flag and the save happen
    /// only on the first visit, after which the button is hidden.
    /// </summary>
    public void GetFreeFacebook()
    {
        Application.OpenURL("https://www.facebook.com/example-studio");
        if (!GameStats.HasVisitedFacebook())
        {
            GameStats.AddFood(500);
            GameStats.SetVisitedFacebook(true);
            GameStats.Save();
        }
        UpdateFreeButtonVisibility();
    }

    /// <summary>
    /// As the food link, but the one-time reward is a single treat.
    /// </summary>
    public void GetFreeTwitter()
    {
        Application.OpenURL("https://twitter.com/example_studio");
        if (!GameStats.HasVisitedTwitter())
        {
            GameStats.AddTreat(1);
            GameStats.SetVisitedTwitter(true);
            GameStats.Save();
        }
        UpdateFreeButtonVisibility();
    }

    /// <summary>
    /// A video is shown only when the ad library reports both campaigns and an impact are
    /// available; treatVideo false marks it as the food offer.
    /// </summary>
    public void GetFreeVideoFood()
    {
        if (ApplifierImpactMobile.canShowCampaigns() && ApplifierImpactMobile.canShowImpact())
        {
            ApplifierImpactMobile.showImpact("YOUR_ZONE_ID");
            ApplifierImpactManager.treatVideo = false;
        }
    }

    /// <summary>
    /// Same check as the food offer; treatVideo true marks the treat offer.
    /// </summary>
    public void GetFreeVideoTreat()
    {
        if (ApplifierImpactMobile.canShowCampaigns() && ApplifierImpactMobile.canShowImpact())
        {
            ApplifierImpactMobile.showImpact("YOUR_ZONE_ID");
            ApplifierImpactManager.treatVideo = true;
        }
    }
    
    /// <summary>
    /// Shield and Slow are always selectable; Dash needs pet 2 and Magnet pet 1 unlocked, matching
    /// the locks DrawPowerUpLocks paints. A locked choice leaves both highlight and selection
    /// unchanged.
    /// </summary>
    public void SelectPowerUp(Button b)
    {
        switch (b.ID)
        {
            case POWERUP_BUTTON_ID_START + 0:
                powerUpSelectionRect = b.area;
                PetSelector.selectedPowerUp = PetSelector.PowerUpType.Shield;
                break;
            case POWERUP_BUTTON_ID_START + 1: // slow motion
                powerUpSelectionRect = b.area;
                PetSelector.selectedPowerUp = PetSelector.PowerUpType.Slow;
                break;
            case POWERUP_BUTTON_ID_START + 2:
                if (GameStats.GetPetUnlockStatus(2))
                {
                    powerUpSelectionRect = b.area;
                    PetSelector.selectedPowerUp = PetSelector.PowerUpType.Dash;
                }
                break;
            case POWERUP_BUTTON_ID_START + 3:
                if (GameStats.GetPetUnlockStatus(1))
                {
                    powerUpSelectionRect = b.area;
                    PetSelector.selectedPowerUp = PetSelector.PowerUpType.Magnet;
                }
                break;
        }
    }

    /// <summary>
    /// Finds the parent button whose ID is 20 plus the enum's integer value, skipping description
    /// children that share the ID, and runs the instance handler, so the enum's values must follow
    /// the power-up row order.
    /// </summary>
    public static void SelectPowerUp(PetSelector.PowerUpType powerUpType)
    {
        if (mainUI)
        {
            int buttonID = POWERUP_BUTTON_ID_START + (int)powerUpType;
            for (int it = 0; it < mainUI.buttons.Count; it++)
            {
                if (mainUI.buttons[it].ID == buttonID && !mainUI.buttons[it].isChild)
                {
                    mainUI.SelectPowerUp(mainUI.buttons[it]);
                }
            }
        }
    }

    /// <summary>
    /// Picking a pet returns to the options screen.
    /// </summary>
    public static void PetWasSelected()
    {
        if (mainUI)
        {
            ChangeUIState(UIState.Options);
            mainUI.SetActiveLayer(GetLayerFromState(UIState.Options));
        }
    }

    /// <summary>
    /// Pet picking is allowed only while the pet-select screen is up, and never without a menu.
    /// </summary>
    public static bool CanSelectPet()
    {
        if (mainUI)
        {
            return (mainUI.uiState == UIState.PetSelect);
        }
        return false;
    }

    /// <summary>
    /// Left column holds five bars 0.16 tall stacked from y 0.84 down, and Play and Menu sit in a
    /// right column from x 0.5127; Back and Menu are raised 0.021. Free uses its own cell at y 0.
    /// </summary>
    void SetupLowerButtonSheetSources()
    {
        lowerButtonSheetSources = new Rect[8];
        float yOffset = 0.021f;
        lowerButtonSheetSources[(int)LowerButtons.Upgrades] = new Rect(0, 0.8398f, 0.6865f, 0.1602f);
        lowerButtonSheetSources[(int)LowerButtons.Restart] = new Rect(0, 0.63479996f, 0.5977f, 0.1602f);
        lowerButtonSheetSources[(int)LowerButtons.Resume] = new Rect(0, 0.42970002f, 0.561f, 0.1602f);
        lowerButtonSheetSources[(int)LowerButtons.Next] = new Rect(0, 0.22479999f, 0.4873f, 0.1602f);
        lowerButtonSheetSources[(int)LowerButtons.Back] = new Rect(0, 0.0f + yOffset, 0.4873f, 0.1602f);
        lowerButtonSheetSources[(int)LowerButtons.Play] = new Rect(0.5127f, 0.22479999f, 0.4873f, 0.1602f);
        lowerButtonSheetSources[(int)LowerButtons.Menu] = new Rect(0.5127f, 0.0f + yOffset, 0.4873f, 0.16f);
        lowerButtonSheetSources[(int)LowerButtons.Free] = new Rect(0, 0f, 0.5f, 0.1602f);
    }

    void GoToMenu()
    {
        Application.LoadLevel(0);
    }

    /// <summary>
    /// Clickability and visibility of the lock always change together.
    /// </summary>
    void ShowPetLock(bool show)
    {
        petLockButton.active = show;
        petLockButton.hidden = !show;
    }

    /// <summary>
    /// Shows the lock for a locked pet, re-equips the costume and closes any dialog;
    /// ClosePurchaseConfirm runs last and sets the lock again by its layer-aware rule.
    /// </summary>
    void CyclePetSelectionLeft()
    {
        PetSelector.petSelector.SelectPreviousPet();
        ShowPetLock(!PetSelector.IsSelectedPetUnlocked());
        EquipItem();
        ClosePurchaseConfirm();
    }

    void CyclePetSelectionRight()
    {
        PetSelector.petSelector.SelectNextPet();
        ShowPetLock(!PetSelector.IsSelectedPetUnlocked());
        EquipItem();
        ClosePurchaseConfirm();
    }

    /// <summary>
    /// Stepping costumes equips the new one at once and, if it is locked and not index 0, opens its
    /// purchase dialog immediately.
    /// </summary>
    void CycleItemSelectionLeft()
    {
        PetSelector.petSelector.SelectPreviousCostume();
        EquipItem();
        TryBuyCostume();
    }

    void CycleItemSelectionRight()
    {
        PetSelector.petSelector.SelectNextCostume();
        EquipItem();
        TryBuyCostume();
    }

    /// <summary>
    /// Refreshes the icon after the selector attempts to equip, so it always shows the current
    /// costume.
    /// </summary>
    void EquipItem()
    {
        PetSelector.petSelector.TryEquipSelected();
        UpdateCostumeIcon();
    }

    /// <summary>
    /// Pet 1 is offered at 5000 and pet 2 at 25000; other locked indexes open nothing, and an
    /// already unlocked pet only closes any dialog.
    /// </summary>
    void TryBuyPet()
    {
        if(PetSelector.IsSelectedPetUnlocked())
        {
            ClosePurchaseConfirm();
            return;
        }
        int petIndex = PetSelector.GetPetSelectionIndex();
        if (petIndex == 1)
        {
            ShowPurchaseConfirm(5000, PurchaseType.Pet, 1);
        }
        else if (petIndex == 2)
        {
            ShowPurchaseConfirm(25000, PurchaseType.Pet, 2);
        }
    }

    /// <summary>
    /// Any locked costume other than index 0 is offered at 5000; an unlocked one closes any dialog.
    /// </summary>
    void TryBuyCostume()
    {
        if(GameStats.GetCostumeUnlocked(
            PetSelector.petSelector.costumeIndex,
            PetSelector.GetPetSelectionIndex()))
        {
            ClosePurchaseConfirm();
            return;
        }

        if(PetSelector.petSelector.costumeIndex != 0)
        {
            ShowPurchaseConfirm(5000, PurchaseType.Costume, PetSelector.petSelector.costumeIndex);
        }
    }

    public void UpdateCostumeIcon()
    {
        costumeIcon.SetTexture(GetCurrentCostumeIcon());
    }

    /// <summary>
    /// Falls back to noCostumeIcon when no costume is selected.
    /// </summary>
    Texture2D GetCurrentCostumeIcon()
    {
        if(PetSelector.selectedCostume == null)
        {
            return noCostumeIcon;
        }
        return PetSelector.selectedCostume.iconTex;
    }

    /// <summary>
    /// Food on the top row and treats below, each 5% of screen height tall, right-aligned against a
    /// point one icon height in from the right edge so the trailing icon stays on screen.
    /// </summary>
    void DrawCurrencies()
    {
        int foodTotal = GameStats.FoodTotal();
        int treatTotal = GameStats.TreatTotal();

        Vector2 iconPos = new Vector2(Screen.width - Screen.height * 0.05f, 0);
        DrawNumber(foodTotal, iconPos, Screen.height * 0.05f, foodIcon, NumberAlignment.Right);
        iconPos.y += Screen.height * 0.05f;
        DrawNumber(treatTotal, iconPos, Screen.height * 0.05f, treatIcon, NumberAlignment.Right);
    }

    void DrawPowerUpSelectionHighlight()
    {
        Graphics.DrawTexture(powerUpSelectionRect, powerUpSelectionHighlightTexture);
    }

    /// <summary>
    /// Start of the continue countdown, read by Update and the meter.
    /// </summary>
    float continueStartTime = 0;
    /// <summary>
    /// The fill spans 92% of the frame's inner width and shrinks to nothing over continueDuration:
    /// at 4.5 of 6 seconds it is a quarter of that width. The frame is painted after the fill.
    /// </summary>
    void DrawContinueMeterMeter()
    {
        float ratio = Mathf.Clamp01((Time.time - continueStartTime) / (continueDuration));
        ratio = 1 - ratio;
        Rect meterRect = new Rect(continueMeterRect.x + continueMeterRect.width * 0.040f, continueMeterRect.y + continueMeterRect.height * 0.095f,
            continueMeterRect.width * 0.92f, continueMeterRect.height * 0.79f);
        meterRect.width *= ratio;
        Graphics.DrawTexture(meterRect, continueMeter);
        Graphics.DrawTexture(continueMeterRect, continueMeterBG);
    }
    /// <summary>
    /// Continue price in treats, centred 1.6 meter heights below the meter's centre in the large
    /// digits.
    /// </summary>
    void DrawContinueCost()
    {
        int cost = 0;
        if (PlayerController.playerController)
        {
            cost = PlayerController.playerController.GetContinueCost();
            Vector2 iconPos = continueMeterRect.center;
            iconPos.y += continueMeterRect.height * 1.6f;
            DrawNumber(cost, iconPos, continueMeterRect.height * 0.8f, treatIcon, NumberAlignment.Center, true);
        }
    }

    void DrawStatTexts()
    {
        Vector2 iconPos = new Vector2(menuPanel.xMax - menuPanel.width * 0.13f, menuPanel.y + menuPanel.height * 0.354f);
        DrawNumber(GameStats.GetStat(GameStats.StatType.HighScore),
            iconPos, menuPanel.height * 0.04f, null,
            NumberAlignment.Right, false);
        iconPos.y += menuPanel.height * 0.048f;
        DrawNumber(GameStats.GetStat(GameStats.StatType.LongestRun),
            iconPos, menuPanel.height * 0.04f, null,
            NumberAlignment.Right, false);
        iconPos.y += menuPanel.height * 0.048f;
        DrawNumber(GameStats.GetStat(GameStats.StatType.MostFood),
            iconPos, menuPanel.height * 0.04f, foodIcon,
            NumberAlignment.Right, false);
        iconPos.y += menuPanel.height * 0.20f;
        DrawNumber(GameStats.GetStat(GameStats.StatType.TotalRuns),
            iconPos, menuPanel.height * 0.04f, null,
            NumberAlignment.Right, false);
        iconPos.y += menuPanel.height * 0.048f;
        DrawNumber(GameStats.GetStat(GameStats.StatType.TotalDistance),
            iconPos, menuPanel.height * 0.04f, null,
            NumberAlignment.Right, false);
        iconPos.y += menuPanel.height * 0.048f;
        DrawNumber(GameStats.GetStat(GameStats.StatType.TotalFood),
            iconPos, menuPanel.height * 0.04f, foodIcon,
            NumberAlignment.Right, false);
    }

    /// <summary>
    /// Price for the highlighted pet, centred on the lock at a third of its height.
    /// </summary>
    void DrawPetLock()
    {
        int petCost = PetSelector.GetPetCost(PetSelector.GetPetSelectionIndex());
        DrawNumber(petCost, petLockButton.area.center, petLockButton.area.height * 0.33f, foodIcon, NumberAlignment.Center, false);
    }

    /// <summary>
    /// Lock rect 2 covers the Magnet row, tied to pet 1, and rect 1 the Dash row, tied to pet 2.
    /// </summary>
    void DrawPowerUpLocks()
    {
        if (!GameStats.GetPetUnlockStatus(1))
        {
            GUI.DrawTexture(powerupLockRect2, lockTexture);
        }
        if (!GameStats.GetPetUnlockStatus(2))
        {
            GUI.DrawTexture(powerupLockRect1, lockTexture);
        }
    }

    /// <summary>
    /// Any open state other than ConfirmPurchase paints the can't-afford art; both show the price.
    /// </summary>
    void DrawConfirmation()
    {
        if (purchaseConfirmState == PurchaseConfirmState.ConfirmPurchase)
        {
            GUI.DrawTexture(confirmRect, confirmPurchaseTexture);
            DrawNumber(confirmPrice, confirmCostPosition, confirmRect.height * 0.16f, foodIcon, NumberAlignment.Center, false);
        }
        else
        {
            GUI.DrawTexture(confirmRect, confirmCantAffordTexture);
            DrawNumber(confirmPrice, confirmCostPosition, confirmRect.height * 0.16f, foodIcon, NumberAlignment.Center, false);
        }
    }

    /// <summary>
    /// Deletes every PlayerPrefs key.
    /// </summary>
    void _CLEARPREFS()
    {
        PlayerPrefs.DeleteAll();
    }

    /// <summary>
    /// Panel art and score numbers are painted only on Repaint events; the highlight, dialog, base
    /// Draw and overlays run on every GUI event. Drawing order sets stacking: highlight and dialog
    /// go before Draw, and the pet lock price, currencies and power-up locks after it.
    /// </summary>
    void OnGUI()
    {
        if (Event.current.type.Equals(EventType.Repaint))
        {
            // These five screens share the plain background panel.
            if (activeLayer == GUILAYER_OPTIONS ||
                activeLayer == GUILAYER_FREE ||
                activeLayer == GUILAYER_UPGRADES ||
                activeLayer == GUILAYER_GETMORE ||
                activeLayer == GUILAYER_POWERUPSELECT)
            {
                Graphics.DrawTexture(menuPanel, background);
            }
            else if (activeLayer == GUILAYER_CREDITS)
            {
                Graphics.DrawTexture(menuPanel, creditsTexture);
            }
            else if (activeLayer == GUILAYER_STATS)
            {
                Graphics.DrawTexture(menuPanel, statsTexture);
                DrawStatTexts();
            }
            else if (activeLayer == GUILAYER_CONTINUE)
            {
                DrawContinueMeterMeter();
                DrawContinueCost();
            }
            else if (activeLayer == GUILAYER_SCORE)
            {
                Graphics.DrawTexture(menuPanel, scoreScreenTexture);
                Graphics.DrawTexture(endBannerRect, scoreScreenBanner);

                // Total score is truncated distance plus coins, the same sum UpdateLifetimeStats
                // compares against HighScore.
                DrawNumber((int)lastRunDistance + PlayerController.playerController.coinCount, scoreScreenTextPositions[0], menuPanel.height * 0.049f, null, NumberAlignment.Right);
                DrawNumber((int)lastRunDistance, scoreScreenTextPositions[1], menuPanel.height * 0.049f, null, NumberAlignment.Right);
                DrawNumber(PlayerController.playerController.coinCount, scoreScreenTextPositions[2], menuPanel.height * 0.049f, null, NumberAlignment.Right);
            }
        }
        if (activeLayer == GUILAYER_POWERUPSELECT)
        {
            DrawPowerUpSelectionHighlight();
        }
        if(purchaseConfirmState != PurchaseConfirmState.NotDisplayed)
        {
            DrawConfirmation();
        }
        Draw();
        if (activeLayer == GUILAYER_PETSELECT ||
            activeLayer == GUILAYER_CUSTOMIZE)
        {
            if (!PetSelector.IsSelectedPetUnlocked() &&
                purchaseConfirmState == PurchaseConfirmState.NotDisplayed)
            {
                DrawPetLock();
            }
        }
        // Currencies show everywhere except the title layer and the Hidden, Playing, Score and
        // Continue states.
        if (activeLayer != GUILAYER_TITLE &&uiState != UIState.Hidden && 
            uiState != UIState.Playing && uiState != UIState.Score && 
            uiState != UIState.Continue)
        {
            DrawCurrencies();
        }
        if (activeLayer == GUILAYER_POWERUPSELECT)
        {
            DrawPowerUpLocks();
        }
    }

    /// <summary>
    /// Scales original to fit fitTo along one axis and centers it; ratio is height over width, so
    /// division by zero width gives infinity.
    /// </summary>
    public Rect FitToRect(Rect original, Rect fitTo)
    {
        float widthDifference = original.width - fitTo.width;
        float heightDifference = original.height - fitTo.height;

        float ratio = original.height / original.width;

        Rect modifiedOriginal = original;

        // When both sides are smaller it fits the axis closest to fitting, so the other stays
        // inside: 50x80 into 100x100 becomes 62.5x100.
        if (widthDifference < 0 && heightDifference < 0)
        {
            // Equal shortfalls on both axes match neither branch, so the size stays and only the
            // centring below applies.
            if (widthDifference < heightDifference)
            {
                modifiedOriginal.y = fitTo.y;
                modifiedOriginal.height = fitTo.height;
                modifiedOriginal.width = modifiedOriginal.height / ratio;
            }
            else if (heightDifference < widthDifference)
            {
                modifiedOriginal.x = fitTo.x;
                modifiedOriginal.width = fitTo.width;
                modifiedOriginal.height = modifiedOriginal.width * ratio;
            }
        }
        else if (widthDifference > 0 && heightDifference < 0)
        {
            // Too wide but short enough: width is matched and height follows the ratio.
            modifiedOriginal.x = fitTo.x;
            modifiedOriginal.width = fitTo.width;
            modifiedOriginal.height = modifiedOriginal.width * ratio;
        }
        else if (heightDifference > 0 && widthDifference < 0)
        {
            // Too tall but narrow enough: height is matched and width follows the ratio.
            modifiedOriginal.y = fitTo.y;
            modifiedOriginal.height = fitTo.height;
            modifiedOriginal.width = modifiedOriginal.height / ratio;
        }
        else if (widthDifference > heightDifference)
        {
            // Both larger, or one difference exactly zero: the axis that overflows more is
            // matched, so 300x200 into 100x100 gives 100x66.7.
            modifiedOriginal.x = fitTo.x;
            modifiedOriginal.width = fitTo.width;
            modifiedOriginal.height = modifiedOriginal.width * ratio;
        }
        else
        {
            modifiedOriginal.y = fitTo.y;
            modifiedOriginal.height = fitTo.height;
            modifiedOriginal.width = modifiedOriginal.height / ratio;
        }
        // Whichever axis was fitted, the result is centred on fitTo.
        modifiedOriginal.center = fitTo.center;
        return modifiedOriginal;
    }

    /// <summary>
    /// Small digits overlap by half their height and large ones by 0.8; both sets are cut from
    /// upgradeDescriptionTextures. An optional icon is drawn where the next digit would go, at the
    /// same size.
    /// </summary>
    public void DrawNumber(int n, Vector2 position, float height, Texture2D icon = null, NumberAlignment alignment = NumberAlignment.Left, bool useLarge = false)
    {
        float overlap = 0.5f;
        if(useLarge)
        {
            overlap = 0.8f;
        }
        int[] digits = TextUtils.GetDigits(n);
        float width = height;
        // Total span is one height plus (digits - 1) · height · overlap: three small digits at
        // height 20 span 40, so Right alignment starts 40 left of position and Center 20 left.
        width += (digits.Length - 1) * height * overlap;
        Rect characterRect = new Rect(position.x, position.y, height, height);
        switch (alignment)
        {
            default:
            case NumberAlignment.Left:
                characterRect = new Rect(position.x, position.y, height, height);
                break;
            case NumberAlignment.Center:
                characterRect = new Rect(position.x - width * 0.5f, position.y, height, height);
                break;
            case NumberAlignment.Right:
                characterRect = new Rect(position.x - width, position.y, height, height);
                break;
        }
        for (int it = 0; it < digits.Length; it++)
        {
            if(useLarge)
            {
                Graphics.DrawTexture(characterRect, upgradeDescriptionTextures, numberCharacterLargeSources[digits[it]], 0, 0, 0, 0);
            }
            else
            {
                Graphics.DrawTexture(characterRect, upgradeDescriptionTextures, numberCharacterSources[digits[it]], 0, 0, 0, 0);
            }
            characterRect.x += characterRect.width * overlap;
        }
        // After the loop the rect has advanced past the last digit, which places the icon right
        // after the number.
        if (icon != null)
        {
            Graphics.DrawTexture(characterRect, icon);
        }
    }
}
