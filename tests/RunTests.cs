// The run jobs, each through scene 1 loaded by Play, driven by swipes, taps, tilts and waits; collisions come from
// the stand-in's physics.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RunTests
{
	[Fact]
	public void R1_SectionsScrollSpawnWithTurnsBetweenMinAndMaxAndComeBackFromThePool()
	{
		Play.StartRun();
		ThingMover mover = Play.Mover;
		Assert.Equal(LevelAssets.LevelType.Bedroom, ThingMover.currentLevelType);
		Assert.Equal("BedroomStart", mover.movingSections[0].name);
		Section ahead = mover.movingSections[1];
		// Start position of the next section and the starting speed, for a one second check.
		float z = ahead.transform.position.z, speed = Play.Pet.Speed;
		Vector2 floor = mover.floorRender.material.mainTextureOffset;
		Play.Seconds(1f);
		// After one second the section is expected to be speed units nearer, to zero decimal
		// places; the floor texture offset scrolls as well.
		Assert.Equal(z - speed, ahead.transform.position.z, 0);
		Assert.NotEqual(floor, mover.floorRender.material.mainTextureOffset);
		List<Section> entered = new List<Section>();
		// Runs for up to 30 seconds, calling the check each frame; a section is recorded each time
		// it becomes touched, unless it was the last one recorded.
		Play.Autopilot(30f, () =>
		{
			foreach (Section section in mover.movingSections)
			{
				if (section.touched && (entered.Count == 0 || entered[entered.Count - 1] != section))
				{
					entered.Add(section);
				}
			}
			// Stops once the level leaves the bedroom or the pet dies.
			return ThingMover.currentLevelType != LevelAssets.LevelType.Bedroom || Play.Pet.dead;
		});
		Assert.False(Play.Pet.dead);
		Assert.True(mover.distanceCovered > 100f);
		// The top speed must be more than 2 above the starting speed.
		Assert.True(Play.Pet.MAX_SPEED > speed + 2f);
		// Between two turn sections there must be one or two straights; the start section resets
		// the count without being checked.
		int straights = 0;
		foreach (Section section in entered)
		{
			if (section.sectionType == Section.SectionType.Straight)
			{
				straights++;
				continue;
			}
			if (section.sectionType != Section.SectionType.Start)
			{
				Assert.InRange(straights, 1, 2);
			}
			straights = 0;
		}
		// A recorded list longer than its set of distinct sections shows that a section has come
		// back from the pool.
		Assert.True(entered.Count > new HashSet<Section>(entered).Count);
	}

	/// <summary>
	/// Steps 1/30 second frames until the given time is up and returns the pet's highest y, with
	/// the lowest y as an out value; 0.45 seconds is about 14 frames.
	/// </summary>
	static float Highest(float seconds, out float lowest)
	{
		float highest = float.MinValue;
		lowest = float.MaxValue;
		for (float end = Time.time + seconds; Time.time < end; Play.Seconds(1f / 30f))
		{
			highest = Mathf.Max(highest, Play.Pet.transform.position.y);
			lowest = Mathf.Min(lowest, Play.Pet.transform.position.y);
		}
		return highest;
	}

	[Fact]
	public void R2_SwipesTripJumpSlideAndTurnAtAMarkerAndTiltMovesTheLane()
	{
		Play.StartRun();
		float lowest;
		// A left swipe with no turning point near trips the pet: it is half dead and the hand
		// begins to enter.
		Play.Run("swipe left");
		Assert.True(Play.Pet.halfDead);
		Assert.Equal(HandController.HandState.Entering, Play.Pet.handController.handstate);
		Play.Run("swipe up");
		Assert.Equal(PlayerController.CollisionState.Jumping, Play.Pet.collisionState);
		// The jump peaks above 1.4 while on the jumping layer, and the pet is standing again
		// before 0.95 seconds have passed.
		Assert.True(Highest(0.45f, out lowest) > 1.4f);
		Assert.Equal(PlayerController.JUMPING_LAYER, Play.Pet.gameObject.layer);
		Play.Seconds(0.5f);
		Assert.Equal(PlayerController.CollisionState.Standing, Play.Pet.collisionState);
		Play.Run("swipe down");
		Assert.Equal(PlayerController.CollisionState.Sliding, Play.Pet.collisionState);
		Highest(0.45f, out lowest);
		// The slide dips below -0.5 on the sliding layer, and the pet is back on the standing
		// layer by 0.95 seconds.
		Assert.True(lowest < -0.5f);
		Assert.Equal(PlayerController.SLIDING_LAYER, Play.Pet.gameObject.layer);
		Play.Seconds(0.5f);
		Assert.Equal(PlayerController.CollisionState.Standing, Play.Pet.collisionState);
		Assert.Equal(PlayerController.STANDING_LAYER, Play.Pet.gameObject.layer);
		// A 30 degree tilt puts the pet in the lane at x 1.5, and -30 degrees in the lane at -1.5;
		// tilt 0 returns it to the middle.
		Play.Run("tilt 30 0");
		Assert.Equal(1.5f, Play.Pet.transform.position.x, 2);
		Play.Run("tilt -30 0");
		Assert.Equal(-1.5f, Play.Pet.transform.position.x, 2);
		Play.Run("tilt 0 0");

		ThingMover mover = Play.Mover;
		float yaw = mover.sectionContainer.rotation.eulerAngles.y;
		Assert.Equal(BedroomWallPlacer.bedroomWallPlacer.northWall, BedroomWallPlacer.bedroomWallPlacer.activeWall);
		// Waits until the scroll direction has left YNegative and the turn has finished.
		Assert.True(Play.Autopilot(20f, () => mover.currentScrollDirection != ThingMover.ScrollDirection.YNegative && Play.Pet.turnState == PlayerController.TurnState.None));
		// Scrolling toward XPositive means the pet turned left.
		bool left = mover.currentScrollDirection == ThingMover.ScrollDirection.XPositive;
		// The container's yaw is turned by 90 degrees for a left turn and -90 for a right one,
		// wrapped into 0 to 360: a yaw of 0 followed by a right turn gives 270.
		Assert.Equal(Mathf.Repeat(yaw + (left ? 90f : -90f), 360f), mover.sectionContainer.rotation.eulerAngles.y, 1);
		BedroomWallPlacer walls = BedroomWallPlacer.bedroomWallPlacer;
		// The active wall follows the turn and the north wall is hidden.
		Assert.Equal(left ? walls.westWall : walls.eastWall, walls.activeWall);
		Assert.False(walls.northWall.gameObject.activeSelf);
		Assert.False(Play.Pet.dead);
	}

	// Each frame, which pellets left the moving list and where they last were: beside the pet means eaten.
	class PelletWatch
	{
		/// <summary>
		/// Each moving pellet's position as seen on the previous frame.
		/// </summary>
		readonly Dictionary<FoodPellet, Vector3> last = new Dictionary<FoodPellet, Vector3>();
		public readonly List<FoodPellet> eaten = new List<FoodPellet>();
		public readonly List<FoodPellet> passed = new List<FoodPellet>();
		/// <summary>
		/// Set once a pellet that was counted as passed turns up in the moving list again.
		/// </summary>
		public bool reused;

		public void Frame()
		{
			List<FoodPellet> moving = Play.Mover.movingCoins;
			foreach (KeyValuePair<FoodPellet, Vector3> pellet in last)
			{
				// A pellet that left the list counts as eaten if its last z was above -5 or below
				// -90; otherwise it counts as passed.
				if (!moving.Contains(pellet.Key))
				{
					(pellet.Value.z > -5f || pellet.Value.z < -90f ? eaten : passed).Add(pellet.Key);
				}
			}
			// Cleared before refilling, so a pellet's entry always holds its position from the
			// frame just seen.
			last.Clear();
			foreach (FoodPellet pellet in moving)
			{
				reused |= !last.ContainsKey(pellet) && passed.Contains(pellet);
				last[pellet] = pellet.transform.position;
			}
		}
	}

	[Fact]
	public void R3_PelletsAreEatenForTheirTypesValueFillingTheMeterAndPassedOnesAreReused()
	{
		Play.StartRun();
		PelletWatch watch = new PelletWatch();
		bool sounded = false;
		// Runs for up to 90 seconds, until a passed pellet has been reused and a pellet of a type
		// above 0 has been eaten.
		Assert.True(Play.Autopilot(90f, () =>
		{
			watch.Frame();
			sounded |= Play.Pet.foodAudio.isPlaying;
			return watch.reused && watch.eaten.Exists(pellet => pellet.foodType > 0);
		}));
		int value = 0;
		// The coin count must equal the summed values of the eaten pellets: a type 0 and a type 2
		// pellet give 1 + 3 = 4.
		foreach (FoodPellet pellet in watch.eaten)
		{
			value += FoodPellet.GetFoodValue(pellet.foodType);
		}
		Assert.Equal(value, Play.Pet.coinCount);
		// Each eaten pellet adds 0.5 to the meter, up to a cap of 100: 30 pellets give 15.
		Assert.Equal(Mathf.Min(100f, watch.eaten.Count * 0.5f), Play.Pet.meterValue);
		Assert.True(sounded);
	}

	/// <summary>
	/// True while the pet is enabled, alive, moving and not turning.
	/// </summary>
	static bool Running()
	{
		return Play.Pet.enabled && !Play.Pet.dead && Play.Pet.Speed > 0f && Play.Pet.turnState == PlayerController.TurnState.None;
	}

	/// <summary>
	/// True while an active turning point lies between z -1 and z 10.
	/// </summary>
	static bool MarkerNear()
	{
		return Play.Mover.movingSections.Exists(section => section.turningPoint != null && section.turningPoint.gameObject.activeInHierarchy && section.turningPoint.position.z > -1f && section.turningPoint.position.z < 10f);
	}

	// With the meter upgraded to fill at twice the rate and the power-up chosen, a run until the meter is full.
	static void FillMeter(PetSelector.PowerUpType powerUp)
	{
		Play.Start();
		// Upgrade level 5 of upgrade 0, and the chosen power-up stored as 2, are written before
		// the run starts so the run is built with them.
		PlayerPrefs.SetInt("Upgrade0", 5);
		PlayerPrefs.SetInt("PowerUp" + (int)powerUp, 2);
		Play.StartRun(true);
		Assert.Equal(powerUp, PetSelector.selectedPowerUp);
		// Stops on a frame where the meter is full, the pet is running and no turning point is
		// near.
		Assert.True(Play.Autopilot(120f, () => Play.Pet.GetMeterPercent() >= 1f && Running() && !MarkerNear()));
	}

	[Theory]
	[InlineData(PetSelector.PowerUpType.Shield)]
	[InlineData(PetSelector.PowerUpType.Slow)]
	[InlineData(PetSelector.PowerUpType.Dash)]
	[InlineData(PetSelector.PowerUpType.Magnet)]
	public void R4_ADoubleTapOnAFullMeterStartsThePowerUpWhichEmptiesTheMeterAtItsEnd(PetSelector.PowerUpType powerUp)
	{
		FillMeter(powerUp);
		PlayerController pet = Play.Pet;
		// One tap does not spend the meter; the second tap starts the power-up.
		Play.Run("tap 70 150");
		Assert.Equal(100f, pet.meterValue);
		Play.Run("tap 70 150");
		switch (powerUp)
		{
			case PetSelector.PowerUpType.Shield:
				// The shield absorbs one trip: a left swipe leaves the pet unhurt, and the shield
				// is gone afterwards.
				Assert.True(pet.shield.activeSelf && pet.partialInvincible);
				Play.Run("swipe left");
				Assert.False(pet.halfDead);
				Assert.False(pet.shield.activeSelf);
				break;
			case PetSelector.PowerUpType.Slow:
				Play.Seconds(0.3f);
				// Slow brings the time scale down to between 0.5 and 0.6.
				Assert.InRange(Time.timeScale, 0.5f, 0.6f);
				break;
			case PetSelector.PowerUpType.Dash:
				Play.Seconds(0.3f);
				// Dash brings the time scale to between 1.9 and 2, with invincibility, auto-turn
				// and the wind effect.
				Assert.InRange(Time.timeScale, 1.9f, 2f);
				Assert.True(pet.invincible && pet.autoTurn && pet.dashWind.activeSelf);
				Vector2 trail = pet.dashWind.GetComponent<Renderer>().materials[1].mainTextureOffset;
				ThingMover.ScrollDirection heading = Play.Mover.currentScrollDirection;
				int turns = 0;
				// 135 frames of 1/30 second is 4.5 seconds, over which the scroll direction must
				// change at least once without the pet dying.
				for (int frame = 0; frame < 135; frame++, Play.Seconds(1f / 30f))
				{
					turns += heading != Play.Mover.currentScrollDirection ? 1 : 0;
					heading = Play.Mover.currentScrollDirection;
				}
				Assert.False(pet.dead);
				Assert.True(turns > 0);
				Assert.NotEqual(trail, pet.dashWind.GetComponent<Renderer>().materials[1].mainTextureOffset);
				break;
			case PetSelector.PowerUpType.Magnet:
				Assert.True(pet.magnet.magnetized && pet.suctionWind.activeSelf);
				Assert.Equal(Costume.CostumePiece.EquipSlot.Hand, pet.suctionWind.transform.parent.GetComponent<AttachmentPoint>().equipSlotType);
				Dictionary<FoodPellet, float> seenAt = new Dictionary<FoodPellet, float>();
				PelletWatch watch = new PelletWatch();
				// Waits until a pellet first seen more than 1 off the middle is eaten, that is,
				// one pulled in from a side lane.
				Assert.True(Play.Autopilot(10f, () =>
				{
					watch.Frame();
					foreach (FoodPellet pellet in Play.Mover.movingCoins)
					{
						if (!seenAt.ContainsKey(pellet))
						{
							seenAt[pellet] = pellet.transform.position.x;
						}
					}
					return watch.eaten.Exists(pellet => seenAt.ContainsKey(pellet) && Mathf.Abs(seenAt[pellet]) > 1f);
				}));
				break;
		}
		// While its effect runs the meter stays full, except the shield's, which is already empty
		// after the hit.
		Assert.Equal(powerUp == PetSelector.PowerUpType.Shield ? 0f : 100f, pet.meterValue);
		// Once the time scale is back to 1 and no effect is on, the meter must read 0.
		Assert.True(Play.Autopilot(16f, () => Time.timeScale == 1f && !pet.partialInvincible && !pet.invincible && !pet.magnet.magnetized));
		Assert.Equal(0f, pet.meterValue);
	}

	[Fact]
	public void R4_PickupsOnTheTrackGiveAPowerUpOrATreatAndLeaveTheMeter()
	{
		Play.StartRun();
		// A fixed seed makes the pickups chosen on the track repeat from run to run.
		UnityEngine.Random.seed = 1;
		Dictionary<PowerUpPickup, float> last = new Dictionary<PowerUpPickup, float>();
		bool treat = false, powerUp = false;
		int treats = 0;
		float meter = 0f;
		Assert.True(Play.Autopilot(200f, () =>
		{
			// A pickup gone from the moving list whose last z was above -5 is taken as collected.
			foreach (KeyValuePair<PowerUpPickup, float> pickup in last)
			{
				if (!Play.Mover.movingPowerUps.Contains(pickup.Key) && pickup.Value > -5f)
				{
					if (pickup.Key.powerUpType == PetSelector.PowerUpType.Treat)
					{
						// A treat adds exactly one treat; any other pickup must be among the
						// active power-ups and must not lower the meter.
						Assert.Equal(treats + 1, GameStats.TreatTotal());
						treat = true;
					}
					else
					{
						Assert.Contains(pickup.Key.powerUpType, Program.ActivePowerUps(Play.Pet));
						Assert.True(Play.Pet.meterValue >= meter);
						powerUp = true;
					}
				}
			}
			last.Clear();
			foreach (PowerUpPickup pickup in Play.Mover.movingPowerUps)
			{
				last[pickup] = pickup.transform.position.z;
			}
			treats = GameStats.TreatTotal();
			meter = Play.Pet.meterValue;
			return treat && powerUp;
		}));
	}

	// Tilts into the side lane of the nearest obstacle ahead with the tag, else runs in the middle lane.
	static bool Steer(string tag)
	{
		return Steer(obstacle => obstacle.CompareTag(tag));
	}

	/// <summary>
	/// Looks for a matching collider from 0.5 to 8 ahead and 0.5 to 2 to the side; when several
	/// match, the last one in section and child order sets the lane.
	/// </summary>
	static bool Steer(System.Predicate<Collider> target)
	{
		float lane = 0f;
		foreach (Section section in Play.Mover.movingSections)
		{
			foreach (Collider obstacle in section.GetComponentsInChildren<Collider>())
			{
				Vector3 at = obstacle.transform.position;
				if (target(obstacle) && at.z > 0.5f && at.z < 8f && Mathf.Abs(at.x) > 0.5f && Mathf.Abs(at.x) < 2f)
				{
					lane = at.x;
				}
			}
		}
		Play.Run(lane > 0f ? "tilt 30 0" : lane < 0f ? "tilt -30 0" : "tilt 0 0");
		// Returning dead or half dead lets Autopilot stop on the first hit.
		return Play.Pet.dead || Play.Pet.halfDead;
	}

	[Fact]
	public void R5_AHalfWallTripsAndBringsTheHandAndASecondTripGetsThePetCaught()
	{
		Play.StartRun();
		Assert.True(Play.Autopilot(120f, () => Steer("HalfWall")));
		PlayerController pet = Play.Pet;
		Assert.True(pet.halfDead && !pet.dead);
		Assert.True(pet.playerAnimation.GetBool("Trip"));
		// The trip shows the Trip animation, leaves the meter below 1 and sends the hand in.
		Assert.True(pet.meterValue < 1f);
		Assert.Equal(HandController.HandState.Entering, pet.handController.handstate);
		Play.Run("tilt 0 0");
		Play.Autopilot(1f);
		Assert.Equal(HandController.HandState.Visible, pet.handController.handstate);
		// Waits until no turning point is near and turn protection is off, so that the left swipe
		// trips the pet as in R2 and the second trip gets it caught.
		Assert.True(Play.Autopilot(5f, () => !MarkerNear() && !pet.turnProtection));
		Play.Run("swipe left");
		Assert.True(pet.dead);
		Assert.True(pet.playerAnimation.GetBool("Caught"));
		Assert.Equal(HandController.HandState.Grab, pet.handController.handstate);
		// A catch in the bedroom with the hamster gives the kid_catch_hamster banner, following
		// the pattern of GetEndScreenPath.
		Assert.Equal("kid_catch_hamster", Play.Menu.scoreScreenBanner.name);
	}

	/// <summary>
	/// Each hazard tag comes with the animation flag and the banner expected once the run ends.
	/// </summary>
	[Theory]
	[InlineData("Wall", "WallHit1", "kid_hit_hamster")]
	[InlineData("Liquid", "Stuck", "kid_stick_hamster")]
	[InlineData("LevelWall", "Caught", "kid_catch_hamster")]
	public void R5_AWallGlueOrLevelWallEndsTheRun(string hazard, string animation, string banner)
	{
		Play.StartRun();
		Assert.True(Play.Autopilot(200f, () => Steer(hazard)));
		Assert.True(Play.Pet.dead);
		Assert.True(Play.Pet.playerAnimation.GetBool(animation));
		Assert.Equal(banner, Play.Menu.scoreScreenBanner.name);
	}

	[Fact]
	public void R5_TheContinueScreenCostsTreatsDoublingAndTheScoreScreenBanksTheFood()
	{
		Play.StartRun();
		Assert.True(Play.Autopilot(200f, () => Steer("Wall")));
		Play.Run("tilt 0 0");
		Assert.Equal(MainMenuUI.UIState.Hidden, Play.Menu.uiState);
		// About 1.7 seconds after the death, the continue screen shows a cost of 1.
		Play.Seconds(1.7f);
		Assert.Equal(MainMenuUI.UIState.Continue, Play.Menu.uiState);
		Assert.Equal(new List<int> { 1 }, Play.Numbers());
		// With no treats, yes leaves the pet dead; after a treat is credited, yes revives it and
		// spends the treat.
		Play.Click("yesButton");
		Assert.True(Play.Pet.dead);
		Unibiller.CreditBalance("Treats", 1);
		Play.Click("yesButton");
		Assert.False(Play.Pet.dead);
		Assert.Equal(MainMenuUI.UIState.Playing, Play.Menu.uiState);
		Assert.Equal(0, GameStats.TreatTotal());
		// The next continue costs 2, double the first.
		Assert.Equal(2, Play.Pet.GetContinueCost());
		Assert.True(Play.Autopilot(200f, () => Steer("Wall")));
		Play.Run("tilt 0 0");
		Play.Seconds(1.8f);
		Assert.Equal(new List<int> { 2 }, Play.Numbers());
		// Letting the continue screen run out leads to the score screen.
		Play.Seconds(6f);
		Assert.Equal(MainMenuUI.UIState.Score, Play.Menu.uiState);
		int distance = (int)Play.Mover.distanceCovered, food = Play.Pet.coinCount;
		// The score is distance plus food: 120 distance and 15 food show 135, 120 and 15.
		Assert.Equal(new List<int> { distance + food, distance, food }, Play.Numbers());
		Assert.Equal(food, GameStats.FoodTotal());
		// After the first finished run, the stats expected in StatType order are best score,
		// longest run, most food, one run, total distance and total food.
		Assert.Equal(new int[] { distance + food, distance, food, 1, distance, food }, new int[] { GameStats.GetStat(GameStats.StatType.HighScore), GameStats.GetStat(GameStats.StatType.LongestRun), GameStats.GetStat(GameStats.StatType.MostFood), GameStats.GetStat(GameStats.StatType.TotalRuns), GameStats.GetStat(GameStats.StatType.TotalDistance), GameStats.GetStat(GameStats.StatType.TotalFood) });
		// Play again reloads scene 1 with a live pet and the distance reset.
		Play.Click("playAgainButtonTexture");
		Play.Seconds(1f);
		Assert.Equal(1, Application.loadedLevel);
		Assert.False(Play.Pet.dead);
		Assert.True(Play.Mover.distanceCovered < 10f);
		// A third death, then the menu button returns to scene 0 with TotalRuns at 2.
		Assert.True(Play.Autopilot(200f, () => Steer("Wall")));
		Play.Seconds(8f);
		Play.Click(Play.MenuButton);
		Assert.Equal(0, Application.loadedLevel);
		Assert.Equal(2, GameStats.GetStat(GameStats.StatType.TotalRuns));
	}

	[Fact]
	public void R6_TheHudDrawsTheMeterFillTheIconTheTurningWheelDistanceAndScore()
	{
		FillMeter(PetSelector.PowerUpType.Slow);
		DrawCall fill = Play.Drawn("meterFillTex")[0], meter = Play.Drawn("meterTex")[0];
		// A full meter fills 81 percent of the meter's height and draws the fill from source y
		// 0.8.
		Assert.Equal(meter.rect.height * 0.81f, fill.rect.height, 1);
		Assert.Equal(0.8f, fill.source.y, 2);
		Assert.Single(Play.Drawn("hud_powerup_slow_full"));
		Assert.True(Graphics.drawList.Exists(draw => draw.label && draw.name == (int)Play.Mover.distanceCovered + "cm"));
		Assert.True(Graphics.drawList.Exists(draw => draw.label && draw.name == Play.Pet.coinCount.ToString()));
		// The wheel turns at speed / 25 * 60 degrees per second: at speed 10 that is 24 degrees
		// per second.
		float angle = Play.Drawn("wheelTex")[0].angle, turnRate = Play.Pet.Speed / 25f * 60f, start = Time.time;
		Play.Autopilot(1f);
		// The expected angle falls by the turn rate times the elapsed time, wrapped by Repeat into
		// 0 to 360, within half a degree.
		Assert.InRange(Play.Drawn("wheelTex")[0].angle - Mathf.Repeat(angle - turnRate * (Time.time - start), 360f), -0.5f, 0.5f);
		Assert.True(Play.Autopilot(3f, () => Running() && !MarkerNear()));
		Play.Run("tap 70 150", "tap 70 150");
		HashSet<string> icons = new HashSet<string>();
		Assert.True(Play.Autopilot(6f, () =>
		{
			// Samples the icon each frame until the meter is empty; both the charged and the
			// uncharged icons must be seen.
			icons.Add(Play.Drawn("hud_powerup_slow").Count > 0 ? "uncharged" : "charged");
			return Play.Pet.meterValue == 0f;
		}));
		Assert.Equal(2, icons.Count);
		// After recharging above 5, the uncharged icon is drawn and the fill height is the meter
		// percent times 81 percent of the meter's height, drawn from source y 0.
		Play.Autopilot(3f, () => Play.Pet.meterValue > 5f);
		Assert.Single(Play.Drawn("hud_powerup_slow"));
		Assert.Equal(Play.Pet.GetMeterPercent() * meter.rect.height * 0.81f, Play.Drawn("meterFillTex")[0].rect.height, 1);
		Assert.Equal(0f, Play.Drawn("meterFillTex")[0].source.y, 2);
	}

	[Fact]
	public void R9_PropsPlayAndReplayAndObstaclesTrapsUnseenSectionsAndWallsDoTheirPart()
	{
		Play.StartRun();
		Transform wall = BedroomWallPlacer.bedroomWallPlacer.activeWall;
		float wallZ = wall.position.z, speed = Play.Pet.Speed;
		Play.Seconds(1f);
		// In one second the active wall moves between 20 and 30 percent of the pet's speed.
		Assert.InRange(wallZ - wall.position.z, speed * 0.2f, speed * 0.3f);
		// Per section: its resetTime when it was last spawned, the resetTime at its last check,
		// and how many checked passes it has had.
		Dictionary<Section, float> spawned = new Dictionary<Section, float>(), checkedAt = new Dictionary<Section, float>();
		Dictionary<Section, int> passes = new Dictionary<Section, int>();
		Assert.True(Play.Autopilot(300f, () =>
		{
			foreach (Section section in Play.Mover.movingSections)
			{
				PropAnimator[] props = section.GetComponentsInChildren<PropAnimator>();
				if (props.Length == 0)
				{
					continue;
				}
				// A changed resetTime means the section came back from the pool, so its bump prop
				// must be stopped, with speed 0 and no particles.
				if (!spawned.ContainsKey(section) || spawned[section] != section.resetTime)
				{
					if (spawned.ContainsKey(section))
					{
						PropAnimator bump = System.Array.Find(props, prop => prop.name == "CollisionComponentProp");
						Assert.True(bump.GetComponent<Animator>().speed == 0f && !bump.particles[0].isPlaying);
					}
					spawned[section] = section.resetTime;
				}
				else if (section.touched && section.transform.position.z < -9f && (!checkedAt.ContainsKey(section) || checkedAt[section] != section.resetTime))
				{
					checkedAt[section] = section.resetTime;
					Assert.All(props, prop => Assert.True(prop.GetComponent<Animator>().speed == 1f && prop.particles[0].isPlaying));
					passes[section] = passes.ContainsKey(section) ? passes[section] + 1 : 1;
				}
			}
			// Stops when some section has been passed and checked twice.
			return new List<int>(passes.Values).Exists(count => count == 2);
		}));
		Section obstacles = null;
		Assert.True(Play.Autopilot(300f, () => (obstacles = Play.Mover.movingSections.Find(section => section.GetComponentInChildren<ObstacleSpawner>() != null && section.touched && section.transform.position.z < -9f)) != null));
		ObstacleSpawner spawner = obstacles.GetComponentInChildren<ObstacleSpawner>();
		// Spawned obstacles stand at different spawn locations, every one of them an active
		// location.
		Assert.NotEqual(spawner.obstacles[0].transform.parent, spawner.obstacles[1].transform.parent);
		Assert.All(spawner.obstacles, obstacle => Assert.True(obstacle.transform.parent.gameObject.activeSelf && System.Array.IndexOf(spawner.spawnLocations, obstacle.transform.parent) >= 0));
		Assert.False(obstacles.GetComponentInChildren<RemovalTrigger>().removalTarget.activeSelf);
		Assert.False(Play.Pet.dead);

		Assert.True(Play.Autopilot(120f, () => Play.Mover.movingSections.Exists(section => !section.gameObject.activeSelf)));
		Section unseen = Play.Mover.movingSections.Find(section => !section.gameObject.activeSelf);
		Transform camera = Camera.main.transform;
		Assert.NotEqual(Section.SectionType.Straight, unseen.sectionType);
		// A section found hidden is a turn section whose corner wall lies behind the camera,
		// giving a negative dot product with the camera's forward.
		Assert.True(Vector3.Dot(unseen.transform.FindChild("CornerWall").position - camera.position, camera.forward) < 0f);

		System.Predicate<Section> ballHit = section => section.GetComponentInChildren<AnimatedObstacle>() != null && section.GetComponentInChildren<AnimatedObstacle>().obstacleAnimation.GetBool("Hit");
		// Steers into animated obstacles until one plays its Hit animation, and the pet must then
		// be half dead.
		Assert.True(Play.Autopilot(300f, () => Steer(obstacle => obstacle.GetComponent<AnimatedObstacle>() != null) && Play.Mover.movingSections.Exists(ballHit)));
		Assert.True(Play.Pet.halfDead);
	}

	// Scroll_Trail is checked on the dash wind (R4), CameraAttachment on the exit's door (R7).
	[Fact]
	public void R10_FanPelletsShadowFishTankGyroDisplayAndFlickSpinnerMove()
	{
		Play.StartRun();
		Transform fan = BedroomWallPlacer.bedroomWallPlacer.transform.FindChild("CeilingFan");
		Renderer tank = BedroomWallPlacer.bedroomWallPlacer.transform.FindChild("FishTank").GetComponent<Renderer>();
		FoodPellet pellet = Play.Mover.movingCoins[Play.Mover.movingCoins.Count - 1];
		Quaternion fanTurn = fan.rotation, pelletTurn = pellet.transform.rotation;
		Play.Seconds(0.5f);
		// In 0.5 seconds the fan turns 1 radian (57.3 degrees), and the pellet 15 * 0.15 = 2.25
		// radians (about 128.9 degrees).
		Assert.Equal(1f * Mathf.Rad2Deg, Quaternion.Angle(fanTurn, fan.rotation), 0);
		Assert.Equal(15 * 0.15f * Mathf.Rad2Deg, Quaternion.Angle(pelletTurn, pellet.transform.rotation), 0);
		// The tank's texture offset is 0.25 times the elapsed time on both axes.
		Assert.Equal(new Vector2(0.25f * Time.time, 0.25f * Time.time), tank.material.mainTextureOffset);

		Transform shadow = Follower.FindObjectOfType<Follower>().transform;
		Play.Run("tilt 30 0");
		// The shadow trails the tilt, at x 0.2 to 0.5 while the pet moves to its lane, and has
		// caught up 0.2 seconds later.
		Assert.InRange(shadow.position.x, 0.2f, 0.5f);
		Play.Seconds(0.2f);
		Assert.Equal(Play.Pet.transform.position, shadow.position);
		Transform display = GyroSync.FindObjectOfType<GyroSync>().transform;
		// The display rolls 30 degrees about z to match the tilt.
		Assert.Equal(0f, Quaternion.Angle(Quaternion.Euler(0f, 0f, 30f), display.rotation), 1);
		// Holding the right mouse button for one frame hides the display and its gravity
		// indicator.
		Input.SetMouseButton(1, true);
		Play.Seconds(1f / 30f);
		Input.SetMouseButton(1, false);
		Assert.False(display.GetComponentInChildren<Renderer>().enabled || display.GetComponent<GyroSync>().gravIndicator.GetComponent<Renderer>().enabled);
		Play.Run("tilt 0 0");

		Transform spinner = GameObject.FindObjectOfType<FlickExample_Rotator>().Target.transform;
		// The spinner stays still until a swipe up turns it by more than 10 degrees within 0.1
		// seconds.
		Quaternion still = spinner.rotation;
		Play.Seconds(0.2f);
		Assert.Equal(still, spinner.rotation);
		Play.Run("swipe up");
		Play.Seconds(0.1f);
		Assert.True(Quaternion.Angle(still, spinner.rotation) > 10f);
	}
}
