/*
 * Spawns one item crate at a time from a random prefab, on a random timer, as a child of this
 * object. A crate appears only if the bomb total stays within a cap. The next wait is always
 * scheduled, so a skipped spawn is retried later.
 */
using UnityEngine;
using System.Collections;

public class CrateSpawnerScript : MonoBehaviour 
{
	public GameObject[] crate;
    private GameObject crateClone;
    public bool mysteryCrate;
    public bool spawnOnPlay;
    private int spawnedCrateIndex;

    public float minSpawnTime = 1;
    public float maxSpawnTime = 5;
    private int maxBombs = 40;

    void Start()
    {
        // The int overload excludes the upper bound, so the index runs from 0 to crate.Length - 1.
        spawnedCrateIndex = Mathf.RoundToInt(Random.Range(0, crate.Length));
        
        if (spawnOnPlay)
        {
            SpawnCrate();
        }
        else
        {
            StartCoroutine(StartSpawnTime(Random.Range(minSpawnTime, maxSpawnTime)));
        }
    }


    IEnumerator StartSpawnTime(float spawnTime)
    {
        while (crateClone != null || GameManagerScript.paused) 
        {        	
            yield return null;
        }

        yield return new WaitForSeconds(spawnTime);      

        if (!GameManagerScript.paused)
        {
            SpawnCrate();
        }
        else
        {
            StartCoroutine(StartSpawnTime(spawnTime));
        }
    }


    void SpawnCrate()
    {
        // The crate's bomb set counts twice against the cap of 40: with 30 live, a set of 4 gives
        // 38 and spawns, while a set of 6 gives 42 and is skipped.
        int newBombCount = BombCounterScript.bombCount + crate[spawnedCrateIndex].GetComponent<ItemCrateScript>().GetBombSetSize() * 2;

        if (newBombCount <= maxBombs)
        {
            crateClone = (GameObject)Instantiate(crate[spawnedCrateIndex], transform.position, transform.rotation);
            crateClone.GetComponent<ItemCrateScript>().PrepareSprite(mysteryCrate);
            // The next prefab is picked now, so the cap check always uses the crate that will
            // actually spawn.
            PrepareRandomCrateIndex();

            crateClone.transform.parent = transform;
        }

        StartCoroutine(StartSpawnTime(Random.Range(minSpawnTime, maxSpawnTime)));
    }

    void PrepareRandomCrateIndex()
    {
        spawnedCrateIndex = Mathf.RoundToInt(Random.Range(0, crate.Length));
    }
}
