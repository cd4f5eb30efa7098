// Rules of the game's own code that need no frame loop.
using UnityEngine;
using Xunit;

public class RulesTests
{
	[Fact]
	public void UpgradePricesFollowTierAndLevelAndCapAtTheTopPrice()
	{
		Play.Start();
		// Tier of power-ups 0 to 5 and of index 9, as the game defines them.
		Assert.Equal(new int[] { 2, 3, 0, 0, 2, 1, 1 }, new int[] { GameStats.GetPowerUpPriceTier(0), GameStats.GetPowerUpPriceTier(1), GameStats.GetPowerUpPriceTier(2), GameStats.GetPowerUpPriceTier(3), GameStats.GetPowerUpPriceTier(4), GameStats.GetPowerUpPriceTier(5), GameStats.GetPowerUpPriceTier(9) });
		// The test expects 50000 for arguments (2, 3) and 250000 for (3, 6), the latter being the
		// top price.
		Assert.Equal(50000, GameStats.GetUpgradePrice(2, 3));
		Assert.Equal(250000, GameStats.GetUpgradePrice(3, 6));
	}

	[Fact]
	public void DigitsComeMostSignificantFirstAndZeroIsOneDigit()
	{
		// 305 gives its digits most significant first, 0 gives the single digit 0, and 10000 is
		// five characters wide.
		Assert.Equal(new int[] { 3, 0, 5 }, TextUtils.GetDigits(305));
		Assert.Equal(new int[] { 0 }, TextUtils.GetDigits(0));
		Assert.Equal(5, TextUtils.GetNumberOfCharacter(10000));
	}

	[Fact]
	public void TapIsShortInTimeAndDistanceAndDirectionAveragesTheMoves()
	{
		// Half a second and a move of about 11 pixels make a tap; the same points spread over 1.5
		// seconds do not.
		Swipe tap = new Swipe(0f) { swipeEndTime = 0.5f };
		tap.swipePoints.Add(new Vector2(100f, 100f));
		tap.swipePoints.Add(new Vector2(110f, 105f));
		Assert.True(tap.IsTap());
		Swipe slow = new Swipe(0f) { swipeEndTime = 1.5f };
		slow.swipePoints.AddRange(tap.swipePoints);
		Assert.False(slow.IsTap());
		// A 300 pixel flick in 0.2 seconds is not a tap.
		Swipe flick = new Swipe(0f) { swipeEndTime = 0.2f };
		flick.swipePoints.Add(new Vector2(100f, 100f));
		flick.swipePoints.Add(new Vector2(100f, 200f));
		flick.swipePoints.Add(new Vector2(100f, 400f));
		Assert.False(flick.IsTap());
		// The moves (0, 100) and (0, 200) both point straight up, so their average direction is
		// exactly (0, 1); Assert.Equal compares with Equals, which is exact.
		Assert.Equal(new Vector2(0f, 1f), flick.GetAverageDirection());
		// The average position is (100, (100 + 200 + 400) / 3) = (100, 233.33).
		Assert.Equal(new Vector2(100f, 700f / 3f), flick.GetAveragePosition());
	}

	[Fact]
	public void BedroomWallsTurnLeftRoundTheRoomAndRightUndoesLeft()
	{
		BedroomWallPlacer.Direction heading = BedroomWallPlacer.Direction.North;
		string lefts = string.Empty;
		// At every heading, a right turn after a left turn returns to the start, and four lefts
		// from North visit West, South, East and North.
		for (int i = 0; i < 4; i++)
		{
			Assert.Equal(heading, BedroomWallPlacer.GetRightDirection(BedroomWallPlacer.GetLeftDirection(heading)));
			heading = BedroomWallPlacer.GetLeftDirection(heading);
			lefts += heading + " ";
		}
		Assert.Equal("West South East North ", lefts);
	}

	[Fact]
	public void EndScreenNameJoinsLevelDeathAndPet()
	{
		// The banner name joins level, death and pet: Bedroom gives kid, Yard gives grass, Stuck
		// gives stick and Chinchilla gives chin.
		Assert.Equal("stairs_hit_rabbit", MainMenuUI.GetEndScreenPath(LevelAssets.LevelType.Stairs, PetSelector.PetType.Rabbit, PlayerController.DeathType.Hit));
		Assert.Equal("kid_stick_chin", MainMenuUI.GetEndScreenPath(LevelAssets.LevelType.Bedroom, PetSelector.PetType.Chinchilla, PlayerController.DeathType.Stuck));
		Assert.Equal("grass_catch_hamster", MainMenuUI.GetEndScreenPath(LevelAssets.LevelType.Yard, PetSelector.PetType.Hamster, PlayerController.DeathType.Caught));
	}

	[Fact]
	public void PricesValuesAndDurationsOfPetsFoodAndPowerUps()
	{
		// Pet prices by index, food values by type 0 to 3, and power-up strength at upgrade level
		// 2.
		Assert.Equal(new int[] { 0, 5000, 25000 }, new int[] { PetSelector.GetPetCost(0), PetSelector.GetPetCost(1), PetSelector.GetPetCost(2) });
		Assert.Equal(new int[] { 1, 2, 3, 5 }, new int[] { FoodPellet.GetFoodValue(0), FoodPellet.GetFoodValue(1), FoodPellet.GetFoodValue(2), FoodPellet.GetFoodValue(3) });
		Assert.Equal(7f, PowerUpEffectFast.DurationBasedOnUpgradeLevel(2), 3);
		Assert.Equal(21f, PowerUpEffectMagnet.DurationBasedOnUpgradeLevel(2), 3);
		Assert.Equal(3, PowerUpEffectShield.HitsBasedOnUpgradeLevel(2));
	}
}
