/*
 * Keeps spawn points stocked with random critter prefabs, capped by CritterManager's global count.
 * Awake fills the points at once, up to maxCritters. Update then recomputes how many are missing,
 * waits a random delay and fills the first empty point with a child instance. A point counts as empty
 * once its recorded critter is destroyed, because destroyed objects compare equal to null.
 */
using UnityEngine;

public class CritterSpawnerScript : MonoBehaviour 
{
	
	/// <summary>
	/// Indexed like spawnPoints; holds the critter last spawned at each point.
	/// </summary>
	private GameObject[] critterRecord;
	public GameObject[] spawnPoints;
	public GameObject[] critters;
	private GameObject critterInstance;
	public int maxCritters = 1;
	private int crittersInQueue;
	
	//timer
	public float minSpawnTime = 3f;
	public float maxSpawnTime = 3f;
	private float spawnTimer;
	
	private bool critterWaiting;
	public bool spawnAllOnStart;
	
	
	void Awake()
	{
		critterRecord = new GameObject[spawnPoints.Length];
		SpawnAll();
		SetQueue();
	}
	
	private int spawnerIndex;
	void Update()
	{
		SetQueue();
		if (crittersInQueue > 0 && critters.Length > 0)
		{
			if (critterWaiting)
			{
				
				if (spawnTimer > 0)
				{
					spawnTimer -= Time.deltaTime;
				}
				else 
				{
					spawnTimer = 0;
					// With no free point the timer stays at 0, so the search repeats every frame
					// until a point opens.
					spawnerIndex = FindAvailableSpawnIndex();
					if (spawnerIndex >= 0)
					{
						critterWaiting = false;
						critterInstance = Instantiate( critters[Random.Range(0, critters.Length ) ], 
								spawnPoints[spawnerIndex].transform.position, spawnPoints[spawnerIndex].transform.rotation )as GameObject;
						critterInstance.transform.parent = transform;
						critterRecord[spawnerIndex] = critterInstance;
					}	
				}
			}
			else 
			{
				critterWaiting = true;
				spawnTimer = Random.Range(minSpawnTime, maxSpawnTime);
			}
		}
	}
	
	private int FindAvailableSpawnIndex()
	{
		for (int i = 0; i < critterRecord.Length; i++)
		{
			if (critterRecord[i] == null)
			{
				return i;
			}
		}
		return -1;
	}
	
	
	void SetQueue()
	{
		// Example: maxCritters 3 with 1 critter alive gives 2; the clamp stops it going negative
		// when more are alive than allowed.
		crittersInQueue = maxCritters - CritterManager.GetCritterCount();
		if (crittersInQueue < 0)
		{
			crittersInQueue = 0;
		}
	}
	
	void SpawnAll()
	{
		for (int i = 0; i < spawnPoints.Length; i++)
		{
			//only spawn until max critters has been reached
			spawnerIndex = i;
			if (CritterManager.GetCritterCount() + i < maxCritters)
			{
				critterInstance = Instantiate( critters[Random.Range(0, critters.Length ) ], 
						spawnPoints[spawnerIndex].transform.position, spawnPoints[spawnerIndex].transform.rotation )as GameObject;
				critterInstance.transform.parent = transform;
				critterRecord[spawnerIndex] = critterInstance;
			}
			
		}
	}
}
