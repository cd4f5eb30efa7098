/*
 * Pulls coins toward the player. Each object tagged "Coin" that collides is added to a list, and
 * Update moves every active one toward the player at 15 units per second.
 */
using UnityEngine;
using System.Collections.Generic;


public class Magnet : MonoBehaviour
{
	public bool magnetized;
	List<GameObject> pulledCoins = new List<GameObject>();
		
	public void ActivateMagnet()
	{
		this.gameObject.SetActive(true);
		magnetized = true;
		this.collider.enabled = true;
	}

	public void DeactivateMagnet()
	{
		magnetized = false;
		this.collider.enabled = false;
	}

	void Update()
	{
		int coinIndex = 0;
		// The index advances only when a coin is kept, because RemoveAt shifts the later items
		// down into the same slot.
		while (coinIndex < pulledCoins.Count)
		{
			if (pulledCoins[coinIndex].gameObject.activeSelf)
			{
				pulledCoins[coinIndex].transform.position = Vector3.MoveTowards(pulledCoins[coinIndex].transform.position, 
				                                                                PlayerController.playerController.transform.position, 
				                                                                15*Time.deltaTime);
				++coinIndex;
			}
			else
			{
				pulledCoins.RemoveAt(coinIndex);
			}
		}
		// After DeactivateMagnet, the object stays active until every pulled coin has gone
		// inactive.
		if (pulledCoins.Count <= 0 && !magnetized) 
		{
			this.gameObject.SetActive(false);
		}
	}

	void OnCollisionEnter(Collision collision)
	{
		if (collision.gameObject.CompareTag("Coin"))
		{
			pulledCoins.Add(collision.gameObject);
		}
	}

}
