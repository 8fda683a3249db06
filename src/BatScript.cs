/*
 * Drives a bat that hangs from a ceiling until a bomb or player enters its trigger, then flies in
 * short random bursts around its starting point. Each axis has its own timer. When a timer expires
 * the bat picks a new random acceleration, or turns back once it strays past maxDistance, with a
 * small chance of heading home to perch. A bat whose ceiling tile is gone takes off by itself.
 * Explosions replace it with a blood burst, and Start and OnDestroy keep the shared critter count.
 */
using UnityEngine;
using System;

public class BatScript : AbstractExplosive {
    private float moveX = 6;
    private float moveY = 6;
    private float currentSpeedX;
    private float currentSpeedY;
    private float accelerationX = 10;
    private float accelerationY = 10;
    private float maxSpeedX = 2;
    private float maxSpeedY = 2;
    private float moveDurationX = 2;
    private float moveDurationY = 2;
    private float moveTimerX;
    private float moveTimerY;
    private float minDuration = 0.25f;
    private float maxDuration = 0.5f;

    private float dirX = 10;
    private float dirY = 10;
    /// <summary>
    /// Distance from startingPoint on each axis beyond which new accelerations point back toward
    /// it.
    /// </summary>
    private float maxDistance = 2;
    private float errorMargin = 0.001f;
    public Vector2 startingPoint;
    public LayerMask collisionMask;

    private Vector2 centre;
    private Vector2 size;

    private Ray2D ray;
    private RaycastHit2D hit;

    public bool flying;
    public bool homewardBound;

    private Vector2 amountToMove;
    /// <summary>
    /// Checked at each axis timer expiry; only a bat with a ceiling tile can start flying home to
    /// perch.
    /// </summary>
    private float perchChance = 0.03f;

    public GameObject ceilingTile;
    private GameObject emitter;
    private Animator anim;

    private AudioSource squeekSFX;

    // Use this for initialization
    void Awake()
    {
        // The loaded prefab is replaced by its spawned instance when the bat explodes.
        emitter = (GameObject)Resources.Load("Blood_emitter", typeof(GameObject));
        anim = GetComponent<Animator>();
        squeekSFX = GetComponent<AudioSource>();

        moveDurationX = UnityEngine.Random.Range(minDuration, maxDuration);
        // Random.Range with ints returns -1 or 0, and Mathf.Sign(0) is 1, so the acceleration is
        // +10 or -10 with even odds.
        accelerationX = dirX * Mathf.Sign(UnityEngine.Random.Range(-1, 1));
        moveDurationY = UnityEngine.Random.Range(minDuration, maxDuration);
        accelerationY = dirY * Mathf.Sign(UnityEngine.Random.Range(-1, 1));

        // Looked up once here; only a tile within 0.5 units straight above the starting spot
        // counts.
        ceilingTile = SetCeilingTile();

        anim.SetBool("flying", this.flying);
    }

    // Use this for initialization
    void Start()
    {
        amountToMove = Vector2.zero;

        centre = GetComponent<BoxCollider2D>().offset;
        size = GetComponent<BoxCollider2D>().size;
        // Homing and perching both return to this world position.
        this.startingPoint = transform.position;

        CritterManager.IncrementCritterCount();
    }

    // Update is called once per frame
    void Update()
    {

        if (flying)
        {
            if (moveTimerX >= moveDurationX)
            {
                this.moveTimerX = 0;
                // Once homewardBound is set, the axis timers stop advancing, so only the homing
                // branch below moves the bat until it perches.
                if (!homewardBound && UnityEngine.Random.value <= perchChance && this.ceilingTile != null)
                {
                    this.homewardBound = true;
                }
                else
                {
                    if (Mathf.Abs(transform.position.x - startingPoint.x) < maxDistance && !homewardBound)
                    {

                        accelerationX = dirX * Mathf.Sign(UnityEngine.Random.Range(-1, 1));


                    }
                    else
                    {
                        // Points the acceleration back toward the start; a bat 3 units right of it
                        // gets -10.
                        accelerationX = dirX * -Mathf.Sign(transform.position.x - startingPoint.x);
                    }
                    moveDurationX = UnityEngine.Random.Range(minDuration, maxDuration);

                }
            }
            else 
            {
                if (!this.homewardBound)
                {
                    moveTimerX += Time.deltaTime;

                    // Speed is capped before the next increment, so one frame can carry it
                    // slightly past maxSpeedX.
                    if (Mathf.Abs(currentSpeedX) > maxSpeedX)
                    {
                        currentSpeedX = maxSpeedX * Mathf.Sign(currentSpeedX);
                    }

                    // The target is a constant 6, so the sign of the acceleration decides whether
                    // speed rises or falls.
                    currentSpeedX = IncrementTowards(currentSpeedX, moveX, accelerationX);

                    this.amountToMove.x = currentSpeedX;
                }
            }

            if (moveTimerY >= moveDurationY)
            {
                this.moveTimerY = 0;
                if (!homewardBound && UnityEngine.Random.value <= perchChance  && this.ceilingTile != null)
                {
                    this.homewardBound = true;
                }
                else
                {
                    if (Mathf.Abs(transform.position.y - startingPoint.y) < maxDistance && !homewardBound)
                    {

                        accelerationY = dirY * Mathf.Sign(UnityEngine.Random.Range(-1, 1));


                    }
                    else
                    {
                        accelerationY = dirY * -Mathf.Sign(transform.position.y - startingPoint.y);
                    }
                    moveDurationY = UnityEngine.Random.Range(minDuration, maxDuration);

                }
            }
            else
            {
                if (!this.homewardBound)
                {
                    moveTimerY += Time.deltaTime;

                    if (Mathf.Abs(currentSpeedY) > maxSpeedY)
                    {
                        currentSpeedY = maxSpeedY * Mathf.Sign(currentSpeedY);
                    }

                    currentSpeedY = IncrementTowards(currentSpeedY, moveY, accelerationY);
                    if (Mathf.Abs(transform.position.y - startingPoint.y) >= maxDistance)
                    {
                        currentSpeedY = -currentSpeedY;
                    }
                    this.amountToMove.y = currentSpeedY;
                }
            }
        }

        if (flying)
        {
            if (this.homewardBound)
            {
                // Moves straight toward the start at maxSpeedX units per second, ignoring the
                // per-axis speeds.
                transform.position = Vector2.MoveTowards(transform.localPosition, this.startingPoint, maxSpeedX * Time.deltaTime);
                if (Vector2.Distance(transform.localPosition, this.startingPoint) <= this.errorMargin)
                {
                    Perch();
                }
            }
            else
            {
                Move(amountToMove * Time.deltaTime);
            }
        }
        else
        {
            if ( !this.ceilingTile )
            {
                this.flying = true;
                this.anim.SetBool("flying", flying);
            }
        }
        
        
    }

    private void Move(Vector2 moveAmount)
    {
        float moveAmountY = moveAmount.y;
        float moveAmountX = moveAmount.x;

        Vector2 finalTransform = new Vector2(moveAmountX, moveAmountY);
       
        transform.Translate(finalTransform);

        
    }

    /// <summary>
    /// Steps current toward target by acc times the frame time and stops at target rather than
    /// passing it. A negative acc steps away from target instead: from 0 toward 6 with acc -10 and
    /// a 0.02 second frame, it returns -0.2.
    /// </summary>
    float IncrementTowards(float current, float target, float acc)
    {
        if (current == target)
        {
            return current;
        }
        else
        {
            float dir = Mathf.Sign(target - current);
            current += acc * Time.deltaTime * dir;
            return (dir == Mathf.Sign(target - current)) ? current : target;
        }
    }


    public override void TakeExplosionDamage(Vector2 direction, int damage, BombScript explosionSource)
    {
        // The burst plays at the bat's position before the bat is destroyed; the emitter needs a
        // DebrisScript.
        emitter = (GameObject)Instantiate(emitter, transform.position, transform.rotation);

        emitter.GetComponent<DebrisScript>().StartBurst();

        Destroy(gameObject);
    }

    public void OnTriggerEnter2D(Collider2D col)
    {

        if (col.gameObject.GetComponent<BombScript>() || col.gameObject.GetComponent<PlayerController>())
        {
            // Only a perched bat reacts: it takes off and squeaks once.
            if ( !flying)
            {
                this.flying = true;
                this.anim.SetBool("flying", flying);
                this.squeekSFX.Play();
            }

        }
    }

    private GameObject SetCeilingTile()
    {
        ray = new Ray2D(this.transform.localPosition, new Vector2(0, 1));
        // Casts 0.5 units upward against collisionMask from the bat's local position.
        hit = Physics2D.Raycast(ray.origin, ray.direction, 0.5f, collisionMask);
        if (hit && hit.collider.gameObject)
        {

            return hit.collider.gameObject;
        }
        else
        {
            return null;
        }
    }

    private void Perch()
    {
        homewardBound = false;
        // Without a ceiling tile the bat keeps flying after reaching the start, so it lands only
        // where something is above it.
        if (this.ceilingTile != null)
        {
            flying = false;
            transform.localPosition = this.startingPoint;
            anim.SetBool("flying", flying);
        }
    }

    public void OnDestroy(){
        CritterManager.DecrementCritterCount();
    }
}
