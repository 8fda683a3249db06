/*
 * Breakable terrain tile that loses condition to explosions, swaps to a more damaged sprite as
 * condition falls, and bursts into debris at zero. It also notifies registered terrain triggers
 * once condition drops below 80, and crush blocks call KillTriggers on impact.
 */
using UnityEngine;
using System.Collections.Generic;
/*
 * Any terrain made of breakable tiles should have this script and 3 tile variations attached to it.
 */

public class DestructibleTerrainScript : AbstractExplosive {
	
	
	//Destructable Terrain
	protected SpriteRenderer sprite;
	public int condition = 100;			//total durability
	public float resistance = 1f;		//multiplies the damage taken by the obstacle to block out some damage
	/// <summary>
	/// Ascending thresholds; the first one above the current condition picks the tile sprite with
	/// the same index, so tiles needs at least three entries.
	/// </summary>
	private int[] critValues = {30, 60, 100};	//correspond to sprite variations of the terrain
	public Sprite[] tiles;
	public int objID;					//id of terrain for debugging purposes

	//explosion
	private GameObject emitter;
	public List<GameObject> terrainTriggers; 	//a list of terrain trigger blocks to notify when it is destroyed
	private static int id = 0;
	
	void Awake()
	{
		sprite = GetComponent<SpriteRenderer>();
		emitter = (GameObject)Resources.Load("Debris_emitter", typeof(GameObject));
		
		terrainTriggers = new List<GameObject>();
	}
	

	void Start()
	{
		objID = id;
		id ++;
	}
	
	/**
	 * Gets attacked by an explosion. Take damage accordingly.
	 */
	public override void TakeExplosionDamage(Vector2 dir, int dmg, BombScript explosionSource)
	{
		if (enabled)
		{		
			if (tiles == null) 
			{
				Debug.Log (gameObject.name + " ID: " + objID);
			}
			
			// Example: dmg 50 with resistance 1 gives 50, so condition 100 becomes 50; the first
			// threshold above it is 60, so tiles[1] is shown.
			int damage = Mathf.RoundToInt(dmg * resistance);
			if (damage < 0)
			{
				damage = 0;
			}
			
			int remainingCondition = condition - damage;
			// True only when damage is positive, so a zero hit changes nothing except the trigger
			// check.
			if (remainingCondition < condition)
			{
				if (remainingCondition <= 0)
				{
					condition = 0;
					Explode(dir);
					
				}
				else 
				{
					condition -= damage;
					for (int i = 0; i < critValues.Length; i++)
					{
						if (condition < critValues[i])
						{
							sprite.sprite = tiles[i];
							break;
						}
					}	
				}	
				
				if (GetComponent<Rigidbody2D>() && !GetComponent<Rigidbody2D>().isKinematic)
				{
					Debug.Log("Force: "+ dir);
				}
			}
			

			if (terrainTriggers.Count > 0 && condition < 80)
			{
				KillTriggers();
			}
			
		}		
				
	}
	
	void Explode(Vector2 dir)
	{
		// Disabling the collider right away lets blocks resting on this tile treat it as gone
		// before the deferred Destroy runs.
		GetComponent<BoxCollider2D>().enabled = false;
		GetComponent<SpriteRenderer>().enabled = false;
		enabled = false;
		emitter = (GameObject)Instantiate(emitter, transform.position, transform.rotation);
		emitter.GetComponent<DebrisScript>().StartBurst();
		Destroy(gameObject);

	}
	
	public void SetEmitter(GameObject e)
	{
		emitter = e;
	}
	
	public void SetTerrainTrigger(GameObject t)
	{
		terrainTriggers.Add(t);
	}
	
	public void KillTriggers()
	{
		foreach(GameObject t in terrainTriggers)
		{
			if (t && t.GetComponent<TerrainTriggerScript>())
			{
				t.GetComponent<TerrainTriggerScript>().Kill();
			}
		}
	}
}
