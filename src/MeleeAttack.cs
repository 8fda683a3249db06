/*
 * Runs one player's melee swing. Update starts the Attack coroutine on a button press, and Attack
 * aims the hitbox up, down or forward from the vertical axis. It then enables the collider and
 * slash sprite and turns them off on a timer before re-arming. While the collider is on,
 * OnTriggerEnter2D knocks non-kinematic bombs along the swing and kills opposing players. The
 * attacking and canAttack flags guard against overlapping swings, and SetGrounded and SetSticking
 * feed in state that limits aiming and attacking.
 */
using UnityEngine;
using System.Collections;

public class MeleeAttack : MonoBehaviour
{
    /// <summary>
    /// Cause name handed to Kill when a swing kills another player.
    /// </summary>
    private string hazardName = "melee";
    private Vector2 hitDirection;
    private Vector2[] hitPositionList;
    /// <summary>
    /// Added to the target's current speed along the swing axis, so faster bombs are sent back
    /// harder.
    /// </summary>
    private float hitForce = 10f;
    public int playerNum = 1;
    public bool canAttack = true;
    public bool attacking = false;
    public bool exploded = false;
    /// <summary>
    /// Attack waits attackDuration three times and then coolDown. The collider is live from 0 to
    /// 0.26 s, the slash shows from 0.13 to 0.39 s, and canAttack returns at 0.64 s.
    /// </summary>
    private float coolDown = 0.25f;
    private float attackDuration = 0.13f;
    private Vector3 slashRotation = Vector3.zero;
    private bool grounded = false;
    private bool sticking = false;
    private PlayerController player;
    private Animator anim;
    private IEnumerator coroutine;
    private AudioSource meleeSFX;
    public Sprite[] sprites;
    private SpriteRenderer renderer;
    public GameObject hitEffect;
    private GameObject hitEffectInstance;
    public AudioClip slashSFX;

    private void Awake()
    {
        renderer = GetComponent<SpriteRenderer>();
        anim = GetComponent<Animator>();
        // The slash and hitbox start hidden so nothing is hit until Attack enables them.
        renderer.enabled = false;
        GetComponent<Collider2D>().enabled = false;
        meleeSFX = GetComponent<AudioSource>();
        player = GetComponentInParent<PlayerController>();
    }

    void Start()
    {
        hitDirection = new Vector2(1, 0);
        // Entries are up, down and forward. OnTriggerEnter2D compares the hitbox's local position
        // with them to tell which swing is active, so they must stay distinct.
        hitPositionList = new Vector2[] { new Vector2(0, 0.5f), new Vector2(0, -0.5f), new Vector2(0.3f, 0) };
    }

    void Update()
    {
        // Each player polls its own button, e.g. playerNum 2 reads Melee_2.
        if (!GameManagerScript.paused && !exploded && Input.GetButtonDown("Melee_" + playerNum) && canAttack && !attacking && !sticking && !player.IsHoldingBomb() && player.IsAlive())
        {
            attacking = true;
            canAttack = false;

            coroutine = Attack();
            StartCoroutine(coroutine);
        }
    }
    private IEnumerator Attack()
    {
        // The stick must pass 0.8 to aim up or down, and aiming down while grounded falls back to
        // forward.
        if (Input.GetAxis("Vertical_" + playerNum) > 0.8f)
        {
            transform.localPosition = hitPositionList[0];
            // LS_dir 1, -1 or 0 tells the player's animator the swing direction.
            player.GetComponent<Animator>().SetInteger("LS_dir",1);
            transform.localEulerAngles = new Vector3(0, 0, 90);
        }
        else if (Input.GetAxis("Vertical_" + playerNum) < -0.8f && !grounded)
        {
            transform.localPosition = hitPositionList[1];
            player.GetComponent<Animator>().SetInteger("LS_dir", -1);
            transform.localEulerAngles = new Vector3(0, 0, 270);
        }
        else
        {
            transform.localPosition = hitPositionList[2];
            player.GetComponent<Animator>().SetInteger("LS_dir", 0);
            transform.localEulerAngles = new Vector3(0, 0, 0);
        }

        GetComponent<Collider2D>().enabled = true;
        player.GetComponent<Animator>().SetBool("attacking", attacking);
        meleeSFX.Play();
        yield return new WaitForSeconds(attackDuration);
        GetComponent<SpriteRenderer>().enabled = true;
        anim.SetTrigger("slash");
        yield return new WaitForSeconds(attackDuration);
        GetComponent<Collider2D>().enabled = false;
        attacking = false;
        player.GetComponent<Animator>().SetBool("attacking", attacking);
        yield return new WaitForSeconds(attackDuration);
        GetComponent<SpriteRenderer>().enabled = false;
        yield return new WaitForSeconds(coolDown);
        canAttack = true;
    }

    void OnTriggerEnter2D(Collider2D other){

        Vector2 attackForce;

        ///Setting Y Direction Multiplier
        float yDirectionMultiplier = 1;
        // A bomb's yHop becomes the vertical part of a forward hit, while other bodies use 1.
        if (other.GetComponent<BombScript>())
        {
            yDirectionMultiplier = other.GetComponent<BombScript>().yHop;
        }
        //Setting hit direction
        if (other.GetComponent<Rigidbody2D>() && !other.GetComponent<Rigidbody2D>().isKinematic)
        {
            Rigidbody2D rb = other.GetComponent<Rigidbody2D>();

            ///Left or Right
            if (transform.localPosition == (Vector3)hitPositionList[2])
            {
                // A negative lossy x scale means the player faces left. For example, a bomb moving
                // at -3 on x and struck by a right-facing swing gets attackForce (13, yHop).
                if (transform.lossyScale.x > 0)
                {
                    attackForce = new Vector2(Mathf.Abs(rb.velocity.x) + hitForce, yDirectionMultiplier);
                }
                else
                {
                    attackForce = new Vector2((-Mathf.Abs(rb.velocity.x) - hitForce), yDirectionMultiplier);
                }
            }
            //Down
            else if (transform.localPosition == (Vector3)hitPositionList[1])
            {
                attackForce = new Vector2(0, -Mathf.Abs(rb.velocity.y) - hitForce);
            }
            //Up
            else
            {
                attackForce = new Vector2(0, Mathf.Abs(rb.velocity.y) + hitForce);
            }

            if (other.GetComponent<BombScript>() && !other.GetComponent<BombScript>().GetJustThrown())
            {
                BombScript hitObject = other.GetComponent<BombScript>();
                hitDirection = attackForce;
                // Points the bomb along the hit, so a straight-up hit (0, 13) gives 90 degrees.
                other.transform.rotation = Quaternion.Euler(new Vector3(0, 0, Mathf.Atan2(hitDirection.y, hitDirection.x) * 180 / Mathf.PI));
                rb.velocity = Vector2.zero;

                // IncrementNumHits below raises this count on each redirect. Capped at 20, it sets
                // the missile multiplier to 1 + 0.3 × hits, so 5 hits give 2.5 and the most is 7.
                int numHitsCap = hitObject.GetNumHits();
                if (numHitsCap > 20) { numHitsCap = 20; }

                float scaleMultiplier = 1;
                if (other.GetComponent<MissileScript>())
                {
                    scaleMultiplier += numHitsCap * 0.3f;
                }

                // An unexploded ghost bomb is stunned and launched without the missile multiplier.
                if (other.gameObject.GetComponent<GhostBombScript>() && !other.gameObject.GetComponent<GhostBombScript>().GetExploded())
                {
                    StartCoroutine(other.gameObject.GetComponent<GhostBombScript>().Stun());

                    // Launch velocity is the normalized hit direction scaled per axis by the
                    // bomb's throw power.
                    rb.velocity = new Vector2(hitDirection.normalized.x * hitObject.GetThrowPower().x, (hitDirection.normalized.y * hitObject.GetThrowPower().y));

                    hitEffectInstance = Instantiate(hitEffect, hitObject.transform.position, hitObject.gameObject.transform.rotation);
                    hitEffectInstance.GetComponent<Animator>().SetTrigger("hitBomb");
                    Destroy(hitEffectInstance, 0.19f);
                    
                }
                else if (!other.gameObject.GetComponent<StickyBombScript>() || (other.gameObject.GetComponent<StickyBombScript>() && other.gameObject.GetComponent<StickyBombScript>().playerStuckTo == null))
                {
                    // Sticky bombs that are stuck to a player skip this and keep the zero velocity
                    // set above.
                    rb.velocity = new Vector2(hitDirection.normalized.x * hitObject.GetThrowPower().x * scaleMultiplier, (hitDirection.normalized.y * hitObject.GetThrowPower().y * scaleMultiplier));

                    hitEffectInstance = Instantiate(hitEffect, hitObject.transform.position, hitObject.gameObject.transform.rotation);
                    hitEffectInstance.GetComponent<Animator>().SetTrigger("hitBomb");
                    Destroy(hitEffectInstance, 0.19f);
                }
                // Closing the hitbox after a bomb hit ends this swing's contact.
                GetComponent<Collider2D>().enabled = false;
                if (!hitObject.GetTouchedGround() || hitObject.GetTouchedGround())
                {
                    hitEffectInstance = Instantiate(hitEffect, hitObject.transform.position, hitObject.gameObject.transform.rotation);
                    hitObject.IncrementNumHits();
                    hitEffectInstance.GetComponent<Animator>().SetTrigger("hitBomb");

                    Destroy(hitEffectInstance, 0.19f);
                }
            }
        }

        // Only a living, non-invincible player with a different number is killed, and only while
        // the attacker is alive.
        if (player.IsAlive() && other.GetComponent<PlayerController>() && other.GetComponent<PlayerController>().playerNum != playerNum && !other.GetComponent<PlayerController>().IsInvincible() && other.GetComponent<PlayerController>().IsAlive())
        {
            hitEffectInstance = Instantiate(hitEffect, other.gameObject.transform.position, transform.rotation);
            hitEffectInstance.GetComponent<Animator>().SetTrigger("scratch");

            Destroy(hitEffectInstance, 0.75f);

            other.GetComponent<PlayerController>().Kill(hazardName, false, false);
            // The sound plays at the main camera's position rather than at the hit.
            AudioSource.PlayClipAtPoint(slashSFX, Camera.main.transform.position);
        }
    }

    public void SetGrounded(bool g)
    {
        grounded = g;
    }
    public void SetSticking(bool s)
    {
        sticking = s;
    }
}
