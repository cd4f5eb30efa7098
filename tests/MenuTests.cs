// The menu jobs M1 to M12, each through scene 0 as the host builds it, driven by clicks and drags.
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using UIState = MainMenuUI.UIState;

/// <summary>
/// Every test begins with Play.Start(); a later Play.Start(true) is a second start within the same
/// test, after which the asserts expect unlocks, choices and balances made before it to still hold.
/// </summary>
public class MenuTests
{
	/// <summary>
	/// Waits a tenth of a second before the first click, as M1 does before its first check, then
	/// opens the options grid and clicks the cell drawn under the given name.
	/// </summary>
	static void OpenOptions(string cell)
	{
		Play.Seconds(0.1f);
		Play.Click(Play.MenuButton);
		Play.Click(cell);
	}

	/// <summary>
	/// Reaches the customize screen by way of the pet-select cell, so the menu ends in the
	/// Customize state that M3 asserts.
	/// </summary>
	static void OpenCustomize()
	{
		OpenOptions("option_critter_select");
		Play.Click("dressupButtonTexture");
	}

	/// <summary>
	/// Returns the first attachment point on the selected pet whose slot type matches, or null when
	/// there is none; callers read .equipment straight away, so a pet without that slot ends the
	/// test with an exception rather than a failed assert.
	/// </summary>
	static AttachmentPoint Slot(Costume.CostumePiece.EquipSlot slot)
	{
		return System.Array.Find(PetSelector.petSelector.selectedPet.GetComponentsInChildren<AttachmentPoint>(), point => point.equipSlotType == slot);
	}

	[Fact]
	public void M1_TitleOptionsGridOpensEveryScreenAndBackReturns()
	{
		Play.Start();
		Play.Seconds(0.1f);
		Assert.Equal(UIState.Title, Play.Menu.uiState);
		Assert.True(Play.Shows(Play.PlayButton) && Play.Shows(Play.MenuButton) && !Play.Shows(Play.BackButton));
		// Six of the seven option cells, each expected to switch to its own screen; the seventh,
		// more games, is checked separately because it leaves the state at Options.
		Dictionary<string, UIState> cells = new Dictionary<string, UIState>
		{
			{ "option_get_more", UIState.GetMore }, { "option_free_stuff", UIState.FreeStuff }, { "option_upgrades", UIState.Upgrades },
			{ "option_stats", UIState.Stats }, { "option_critter_select", UIState.PetSelect }, { "option_credits", UIState.Credits }
		};
		foreach (KeyValuePair<string, UIState> cell in cells)
		{
			// Each pass reopens the grid from the screen the previous cell left open, so the menu
			// button is exercised from every one of those screens.
			Play.Click(Play.MenuButton);
			Assert.Equal(UIState.Options, Play.Menu.uiState);
			// Counting draws whose names start with option_ proves the whole grid of seven cells
			// is drawn each time it opens.
			Assert.Equal(7, Graphics.drawList.FindAll(draw => draw.name.StartsWith("option_")).Count);
			Play.Click(cell.Key);
			Assert.Equal(cell.Value, Play.Menu.uiState);
			// Once its screen is open, the cell that led there is no longer drawn.
			Assert.Empty(Play.Drawn(cell.Key));
		}
		Play.Click(Play.MenuButton);
		// More games opens an outside store page and stays on Options; Back then returns to Title.
		Play.Click("option_more_games");
		Assert.Equal(UIState.Options, Play.Menu.uiState);
		Assert.Contains("market://search?q=pub:Example+Studio", Application.openedURLs);
		Play.Click(Play.BackButton);
		Assert.Equal(UIState.Title, Play.Menu.uiState);
		// The pause screen is opened by a direct call, not a click; it expects two draws at fixed
		// positions and the menu button, but no play button.
		MainMenuUI.ShowPause();
		Play.Seconds(0.1f);
		Assert.Equal(UIState.Pause, Play.Menu.uiState);
		Assert.True(Play.Shows(new Vector2(0f, 0.4297f)) && Play.Shows(new Vector2(0f, 0.6348f)) && Play.Shows(Play.MenuButton) && !Play.Shows(Play.PlayButton));
	}

	[Fact]
	public void M2_LockedPetShowsItsPriceAndIsBoughtWithEnoughFood()
	{
		Play.Start();
		OpenOptions("option_critter_select");
		// One step left from the starting pet lands on Rabbit, which is locked: one lock is drawn
		// and its 25000 price appears among the drawn numbers.
		Play.Click("leftArrow");
		Assert.Equal(PetSelector.PetType.Rabbit, PetSelector.selectedPetType);
		Assert.Single(Play.Drawn("lockTexture"));
		Assert.Contains(25000, Play.Numbers());
		// Two steps right from Rabbit pass the unlocked starting pet, which draws no lock, and
		// stop on Chinchilla at 5000.
		Play.Click("rightArrow");
		Assert.Empty(Play.Drawn("lockTexture"));
		Play.Click("rightArrow");
		Assert.Equal(PetSelector.PetType.Chinchilla, PetSelector.selectedPetType);
		Assert.Contains(5000, Play.Numbers());
		// Play on a locked pet must not start a run, so loadedLevel stays 0.
		Play.Click(Play.PlayButton);
		Play.Seconds(0.1f);
		Assert.Equal(0, Application.loadedLevel);
		// With no food, the lock opens the can't-afford dialog, whose yes leads to the GetMore
		// shop.
		Play.Click("lockTexture");
		Assert.Single(Play.Drawn("confirmCantAffordTexture"));
		Play.Click("yesButton");
		Assert.Equal(UIState.GetMore, Play.Menu.uiState);

		// 6000 pellets cover the 5000 price, leaving 6000 - 5000 = 1000, checked after the
		// purchase is confirmed.
		Unibiller.CreditBalance("Pellets", 6000);
		Play.Click(Play.MenuButton);
		Play.Click("option_critter_select");
		Play.Click("rightArrow");
		Play.Click("lockTexture");
		Assert.Single(Play.Drawn("confirmPurchaseTexture"));
		Play.Click("yesButton");
		Assert.Equal(1000, GameStats.FoodTotal());
		Assert.True(GameStats.GetPetUnlockStatus(1));
		Assert.Empty(Play.Drawn("lockTexture"));
		// After the second start pet 1 is still unlocked and pet 2, the rabbit, is still locked.
		Play.Start(true);
		Assert.True(GameStats.GetPetUnlockStatus(1));
		Assert.False(GameStats.GetPetUnlockStatus(2));
	}

	[Fact]
	public void M3_CostumesHangOnThePetAndALockedOneIsBoughtOrLeft()
	{
		Play.Start();
		Unibiller.CreditBalance("Pellets", 6000);
		OpenCustomize();
		Assert.Equal(UIState.Customize, Play.Menu.uiState);
		// With no costume chosen, the no-costume icon is drawn; one step right puts the first
		// costume's hat on the head slot and its bowtie on the back slot.
		Assert.Single(Play.Drawn("noCostumeIcon"));
		Play.Click("rightArrow");
		Assert.Equal("HamsterGentlemanHat", Slot(Costume.CostumePiece.EquipSlot.Head).equipment.name);
		Assert.Equal("HamsterGentlemanBowtie", Slot(Costume.CostumePiece.EquipSlot.Back).equipment.name);
		Assert.Single(Play.Drawn("HamsterGentlemanIcon"));
		Assert.Contains(5000, Play.Numbers());
		// Buying the 5000 costume leaves 1000 food, marks it unlocked and selects it as costume 1.
		Play.Click("yesButton");
		Assert.Equal(1000, GameStats.FoodTotal());
		Assert.True(GameStats.GetCostumeUnlocked(1, 0));
		Assert.Equal(1, GameStats.GetCostumeSelection());
		// The next costume shows on the pet before it is bought; with only 1000 left, yes leads to
		// the GetMore shop instead.
		Play.Click("rightArrow");
		Assert.Equal("HamsterMenaceHat", Slot(Costume.CostumePiece.EquipSlot.Head).equipment.name);
		Play.Click("yesButton");
		Assert.Equal(UIState.GetMore, Play.Menu.uiState);
		Play.Click(Play.MenuButton);
		Play.Click("option_critter_select");
		Play.Click("dressupButtonTexture");
		// After reopening, one step left is expected to land on costume index 3; no declines it,
		// and Play is then refused while a locked costume is worn.
		Play.Click("leftArrow");
		Assert.Equal(3, PetSelector.petSelector.costumeIndex);
		Play.Click("noButton");
		Play.Click(Play.PlayButton);
		Play.Seconds(0.1f);
		Assert.Equal(0, Application.loadedLevel);
		// Leaving through Back is expected to reset the index to 0 and empty the head slot, rather
		// than keep the locked costume on show.
		Play.Click(Play.BackButton);
		Assert.Equal(UIState.PetSelect, Play.Menu.uiState);
		Assert.Equal(0, PetSelector.petSelector.costumeIndex);
		Assert.Null(Slot(Costume.CostumePiece.EquipSlot.Head).equipment);
	}

	[Fact]
	public void M4_ColourPanelSlidesAndASwatchGivesAndSavesAFur()
	{
		Play.Start();
		OpenCustomize();
		// The colour panel's rect before it slides out, used as the reference for both slides.
		Rect retracted = Play.Drawn("panel")[0].rect;
		Play.Run("click 700 600");
		Play.Seconds(0.3f);
		Rect extended = Play.Drawn("panel")[0].rect;
		// Extended, the panel sits half its width further left: a panel 200 wide at x 800 would
		// move to 700.
		Assert.Equal(retracted.x - retracted.width * 0.5f, extended.x, 2);
		// Clicks 60 percent of the way down the extended panel, where the test expects the swatch
		// for fur 2; the texture goes on the pet and the choice is stored under the Color key.
		Play.Run("click 700 " + (int)(extended.y + extended.height * 0.6f));
		Assert.Equal("hamster_fur_2", PetSelector.petSelector.GetSelectedPetsRenderer().material.mainTexture.name);
		Assert.Equal(2, PlayerPrefs.GetInt("Color"));
		// A click 20 pixels inside the panel's left edge slides it back to its retracted x.
		Play.Run("click " + (int)(extended.x + 20f) + " 600");
		Play.Seconds(0.3f);
		Assert.Equal(retracted.x, Play.Drawn("panel")[0].rect.x, 2);
	}

	[Fact]
	public void M5_DraggingTurnsThePetWhichEasesRoundLater()
	{
		Play.Start();
		OpenCustomize();
		Transform pet = PetSelector.petSelector.selectedPet.transform;
		Quaternion before = pet.rotation;
		// A 30 pixel horizontal drag turns the pet by more than a degree.
		Play.Run("drag 300 500 330 500");
		Quaternion dragged = pet.rotation;
		Assert.True(Quaternion.Angle(before, dragged) > 1f);
		// The dragged pose is held for at least 3.5 seconds (within half a degree), and by 4.5
		// seconds it has eased away by more than a degree.
		Play.Seconds(3.5f);
		Assert.True(Quaternion.Angle(dragged, pet.rotation) < 0.5f);
		Play.Seconds(1f);
		Assert.True(Quaternion.Angle(dragged, pet.rotation) > 1f);
	}

	[Fact]
	public void M6_DashAndMagnetWaitForTheirPetsAndTheChoiceIsKept()
	{
		Play.Start();
		// Pet1 is set to 1 before the second start, so the power-up screen is built with pet 1
		// unlocked.
		PlayerPrefs.SetInt("Pet1", 1);
		Play.Start(true);
		OpenOptions("option_critter_select");
		Play.Click("powerUpSelectionButtonTexture");
		Assert.Equal(UIState.PowerUpSelect, Play.Menu.uiState);
		// With pet 1 unlocked, only one of the two pet-bound power-ups is still drawn locked.
		Assert.Single(Play.Drawn("lockTexture"));
		Play.Click("select_slow");
		Assert.Equal(PetSelector.PowerUpType.Slow, PetSelector.selectedPowerUp);
		// The highlight is drawn over exactly the rect of the chosen cell.
		Assert.Equal(Play.Drawn("select_slow")[0].rect, Play.Drawn("powerUpSelectionHighlightTexture")[0].rect);
		// Clicking the locked dash leaves slow selected, while magnet can be chosen.
		Play.Click("select_dash");
		Assert.Equal(PetSelector.PowerUpType.Slow, PetSelector.selectedPowerUp);
		Play.Click("select_magnet");
		Assert.Equal(PetSelector.PowerUpType.Magnet, PetSelector.selectedPowerUp);
		// The magnet choice survives Play and a second start, and the highlight is redrawn on its
		// cell.
		Play.Click(Play.PlayButton);
		Play.Start(true);
		Assert.Equal(PetSelector.PowerUpType.Magnet, PetSelector.selectedPowerUp);
		OpenOptions("option_critter_select");
		Play.Click("powerUpSelectionButtonTexture");
		Assert.Equal(Play.Drawn("select_magnet")[0].rect, Play.Drawn("powerUpSelectionHighlightTexture")[0].rect);
	}

	/// <summary>
	/// Finds the buy button whose top edge lies strictly inside the vertical span of the named
	/// upgrade's row; when no button does, Find's default value comes back.
	/// </summary>
	static DrawCall PurchaseButton(string upgrade)
	{
		Rect row = Play.Drawn(upgrade)[0].rect;
		return Play.Drawn("upgradeButtonSheet").Find(draw => draw.rect.y > row.y && draw.rect.y < row.yMax);
	}

	[Fact]
	public void M7_UpgradesScrollAndABuyDebitsItsTierAndLevelPriceUpToFive()
	{
		Play.Start();
		// 42750 is exactly 250 + 2500 + 5000 + 10000 + 25000, the shield's five level prices, so
		// buying every level leaves 0 food.
		Unibiller.CreditBalance("Pellets", 42750);
		OpenOptions("option_upgrades");
		float top = Play.Drawn("upgrade_meter")[0].rect.y;
		// Dragging up by 300 pixels scrolls the rows up; dragging down by 400 stops at the
		// original top instead of overshooting it.
		Play.Run("drag 200 800 200 500");
		Assert.True(Play.Drawn("upgrade_meter")[0].rect.y < top);
		Play.Run("drag 200 500 200 900");
		Assert.Equal(top, Play.Drawn("upgrade_meter")[0].rect.y, 2);
		int[] prices = { 250, 2500, 5000, 10000, 25000 };
		Rect button = new Rect();
		for (int level = 1; level <= 5; level++)
		{
			int food = GameStats.FoodTotal();
			button = PurchaseButton("upgrade_shield").rect;
			Play.Click(button);
			Assert.Equal(level, GameStats.GetUpgradeLevel(2));
			Assert.Equal(food - prices[level - 1], GameStats.FoodTotal());
			// Lit marks are the sheet draws whose source x is above 0.6 and source y is 0, so one
			// lit mark is expected per level bought.
			Assert.Equal(level, Play.Drawn("upgradeMarkSheet").FindAll(draw => draw.source.x > 0.6f && draw.source.y == 0f).Count);
		}
		// At level five the shield row draws no buy button.
		Assert.Null(PurchaseButton("upgrade_shield").name);
		// With 0 food, the meter upgrade cannot be bought and its level stays 0.
		Play.Click(PurchaseButton("upgrade_meter").rect);
		Assert.Equal(0, GameStats.GetUpgradeLevel(0));
		Assert.Equal(0, GameStats.FoodTotal());
		// The old shield button rect is clicked with 50000 in hand; nothing is charged, because
		// the shield is at its top level.
		Unibiller.CreditBalance("Pellets", 50000);
		Play.Click(button);
		Assert.Equal(50000, GameStats.FoodTotal());
		Play.Start(true);
		Assert.Equal(5, GameStats.GetUpgradeLevel(2));
	}

	[Fact]
	public void M8_APackAsksTheBillingServiceWhichAnswersUnpaid()
	{
		Play.Start();
		int failed = 0;
		// Counts failed answers from the billing service; it fails every purchase unless told to
		// pay the next one.
		Unibiller.onPurchaseFailed += item => failed++;
		OpenOptions("option_get_more");
		Play.Click("pack_food_large");
		Play.Seconds(0.1f);
		Assert.Equal(1, failed);
		// A failed answer must clear the waiting flag, otherwise the next pack click would be
		// blocked.
		Assert.False(UniBillManager.uniBillManager.waitingOnTransaction);
		Play.Click("pack_treats_small");
		Play.Seconds(0.1f);
		Assert.Equal(2, failed);
		// Failed packs credit neither currency and set no Purchased key.
		Assert.Equal(0, GameStats.FoodTotal() + GameStats.TreatTotal());
		Assert.False(PlayerPrefs.HasKey("Purchased"));
		// AnswerNextPurchasePaid covers just one purchase: the food pack succeeds, and the treat
		// pack after it fails again.
		Unibiller.AnswerNextPurchasePaid();
		Play.Click("pack_food_small");
		Play.Seconds(0.1f);
		Assert.Equal(2, failed);
		Play.Click("pack_treats_small");
		Play.Seconds(0.1f);
		Assert.Equal(3, failed);
		Play.Start(true);
		// One paid purchase leaves Purchased at 1 after a second start.
		Assert.Equal(1, PlayerPrefs.GetInt("Purchased", 0));
	}

	[Fact]
	public void M9_SocialRewardsPayOnceAndVideosPayEachTime()
	{
		Play.Start();
		OpenOptions("option_free_stuff");
		Play.Click("free_facebook");
		Play.Click("free_twitter");
		// The two social rewards together give 500 food and 1 treat, and each button disappears
		// once used.
		Assert.Equal(500, GameStats.FoodTotal());
		Assert.Equal(1, GameStats.TreatTotal());
		Assert.Equal(new string[] { "https://www.facebook.com/example-studio", "https://twitter.com/example_studio" }, Application.openedURLs);
		Assert.Empty(Play.Drawn("free_facebook"));
		Assert.Empty(Play.Drawn("free_twitter"));
		// One food video adds 2000 (2500 - 500), and each of two treat videos adds one treat (3 -
		// 1), so videos pay every time.
		Play.Click("free_video_food");
		Play.Click("free_video_treat");
		Play.Click("free_video_treat");
		Play.Seconds(0.1f);
		Assert.Equal(2500, GameStats.FoodTotal());
		Assert.Equal(3, GameStats.TreatTotal());
		Play.Start(true);
		OpenOptions("option_free_stuff");
		// The used social buttons stay hidden after a second start.
		Assert.Empty(Play.Drawn("free_facebook"));
	}

	[Fact]
	public void M10_StatsDrawTheSixStoredNumbersCreditsAndMoreGamesOpen()
	{
		Play.Start();
		// Six values written by StatType index 0 to 5, expected back in the same order.
		int[] stats = { 1290, 1234, 56, 7, 4321, 890 };
		for (int i = 0; i < stats.Length; i++)
		{
			GameStats.SetStat((GameStats.StatType)i, stats[i]);
		}
		OpenOptions("option_stats");
		Assert.Single(Play.Drawn("statsTexture"));
		// Eight numbers are drawn: the six stats in order, then two zeros.
		Assert.Equal(new int[] { 1290, 1234, 56, 7, 4321, 890, 0, 0 }, Play.Numbers());
		Play.Click(Play.MenuButton);
		Play.Click("option_credits");
		Assert.Single(Play.Drawn("creditsTexture"));
	}

	[Fact]
	public void M11_ASecondStartRestoresPetCostumeColourPowerUpAndMoney()
	{
		Play.Start();
		// 12000 pellets pay 5000 for Chinchilla and 5000 for its first costume, leaving the 2000
		// checked after the second start.
		Unibiller.CreditBalance("Pellets", 12000);
		Unibiller.CreditBalance("Treats", 3);
		OpenOptions("option_critter_select");
		Play.Click("rightArrow");
		Play.Click("lockTexture");
		Play.Click("yesButton");
		Play.Click("dressupButtonTexture");
		Play.Click("rightArrow");
		Play.Click("yesButton");
		// Slides the colour panel out, waits for the slide, then clicks the swatch at height 800,
		// expected to give fur 3.
		Play.Run("click 700 600", "wait 0.3", "click 700 800");
		// Back returns to pet select, where the power-up screen is opened next.
		Play.Click(Play.BackButton);
		Play.Click("powerUpSelectionButtonTexture");
		Play.Click("select_magnet");
		Play.Click(Play.PlayButton);
		Play.Start(true);
		Play.Seconds(0.1f);
		Assert.Equal(PetSelector.PetType.Chinchilla, PetSelector.selectedPetType);
		Assert.Equal(1, PetSelector.petSelector.costumeIndex);
		Assert.Equal("ChinchillaPilotGoggles", Slot(Costume.CostumePiece.EquipSlot.Head).equipment.name);
		Assert.Equal("chinchilla_fur_3", PetSelector.petSelector.GetSelectedPetsRenderer().material.mainTexture.name);
		Assert.Equal(PetSelector.PowerUpType.Magnet, PetSelector.selectedPowerUp);
		Assert.Equal(2000, GameStats.FoodTotal());
		Assert.Equal(3, GameStats.TreatTotal());
	}

	[Fact]
	public void M12_MenuMusicFadesInAndPlayFadesToTheRunSong()
	{
		Play.Start();
		// One second in, the menu song is fading in at a volume between 0.3 and 0.5; by 2.1
		// seconds it is fully playing.
		Play.Seconds(1f);
		AudioSource music = MusicManager.musicManager.GetComponent<AudioSource>();
		Assert.Equal("song_menu", music.clip.name);
		Assert.Equal(MusicManager.PlayState.FadeIn, MusicManager.musicManager.playState);
		Assert.InRange(music.volume, 0.3f, 0.5f);
		Play.Seconds(1.1f);
		Assert.Equal(MusicManager.PlayState.Playing, MusicManager.musicManager.playState);
		// Play starts a fade out, and 1.1 seconds later the run song is fading in.
		Play.Click(Play.PlayButton);
		Assert.Equal(MusicManager.PlayState.Fadeout, MusicManager.musicManager.playState);
		Play.Seconds(1.1f);
		Assert.Equal("song_bedroom", music.clip.name);
		Assert.Equal(MusicManager.PlayState.FadeIn, MusicManager.musicManager.playState);
	}
}
