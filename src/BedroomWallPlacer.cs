/*
 * Moves a single active wall, chosen by facing direction, toward negative z each frame at a
 * fraction of the player's speed. Start makes the newest placer the static instance.
 * ActivateWallFromPlayerTurn then turns the active direction a quarter turn and puts the matching
 * wall back at its marker position. Walls that were activated earlier stay active until
 * DeactivateAllOtherWalls hides them.
 */
using UnityEngine;

public class BedroomWallPlacer : MonoBehaviour
{
	public enum Direction
	{
		North = 0,
		South = 1,
		East = 2,
		West = 3
	}
	public static bool UsingBedRoomWalls = false;

	private const Direction STARTING_DIRECTION = Direction.North;
	public static BedroomWallPlacer bedroomWallPlacer;

	public float speedFactor = 0.25f;

	public Transform northWall;
	public Transform southWall;
	public Transform eastWall;
	public Transform westWall;
	public Transform northWallPos;
	public Transform southWallPos;
	public Transform eastWallPos;
	public Transform westWallPos;

	public Transform activeWall;
	private Direction activeDirection = Direction.North;

	void Start()
	{
		// A newer placer wins and destroys the older one's whole GameObject. Because the static
		// field already points here when that OnDestroy runs, wall mode stays on.
		if (bedroomWallPlacer != null) {
			Destroy (bedroomWallPlacer.gameObject);
		}
		bedroomWallPlacer = this;
		UsingBedRoomWalls = true;
			ActivateWall(STARTING_DIRECTION);
	}


	void Update()
	{
		if (activeWall != null && PlayerController.playerController.dead == false)
		{
				// Example: Speed 10, speedFactor 0.25 and a 0.02 s frame move the wall 0.05 units
				// toward negative z.
				activeWall.transform.position += new Vector3(0, 0, -(PlayerController.playerController.Speed) * Time.deltaTime * speedFactor);
		}
	}

	public static void ActivateWallFromPlayerTurn(PlayerController.TurnState turn)
	{
		if(bedroomWallPlacer != null && turn != PlayerController.TurnState.None)
		{
			// Left from North gives West and right from North gives East. TurnState.None is
			// ignored.
			if(turn == PlayerController.TurnState.Left)
			{
				bedroomWallPlacer.ActivateWall (GetLeftDirection (bedroomWallPlacer.activeDirection));
			}
			else if(turn == PlayerController.TurnState.Right)
			{
				bedroomWallPlacer.ActivateWall(GetRightDirection(bedroomWallPlacer.activeDirection));
			}
		}
	}

	public void ActivateWall(Direction direction)
	{
		activeWall = GetWallForDirection(direction);
		// A direction with no wall assigned leaves activeDirection unchanged but sets activeWall
		// to null, so Update stops moving any wall.
		if(activeWall != null)
		{
			activeWall.transform.position = GetWallDefaultPosition(direction);
			activeWall.gameObject.SetActive(true);
			activeDirection = direction;
		}
	}

	/// <summary>
	/// Turns counter-clockwise through North, West, South, East. The final return only applies to
	/// values outside the four named ones.
	/// </summary>
	public static Direction GetLeftDirection(Direction direction)
	{
		switch(direction)
		{
		case Direction.North:
			return Direction.West;
		case Direction.West:
			return Direction.South;
		case Direction.South:
			return Direction.East;
		case Direction.East:
			return Direction.North;
		}
		
		return Direction.North;
	}

	/// <summary>
	/// Clockwise counterpart of GetLeftDirection, so GetRightDirection(GetLeftDirection(d)) returns
	/// d for each named direction.
	/// </summary>
	public static Direction GetRightDirection(Direction direction)
	{
		switch(direction)
		{
		case Direction.North:
			return Direction.East;
		case Direction.West:
			return Direction.North;
		case Direction.South:
			return Direction.West;
		case Direction.East:
			return Direction.South;
		}
		
		return Direction.North;		
	}

	/// <summary>
	/// The comparison is by reference, so a null activeWall hides all four walls. All four wall
	/// fields must be assigned.
	/// </summary>
	public void DeactivateAllOtherWalls()
	{
		if(northWall != activeWall)
		{
			northWall.gameObject.SetActive(false);
		}

		if(southWall != activeWall)
		{
			southWall.gameObject.SetActive(false);
		}

		if(eastWall != activeWall)
		{
			eastWall.gameObject.SetActive(false);
		}

		if(westWall != activeWall)
		{
			westWall.gameObject.SetActive(false);
		}
	}

	public Transform GetWallForDirection(Direction direction)
	{
		switch(direction)
		{
		case Direction.North:
			return northWall;
		case Direction.South:
			return southWall;
		case Direction.East:
			return eastWall;
		case Direction.West:
			return westWall;
		}

		return null;
	}

	/// <summary>
	/// Reads the marker's current world position on each call. Values outside the enum give the
	/// distant point (1000, 1000, 1000).
	/// </summary>
	public Vector3 GetWallDefaultPosition(Direction direction)
	{
		switch(direction)
		{
		case Direction.North:
			return northWallPos.position;
		case Direction.South:
			return southWallPos.position;
		case Direction.East:
			return eastWallPos.position;
		case Direction.West:
			return westWallPos.position;
		}
		
		return new Vector3(1000, 1000, 1000);
	}

	/// <summary>
	/// Only the current instance clears the statics, so a placer replaced in Start does not switch
	/// wall mode off.
	/// </summary>
	void OnDestroy () {
		if (bedroomWallPlacer == this) {
			bedroomWallPlacer = null;
			UsingBedRoomWalls = false;
			}
	}
}
