/*
 * Maps a food type to its value: 0 or unknown gives 1, then 2, 3, 5.
 */
using UnityEngine;

public class FoodPellet : MonoBehaviour {

	public int foodType;
	public static int GetFoodValue(int foodType)
	{
		switch (foodType)
		{
		case 0:
		default:
			return 1;
		case 1:
			return 2;
		case 2:
			return 3;
		case 3:
			return 5;
		}
	}
}
