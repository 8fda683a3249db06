using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BombScript : AbstractExplosive
{
    protected string hazardName = "bomb"; // name of hazard
    public int specialIndex; // special bomb index (corresponds to the bomb bank index)
    protected float timeToDetonate = 2.0f; // countdown time before detonation
    protected float cooldownTime = 2.5f; // time before bomb can be used again after initial use
    public int setSize = 2; // number of bombs in the bomb set containing this bomb
    public int blastPower = 50; // multiplier for magnitude of explosive force
    protected BlastScript blast; // blast object (particle effect)
    protected Collider2D bombCollider; // collider component
    protected Rigidbody2D body; // rigidbody component
    protected SpriteRenderer sprite; // sprite object
    protected AudioSource audioSource; // audio source component
    protected Animator anim; // animator component
    protected ParticleSystem sparksEmitter; // particle effect component
    public GameObject player; // the player controlling the bomb
    protected float defaultGravityScale = 1.0f; // starting gravity scale of rigidbody

    public bool hitLines = true; // show the hit lines (for debugging)
    private List<Collider2D> hits; // all game objects within the bomb's blast radius

    protected float blastRadius; // radius of bomb's destructive radius
    protected bool fuseStarted; // boolean to check if timer on bomb has started
    public bool thrown; // check if bomb was thrown
    protected bool justThrown; // boolean to check if bomb just thrown (checks immediate fly range of
    public float yHop = 10.0f; // neutral throw's y-axis upward force
    protected Vector2 throwPower; // force applied on bomb throw
    public Vector2 neutralThrowAngle; // direction of bomb when thrown neutrally
    protected float fuseTimer; // counter for bomb's fuse 
    public bool exploded; // boolean for bomb's explosive state
    public bool enableSprite; // whether to enable the sprite display

    protected Color lerpColor = Color.red; // the color to lerp towards
    protected float defaultLerpColorRate = 0.006f; // default rate at which to lerp towards a color
    protected float lerpColorRate; // current rate at which to lerp towards a color
    
    public LayerMask explodable; // bomb's explodable layers

    protected bool touchedGround; // whether the bomb has hit the ground yet
    private int numHits; // number of times bomb has collided with walls/obstructions (max 2)

    protected AudioSource throwSFXSource; // source for the throw sound effect
    public AudioClip throwSFX; // the sound effect to use when throwing a bomb
    protected AudioSource cameraAudioSource; // audio source for all bombs (so explosions can still be heard when bomb is destroyed)
	
	private float fadeRate = 5.0f;

    // Awake is called when the script instance is being loaded
    public virtual void Awake()
    {
        BombCounterScript.IncrementBombCount(); // increment the number of bombs out on the field at the start
        if (GetComponent<Animator>()) {
			anim = GetComponent<Animator>();
		}
        sprite = GetComponent<SpriteRenderer>();
        sprite.enabled = enableSprite;

        blast = GetComponentInChildren<BlastScript>();
        blastRadius = blast.GetComponent<CircleCollider2D>().radius;
        blast.enabled = false;
        bombCollider = GetComponent<CircleCollider2D>();
        body = GetComponent<Rigidbody2D>();
        audioSource = GetComponent<AudioSource>();
        audioSource.pitch = audioSource.pitch + Random.Range(-0.1f, 0.2f); // add random audio pitch tweak
        throwSFXSource = AddAudio(throwSFX, false, false, 0.2f);
        throwSFXSource.spatialBlend = 0.0f;
        throwSFXSource.pitch = 1.5f;
        if (GetComponentInChildren<ParticleSystem>()) {
            sparksEmitter = GetComponentInChildren<ParticleSystem>();
        }
        if (Camera.main.GetComponent<AudioSource>()) {
            cameraAudioSource = Camera.main.GetComponent<AudioSource>();
        } else {
            Debug.LogError("Camera is missing CamShakeSimple script");
            cameraAudioSource = GetComponent<AudioSource>(); // make sure sound is added to bomb audio source instead
        }
        SetUpBomb();
    }

    // Start is called just before any of the Update methods is called the first time.
    public virtual void Start()
    {
        hits = new List<Collider2D>();
		StartCoroutine(FadeIn());
    }

    // Update is called every frame, if the MonoBehaviour is enabled.
    public virtual void Update()
    {
        if (hitLines) {
            DrawHitLines();
        }
        if (fuseStarted && !GameManagerScript.paused) {
            CountdownFuse();
        }
    }

    // TakeExplosionDamage determines what to do when an explosion has been detected (to set off the bomb)
    public override void TakeExplosionDamage(Vector2 dir, int dmg, BombScript explosionSource)
    {
        if (!exploded) { // explode and destroy bomb!
            StartCoroutine(Explode());
        }
    }

    // TakeCrushDamage determines what to do when the bomb is crushed
    public virtual void TakeCrushDamage()
    {
        if (!exploded) { // explode and destroy bomb!
            StartCoroutine(Explode());
        }
    }

    // Cook detonates the bomb
    public virtual void Cook(GameObject p = null)
    {
        if (anim) {
            anim.SetBool("started", true);
        }
        if (sparksEmitter) {
            sparksEmitter.Play();
        }
        sprite.enabled = true;
        fuseTimer = timeToDetonate;
        if (p) {
            player = p;
        }
        fuseStarted = true;
    }

    // Throw determines what to do when the bomb is thrown
    public virtual void Throw(Vector2 aimDir)
    {
        try {
            if (bombCollider) {
                bombCollider.enabled = true;
            }
            if (body) {
                body.isKinematic = false;
            }
            Vector3 originalParentScale = transform.localScale;
            if (transform.parent) {
                originalParentScale = transform.parent.localScale;
                transform.parent = null; // detach instance from it's previous parent
                transform.localScale = new Vector3(1, 1, 1);
            }
            throwSFXSource.Play();
            GetComponent<Rigidbody2D>().velocity = new Vector2(aimDir.x * throwPower.x, aimDir.y * throwPower.y);
            transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, Mathf.Atan2(GetComponent<Rigidbody2D>().velocity.y, GetComponent<Rigidbody2D>().velocity.x) * Mathf.Rad2Deg));
            int angle = 0;
            if (Mathf.Abs(transform.eulerAngles.z) >= 360.0f) {
                angle = (int) Mathf.Abs(transform.eulerAngles.z) % 360;
            } else {
                angle = (int) Mathf.Abs(transform.eulerAngles.z);
            }
            if (angle < 90 || angle > 270) {
                if (originalParentScale.x > 0) {
                    transform.localScale = new Vector3(transform.localScale.x, 1.0f, transform.localScale.z);
                } else {
                    transform.localScale = new Vector3(transform.localScale.x, -1.0f, transform.localScale.z);
                }
            } else if (angle > 90 && angle < 270) {
                if (originalParentScale.x < 0) {
                    transform.localScale = new Vector3(transform.localScale.x, -1.0f, transform.localScale.z);
                } else {
                    transform.localScale = new Vector3(transform.localScale.x, 1.0f, transform.localScale.z);
                }
            } else {
                transform.localScale = new Vector3(transform.localScale.x, originalParentScale.x, transform.localScale.z);
            }
            thrown = true;
            justThrown = true;
            StartCoroutine(TransitionFromJustThrown());
        } catch (UnityException e) {
            Debug.Log(e.Message + " HUH!?");
        }
    }

    // TransitionFromJustThrown returns from the just thrown state
    protected IEnumerator TransitionFromJustThrown()
    {
        yield return new WaitForSeconds(0.2f);
        justThrown = false;
    }

    // Explode determines what to do when the bomb explodes
    public virtual IEnumerator Explode()
    {
        if (!exploded) {
            exploded = true;
            GetComponent<Rigidbody2D>().isKinematic = true; // disable rigidbody
            blast.enabled = true; // shows blast sprite effect
            sprite.enabled = false; // disables original sprite
            blast.Explode();
            bool playedSFX = false;
            if (Camera.main.GetComponent<CamShakeSimple>()) {
                Camera.main.GetComponent<CamShakeSimple>().Shake();
            }
            yield return new WaitForSeconds(0.12f);
            if (GameManagerScript.GetNumRecentExplosions() <= 4) {
                audioSource.pitch = audioSource.pitch * Time.timeScale;
                audioSource.Play();
                GameManagerScript.IncrementNumRecentExplosions();
                playedSFX = true;
            }
            bombCollider.enabled = false;
            DetermineObjectsInRadius(); // calculate objects within blast radius when the bomb explodes
            SendExplosionMessages(); // send explosion messages to all objects in blast radius
            if (sparksEmitter) {
                sparksEmitter.Stop();
            }
            GetComponentInChildren<BlastScript>().GetComponent<SpriteRenderer>().enabled = true; // enable the main blast sprite display
            yield return new WaitForSeconds(0.3f);
            blast.SetSpriteRendererEnable(false); // disable the blast sprite display
            if (playedSFX) {
                GameManagerScript.DecrementNumRecentExplosions();
            }
            BombCounterScript.DecrementBombCount(); // decrement the number of bombs in the field once bomb explodes
            Destroy(gameObject, 0.2f);
        }
    }

    // CountdownFuse counts down to the bomb's explosion
    protected virtual void CountdownFuse()
    {
        if (fuseTimer > 0.0f) {
            fuseTimer -= Time.deltaTime;
            lerpColorRate = Time.timeScale * defaultLerpColorRate;
            sprite.material.color = Color.Lerp(sprite.material.color, lerpColor, lerpColorRate);
        } else {
            fuseTimer = 0;
            fuseStarted = false; // prevent method from being called more than once
            if (transform.parent) {
                transform.parent = null; // detach instance from it's previous parent
                transform.localScale = Vector3.one;
            }
            StartCoroutine(Explode());
        }
    }

    // DetermineObjectsInRadius finds all objects within the blastRadius of the bomb
    protected void DetermineObjectsInRadius()
    {
        foreach (Collider2D hitInfo in Physics2D.OverlapCircleAll(transform.position, blastRadius, explodable)) {
            if (hitInfo != null && hits != null) {
                try {
                    hits.Add(hitInfo);
                } catch (UnityException e) {
                    Debug.Log("WTF!? Exception: " + e.Message);
                }
            }
        }
    }

    // DetermineHits checks whether the detected objects are actually valid
    private void DetermineHits()
    {
        Vector2 bombPos = transform.position;
        for (int i = 0; i < hits.Count; i++) {
            Vector2 targetObjPos = hits[i].transform.position;
            RaycastHit2D hit = Physics2D.Raycast(bombPos, (targetObjPos - bombPos));
            if (hits[i].gameObject.GetInstanceID() != hit.collider.gameObject.GetInstanceID() && !RaycastEdges(hits[i])) { // the collider hit in a straight line (from the bomb to the target object) is not the target object, and one of the edges of the target object has not been hit
                hits.RemoveAt(i);
                i--;
            }
        }
    }

    // RaycastEdges checks whether a raycast to any of the edges of a collider is valid
    private bool RaycastEdges(Collider2D col)
    {
        List<Vector2> hitLocations = new List<Vector2>();
        float x = col.transform.position.x;
        float y = col.transform.position.y;
        float horizMagnitude;
        float vertMagnitude;
        if (col as CircleCollider2D) {
            horizMagnitude = vertMagnitude = (col as CircleCollider2D).radius;
        } else {
            horizMagnitude = (col as BoxCollider2D).size.x / 2;
            vertMagnitude = (col as BoxCollider2D).size.y / 2;
        }
        Vector2 bombPos = transform.position;
        Vector2 targetPos;
        Vector2 topLeft = new Vector2((x - horizMagnitude), (y + vertMagnitude));
        Vector2 topRight = new Vector2((x + horizMagnitude), (y + vertMagnitude));
        Vector2 bottomLeft = new Vector2((x - horizMagnitude), (y - vertMagnitude));
        Vector2 bottomRight = new Vector2((x + horizMagnitude), (y - vertMagnitude));
        Vector2 topCenter = new Vector2(x, (y + vertMagnitude));
        Vector2 bottomCenter = new Vector2(x, (y - vertMagnitude));
        Vector2 leftCenter = new Vector2((x - horizMagnitude), y);
        Vector2 rightCenter = new Vector2((x + horizMagnitude), y);
        hitLocations.Add(topLeft);
        hitLocations.Add(topRight);
        hitLocations.Add(bottomLeft);
        hitLocations.Add(bottomRight);
        hitLocations.Add(topCenter);
        hitLocations.Add(bottomCenter);
        hitLocations.Add(leftCenter);
        hitLocations.Add(rightCenter);
        foreach (Vector2 hitLocation in hitLocations) {
            targetPos = hitLocation;
            RaycastHit2D hit = Physics2D.Raycast(bombPos, (targetPos - bombPos));
            Debug.Log("hitObject: " + hit.collider);
            if (hit.collider != null && col.gameObject == hit.collider.gameObject) {
                return true;
            }
        }
        return false;
    }
    
    // SendExplosionMessages determines what to do when a game object is struck by a bomb during explosion
    protected void SendExplosionMessages()
    {
        if (hits != null) {
            foreach (Collider2D hit in hits) {
                if (hit != null && hit.gameObject.GetComponent<AbstractExplosive>() != null) { // the hit object has an AbstractExplosive component
                    int dmg = (int) (blastPower * (1.0f / Vector2.Distance(transform.position, hit.transform.position)));
                    Vector2 dir = hit.gameObject.transform.position - transform.position; // direction of blast push
                    if (hit != null) { // ensure hit object is still available
                        hit.gameObject.GetComponent<AbstractExplosive>().TakeExplosionDamage(dir, dmg, this);
                    }
                }
            }
        }
    }

    // Drop checks what to do when the bomb's thrown state is ongoing but the bomb has to be dropped midway (eg. when forcebomb locks down)
    public virtual void Drop()
    {
        try {
            if (bombCollider) {
                bombCollider.enabled = true;
            }
            if (body) {
                body.isKinematic = false;
            }
            if (transform.parent) {
                transform.parent = null; // detach instance from it's previous parent
                transform.localScale = new Vector3(1, 1, 1);
            }
            GetComponent<Rigidbody2D>().velocity = Vector2.up * -1.0f;
            GetComponent<Rigidbody2D>().gravityScale = defaultGravityScale; // revert to original gravity scale
            transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, Mathf.Atan2(GetComponent<Rigidbody2D>().velocity.y, GetComponent<Rigidbody2D>().velocity.x) * Mathf.Rad2Deg));
            thrown = true;
            justThrown = true;
            StartCoroutine(TransitionFromJustThrown());
        } catch (UnityException e) {
            Debug.Log(e.Message + "Drop() call failed");
        }
    }

    public bool GetSprite()
    {
        return sprite;
    }

    public bool GetSpriteRenderer()
    {
        return GetComponent<SpriteRenderer>();
    }
    
    public bool GetJustThrown()
    {
        return justThrown;
    }
    
    public float GetCooldownTime()
    {
        return cooldownTime;
    }
    
    public int GetSetSize()
    {
        return setSize;
    }
    
    public bool GetThrown()
    {
        return thrown;
    }

    protected void SetTrigger(bool status)
    {
        bombCollider.isTrigger = status;
    }

    // SetUpBomb acts as the constructor; assign initial values to variables here
    protected virtual void SetUpBomb()
    {
        throwPower = new Vector2(20.0f, 20.0f);
        neutralThrowAngle = new Vector2(1.0f, 0.5f);
    }

    // SetPlayer sets the player reference assigned to the bomb
    // (this is used because we are typecasting all bombs to BombScript, so we can't initialize it at Awake(), as we don't know the true identity/type of the bomb at that stage)
    public void SetPlayer(GameObject p)
    {
        player = p;
    }

    // DrawHitLines draws hit lines between the bomb and all game objects in its hits/blast radius
    private void DrawHitLines()
    {
        if (hits == null) {
            Debug.Log("hits null");
        } else {
            foreach (Collider2D hit in hits) {
                if (hit) {
                    Debug.DrawRay(transform.position, hit.transform.position - transform.position, Color.blue);
                }
            }
        }
    }
    
    public float GetTimeToDetonate()
    {
        return timeToDetonate;
    }
    
    public Vector2 GetThrowPower()
    {
        return throwPower;
    }

    public int GetSpecialIndex()
    {
        return specialIndex;
    }
    
    // Add an AudioSource component dynamically
    protected AudioSource AddAudio(AudioClip clip, bool loop, bool playAwake, float vol)
    {
        AudioSource newAudio = gameObject.AddComponent<AudioSource>();
        newAudio.clip = clip;
        newAudio.loop = loop;
        newAudio.playOnAwake = playAwake;
        newAudio.volume = vol;
        newAudio.spatialBlend = 0.0f; // 0.0f means 2D sound 
        return newAudio;
    }
    
    public string GetHazardName()
    {
        return hazardName;
    }
    
    public bool GetExploded()
    {
        return exploded;
    }
    
    public GameObject GetPlayer()
    {
        return player;
    }

    // SetVerticalForce sets the force on the Y axis (useForce = true) or velocity (useForce = false) so bomb moves in that axis
    public virtual void SetVerticalForce(float yForce, bool useForce=false)
    {
        if (useForce) {
            body.AddForce(new Vector2(0.0f, yForce));
        } else {
            body.velocity = new Vector2(body.velocity.x, yForce); // set velocity on the vertical axis
            transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, Mathf.Atan2(GetComponent<Rigidbody2D>().velocity.y, GetComponent<Rigidbody2D>().velocity.x) * Mathf.Rad2Deg));
        }
    }
    
    // SetHorizontalForce sets the force on the X axis (useForce = true) or velocity (useForce = false), so bomb moves in that axis
    public virtual void SetHorizontalForce(float xForce, bool useForce=true)
    {
        if (useForce) {
            body.AddForce(new Vector2(xForce, 0.0f));
        } else {
            body.velocity = new Vector2(xForce, body.velocity.y); // set velocity on the horizontal axis
        }
        transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, Mathf.Atan2(GetComponent<Rigidbody2D>().velocity.y, GetComponent<Rigidbody2D>().velocity.x) * Mathf.Rad2Deg));
    }

    // OnCollisionEnter2D determines what to do when a collision has been detected
    public virtual void OnCollisionEnter2D(Collision2D col)
    {
        if (!col.gameObject.GetComponent<BombScript>()) {
            touchedGround = true;
        }
    }

    // GetTouchedGround returns whether the bomb has touched the ground before (should return true most of the time)
    public bool GetTouchedGround()
    {
        return touchedGround;
    }

    // GetNumHits returns the number of times the bomb has collided with an external object
    public int GetNumHits()
    {
        return numHits;
    }

    // IncrementNumHits increments the number of times the bomb has hit a wall or object and rebounded from it
    public void IncrementNumHits()
    {
        if (numHits < 2) {
            numHits++;
        }
    }

    // FadeIn fades the bomb in to full visibility
    private IEnumerator FadeIn()
    {
		while (sprite.color.a < 1.0f) {
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, sprite.color.a + (fadeRate * Time.deltaTime));
			yield return null;
		}
    }

    // OnDestroy is called when the bomb is destroyed
    public virtual void OnDestroy()
    {
        if (destroyCallback != null) {
            destroyCallback();
        }
    }
    
    // destroyCallback allows whoever instantiates the bomb to do something when it's destroyed
    public System.Action destroyCallback = null;
}
