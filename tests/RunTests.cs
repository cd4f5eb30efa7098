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
		float z = ahead.transform.position.z, speed = Play.Pet.Speed;
		Vector2 floor = mover.floorRender.material.mainTextureOffset;
		Play.Seconds(1f);
		Assert.Equal(z - speed, ahead.transform.position.z, 0);
		Assert.NotEqual(floor, mover.floorRender.material.mainTextureOffset);
		List<Section> entered = new List<Section>();
		Play.Autopilot(30f, () =>
		{
			foreach (Section section in mover.movingSections)
			{
				if (section.touched && (entered.Count == 0 || entered[entered.Count - 1] != section))
				{
					entered.Add(section);
				}
			}
			return ThingMover.currentLevelType != LevelAssets.LevelType.Bedroom || Play.Pet.dead;
		});
		Assert.False(Play.Pet.dead);
		Assert.True(mover.distanceCovered > 100f);
		Assert.True(Play.Pet.MAX_SPEED > speed + 2f);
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
		Assert.True(entered.Count > new HashSet<Section>(entered).Count);
	}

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
		Play.Run("swipe left");
		Assert.True(Play.Pet.halfDead);
		Assert.Equal(HandController.HandState.Entering, Play.Pet.handController.handstate);
		Play.Run("swipe up");
		Assert.Equal(PlayerController.CollisionState.Jumping, Play.Pet.collisionState);
		Assert.True(Highest(0.45f, out lowest) > 1.4f);
		Assert.Equal(PlayerController.JUMPING_LAYER, Play.Pet.gameObject.layer);
		Play.Seconds(0.5f);
		Assert.Equal(PlayerController.CollisionState.Standing, Play.Pet.collisionState);
		Play.Run("swipe down");
		Assert.Equal(PlayerController.CollisionState.Sliding, Play.Pet.collisionState);
		Highest(0.45f, out lowest);
		Assert.True(lowest < -0.5f);
		Assert.Equal(PlayerController.SLIDING_LAYER, Play.Pet.gameObject.layer);
		Play.Seconds(0.5f);
		Assert.Equal(PlayerController.CollisionState.Standing, Play.Pet.collisionState);
		Assert.Equal(PlayerController.STANDING_LAYER, Play.Pet.gameObject.layer);
		Play.Run("tilt 30 0");
		Assert.Equal(1.5f, Play.Pet.transform.position.x, 2);
		Play.Run("tilt -30 0");
		Assert.Equal(-1.5f, Play.Pet.transform.position.x, 2);
		Play.Run("tilt 0 0");

		ThingMover mover = Play.Mover;
		float yaw = mover.sectionContainer.rotation.eulerAngles.y;
		Assert.Equal(BedroomWallPlacer.bedroomWallPlacer.northWall, BedroomWallPlacer.bedroomWallPlacer.activeWall);
		Assert.True(Play.Autopilot(20f, () => mover.currentScrollDirection != ThingMover.ScrollDirection.YNegative && Play.Pet.turnState == PlayerController.TurnState.None));
		bool left = mover.currentScrollDirection == ThingMover.ScrollDirection.XPositive;
		Assert.Equal(Mathf.Repeat(yaw + (left ? 90f : -90f), 360f), mover.sectionContainer.rotation.eulerAngles.y, 1);
		BedroomWallPlacer walls = BedroomWallPlacer.bedroomWallPlacer;
		Assert.Equal(left ? walls.westWall : walls.eastWall, walls.activeWall);
		Assert.False(walls.northWall.gameObject.activeSelf);
		Assert.False(Play.Pet.dead);
	}
}
