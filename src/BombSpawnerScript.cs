/*
 * Spawns bomb prefabs here on a repeating random timer, once at play, or on demand through
 * Activate. Only the latest bomb is tracked. The timer coroutine waits until that bomb is gone and
 * the game is unpaused, then waits a random delay before spawning again. In OnRandomInterval mode each
 * spawn schedules the next wait, so the cycle keeps itself going.
 */
using UnityEngine;
using System.Collections;

public class BombSpawnerScript : MonoBehaviour, AbstractTrapScript
{
    public GameObject bomb;
    private GameObject bombClone;
    public SpawnMode spawnMode;
    public bool startFuse;
    public bool spawnOnPlay;
    public bool throwOnSpawn;
    public Vector2 throwDir;
    public float minSpawnTime = 1;
    public float maxSpawnTime = 5;
    public float throwMultiplier = 1;

	// Use this for initialization
	void Start () {
        if (spawnOnPlay)
        {
            SpawnBomb();
        }

        if (spawnMode == SpawnMode.OnRandomInterval && !spawnOnPlay)
        {
            StartCoroutine(StartSpawnTime(Random.Range(minSpawnTime, maxSpawnTime)));
        }
        else if (spawnMode == SpawnMode.OnActivate)
        {
            throwOnSpawn = true;
            startFuse = true;
        }
	}

    IEnumerator StartSpawnTime(float spawnTime)
    {
        // A destroyed clone compares as false through Unity's object equality, so this keeps
        // waiting until the last bomb is gone.
        while (bombClone || GameManagerScript.paused)
        {
            yield return null;
        }

        yield return new WaitForSeconds(spawnTime);

        SpawnBomb();
    }

    void SpawnBomb()
    {
        bombClone = (GameObject)Instantiate(bomb, transform.position, transform.rotation);

        CrushblockScript crushblockScript = bombClone.GetComponentInChildren<CrushblockScript>();
        if ( crushblockScript )
        {
        }
                   
        // The bomb is cooked first, then either thrown with throwDir scaled by throwMultiplier or
        // dropped in place.
        if ( bombClone.GetComponent<BombScript>() && startFuse ) 
        {
            bombClone.GetComponent<BombScript>().Cook();
            if (throwOnSpawn)
            {
                bombClone.GetComponent<BombScript>().Throw(throwDir * throwMultiplier);
            }
            else
            {
                bombClone.GetComponent<BombScript>().Drop();
            }
        }
       
       if (spawnMode == SpawnMode.OnRandomInterval)
       {
            StartCoroutine(StartSpawnTime(Random.Range(minSpawnTime, maxSpawnTime)));
       }
    }

    public void Activate(System.Action callback = null)
    {
        // Does nothing while an earlier bomb still exists; the caller's callback becomes the new
        // bomb's destroy callback.
        if (!bombClone)
        {
            SpawnBomb();
            bombClone.GetComponent<BombScript>().destroyCallback = callback;
        }  
    } 
}
