/*
 * A critter that dies to any explosion or melee trigger, leaving a blood particle burst and
 * raising CritterManager's count in Start and lowering it when it is destroyed.
 */
using UnityEngine;

public class DadScript : AbstractExplosive {
	
	private GameObject emitter;
	private AudioSource audioSource;
	private bool alive = true;
	
	void Awake()
	{
		emitter = (GameObject)Resources.Load("Blood_emitter", typeof(GameObject));
	}
	
	public override void TakeExplosionDamage(Vector2 direction, int damage, BombScript explosionSource)
	{
		if (alive)
			Kill();
	}

	public void OnTriggerEnter2D(Collider2D col)
	{
		if (col.GetComponent<MeleeAttack>() && alive)
			Kill();
	}
	
	void Start()
	{
		CritterManager.IncrementCritterCount();
	}
	
	public void OnDestroy()
	{
		CritterManager.DecrementCritterCount();
	}
	
	void Kill()
	{
		// Cleared first so a second hit before destruction cannot spawn another burst.
		alive = false;
		emitter = (GameObject)Instantiate(emitter, transform.position, transform.rotation);
		emitter.GetComponent<DebrisScript>().StartBurst();
		Destroy(gameObject);
	}
}
