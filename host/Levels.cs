// The level prefabs the scripts load by name: BedroomLevelAssets and YardLevelAssets with every section they name,
// their wall placers, and the StairStageManager with its fixed stair sections. A section's start point is at its near
// end and its pivot in its middle (turns: at the corner); hazards stand in the side lanes, so a pet in the middle lane
// meets them only when tilted into them, except at the end of a turn.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Levels
{
	// Layers of the project's collision matrix: a jumping pet passes over low obstacles, a sliding one under high ones.
	public const int LowObstacles = 14;
	public const int HighObstacles = 15;
	const float Half = 10f;
	const float TurnHalf = 6f;
	const float StepRise = 0.5f;
	const float StepDepth = 1f;

	public static void Register()
	{
		RegisterLevel("Bedroom", LevelAssets.LevelType.Bedroom, 6, new Func<string, GameObject>[] { HalfWallStraight, WallStraight, ObstacleStraight, CurveStraight, HalfWallStraight });
		RegisterLevel("Yard", LevelAssets.LevelType.Yard, 4, new Func<string, GameObject>[] { PuddleStraight, HalfWallStraight, WallStraight, PuddleStraight, HalfWallStraight });
		Engine.RegisterPrefab("StairStageManager", Stairs);
	}

	static void RegisterLevel(string level, LevelAssets.LevelType type, int sectionMin, Func<string, GameObject>[] straights)
	{
		GameObject start = Engine.RegisterPrefab(level + "Start", () => StartSection(level + "Start"));
		GameObject exit = Engine.RegisterPrefab(level + "Exit", () => ExitSection(level + "Exit"));
		GameObject walls = Engine.RegisterPrefab(null, () => WallPlacer(level + "Walls", type == LevelAssets.LevelType.Bedroom));
		List<string> straightNames = new List<string>(), turnNames = new List<string>();
		List<GameObject> straightPrefabs = new List<GameObject>(), turnPrefabs = new List<GameObject>();
		for (int i = 0; i < straights.Length; i++)
		{
			string name = level + "Straight" + i;
			Func<string, GameObject> build = straights[i];
			straightNames.Add(name);
			straightPrefabs.Add(Engine.RegisterPrefab(name, () => build(name)));
		}
		foreach (Section.SectionType turn in new Section.SectionType[] { Section.SectionType.LeftTurn, Section.SectionType.RightTurn, Section.SectionType.TTurn })
		{
			string name = level + turn;
			turnNames.Add(name);
			turnPrefabs.Add(Engine.RegisterPrefab(name, () => TurnSection(name, turn)));
		}
		Engine.RegisterPrefab(level + "LevelAssets", () =>
		{
			GameObject go = new GameObject(level + "LevelAssets");
			LevelAssetCollection assets = go.AddComponent<LevelAssetCollection>();
			assets.levelType = type;
			assets.startingSection = start;
			assets.exitSection = exit;
			assets.straightSections = straightPrefabs.ToArray();
			assets.turnSections = turnPrefabs.ToArray();
			assets.straightSectionNames = straightNames.ToArray();
			assets.turnSectionNames = turnNames.ToArray();
			assets.wallPlacer = walls;
			assets.floorTexture = Boot.Tex(level + "_floor");
			assets.minSectionsBeforeTurn = 1;
			assets.maxSectionsBeforeTurn = 2;
			assets.levelSectionMin = sectionMin;
			return go;
		});
	}

	// The floor box (tag Section) is what ThingMover's trigger meets when the pet runs onto the section.
	static Section Piece(string name, Section.SectionType type, float back, float front)
	{
		GameObject go = new GameObject(name);
		Boot.Box(go, new Vector3(4f, 1f, front - back), new Vector3(0f, -0.5f, (front + back) * 0.5f), "Section");
		Section section = go.AddComponent<Section>();
		section.sectionType = type;
		section.startPoint = Boot.Child(go.transform, "Start", 0f, 0f, back).transform;
		section.connectionPoints = new Transform[0];
		section.foodPaths = new FoodPath[0];
		return section;
	}

	static Transform Connector(Section section, float x, float z, float yaw, string tag = null)
	{
		Transform connector = Boot.Child(section.transform, "Connector", x, 0f, z).transform;
		connector.localRotation = Quaternion.Euler(0f, yaw, 0f);
		connector.gameObject.tag = tag ?? "Untagged";
		section.connectionPoints = Append(section.connectionPoints, connector);
		return connector;
	}

	static void Food(Section section, float x, float from, float to, float y = 0f)
	{
		GameObject path = Boot.Child(section.transform, "FoodPath");
		FoodPath food = path.AddComponent<FoodPath>();
		food.pathPoints = new Transform[] { Boot.Child(path.transform, "From", x, y + 0.5f, from).transform, Boot.Child(path.transform, "To", x, y + 0.5f, to).transform };
		section.foodPaths = Append(section.foodPaths, food);
	}

	static GameObject Block(Section section, string name, string tag, float x, float z, float width, float height, float depth, float y = 0f, int layer = 0)
	{
		GameObject block = Boot.Child(section.transform, name, x, y, z);
		block.layer = layer;
		Boot.Box(block, new Vector3(width, height, depth), new Vector3(0f, height * 0.5f, 0f), tag);
		Boot.Look(block, name);
		return block;
	}

	static T[] Append<T>(T[] array, T item)
	{
		T[] longer = new T[array.Length + 1];
		array.CopyTo(longer, 0);
		longer[array.Length] = item;
		return longer;
	}

	static Section Straight(string name)
	{
		Section section = Piece(name, Section.SectionType.Straight, -Half, Half);
		Connector(section, 0f, Half, 0f);
		section.powerUpSpawnLocation = Boot.Child(section.transform, "PowerUpSpawn", 0f, 0f, 6f).transform;
		Props(section);
		return section;
	}

	static GameObject StartSection(string name)
	{
		Section section = Piece(name, Section.SectionType.Start, -Half, Half);
		Connector(section, 0f, Half, 0f);
		Food(section, 0f, 2f, Half - 1f);
		Boot.Child(section.transform, "Door", 0f, 1f, -Half + 1f).AddComponent<AudioSource>().clip = Boot.Clip("door_sound");
		return section.gameObject;
	}

	static GameObject HalfWallStraight(string name)
	{
		Section section = Straight(name);
		Food(section, 0f, -Half + 1f, Half - 1f);
		Food(section, -1.2f, -Half + 1f, Half - 1f);
		Block(section, "HalfWall", "HalfWall", -1.2f, 2f, 1.2f, 0.8f, 0.4f, 0f, LowObstacles);
		return section.gameObject;
	}

	static GameObject WallStraight(string name)
	{
		Section section = Straight(name);
		Food(section, 0f, -Half + 1f, Half - 1f);
		Block(section, "Table", "Wall", -1.2f, -7f, 1.2f, 1.7f, 1f, 0.8f, HighObstacles);
		Block(section, "Glue", "Liquid", -1.2f, 4f, 1.2f, 0.1f, 2f, 0f, LowObstacles);
		Block(section, "Wall", "Wall", 1.2f, -4f, 1.2f, 2.5f, 0.6f);
		Block(section, "LevelWall", "LevelWall", 1.2f, 6f, 1.2f, 3f, 0.6f);
		return section.gameObject;
	}

	// An obstacle spawner with side-lane spots, and a trap across the lane that a removal trigger switches off.
	static GameObject ObstacleStraight(string name)
	{
		Section section = Straight(name);
		Food(section, 0f, -Half + 1f, Half - 1f);
		GameObject spawnerObject = Boot.Child(section.transform, "ObstacleSpawner");
		ObstacleSpawner spawner = spawnerObject.AddComponent<ObstacleSpawner>();
		List<Transform> spots = new List<Transform>();
		foreach (float z in new float[] { -8f, -4f, 0f, 4f })
		{
			spots.Add(Boot.Child(spawnerObject.transform, "Spot", z < 0f ? -1.2f : 1.2f, 0f, z + 1f).transform);
		}
		spawner.spawnLocations = spots.ToArray();
		GameObject stool = Block(section, "Stool", "HalfWall", 0f, 0f, 1.2f, 0.8f, 0.4f, 0f, LowObstacles);
		GameObject ball = Block(section, "Ball", "HalfWall", 0f, 0f, 1f, 0.8f, 0.8f, 0f, LowObstacles);
		ball.AddComponent<AnimatedObstacle>().obstacleAnimation = ball.AddComponent<Animator>();
		stool.transform.parent = ball.transform.parent = spawnerObject.transform;
		spawner.obstacles = new GameObject[] { stool, ball };
		GameObject trap = Block(section, "Trap", "Wall", 0f, 7f, 4f, 2.5f, 0.5f);
		GameObject removal = Boot.Child(section.transform, "RemovalTrigger", 0f, 0f, 5f);
		Boot.Box(removal, new Vector3(4f, 2f, 0.5f), new Vector3(0f, 1f, 0f), null, true);
		removal.AddComponent<RemovalTrigger>().removalTarget = trap;
		return section.gameObject;
	}

	// Toys beside the lane, one for each way a prop can be set off: near the camera by distance, z distance or time,
	// by a trigger across the lane, or by a low bump the pet runs over.
	static void Props(Section section)
	{
		PropTrigger.TriggerType[] types = (PropTrigger.TriggerType[])Enum.GetValues(typeof(PropTrigger.TriggerType));
		for (int i = 0; i < types.Length; i++)
		{
			GameObject trigger = Boot.Child(section.transform, types[i] + "Trigger", 0f, 0f, -6f + i * 3f);
			PropTrigger propTrigger = trigger.AddComponent<PropTrigger>();
			propTrigger.triggerType = types[i];
			propTrigger.triggerDistance = 8f;
			propTrigger.prop = Prop(section, types[i] + "Prop", i % 2 == 0 ? -3f : 3f, -6f + i * 3f);
			if (types[i] == PropTrigger.TriggerType.TriggerArea)
			{
				Boot.Box(trigger, new Vector3(4f, 2f, 0.5f), new Vector3(0f, 1f, 0f), null, true);
			}
			else if (types[i] == PropTrigger.TriggerType.CollisionComponent)
			{
				Boot.Box(trigger, new Vector3(1f, 0.2f, 0.5f), new Vector3(0f, 0.1f, 0f));
			}
		}
	}

	static PropAnimator Prop(Section section, string name, float x, float z)
	{
		GameObject go = Boot.Child(section.transform, name, x, 0f, z);
		Boot.Look(go, name);
		go.AddComponent<Animator>();
		go.AddComponent<AudioSource>().clip = Boot.Clip(name + "_sound");
		PropAnimator prop = go.AddComponent<PropAnimator>();
		prop.particles = new ParticleSystem[] { Boot.Child(go.transform, "Particles").AddComponent<ParticleSystem>() };
		return prop;
	}

	// A camera-path section: the camera follows the spline's sideways sweep over ground on layer 19.
	static GameObject CurveStraight(string name)
	{
		Section section = Straight(name);
		section.camMover = true;
		Food(section, 0f, -Half + 1f, Half - 1f);
		GameObject ground = Boot.Child(section.transform, "Ground", 0f, 0f, 0f);
		ground.layer = 19;
		Boot.Box(ground, new Vector3(4f, 0.5f, Half * 2f), new Vector3(0f, -0.25f, 0f));
		GameObject path = Boot.Child(section.transform, "CameraPath");
		path.AddComponent<SplineInterpolator>();
		path.AddComponent<SplineController>();
		float[] sweep = { 0f, 1.2f, 1.2f, 0f };
		for (int i = 0; i < sweep.Length; i++)
		{
			Boot.Child(path.transform, "Node" + i, sweep[i], 0f, -Half + i * Half * 2f / (sweep.Length - 1));
		}
		return section.gameObject;
	}

	static GameObject PuddleStraight(string name)
	{
		Section section = Straight(name);
		Food(section, 0f, -Half + 1f, Half - 1f);
		Food(section, 1.2f, -Half + 1f, Half - 1f);
		GameObject puddle = Boot.Child(section.transform, "Puddle", -1.2f, 0.01f, 0f);
		Boot.Look(puddle, "puddle_water");
		puddle.AddComponent<WaterScrollOffset>();
		return section.gameObject;
	}

	// The corner is at the pivot: the marker there (layer 16, tagged for the turn) is where the run turns, and a wall
	// beyond it stops a pet that did not turn; it stands far enough out that the box around it, swung with the turn,
	// passes clear of the pet. The wall switches the section off once the camera no longer sees it: it only goes behind
	// the camera when the run turned the other way at a T before reaching this corner.
	static GameObject TurnSection(string name, Section.SectionType type)
	{
		Section section = Piece(name, type, -TurnHalf, 2f);
		string tag = type == Section.SectionType.LeftTurn ? "LeftTurn" : type == Section.SectionType.RightTurn ? "RightTurn" : "TTurn";
		if (type != Section.SectionType.RightTurn)
		{
			Connector(section, -2f, 0f, -90f, "LeftTurn");
		}
		if (type != Section.SectionType.LeftTurn)
		{
			Connector(section, 2f, 0f, 90f, "RightTurn");
		}
		GameObject marker = Boot.Child(section.transform, "TurnMarker");
		marker.layer = 16;
		Boot.Box(marker, new Vector3(4f, 1f, 1f), new Vector3(0f, 0.5f, 0f), tag);
		section.turningPoint = marker.transform;
		Block(section, "CornerWall", "Wall", 0f, 3.5f, 4f, 2.5f, 1f).AddComponent<SectionDisabler>().sectionRoot = section.gameObject;
		Food(section, 0f, -TurnHalf + 1f, -1f);
		return section.gameObject;
	}

	// The level's exit: its transition point takes the camera through the door, whose animation lasts long enough for
	// the next level to load over the frames it plays.
	static GameObject ExitSection(string name)
	{
		Section section = Piece(name, Section.SectionType.LevelTrasition, -8f, 8f);
		section.gameObject.tag = "OneShot";
		section.isTransition = true;
		Connector(section, 0f, 8f, 0f);
		Food(section, 0f, -7f, 2f);
		TransitionPoint(section, 4f);
		return section.gameObject;
	}

	static void TransitionPoint(Section section, float z)
	{
		GameObject door = Boot.Child(section.transform, "TransitionPoint", 0f, 0f, z);
		Boot.Box(door, new Vector3(4f, 3f, 0.5f), new Vector3(0f, 1.5f, 0f), "TransitionPoint");
		Boot.Look(door, "door");
		door.AddComponent<Animator>().stateLengths["Take 001"] = 2.5f;
		GameObject eyes = Boot.Child(door.transform, "CameraAttachment", 0f, 1.2f, -0.5f);
		eyes.AddComponent<CameraAttachment>().camAnimator = eyes.AddComponent<Animator>();
	}

	static GameObject WallPlacer(string name, bool bedroom)
	{
		GameObject go = new GameObject(name);
		Boot.Look(Boot.Child(go.transform, "floor", 0f, -0.01f, 0f), name + "_floor");
		if (bedroom)
		{
			BedroomWallPlacer placer = go.AddComponent<BedroomWallPlacer>();
			placer.northWall = Wall(go, "NorthWall");
			placer.southWall = Wall(go, "SouthWall");
			placer.eastWall = Wall(go, "EastWall");
			placer.westWall = Wall(go, "WestWall");
			placer.northWallPos = Boot.Child(go.transform, "NorthWallPos", 0f, 0f, 100f).transform;
			placer.southWallPos = Boot.Child(go.transform, "SouthWallPos", 0f, 0f, -100f).transform;
			placer.eastWallPos = Boot.Child(go.transform, "EastWallPos", 100f, 0f, 0f).transform;
			placer.westWallPos = Boot.Child(go.transform, "WestWallPos", -100f, 0f, 0f).transform;
			GameObject fan = Boot.Child(go.transform, "CeilingFan", 0f, 12f, 40f);
			Boot.Look(fan, "ceiling_fan");
			fan.AddComponent<Spin>().axis = Vector3.up;
			GameObject tank = Boot.Child(go.transform, "FishTank", 6f, 1f, 30f);
			Boot.Look(tank, "fish_tank_water");
			tank.AddComponent<WaterScrollOffset>();
		}
		return go;
	}

	static Transform Wall(GameObject placer, string name)
	{
		GameObject wall = Boot.Child(placer.transform, name);
		Boot.Look(wall, name);
		wall.SetActive(false);
		return wall.transform;
	}

	// The stair stage: a start, two flights whose jump markers send the pet up a step each, and the exit back to the
	// bedroom, chained one after another. ThingMover turns the manager -90 degrees and then its container -90 more,
	// so the flights are laid out behind the manager, facing its back.
	static GameObject Stairs()
	{
		GameObject go = new GameObject("StairStageManager");
		StairStageManager manager = go.AddComponent<StairStageManager>();
		float z = 0f, y = 0f;
		manager.startSection = StairPiece(go, "StairStart", 0, ref z, ref y);
		manager.innerSections = new Section[] { StairPiece(go, "Flight1", 3, ref z, ref y), StairPiece(go, "Flight2", 3, ref z, ref y) };
		manager.endSection = StairPiece(go, "StairExit", 0, ref z, ref y);
		manager.endSection.gameObject.tag = "OneShot";
		manager.endSection.isTransition = true;
		manager.endSection.sectionType = Section.SectionType.LevelTrasition;
		TransitionPoint(manager.endSection, 4f);
		return go;
	}

	static Section StairPiece(GameObject manager, string name, int steps, ref float z, ref float y)
	{
		Section section = Piece(name, Section.SectionType.Straight, -Half, Half);
		section.transform.parent = manager.transform;
		section.transform.localPosition = new Vector3(0f, y, -z - Half);
		section.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
		for (int i = 0; i < steps; i++)
		{
			float stepZ = -Half + (i + 1) * Half * 2f / (steps + 1);
			GameObject marker = Boot.Child(section.transform, "JumpMarker", 0f, i * StepRise, stepZ - StepDepth);
			Boot.Box(marker, new Vector3(4f, 1f, 0.3f), new Vector3(0f, 0.5f, 0f), "JumpMarker");
			Boot.Look(Boot.Child(section.transform, "Step", 0f, (i + 1) * StepRise, stepZ), "stair_step");
		}
		Food(section, 0f, -Half + 1f, -Half + 4f);
		Connector(section, 0f, Half, 0f).localPosition = new Vector3(0f, steps * StepRise, Half);
		z += Half * 2f;
		y += steps * StepRise;
		return section;
	}
}
