// The stage changes R7 and R8: bedroom to the fall and the yard, yard to the stairs and back to the bedroom, with
// only swipes, tilts and waits as input.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class StageTests
{
	/// <summary>
	/// Reads the name of the clip loaded on the shared music manager's AudioSource, so a test can
	/// check which song a stage change switched to.
	/// </summary>
	static string Song()
	{
		return MusicManager.musicManager.GetComponent<AudioSource>().clip.name;
	}

	[Fact]
	public void R7_TheBedroomExitLeadsThroughTheDoorIntoAFallOntoTheYard()
	{
		Play.StartRun();
		ThingMover mover = Play.Mover;
		PlayerController pet = Play.Pet;
		// A set is used because touched sections stay in the moving list across frames, so each
		// section counts once however many frames it is seen.
		HashSet<Section> entered = new HashSet<Section>();
		// Keeps running until a transition section shows up among the moving sections, gathering
		// along the way every section the pet has touched.
		Assert.True(Play.Autopilot(120f, () =>
		{
			entered.UnionWith(mover.movingSections.FindAll(section => section.touched));
			return mover.movingSections.Exists(section => section.isTransition);
		}));
		Assert.True(entered.Count >= 5);
		Assert.True(Play.Autopilot(30f, () => pet.turnState == PlayerController.TurnState.Transition));
		Animator door = pet.turnPoint.GetComponent<Animator>();
		CameraAttachment eyes = pet.transitionCameraAttachment;
		// The camera animator stays paused when the transition starts; half a second later the
		// main camera must hang from the transition attachment while the door animation plays at
		// normal speed.
		Assert.Equal(0f, eyes.camAnimator.speed);
		Play.Seconds(0.5f);
		Assert.Equal(eyes.transform, pet.mainCam.transform.parent);
		Assert.Equal("Take 001", door.state);
		Assert.Equal(1f, door.speed);
		Assert.Equal(LevelAssets.LevelType.Yard, ThingMover.currentLevelType);
		Assert.True(Play.Autopilot(5f, () => pet.IsFalling()));
		Assert.StartsWith("Yard", mover.movingSections[0].name);
		// A precision of 0 compares rounded whole numbers, so the fall begins at about height 42.
		Assert.Equal(42f, pet.transform.position.y, 0);
		// Pellets above height 1 are the airborne spiral.
		List<FoodPellet> spiral = mover.movingCoins.FindAll(pellet => pellet.transform.position.y > 1f);
		Assert.Equal(50, spiral.Count);
		int pellets = pet.coinCount;
		Play.Run("tilt 30 0");
		Play.Seconds(1f);
		Assert.True(pet.transform.position.x > 0.5f);
		// After one second the height must be 42 × 5/6 = 35, which is a seven-unit drop.
		Assert.Equal(42f * 5f / 6f, pet.transform.position.y, 0);
		Play.Run("tilt 0 0");
		Play.Seconds(5f);
		Assert.False(pet.IsFalling());
		Assert.True(pet.enabled);
		Assert.True(pet.coinCount > pellets);
		Assert.True(mover.gameObject.activeSelf);
		Assert.True(mover.movingSections.TrueForAll(section => section.name.StartsWith("Yard")));
		Assert.Equal("song_yard", Song());
		float distance = mover.distanceCovered;
		// Distance still growing after the landing shows the yard run goes on.
		Play.Autopilot(1f);
		Assert.True(mover.distanceCovered > distance);
	}

	[Fact]
	public void R8_TheYardExitLeadsUpTheLockedStairsAndTheirEndBackToTheBedroom()
	{
		Play.StartRun();
		ThingMover mover = Play.Mover;
		PlayerController pet = Play.Pet;
		Assert.True(Play.Autopilot(200f, () => ThingMover.currentLevelType == LevelAssets.LevelType.Stairs));
		StairStageManager stairs = StairStageManager.stairStageManager;
		Assert.NotNull(stairs);
		// The first section touched must be the stair start, with the end and second inner step
		// already queued.
		Assert.Equal(stairs.startSection, mover.movingSections.Find(section => section.touched));
		Assert.True(mover.movingSections.Contains(stairs.endSection) && mover.movingSections.Contains(stairs.innerSections[1]));
		Assert.True(pet.lockJumping && pet.lockSliding);
		Assert.InRange(pet.MAX_SPEED, 10f, 10.1f);
		// Jumping is locked, so a swipe up must leave the pet standing.
		Play.Run("swipe up");
		Assert.Equal(PlayerController.CollisionState.Standing, pet.collisionState);
		float step = stairs.innerSections[0].transform.position.y;
		Assert.True(Play.Autopilot(20f, () => pet.collisionState == PlayerController.CollisionState.StairJumping));
		Play.Seconds(pet.stairJumpDuration + 0.1f);
		// One stair jump plus a 0.1 second margin should lower the first inner step by 0.5,
		// checked to one decimal place.
		Assert.Equal(step - 0.5f, stairs.innerSections[0].transform.position.y, 1);
		Assert.True(Play.Autopilot(60f, () => ThingMover.currentLevelType == LevelAssets.LevelType.Bedroom));
		// A null stage manager shows the stairs have been torn down.
		Assert.True(Play.Autopilot(10f, () => Play.Menu.uiState == MainMenuUI.UIState.Playing && pet.turnState == PlayerController.TurnState.None && StairStageManager.stairStageManager == null));
		Assert.False(pet.lockJumping || pet.lockSliding);
		Play.Autopilot(4f);
		Assert.Equal("song_bedroom", Song());
		Assert.True(mover.movingSections.TrueForAll(section => section.name.StartsWith("Bedroom")));
		Assert.False(pet.dead);
	}
}
