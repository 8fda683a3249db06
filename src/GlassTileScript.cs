/*
 * Makes a glass tile react to hits from loose physics objects, ignoring players and item crates.
 * The hitter's speed, scaled by its gravity scale and a multiplier, is weighed against the
 * terrain's resistance and condition. The tile then either shatters, letting the object bounce
 * through, or passes the speed on as damage.
 */
using UnityEngine;

public class GlassTileScript : MonoBehaviour {

	private DestructibleTerrainScript terrainScript; 
  GameObject cachedObject;
  Vector2 cachedDampenedVelocity;
  bool negateImpulse;
  AudioSource audioSource;
  Vector2 cameraLocation;
	int impactForceMultiplier = 7;

	public void Awake() {
		terrainScript = GetComponent<DestructibleTerrainScript>();
    audioSource = GetComponent<AudioSource>();
    cameraLocation = Camera.main.transform.position;
	}

	public void Start () {
		// Loads the emitter prefab from Resources and hands it to the tile's
		// DestructibleTerrainScript.
		terrainScript.SetEmitter((GameObject)Resources.Load("Glass_emitter",typeof(GameObject)));
	}

  public void OnCollisionEnter2D(Collision2D other) {
    if(other.gameObject.GetComponent<Rigidbody2D>() && !other.gameObject.GetComponent<PlayerController>() && !other.gameObject.GetComponent<ItemCrateScript>()) {
      // Reversed relative velocity at 60 percent, used as the hitter's bounce and as the damage
      // direction.
      cachedDampenedVelocity = -other.relativeVelocity*0.6f; //other.relativeVelocity defines magnitude and direction of the collision, so P.N. return opposite direction.
      cachedObject = other.gameObject;

      Rigidbody2D rb = other.gameObject.GetComponent<Rigidbody2D>();

      // Speed 10 with gravity scale 1 gives 10 * 1 * 7 = 70.
      int velocity = Mathf.RoundToInt(rb.velocity.magnitude*rb.gravityScale*impactForceMultiplier);

      // With 70 and a resistance of 2, any condition up to 140 shatters the tile.
      if((velocity)*terrainScript.resistance >= terrainScript.condition) {
        negateImpulse = true;
        // Disabling the collider lets the object pass; its velocity becomes the dampened bounce
        // unless it is kinematic.
        GetComponent<BoxCollider2D>().enabled = false;
        negateImpulse = false;
        if(cachedObject && !cachedObject.GetComponent<Rigidbody2D>().isKinematic) {
          cachedObject.GetComponent<Rigidbody2D>().velocity = cachedDampenedVelocity;
        }
        terrainScript.TakeExplosionDamage(cachedDampenedVelocity, 9999, null);
        cachedObject = null;
        // Plays at the camera position cached in Awake.
        AudioSource.PlayClipAtPoint(audioSource.clip, cameraLocation);

      }	else {
        terrainScript.TakeExplosionDamage(cachedDampenedVelocity, velocity, null);
        cachedObject = null;
      }
    }
  }

}
