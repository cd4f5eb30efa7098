/*
 * Sets the animator's Hit flag when a Player-tagged object collides with this obstacle, and Reset
 * clears it again.
 */
using UnityEngine;

public class AnimatedObstacle : MonoBehaviour {

	public Animator obstacleAnimation;

	public void Reset()
	{
		obstacleAnimation.SetBool("Hit", false);
	}

	void OnCollisionEnter(Collision c)
	{
		if(c.gameObject.CompareTag("Player"))
		{
			obstacleAnimation.SetBool("Hit", true);
		}
	}
}
