/*
 * Drives a bird that walks in hops, pauses and pecks, falls under gravity, and flies off when
 * disturbed. Update alternates walking and pausing on random timers and builds a per-second
 * velocity in amountToMove. It hands one frame of that velocity to Move, which shortens the step
 * with raycasts against collisionMask and sets grounded, hittingWall and hitCeiling for the next
 * Update. Once flying, the bird keeps a fixed launch velocity with collision checks switched off.
 * Explosions replace it with a blood burst, and Start and OnDestroy keep the shared critter count.
 */
using UnityEngine;
using System;

public class BirdScript : AbstractExplosive {
    private float moveX = 6;
    private float moveY = 0;
    private float currentSpeedX;
    private float currentSpeedY;
    private float accelerationX = 10;
    private float accelerationY = -10;
    private float maxSpeedX = 1;
    private float maxSpeedY = 1;
    private float moveDurationX = 4;
    private float moveDurationY = 4;
    private float moveTimerX;
    private float moveTimerY;
    private float pauseTimerX;
    private float pauseTimerY;

    private float dirX = 10;
    private float dirY = 15;
    private float pauseDurationX = 3;
    private float pauseDurationY = 5;
    /// <summary>
    /// Gap kept between the collider edge and surfaces; rays start just outside the box.
    /// </summary>
    private float skin = 0.007f;
    private float gravity = 40;
    private float maxFallSpeed = -8;
    private float hopHeight = 5;
    /// <summary>
    /// Turned off for good once the bird takes off, so a flying bird passes through everything.
    /// </summary>
    private bool useRaycastCollision = true;
    public LayerMask collisionMask;

    private Vector2 centre;
    private Vector2 size;

    private Ray2D ray;
    private RaycastHit2D hit;

    public bool walking = true;
    public bool grounded;
    public bool hittingWall;
    private bool hitCeiling;
    public bool flying;

    private Vector2 amountToMove;
    private Vector2 flyingDirection;

    private GameObject emitter;
    private Animator anim;

    private AudioSource flySFX;

    // Use this for initialization
    void Awake () 
    {
        emitter = (GameObject)Resources.Load("Blood_emitter", typeof(GameObject));
        anim = GetComponent<Animator>();
        flySFX = GetComponent<AudioSource>();
        // Int overload: 1 or 2 seconds.
        moveDurationX = UnityEngine.Random.Range(1,3);
        // Random.Range(-1, 1) gives -1 or 0, and Mathf.Sign(0) is 1, so the bird starts at +10 or
        // -10 with even odds.
        accelerationX = dirX * Mathf.Sign(UnityEngine.Random.Range(-1,1));

    }
    
    // Use this for initialization
	void Start () 
    {
        amountToMove = Vector2.zero;
        flyingDirection = Vector2.up;

        centre = GetComponent<BoxCollider2D>().offset;
        size = GetComponent<BoxCollider2D>().size;

        CritterManager.IncrementCritterCount();
	}
	
	// Update is called once per frame
	void Update () 
    {
        if (walking)
        {
            if (moveTimerX >= moveDurationX)
            {
                this.moveTimerX = 0;
                accelerationX = dirX * Mathf.Sign(UnityEngine.Random.Range(-1, 1));
                // Walks last 1 or 2 seconds and pauses 1 to 4, since the int overload excludes the
                // top value.
                moveDurationX = UnityEngine.Random.Range(1, 3);
                pauseDurationX = UnityEngine.Random.Range(1, 5);
                walking = false;
                if (UnityEngine.Random.value > 0.3f)
                {
                    this.anim.SetTrigger("peck");
                }

            }
            else
            {

                moveTimerX += Time.deltaTime;

                if (Mathf.Abs(currentSpeedX) > maxSpeedX)
                {
                    currentSpeedX = maxSpeedX * Mathf.Sign(currentSpeedX);
                }

                if (hittingWall)
                {
                    // Against a wall the acceleration flips to oppose the current speed.
                    accelerationX = dirX * -Mathf.Sign(currentSpeedX);
                }

                // The target 6 is constant, so a negative acceleration drives the speed down, and
                // the cap above keeps it within ±1.
                currentSpeedX = IncrementTowards(currentSpeedX, moveX, accelerationX);

                amountToMove.x = currentSpeedX;
            }

        }
        else
        {
            // While flying the pause timer stops, so the bird never returns to walking.
            if (!flying)
            {
                amountToMove.x = 0;
                if (pauseTimerX >= pauseDurationX)
                {
                    this.pauseTimerX = 0;
                    walking = true;
                }
                else
                {
                    pauseTimerX += Time.deltaTime;
                }
            }
        }


        if (!flying)
        {
            // grounded comes from the previous frame's Move, so a moving bird on the ground gets
            // an upward speed of 5, which gravity of 40 per second pulls back down.
            if (grounded && amountToMove.x != 0)
            {
                amountToMove.y = this.hopHeight;
            }
        }

        if (!grounded && !flying)
        {
            amountToMove.y -= gravity * Time.deltaTime;
        }
        

        


        // Limits falls to 8 units per second.
        if (amountToMove.y < maxFallSpeed)
        {
            amountToMove.y = maxFallSpeed;

        }

        if (hitCeiling && amountToMove.y > 0)
        {
            amountToMove.y = 0;
        }
        if (flying)
        {
            this.useRaycastCollision = false;
            // The launch velocity from SetFlyingDirection replaces everything computed above,
            // every frame.
            amountToMove = flyingDirection;
        }

        // The sprite faces the direction of horizontal movement; zero movement leaves it as it is.
        this.Flip(amountToMove.x);
        Move(amountToMove * Time.deltaTime);
        
    }

    private void Move(Vector2 moveAmount)
    {
        float moveAmountY = moveAmount.y;
        float moveAmountX = moveAmount.x;

        Vector2 oldPosition = transform.position;
        bool hittingWall = false;
        grounded = false;
        hitCeiling = false;

        if (useRaycastCollision)
        {
            // Vertical pass: three rays at the left edge, centre and right edge cast up or down by
            // the step plus skin, and the first hit trims the step and sets grounded or
            // hitCeiling.
            for (int i = 0; i < 3; i++)
            {
                float directionOfMove = Mathf.Sign(moveAmountY);
                float originX = oldPosition.x + centre.x - (size.x / 2) + ((size.x / 2) * i);
                float originY = oldPosition.y + centre.y + ((size.y / 2) * directionOfMove);

                ray = new Ray2D(new Vector2(originX, originY +((skin) * Mathf.Sign(directionOfMove))), new Vector2(0, directionOfMove));
                Debug.DrawRay(ray.origin, ray.direction);
                hit = Physics2D.Raycast(ray.origin, new Vector2(0, directionOfMove), Mathf.Abs(moveAmountY) + skin, collisionMask);
                
                if (hit)
                {
                    float hitDist = Vector2.Distance(ray.origin, hit.point);
                    if (hitDist > skin)
                    {
                        // Moves the hit distance plus half the skin; within the skin the vertical
                        // step is cancelled.
                        moveAmountY = hitDist * directionOfMove + skin * directionOfMove * .5f;
                    }
                    else
                    {
                        moveAmountY = 0;
                    }

                    if (directionOfMove > 0)
                    {
                        hitCeiling = true;
                    }
                    else
                    {
                        grounded = true;
                    }
                    break;
                }
            }

            for (int i = 0; i < 3; i++)
            {
                float directionOfMove = Mathf.Sign(moveAmountX);
                if (moveAmountX == 0)
                {
                    // With no horizontal movement the rays still probe the side the bird faces,
                    // taken from localScale.x.
                    directionOfMove = this.transform.localScale.x;
                }
                float originX = oldPosition.x + centre.x + ((size.x / 2) * directionOfMove);
                // Three rays at the bottom, middle and top of the leading side.
                float originY = oldPosition.y + centre.y - (size.y / 2) + ((size.y / 2) * i);

                ray = new Ray2D(new Vector2(originX, originY), new Vector2(directionOfMove, 0));
                Debug.DrawRay(ray.origin, ray.direction.normalized);
                hit = Physics2D.Raycast(ray.origin, new Vector2(directionOfMove, 0), Mathf.Abs(moveAmountX) + skin, collisionMask);
                if (hit)
                {
                    float hitDist = Vector2.Distance(ray.origin, hit.point);
                    if (hitDist > skin)
                    {
                        // Stops 0.005 units short of the wall.
                        moveAmountX = hitDist * directionOfMove - .005f * directionOfMove;
                    }
                    else
                    {
                        moveAmountX = 0;
                    }
                    hittingWall = true;
                    break;
                }
                else
                {
                    hittingWall = false;
                }
            }


            // The field takes the result of the horizontal pass so the next Update can turn the
            // bird around.
            if (hittingWall)
            {
                this.hittingWall = hittingWall;
            }
            else
            {
                this.hittingWall = false;
            }


            // A last ray along the combined step catches corners the straight rays missed; a hit
            // counts as landing and cancels the vertical step.
            if (!grounded && !hittingWall && !hitCeiling)
            {
                Vector2 dir = new Vector2(moveAmountX, moveAmountY);
                Vector2 origin = new Vector2(oldPosition.x + centre.x + ((size.x / 2) * Mathf.Sign(moveAmountX)), oldPosition.y + centre.y + ((size.y / 2) * Mathf.Sign(moveAmountY)));
                ray = new Ray2D(origin, dir.normalized);

                if (Physics2D.Raycast(ray.origin, ray.direction, Mathf.Sqrt((moveAmountX * moveAmountX) + (moveAmountY * moveAmountY)), collisionMask))
                {

                    grounded = true;
                    moveAmountY = 0;
                }

            }
            
        }

        Vector2 finalTransform = new Vector2(moveAmountX, moveAmountY);

        transform.Translate(finalTransform);

    }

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

    /// <summary>
    /// Mirrors the sprite by negating the x scale.
    /// </summary>
    public void Flip()
    {
        transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);

    }
    public void Flip(float dX)
    {
        if (dX != 0)
        {
            // Sets the x scale to exactly +1 or -1.
            transform.localScale = new Vector3(Mathf.Sign(dX), transform.localScale.y, transform.localScale.z);

        }
    }

    public override void TakeExplosionDamage(Vector2 direction, int damage, BombScript explosionSource)
    {
        emitter = (GameObject)Instantiate(emitter, transform.position, transform.rotation);

        emitter.GetComponent<DebrisScript>().StartBurst();

        Destroy(gameObject);
    }

    public void OnTriggerEnter2D(Collider2D col)
    {

        // A bomb always triggers take-off, even mid-flight, which picks a new direction and
        // replays the sound; a player scares only a bird that is not yet flying.
        if (col.gameObject.GetComponent<BombScript>() || 
            (col.gameObject.GetComponent<PlayerController>() && !flying))
        {
            flying = true;
            this.SetFlyingDirection();
            this.flySFX.Play();
        }
    }


    private void SetFlyingDirection()
    {
        // Horizontal speed is ±7.5, following the last walking direction (+ when speed is zero),
        // and vertical speed a random 4.5 to 9.
        this.flyingDirection.x = Mathf.Sign(currentSpeedX) * dirY / 2;
        this.flyingDirection.y = dirY * UnityEngine.Random.Range(0.3f, 0.6f);

        anim.SetBool("flying", flying);
    }

    public void OnDestroy(){
        CritterManager.DecrementCritterCount();
    }

}
