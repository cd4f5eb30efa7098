/*
 * Draws editor lines joining consecutive path points, n points giving n-1 segments.
 */
using UnityEngine;

public class FoodPath : MonoBehaviour {

	public Transform[] pathPoints;

	void OnDrawGizmos()
	{
		if (pathPoints == null)
			return;
		
        for (int i = 1; i < pathPoints.Length; i++)
		    Gizmos.DrawLine(pathPoints[i-1].position, pathPoints[i].position);
	}

}
