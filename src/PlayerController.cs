/*
 * Drives one player-controlled character in a 2D Unity game. Each frame, Update reads that
 * player's input axes and buttons (their names end in playerNum) and builds a velocity in
 * amountToMove. It passes one frame's share of that velocity to Move, which shortens it with
 * raycasts against collisionMask and sets the grounded, wall and ceiling flags that the next
 * Update reads. Update also runs a bomb stock of two slots: a throw press cooks a bomb as a child
 * object, a release throws it, and a per-slot cooldown coroutine refills the slot, while any
 * special stock above zero takes the place of the slots until it runs out. Deaths go through Kill
 * or TakeExplosionDamage; both end in a coroutine that reports to the parent GameManagerScript,
 * raises OnDeath and destroys the object two seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerController : AbstractExplosive {

    // event definition
    public delegate void PlayerDeathAction(int p);

    /// <summary>
    /// Raised from KillCoroutine or ExplosionKill with the dying player's number, after the life
    /// loss has been reported to the game manager.
    /// </summary>
    public static event PlayerDeathAction OnDeath;
    

    public float playerAcceleration = 30f;
    public LayerMask collisionMask;
    /// <summary>
    /// Suffix for every input name, so player 2 reads "Jump_2", "Throw_2" and so on; it is sent
    /// one-based to the game manager except in DecrementLife, which gets playerNum-1.
    /// </summary>
    public int playerNum = 1;
    /// <summary>
    /// Cleared by the first death coroutine to run, which makes any later death call do nothing.
    /// </summary>
    public bool alive = true;
    public float invincibilityTime = 2;  // * * set invincibiliyt time on respawn * *
    public bool panicEnabled = false;

    private bool grounded;

    /// <summary>
    /// Horizontal speeds in units per second before the panic multiplier; runSpeed is used while
    /// Grab is held.
    /// </summary>
    private const float defaultSpeed = 6;
    private const float runSpeed = 8;
    private float currentSpeed;
    private float targetSpeed;
    /// <summary>
    /// Horizontal speed given by a wall kick, always aimed away from the last wall touched.
    /// </summary>
    private float wallJumpHorizontalForce = 11;

    /// <summary>
    /// Velocity in units per second; Move receives it multiplied by Time.deltaTime, so y = -8 moves
    /// 0.16 units in a 0.02 s frame.
    /// </summary>
    private Vector2 amountToMove;

    private float horizAxis;

    public bool invincible = false;
    private bool exploded = false;
    /// <summary>
    /// Size of stockReady and coolDownRoutines, which Start allocates from it, so it has to be set
    /// before Start runs.
    /// </summary>
    private int maxBombs = 2;
    /// <summary>
    /// One flag per bomb slot: false from the throw press until that slot's Cooldown coroutine
    /// finishes.
    /// </summary>
    private bool[] stockReady;
    /// <summary>
    /// Slot picked by BombReady on the last throw press, or -1 when no slot was ready.
    /// </summary>
    private int nextBombIndex;
    /// <summary>
    /// Coroutine objects kept so SetAllCooldown can stop or start every slot's cooldown at once.
    /// </summary>
    private IEnumerator[] coolDownRoutines;
    private bool canCook = true;
    private bool canThrow = false;
    /// <summary>
    /// True while the right stick is off centre; it blocks facing flips and wall kicks and gives
    /// the right stick priority over the left stick for aiming.
    /// </summary>
    private bool aimingRS = false;
    private Vector2 aimDirection;

    /// <summary>
    /// While jump is held, the upward velocity is reset to jumpRate each frame for at most
    /// jumpLimit seconds; at 60 fps that is about nine frames of lift before gravity takes over.
    /// </summary>
    private float jumpRate = 8;
    private float jumpLimit = 0.15f;
    private bool canWallJump = false;
    private bool jumping = false;
    private bool hitCeiling = false;
    private float jumpCounter;
    private bool hittingWall;
    /// <summary>
    /// Downward speed is clamped at this value each frame, so a fall never goes faster than 8 units
    /// per second.
    /// </summary>
    private int maxFallSpeed = -8;
    private float defaultGravity = 40f;
    /// <summary>
    /// Set to 0 by DisableGravity and back to defaultGravity by EnableGravity.
    /// </summary>
    public float gravity = 40f;

    private BoxCollider2D box;
    /// <summary>
    /// Size and offset of the box collider, read once in Start; Move builds every ray origin from
    /// them.
    /// </summary>
    private Vector2 size;
    private Vector2 centre;
    private const float skin = .007f; //** Important to keep in mind! If the skin is too smal it will cause the player to fall through the floor**
    /// <summary>
    /// Grace window in seconds after a wall contact, during which a jump press still counts as a
    /// wall kick.
    /// </summary>
    private const float justTouchedWallLimit = 0.08f;
    private Ray2D ray;
    private RaycastHit2D hit;
    /// <summary>
    /// Circle colliders on the same object, switched on only when the player is blown up and
    /// becomes a physics body.
    /// </summary>
    private CircleCollider2D[] deathColliders;

    private bool sticking;
    private float justTouchedWallCounter = 0;
    /// <summary>
    /// Facing-based sign of the side the last wall was on: +1 or -1, copied from localScale.x.
    /// </summary>
    private float sideOfLastWallTouched;
    public GameObject dustEffect;
    private GameObject[] dustEffectPool;
    /// <summary>
    /// Number of dust effect objects made ahead of time; a jump or wall kick finds no effect to
    /// play when all five are busy.
    /// </summary>
    private const int _dustEffectPoolSize= 5;

    public GameObject bomb;
    /// <summary>
    /// Bomb currently held by this player, parented to its transform; null once thrown or dropped.
    /// </summary>
    private GameObject bombClone;
    /// <summary>
    /// Prefab that bomb held when Awake ran.
    /// </summary>
    private GameObject defaultBomb;
    private GameObject specialBomb;
    /// <summary>
    /// Special bombs left; while above zero, throws use specialBomb and the normal slots are not
    /// touched.
    /// </summary>
    private int specialStock = 0;
    private MeleeAttack attackArea;
    private ArmAimer arm;
    private GameManagerScript gameManager;
    private SpriteRenderer rend;
    private GameObject emitter;
    private int numStickyBombs = 0;
    private Color defaultColor;
    private AudioSource audioSource;
    private AudioSource cameraAudioSource;

    public AudioClip[] deathMeows;
    public AudioClip wallKickSFX;
    public AudioClip jumpSFX;

    /// <summary>
    /// Point where KillCoroutine plays the death sound; it falls back to the origin when the main
    /// camera has no CamShakeSimple.
    /// </summary>
    Vector3 cameraLocation;

    Animator anim;

    void Awake()
    {
        rend= GetComponent<SpriteRenderer>();
        audioSource = GetComponent<AudioSource>();
        defaultColor = rend.color;
        anim = GetComponent<Animator>();
        // Loaded as a prefab here; each death coroutine replaces it with the instance it spawns.
        emitter = (GameObject)Resources.Load("Rainbow_emitter", typeof(GameObject));

        defaultBomb = bomb;

        // Awake assumes Camera.main exists; the checks only cover missing components on it.
        if (Camera.main.GetComponent<CamShakeSimple>()) {
            cameraLocation = Camera.main.transform.position;
        }
        else {
            Debug.LogError("Camera is missing CamShakeSimple script.");
            cameraLocation = Vector3.zero;
        }
        if (Camera.main.GetComponent<AudioSource>()) {
            cameraAudioSource = Camera.main.GetComponent<AudioSource>();
        }
        else {
            Debug.LogError("Camera is missing Audiosource component.");
            // Without a camera audio source, jump and wall kick sounds play from the player's own
            // source.
            cameraAudioSource = GetComponent<AudioSource>();
        }
        
    }

    void Start()
    {
        box = GetComponent<BoxCollider2D>();
        size = box.size;
        centre = box.offset;

        attackArea = GetComponentInChildren<MeleeAttack>();
        arm = GetComponentInChildren<ArmAimer>();
        // The game manager has to be on a parent object; Start and most stock and death calls use
        // it directly.
        gameManager = GetComponentInParent<GameManagerScript>();

        // Players made before the match starts stay invisible until something enables the renderer
        // again.
        if (!gameManager.GetGameStarted()) {
            rend.enabled = false;
        }

        SetCircleColliders();
        // The pool is parented to the game manager, so it stays apart from the player's own
        // movement and scale.
        LoadDustEffectPool();

        jumpRate = 8;
        jumping = false;

        stockReady = new bool[maxBombs];
        coolDownRoutines = new IEnumerator[maxBombs];
        // Every slot starts ready, and the game manager is told the count, 2 at the start.
        SetStockReady(maxBombs, true);
        // Only builds the coroutine objects; none runs until a throw or SetAllCooldown(true)
        // starts it.
        InitializeCooldownRoutines();

        if (gameManager) {
            gameManager.SetBombStock(playerNum, GetBombReadyCount());
        }
    }

    void Update()
    {
        if(!GameManagerScript.paused && alive) {
            if(Mathf.Abs(currentSpeed) > 0) {
                anim.SetBool("running", true);
            }
            else {
                anim.SetBool("running", false);
            }
            // The dive animation starts at 7.6 units per second, so it only shows while Grab is
            // held (run speed 8) or panic raises the walk speed to 7.8.
            anim.SetBool("atDiveSpeed", (Mathf.Abs(currentSpeed) >= runSpeed - .4f));
        }
        else {
            anim.SetBool("running", false);
        }

        if(!GameManagerScript.paused && alive) {
            // hittingWall comes from the previous frame's Move; stopping both speeds keeps the
            // player from pushing back into the wall.
            if (hittingWall) {
            targetSpeed = 0;
            currentSpeed = 0;
            }
        
        

            if(!GameManagerScript.paused && !exploded) {

                //if we aren't sticking to the wall we're allowed to move from player inputs
                if (!sticking) {
                    float originalSpeed = defaultSpeed;
                    float panicMult = 1;

                    if (panicEnabled) {
                        panicMult = 1.3f;
                    }
                    
                    //if the player presses grab (bumpers) then we run 
                    if(Input.GetButton("Grab_"+playerNum)) {
                        originalSpeed = runSpeed; 
                    }
                    
                    // With Grab held, panic on and the stick fully tilted, the target is 1 * 8 *
                    // 1.3 = 10.4 units per second.
                    targetSpeed = Input.GetAxis("Horizontal_"+playerNum)*originalSpeed *panicMult;
                    // Speed eases toward the target at playerAcceleration per second instead of
                    // jumping to it.
                    currentSpeed = IncrementTowards(currentSpeed, targetSpeed, playerAcceleration);
                }

                if(targetSpeed > 0) {
                    Vector3 scale= transform.localScale;
                    // The player turns to face the input direction except while aiming with the
                    // right stick, stuck to a wall or in a melee attack.
                    if(scale.x < 0 && !aimingRS && !sticking && !attackArea.attacking) Flip();
                }
                if(targetSpeed < 0) {
                    Vector3 scale= transform.localScale;
                    if(scale.x > 0 && !aimingRS && !sticking && !attackArea.attacking) Flip();
                }
            }

            //count down the time the player touched a wall so we can stop them from running into the wall if they jump right after; 
            if(justTouchedWallCounter > 0) {
                justTouchedWallCounter -=Time.deltaTime;
            }
            else {
                justTouchedWallCounter =0;
            }

            //allow the player to wall jump if they are hitting the wall while not grounded
            if(!grounded && hittingWall || (sticking || justTouchedWallCounter >0)) {
                canWallJump = true;
            }
            else {
                canWallJump = false;
            }

            //regular jump
            if (grounded) {
                // Touching ground ends any jump in progress and resets the hold timer for the next
                // one.
                jumping = false;
                jumpCounter = 0;
                if(Input.GetButtonDown("Jump_"+playerNum) && !GameManagerScript.paused && alive) {
                    jumping =true;
                    StartJumpEffect();
                    cameraAudioSource.PlayOneShot(jumpSFX, .25f);
                }
            }
            //wall kick
            else if (canWallJump && Input.GetButtonDown("Jump_"+playerNum) && !aimingRS && !GameManagerScript.paused && alive) {
                StartWallKickEffect();
                cameraAudioSource.PlayOneShot(wallKickSFX, 1);
                // Wall on the right (side +1) gives currentSpeed -11, a kick to the left, and Flip
                // then turns the player to face away from the wall.
                currentSpeed = wallJumpHorizontalForce*-sideOfLastWallTouched;
                Flip();
                // Clearing the grace window and canWallJump stops a second kick on the same press
                // window.
                justTouchedWallCounter =0;
                canWallJump = false;
                jumping = true;
                jumpCounter =0;
            }

            //the player will keep "jumping" depending on how long they hold the jump key (gives the sense of variable hight
            //will stop jumping if they let go of the key
            if(jumping && !GameManagerScript.paused) {
                // Releasing jump, or holding it past jumpLimit, ends the lift; after that only
                // gravity changes y.
                if(Input.GetButton("Jump_"+playerNum) && jumpCounter < jumpLimit) {
                    if(!sticking) {
                        amountToMove.y = jumpRate;
                        jumpCounter += Time.deltaTime;
                    }
                }
                else {
                    jumping = false;
                }
            }

            // A ceiling hit in the last Move cancels upward speed at once instead of letting
            // gravity slow it.
            if(hitCeiling && amountToMove.y > 0) {
                amountToMove.y = 0;
                jumping = false;
            }

            if(!GameManagerScript.paused) {
                amountToMove.x = currentSpeed;
            }
            else {
                amountToMove.x = 0;
            }
        

            //handles the player "sticking" to hitting walls while jumping or falling
            if (hittingWall && amountToMove.y <= 0 && !attackArea.attacking && !grounded && !GameManagerScript.paused) {
            
                if(Input.GetAxis("Horizontal_"+playerNum) != 0 && currentSpeed != 0) {   
                    // The player sticks only when moving toward the side they face, which is the
                    // side the wall was found on, and Grab is held.
                    float inputAxis = Mathf.Sign(currentSpeed);
                    Vector3 scale= transform.localScale;
                    if(inputAxis==Mathf.Sign(scale.x) && Input.GetButton("Grab_"+playerNum)) {
                        sticking = true;

                        attackArea.SetSticking(sticking);
                        anim.SetBool("sticking", sticking);
                    }
                    else {
                        sticking = false;
                        attackArea.SetSticking(sticking);
                        anim.SetBool("sticking", sticking);
                    }
                }
                else if(sticking && currentSpeed == 0 && Input.GetButton("Grab_"+playerNum)) { //stays stuck when you let go of horizontal right before you grab on the wall
                    sticking = true;
                    attackArea.SetSticking(sticking);
                    anim.SetBool("sticking", sticking);
                }
                else {
                    sticking = false;
                    attackArea.SetSticking(sticking);
                    anim.SetBool("sticking", sticking);
                }
            }
            else {
                    sticking = false;
                    attackArea.SetSticking(sticking);
                    anim.SetBool("sticking", sticking);
            }

            //stop sticking to the wall when you let go of the grab button
            if(Input.GetButtonUp("Grab_"+playerNum)) {
                sticking = false;
                anim.SetBool("sticking", sticking);
            }


            //gravitate...
            if(!grounded && !sticking) {
				amountToMove.y -= gravity*Time.deltaTime;
            }

            //if you're falling too fast, this'll stop u from going faster
		    if (amountToMove.y < maxFallSpeed) {
				amountToMove.y = maxFallSpeed;
		    }

            // A stuck player neither falls nor rises.
            if(sticking) {
                amountToMove.y = 0;
            }
        

            if(!exploded && !GameManagerScript.paused) {
                Move(amountToMove * Time.deltaTime);
            }


            if(!GameManagerScript.paused && !exploded) {
                // Right stick input wins over left stick input; with neither moved, aimDirection
                // keeps its last value for the throw.
                if(Input.GetAxis("RightStickX_"+playerNum) != 0 || Input.GetAxis("RightStickY_"+playerNum) != 0) {
                    aimingRS = true;
                    aimDirection.Set(Input.GetAxis("RightStickX_"+playerNum), Input.GetAxis("RightStickY_"+playerNum));
                }
                else if(Input.GetAxis("Horizontal_"+playerNum) != 0 || Input.GetAxis("Vertical_"+playerNum) != 0) {
                    aimingRS = false;
                    aimDirection.Set(Input.GetAxis("Horizontal_"+playerNum), Input.GetAxis("Vertical_"+playerNum));
                }
                else {
                    aimingRS = false;
                }

                //throw the bomb
                if (Input.GetButtonDown("Throw_"+playerNum) && bombClone == null) {
                    nextBombIndex = BombReady(stockReady);
                    // A press cooks a bomb when some slot is ready or special stock remains;
                    // otherwise it does nothing.
                    if(nextBombIndex >= 0 || specialStock >0) {
                        canCook = true;
                    } 
                    else {
                        canCook = false;
                    }

                    if (canCook) {
                    
                        //if special stock is 0, then runs attck. Otherwise we use special, and the ready status will never change
                        if(specialStock <=0) {
                            bombClone = (GameObject)Instantiate(bomb, transform.position, transform.rotation);
                            bombClone.transform.parent = transform;
                            bombClone.GetComponent<BombScript>().SetPlayer(this.gameObject);

                            // The slot stays empty until its cooldown coroutine, started below
                            // with the time from the bomb prefab, sets it ready again.
                            stockReady[nextBombIndex] = false;
                            gameManager.SetBombStock(playerNum, GetBombReadyCount());

                            coolDownRoutines[nextBombIndex] = Cooldown(nextBombIndex, bomb.GetComponent<BombScript>().GetCooldownTime());
                            StartCoroutine(coolDownRoutines[nextBombIndex]);
                        }
                        else {
                            
                            bombClone = (GameObject)Instantiate(specialBomb, transform.position, transform.rotation);
                            bombClone.transform.parent = transform;
                            // The field is decremented before the call, so UpdateSpecialStock gets
                            // the new count; at 0 it switches back to the normal bomb and restarts
                            // all cooldowns.
                            UpdateSpecialStock(specialStock-=1);
                            gameManager.UpdateSpecialStock(playerNum, specialStock);                        
                        }
                        // Keeps the bomb's x scale positive, since as a child it already takes on
                        // the player's flip.
                        bombClone.transform.localScale = new Vector2(Mathf.Abs(transform.localScale.x), bombClone.transform.localScale.y);
                        bombClone.GetComponent<BombScript>().Cook(this.gameObject);

                        canCook = false;
                        canThrow = true;
                    }
                }
                    
                //you can throw by releasing the button, or if the bomb is ready, hitting the button again.
                if(Input.GetButtonUp("Throw_"+playerNum) || (canThrow && !Input.GetButton("Throw_"+playerNum))) {
                    // A bomb that is already thrown or exploded is not thrown again; the reference
                    // is only cleared on a successful throw.
                    if(bombClone && !bombClone.GetComponent<BombScript>().GetThrown() && !bombClone.GetComponent<BombScript>().GetExploded()) {
                        canThrow = false;
                        if(aimingRS || Input.GetAxis("Horizontal_"+playerNum) != 0 || Input.GetAxis("Vertical_"+playerNum) != 0) {
                            bombClone.GetComponent<BombScript>().Throw(aimDirection.normalized);
                        }
                        else {
                            // With no aim input, the bomb is thrown toward the facing side at the
                            // bomb's neutral vertical angle.
                            bombClone.GetComponent<BombScript>().Throw(new Vector2(transform.localScale.x, bombClone.GetComponent<BombScript>().neutralThrowAngle.y).normalized);
                        }

                        bombClone = null;
                    }
                }

                //rotates the bomb so it matches the direction it is being thrown
                if(canThrow && bombClone) {
                    if(aimingRS || Input.GetAxis("Horizontal_"+playerNum) != 0 || Input.GetAxis("Vertical_"+playerNum) != 0) {
                        // x is multiplied by the facing sign because the bomb is a child of the
                        // flipped player: facing left (-1) and aiming left gives atan2(0, 1) = 0,
                        // no local turn.
                        bombClone.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, (Mathf.Atan2(aimDirection.y, aimDirection.x*transform.localScale.x))*Mathf.Rad2Deg));
                    }
                    else {
                        bombClone.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, (Mathf.Atan2(0, 1))*Mathf.Rad2Deg));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Moves n toward target by acc per second and never overshoots: n 5.8, target 6, acc 30, dt
    /// 0.02 gives 6.4, the sign of target-n flips, so 6 is returned.
    /// </summary>
    float IncrementTowards(float n, float target, float acc) {
        if (n == target) {
            return n;
        }
        else{
            float dir = Mathf.Sign(target-n);
            n += acc * Time.deltaTime*dir;
            return (dir == Mathf.Sign(target-n)) ? n : target;
        }
    }

    /// <summary>
    /// Takes one frame's displacement, shortens it where rays from the collider edges hit
    /// collisionMask, sets grounded, hitCeiling and hittingWall, and moves the transform by what is
    /// left.
    /// </summary>
    void Move(Vector2 moveAmount) {

        float moveAmountY = moveAmount.y;
        float moveAmountX = moveAmount.x;
        Vector2 position = (Vector2)transform.position;
        bool hitTheWall = false;

        // The flags are rebuilt from scratch on every call; only this call's rays can set them
        // again.
        grounded = false;
        attackArea.SetGrounded(grounded);
        hitCeiling = false;      

        //VERTICAL COLLISIONS
        for (int i = 0; i < 3; i++) {     
        
            float inputAxisY = Mathf.Sign(moveAmountY);
            
            float startX = position.x + centre.x - size.x/2 + size.x/2 *i; //sets x-start to left edge, centre, right edge
            float startY = position.y + centre.y + size.y/2*inputAxisY; //sets y-start to top or bottom edge 

            // The origin starts one skin outside the top or bottom edge; moving dist plus half a
            // skin leaves the edge half a skin short of the surface.
            ray = new Ray2D(new Vector2(startX, startY + skin*Mathf.Sign(inputAxisY)), new Vector2(0, inputAxisY));
        
            // Mathf.Sign returns 1 for zero, so once y has been cut to 0 the remaining rays point
            // upward with a length of one skin.
            hit = Physics2D.Raycast(ray.origin, new Vector2(0, inputAxisY), Mathf.Abs(moveAmountY)+skin, collisionMask);

            if (hit) {

                float dist = Vector2.Distance(ray.origin, hit.point);

                if (dist > skin) {
                    moveAmountY = dist*inputAxisY + skin*inputAxisY*.5f;
                }
                else {
                    moveAmountY = 0;
                }

                if (inputAxisY >0) {
                    hitCeiling = true;
                }
                else {
                    grounded = true;
                    attackArea.SetGrounded(grounded);
                }
            }
        }

        //HORIZONTAL COLLISIONS
        for (int i = 0; i < 3; i++) { 

            float inputAxisX = Mathf.Sign(moveAmountX);
            if (moveAmountX == 0) {
                // With no horizontal movement, the rays point the way the player faces, so a wall
                // on that side is still found.
                inputAxisX = transform.localScale.x;
            }

            float startX = position.x + centre.x + size.x/2 * inputAxisX; //sets x-start to left or right edge
            float startY = position.y + centre.y - size.y/2 + size.y/2 *i; //sets y-start to bottom edge, centre, top edge
        
            //if player is on the far right or left side, create a ray infront of 
            ray = new Ray2D(new Vector2(startX, startY), new Vector2(inputAxisX, 0));

            Debug.DrawRay(ray.origin, ray.direction.normalized);

            hit = Physics2D.Raycast(ray.origin, new Vector2(inputAxisX, 0), Mathf.Abs(moveAmountX)+skin, collisionMask);

            if (hit) {

                float dist = Vector2.Distance(ray.origin, hit.point);

                if (dist > skin) {
                    // Moves up to 0.005 short of the hit point; a hit within skin distance stops
                    // horizontal movement completely.
                    moveAmountX = dist*inputAxisX - 0.005f*inputAxisX;
                }
                else {
                    moveAmountX = 0;
                }
                hitTheWall = true;
                break;
            }
            else {
                hitTheWall = false;
            }
    
        }

        if(hitTheWall) {
            hittingWall = hitTheWall;

            //keeps track of which way the player is running when it hits a wall, so wall jump can launch in the opposite direction
            if(currentSpeed == 0 || Mathf.Sign(currentSpeed) == transform.localScale.x) {
                sideOfLastWallTouched = transform.localScale.x;
                justTouchedWallCounter = justTouchedWallLimit;
            }
            else {
                sideOfLastWallTouched = -transform.localScale.x;
                justTouchedWallCounter = justTouchedWallLimit;
            }
        }
        else {
            hittingWall = false;
        }

        //handles if the player is running off an edge, we want them to stay on top of the edge and not start falling
        //if there is something directly underneath them, set them to "grounded" before applying the amount to move
        if(!grounded && !hittingWall && !hitCeiling) {
            Vector2 directionToCheck = new Vector2(moveAmountX, moveAmountY);
            Vector2 newOrigin = new Vector2(position.x + centre.x + size.x/2 *Mathf.Sign(moveAmountX), position.y + centre.y + size.y/2 *Mathf.Sign(moveAmountY));

            Debug.DrawRay(newOrigin, directionToCheck.normalized);
            ray = new Ray2D(newOrigin, directionToCheck.normalized);
            
            hit = Physics2D.Raycast(ray.origin, ray.direction,Mathf.Sqrt(moveAmountX*moveAmountX + moveAmountY *moveAmountY), collisionMask);
            if (hit) {
                grounded = true;
                moveAmountY = 0;
            }

        }

        // The animator gets only the sign of the final vertical move: 1 rising, -1 falling, 0
        // still.
        if(moveAmountY == 0) {
            anim.SetInteger("Y_velocity", 0);
        }
        else if(moveAmountY > 0) {
            anim.SetInteger("Y_velocity", 1);
        }
        else {
            anim.SetInteger("Y_velocity", -1);
        }

        Vector2 amountToMove = new Vector2(moveAmountX,moveAmountY);
        transform.Translate(amountToMove);
    }

    /// <summary>
    /// Facing is stored only as the sign of localScale.x, which Move, the wall logic and the throw
    /// direction all read.
    /// </summary>
    public void Flip() {
        transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
    }

    /// <summary>
    /// Index of the first ready slot, or -1 when every slot is empty.
    /// </summary>
    private int BombReady(bool[] stockStatuses) {
        for(int i = 0; i < stockStatuses.Length; i++) {
            if(stockStatuses[i]) {
                return i;
            }
        }

        return -1;
    }

    private int GetBombReadyCount() {
        int count = 0;
        for(int i = 0; i<stockReady.Length; i++) {
            if(stockReady[i]) {
                count++;
            }
        }

        return count;       
    }

    /// <summary>
    /// Waits the cooldown, marks the slot ready, clears specialBomb and reports the new ready count
    /// to the game manager.
    /// </summary>
    IEnumerator Cooldown(int index, float cooldownTime) {
        yield return new WaitForSeconds(cooldownTime);

        bool stupidallowed = true;
        if (stupidallowed) {
            stockReady[index] = true;
            specialBomb = null;
        }

        gameManager.SetBombStock(playerNum, GetBombReadyCount());
    }

    /// <summary>
    /// Sets the first setSize slots; setSize must not be more than stockReady.Length.
    /// </summary>
    public void SetStockReady(int setSize, bool ready) {
        
        for(int i = 0; i<setSize; i++) {
            stockReady[i] = ready;
        }

        if(gameManager) {
            gameManager.SetBombStock(playerNum, GetBombReadyCount());
        }
    }

    /// <summary>
    /// Ignored while invincible or already exploded; otherwise turns the player into a physics body
    /// that is pushed by the blast and then killed.
    /// </summary>
    public override void TakeExplosionDamage(Vector2 direction, int damage, BombScript explosionSource) {
        bool selfDestruct = false;

        if(!invincible && !exploded) {
            // A bomb owned by a player with the same playerNum counts as self-destruction when the
            // death is reported.
            if(explosionSource.GetPlayer() != null && explosionSource.GetPlayer().GetComponent<PlayerController>().playerNum == playerNum) {
                selfDestruct = true;
            }

            exploded = true;
            attackArea.exploded = exploded;
            EnableCircleColliders();
            box.enabled = false;
            GetComponent<Rigidbody2D>().isKinematic = false;
            // The push grows with damage: direction (1, 0) and damage 2 give a force of (40, 0).
            GetComponent<Rigidbody2D>().AddForce(direction*damage*20);
            GetComponent<Rigidbody2D>().AddTorque(20*Mathf.Sign(GetComponent<Rigidbody2D>().velocity.x));

            gameManager.SetPlayerExploded(playerNum, exploded);

            StartCoroutine(ExplosionKill(explosionSource.GetComponent<BombScript>().GetHazardName(), selfDestruct));
        }
    }

    public bool IsInvincible() {
        return invincible;
    }

    /// <summary>
    /// Has to be started as a coroutine; invincible stays true for invincibilityTime seconds while
    /// FlickerSprite blinks the renderer.
    /// </summary>
    public IEnumerator RespawnInvincibility() {
        invincible = true;

        StartCoroutine(FlickerSprite());
        yield return new WaitForSeconds(invincibilityTime);
        invincible = false;
    }

    /// <summary>
    /// Turns the renderer on and off every 0.05 s until invincibility ends, then leaves it on only
    /// if the player is still alive.
    /// </summary>
    IEnumerator FlickerSprite() {
        float flickerRate = 0.05f; // The amount of time between changes.
        while (invincible == true) {
            GetComponent<Renderer>().enabled = true;
            yield return new WaitForSeconds(flickerRate);
            GetComponent<Renderer>().enabled = false;
            yield return new WaitForSeconds(flickerRate);
        }
        if (alive) {
            GetComponent<Renderer>().enabled = true;
        }
    }

    // * *SPECIAL BOMBS* *
    public void SetSpecialType(GameObject newBombType) {
        specialBomb = newBombType;

        gameManager.UpdateSpecialIcon(playerNum, specialBomb.GetComponent<BombScript>().GetSpecialIndex());
    }

    private void UpdateSpecialStock(int stock) {
        specialStock = stock;

        // Running out switches back to the normal bomb: the icon is cleared, and fresh cooldowns
        // for every slot start, so the slots refill one cooldown later.
        if (specialStock <= 0) {
            specialStock = 0;
            gameManager.UpdateSpecialIcon(playerNum, 0);
            //start post special cooldown on normal bomb (initializes cooldowns to normal bomb cooldown)
            InitializeCooldownRoutines();
            SetAllCooldown(true);
        }
        //Lets player know if it is their last blitz bomb.
        if (specialBomb.GetComponent<BlitzBombScript>() && specialStock == 1) {
            specialBomb.GetComponent<BlitzBombScript>().PlayWarning();
        }
    }

    /// <summary>
    /// Taking special stock stops every slot cooldown and empties every slot, so normal bombs only
    /// come back through UpdateSpecialStock reaching zero.
    /// </summary>
    public void SetSpecialStock(int stock) {
        specialStock = stock;
        gameManager.UpdateSpecialStock(playerNum, specialStock);
        gameManager.SetBombStock(playerNum, 0);
        SetAllCooldown(false);
        SetStockReady(stockReady.Length, false);
    }

    /// <summary>
    /// Refills the default bomb's set size of slots after the wait, but only if no special stock
    /// has been gained since.
    /// </summary>
    IEnumerator PostSpecialCooldown(float time) {
        yield return new WaitForSeconds(time);

        if(specialStock <= 0) {
            SetStockReady(bomb.GetComponent<BombScript>().GetSetSize(), true);
        }
    }

    private int numBombsReady() {
        int count = 0;
        for(int i = 0; i < this.stockReady.Length; i++) {
            if(stockReady[i]) {
                count++;
            }
        }

        return count;
    }
    // * *END OF SPECIAL BOMBS* *

    // * * KILL/DEATH FUNCTIONS* *
    public void Kill(string source, bool selfDestruct=false, bool ignoreInvincible=false) {
        if (!invincible || ignoreInvincible) {
            invincible = false;

            if (canThrow && bombClone && source.Equals("pitfall")) {
                StartCoroutine(bombClone.GetComponent<BombScript>().Explode());
            }

            StartCoroutine(KillCoroutine(source, selfDestruct));
        }
    }

    /// <summary>
    /// The alive check lets only the first death coroutine run; later calls end at once.
    /// </summary>
    IEnumerator KillCoroutine(string source, bool selfDestruct = false) {
    
        if (alive) {
            alive = false;
        
            // A held bomb that is not yet thrown or exploded is dropped so it stays in the scene
            // after the player is gone.
            if(bombClone && !bombClone.GetComponent<BombScript>().GetThrown() && !bombClone.GetComponent<BombScript>().GetExploded()) {
                bombClone.GetComponent<BombScript>().Drop();
                bombClone = null;
            }

            AudioSource.PlayClipAtPoint(deathMeows[Random.Range(0, deathMeows.Length)], cameraLocation);

            // Reported before OnDeath fires and before the object is destroyed two seconds later.
            gameManager.DecrementLife((playerNum-1), source, selfDestruct);

            RemoveStickyBombs();

            gameManager.UpdateSpecialStock(playerNum, 0);
            gameManager.UpdateSpecialIcon(playerNum, 0);

            // Spawns a debris burst at the death point from the emitter prefab loaded in Awake.
            emitter = (GameObject)Instantiate(emitter, transform.position, transform.rotation);
            emitter.GetComponent<DebrisScript>().StartBurst();
        
            if(OnDeath != null) {
                OnDeath(playerNum);
            }
        
            // The object stays in the scene, hidden, through the two-second wait.
            rend.enabled = false;

            yield return new WaitForSeconds(2);

            // The dust pool is parented to the game manager, so it has to be destroyed here or it
            // would outlive the player.
            DestroyDustEffects();

            if(this.gameObject) {
                Destroy(this.gameObject);
            }
            else {
                Debug.Log("Attempted to Destroy player that is already destroyed!?");
            }
        }
        else {
            yield break;
        }
    }

    /// <summary>
    /// Same steps as KillCoroutine, but it plays the death animation and sound through the camera's
    /// audio source, and keeps the ragdoll visible while it waits.
    /// </summary>
    IEnumerator ExplosionKill(string source, bool selfDestruct) {
    
        if (alive) {
            alive = false;
            anim.SetBool("dead", !alive);
        
            if(bombClone && !bombClone.GetComponent<BombScript>().GetThrown() && !bombClone.GetComponent<BombScript>().GetExploded()) {
                bombClone.GetComponent<BombScript>().Drop();
                bombClone = null;
            }

            cameraAudioSource.PlayOneShot(deathMeows[Random.Range(0, deathMeows.Length)]);

            gameManager.DecrementLife((playerNum-1), source, selfDestruct);

            RemoveStickyBombs();

            gameManager.UpdateSpecialStock(playerNum, 0);
            gameManager.UpdateSpecialIcon(playerNum, 0);


            emitter = (GameObject)Instantiate(emitter, transform.position, transform.rotation);
            emitter.GetComponent<DebrisScript>().StartBurst();

            if(OnDeath != null) {
                OnDeath(playerNum);
            }
        
        
            yield return new WaitForSeconds(2);

            DestroyDustEffects();

            if(this.gameObject) {
                Destroy(this.gameObject);
            }
            else {
                Debug.Log("Attempted to Destroy player that is already destroyed!?");
            }
        }
        else {
            yield break;
        }
    }

    /// <summary>
    /// Every sticky bomb attached under the player is told to detach.
    /// </summary>
    public void RemoveStickyBombs() {
        StickyBombScript[] stickies = this.GetComponentsInChildren<StickyBombScript>();
        foreach(StickyBombScript b in stickies) {
            b.UnStick();
        }
    }
    // * * END OF KILL/DEATH FUNCTIONS* *

    public void TakeMeleeHit(Vector2 hitDir) {
        float baseForce = 5;
        float horizontalSpeed = 10f;
        Vector2 amountToMove = new Vector2(0, 0);

        // A single IncrementTowards step from the current speed: from 0 toward 5 at 10 per second,
        // a 0.02 s frame gives 0.2.
        amountToMove.x = IncrementTowards(currentSpeed,hitDir.normalized.x*baseForce, horizontalSpeed);
        
        Move(amountToMove * Time.deltaTime);
    }

    // * *PANIC RELATED CODE(MOVED TO PLAYER CONTROLLER)
    public void EnablePanic() {
        // Panic multiplies walk and run speed by 1.3 in Update.
        panicEnabled = true;       
    }

    public void DisablePanic() {
        panicEnabled = false;    
        rend.color = defaultColor; 
    }

    /// <summary>
    /// The first sticky bomb turns panic on; later ones only add to the count.
    /// </summary>
    public void IncrementStickyBombs() {
        numStickyBombs++;
        if(!this.panicEnabled) {
            EnablePanic();
        }
    }

    /// <summary>
    /// The count is kept at zero or above, and panic ends, restoring the sprite's original color,
    /// once the last sticky bomb is gone.
    /// </summary>
    public void DecrementStickyBombs() {
        numStickyBombs--;
        if (numStickyBombs < 0) {
            Debug.Log("player " + playerNum + " numStickyBombs less than 0!: " + numStickyBombs);
            numStickyBombs = 0;
        }
        if(numStickyBombs <=0) {
            DisablePanic();
        }
    }
    // * *END OF PANIC RELATED CODE

    public int GetSpecialStock() {
        return specialStock;
    }

    /// <summary>
    /// Velocity in units per second, not the distance moved this frame.
    /// </summary>
    public Vector2 GetAmountToMove() {
        return amountToMove;
    }

    public BombScript GetCurrentSpecial() {
        if (specialBomb) {
            return specialBomb.GetComponent<BombScript>();
        }
        return null;
    }

    public BoxCollider2D GetBoxCollider() {
        return box;
    }

    public bool GetGrounded() {
        return grounded;
    }

    public bool IsExploded() {
        return exploded;
    }

    /// <summary>
    /// Collects all circle colliders on this object once at Start for use when the player explodes.
    /// </summary>
    private void SetCircleColliders() {
        deathColliders = GetComponents<CircleCollider2D>();
    }

    private void EnableCircleColliders() {
        foreach(CircleCollider2D c in deathColliders) {
            c.enabled = true;
        }
    }

    public bool IsAlive() {
        return alive;
    }

    /// <summary>
    /// True from the throw press until the bomb is thrown, dropped or destroyed.
    /// </summary>
    public bool IsHoldingBomb() {
        if(bombClone) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Builds new, unstarted coroutines from the current default bomb's cooldown, replacing any old
    /// ones.
    /// </summary>
    private void InitializeCooldownRoutines() {
        for(int i = 0; i < coolDownRoutines.Length; i++) {
            coolDownRoutines[i] = Cooldown(i, bomb.GetComponent<BombScript>().GetCooldownTime());
        }
    }

    /// <summary>
    /// false stops each stored cooldown; true starts each one, which only refills the slots if the
    /// routines are fresh ones from InitializeCooldownRoutines.
    /// </summary>
    private void SetAllCooldown(bool set) {
        if (!set) {
            for (int i = 0; i < coolDownRoutines.Length; i++) {
                StopCoroutine(coolDownRoutines[i]);
            }
        }
        else {
            for (int i = 0; i < coolDownRoutines.Length; i++) {
                StartCoroutine(coolDownRoutines[i]);
            }
        }
    }

    /// <summary>
    /// Changes the stored velocity itself, so the push continues into later frames until input or
    /// gravity change it; a y push also ends any jump in progress.
    /// </summary>
    public void SetAmountToMove(float xDir, float yDir, float force) {
        if(xDir != 0) {
            currentSpeed = xDir *force;
        }
        
        if(yDir != 0) {
            jumping = false;
            amountToMove.y = yDir*force;
        }

        Move(amountToMove * Time.deltaTime);
    }

    /// <summary>
    /// One frame's move that leaves the stored velocity alone; any upward move turns gravity off,
    /// and anything else turns it back on.
    /// </summary>
    public void CallMove(float xDir, float yDir, float force) {
        Vector2 amount = Vector2.zero;
        if(xDir != 0) {
            amount.x = xDir * force;
        }
        
        if(yDir != 0) {
            jumping = false;
            // Adds one skin to the upward speed.
            amount.y = yDir*force + skin;
        }

        if(amount.y > 0) {
            DisableGravity();
        }
        else {
            EnableGravity();
        }

        Move(amount * Time.deltaTime);
    }

    /// <summary>
    /// Replaces both parts of the stored velocity and moves one frame with it, but does nothing
    /// while the player is stuck to a wall.
    /// </summary>
    public void SetExternalAmountToMove(float xDir, float yDir, float force) {
        if (!sticking) {
            amountToMove.x = xDir*force;
            amountToMove.y = yDir*force;
            Move(amountToMove * Time.deltaTime);
        }
    }

    public void SetDefaultBombType(GameObject bombType) {
        bomb = bombType;
    }

    private void LoadDustEffectPool() {
        dustEffectPool = new GameObject[_dustEffectPoolSize];
        for(int i = 0; i < _dustEffectPoolSize; i++) {
            dustEffectPool[i] = (GameObject)Instantiate(dustEffect);
            // Parenting the pool to the game manager keeps the effects where they were started
            // instead of moving with the player.
            if(gameManager.gameObject) {
                dustEffectPool[i].transform.parent = gameManager.transform;
            }
        }
    }

    /// <summary>
    /// Uses the first ready dust effect, placed at the bottom corner on the side of the last wall
    /// touched.
    /// </summary>
    private void StartWallKickEffect() {
        for(int i = 0; i < dustEffectPool.Length; i++) {
            if(dustEffectPool[i].GetComponent<DustEffectScript>() && dustEffectPool[i].GetComponent<DustEffectScript>().GetReady()) {
                GameObject objToActivate = dustEffectPool[i];
                objToActivate.transform.position = new Vector2(transform.position.x + box.size.x/2*sideOfLastWallTouched, transform.position.y - box.size.y/2);
                objToActivate.GetComponent<DustEffectScript>().StartEffect("wallkick");
                break;
            }
        }
    }

    /// <summary>
    /// Uses the first ready dust effect, placed under the centre of the player's feet.
    /// </summary>
    private void StartJumpEffect() {
        for(int i = 0; i < dustEffectPool.Length; i++) {
            if(dustEffectPool[i].GetComponent<DustEffectScript>() && dustEffectPool[i].GetComponent<DustEffectScript>().GetReady()) {
                GameObject objToActivate = dustEffectPool[i];
                objToActivate.transform.position = new Vector2(transform.position.x, transform.position.y - box.size.y/2);
                objToActivate.GetComponent<DustEffectScript>().StartEffect("jump");
                break;
            }
        }
    }

    private void DestroyDustEffects() {
        foreach(GameObject d in dustEffectPool) {
            Destroy(d);
        }
    }

    public void EnableSpriteRenderer(bool e) {
        rend.enabled = e;
    }

    public void EnableGravity() {
        gravity = defaultGravity;
    }

    public void DisableGravity() {
        gravity = 0;
    }

    public float GetSkin() {
        return skin;
    }

    /// <summary>
    /// Counts the bomb in hand plus the remaining blitz stock; with no blitz special it is always
    /// 1.
    /// </summary>
    public float GetNumBlitzBombs() {
        if(specialBomb && specialBomb.GetComponent<BlitzBombScript>()) {
            return specialStock +1;
        }

        return 1;
    }
}
