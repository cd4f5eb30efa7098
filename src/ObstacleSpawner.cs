using UnityEngine;

public class ObstacleSpawner : MonoBehaviour
	{
	//*************************************************
	//*************************************************
	
	//Spawn locations and obstacles
	public Transform[] spawnLocations;
	public GameObject[] obstacles;
	public bool random = true;
	
	//*************************************************

	void Start()
		{
		//hide all spawn locations
		for(int i = 0; i < spawnLocations.Length; i ++)
			{
			// An active location marks a taken spot, so all must start hidden before placing.
			spawnLocations[i].gameObject.SetActive(false);
			}
			
		//place our obstacles at random spawn locations
		SpawnObstacles();
		}
	
	//*************************************************
	
	void Update()
		{
		}
		
	//*************************************************
	//*************************************************
		
	void SpawnObstacles()
		{
		int spawnIndex = 0;
		//iterate through our obstacles and try to pick a random spawn location for them
		for(int i = 0;
			(i < obstacles.Length) && (i < spawnLocations.Length);
			i ++)
			{
			// The range shrinks by one per placed obstacle, so the pick counts only among the free
			// locations.
			spawnIndex = Random.Range(0, spawnLocations.Length-i);//get a random index
			
			int actualIndex = spawnIndex;
			
			//find the actual index (i.e. one that is not taken)
			for(int j = 0; (j < spawnLocations.Length) && (j <= actualIndex); j ++)
				{
				if(spawnLocations[j].gameObject.activeSelf)//if the index is active, then we skip it and get the next location
					{
					actualIndex = (actualIndex + 1) % spawnLocations.Length;
					}
				}
			
			if(actualIndex < spawnLocations.Length)//make sure we still have space for this obstacle
				{
				if(!spawnLocations[actualIndex].gameObject.activeSelf)//check that this location is not taken
					{
					obstacles[i].transform.position = spawnLocations[actualIndex].position;
					obstacles[i].transform.parent = spawnLocations[actualIndex];
					obstacles[i].transform.rotation = spawnLocations[actualIndex].rotation;
					spawnLocations[actualIndex].gameObject.SetActive(true);
				
					PropTrigger propTrigger = obstacles[i].GetComponentInChildren<PropTrigger>();
					if(propTrigger)
						{
						propTrigger.Reset();
						}
					}
				}
			}//end of iterating through obstacles
		}
	}
