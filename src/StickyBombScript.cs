/*
 * Runs a sticky bomb that attaches to what it touches and explodes when its 10 s fuse ends or when
 * an explosion reaches it. Trigger contact with a living, non-invincible player parents the bomb
 * to that player and increases the player's sticky bomb count. Collisions stick it to a
 * crushblock's parent, to destructible terrain, or to another sticky bomb that is itself held in
 * place. UnStick reverses the attachment and restores gravity. Update also calls it when the
 * terrain the bomb was stuck to no longer exists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StickyBombScript : BombScript
{
    #region Variables
    /// <summary>
    /// Set only for terrain or sticky bomb attachments. Update compares it with stuckToNonPlayer to
    /// detect that the object is gone.
    /// </summary>
    private GameObject objectStuckTo;
    public bool canStickToThrower;
    public GameObject playerStuckTo;
    public AudioClip stickSFX;
    public bool stuckToNonPlayer;

    /// <summary>
    /// Together with the next field, this guards the short wait between sticking to one player and
    /// being able to stick to another.
    /// </summary>
    private bool stickCooldownRunning = false;
    private bool playerStickCooldownReady = true;

    /// <summary>
    /// Written by Stick and SetVerticalForce but not read in the code here.
    /// </summary>
    private string playerString = string.Empty;
    #endregion

    #region Basic Hazard Actions

    protected override void SetUpBomb()
    {
        hazardName = "sticky";
        throwPower = new Vector2(15.0f, 15.0f);
        neutralThrowAngle = new Vector2(1.0f, 0.5f);
        timeToDetonate = 10.0f;
        lerpColor = Color.green;
        lerpColorRate = 0.0000005f;
        specialIndex = 1;
    }

    public override void Update()
    {
        base.Update();

        if (stuckToNonPlayer && !objectStuckTo)
        {
            UnStick();
        }
    }
    /// <summary>
    /// Every collision is offered to Stick with toPlayer false. Stick ignores objects that aren't a
    /// crushblock child, terrain or a held sticky bomb.
    /// </summary>
    public override void OnCollisionEnter2D(Collision2D other)
    {
        Stick(false, other.gameObject);
    }

    public void OnTriggerEnter2D(Collider2D other)
    {
        if (!exploded && other.gameObject.GetComponent<PlayerController>() && GetThrown() && playerStickCooldownReady)
        {
            // A player other than the thrower always qualifies. The thrower qualifies only after
            // the bomb has left their trigger and is no longer just thrown.
            if ((other.gameObject == player && canStickToThrower && !justThrown) || other.gameObject != player)
            {
                if (other.gameObject != playerStuckTo && !other.gameObject.GetComponent<PlayerController>().IsInvincible() && other.gameObject.GetComponent<PlayerController>().IsAlive())
                {
                    Stick(true, other.gameObject);
                }
            }
        }
    }

    public void OnTriggerExit2D(Collider2D other)
    {
        if (player != null && other.gameObject == player)
        {
            canStickToThrower = true;
        }
    }

    public void Stick(bool toPlayer, GameObject other)
    {
        if (!exploded)
        {
            if (toPlayer)
            {
                audioSource.PlayOneShot(stickSFX, 0.5f);
                // When moving from one living player to another, the first player's sticky count
                // is reduced before the new one is raised.
                if (playerStuckTo && playerStuckTo.GetComponent<PlayerController>() && playerStuckTo.GetComponent<PlayerController>().IsAlive())
                {
                    UnStick();
                }
                playerStuckTo = other.gameObject;
                playerString = other.gameObject.name;
                body.isKinematic = true;
                body.gravityScale = 0.0f;
                body.velocity = Vector2.zero;
                transform.parent = playerStuckTo.transform;
                transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

                playerStuckTo.GetComponent<PlayerController>().IncrementStickyBombs();

                SetTrigger(true);

                // Blocks sticking to another player until StickCooldown (0.0025 s) ends. The
                // running flag keeps a second cooldown coroutine from starting.
                playerStickCooldownReady = false;
                if (!stickCooldownRunning)
                {
                    StartCoroutine(StickCooldown());
                }
                stuckToNonPlayer = false;
                objectStuckTo = null;
            }
            else if (other.transform.parent && other.transform.parent.GetComponentInChildren<CrushblockScript>())
            {
                if (transform.parent == null)
                {
                    audioSource.PlayOneShot(stickSFX, 0.5f);
                    body.velocity = Vector2.zero;
                    body.isKinematic = true;
                    body.gravityScale = 0.0f;
                    transform.parent = other.transform.parent.transform;
                    playerStuckTo = null;
                }
            }
            else if (other.gameObject.GetComponent<DestructibleTerrainScript>() ||
                     other.gameObject.GetComponent<StickyBombScript>() && other.gameObject.GetComponent<Rigidbody2D>().isKinematic)
            {
                stuckToNonPlayer = true;
                playerStuckTo = null;
                objectStuckTo = other.gameObject;
                audioSource.PlayOneShot(stickSFX, 0.5f);
                body.velocity = Vector2.zero;
                body.isKinematic = true;
                body.gravityScale = 0.0f;
                transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            }
        }
    }

    /// <summary>
    /// Keeps the body kinematic if the bomb has already exploded. Gravity always goes back to 1.
    /// </summary>
    public void UnStick()
    {
        stuckToNonPlayer = false;

        if (playerStuckTo != null)
        {
            playerStuckTo.GetComponent<PlayerController>().DecrementStickyBombs();
        }
        transform.parent = null;
        SetTrigger(false);

        transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        if (!exploded)
        {
            body.isKinematic = false;
        }
        body.gravityScale = 1.0f;
    }

    public void SetCanStickToThrower(bool b)
    {
        canStickToThrower = b;
    }

    /// <summary>
    /// Ignored while the bomb rides a player. Otherwise it replaces vertical speed and turns the
    /// bomb to face its new velocity.
    /// </summary>
    public override void SetVerticalForce(float yForce, bool useForce)
    {
        if (!playerStuckTo)
        {
            playerString = "no player";
            body.velocity = new Vector2(body.velocity.x, yForce);
            transform.rotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, Mathf.Atan2(body.velocity.y, body.velocity.x) * Mathf.Rad2Deg));
        }
    }

    /// <summary>
    /// An explosion sets this bomb off too. It is freed first unless it sits on a player, in which
    /// case it goes off still attached.
    /// </summary>
    public override void TakeExplosionDamage(Vector2 dir, int dmg, BombScript explosionSource)
    {
        if (!exploded)
        {
            if (!playerStuckTo)
            {
                UnStick();
            }
            StartCoroutine(Explode());
        }
    }

    /// <summary>
    /// Scales the colour fade by Time.timeScale, so the fade stops while paused. When the timer
    /// reaches zero the bomb detaches from any parent, unsticks from a living player, and explodes.
    /// </summary>
    protected override void CountdownFuse()
    {
        if (fuseTimer > 0.0f)
        {
            fuseTimer -= Time.deltaTime;
            lerpColorRate = Time.timeScale * defaultLerpColorRate;

            //lerp colors
            sprite.material.color = Color.Lerp(sprite.material.color, lerpColor, lerpColorRate);
        }
        else
        {
            fuseTimer = 0.0f;
            fuseStarted = false;
            if (transform.parent)
            {
                transform.parent = null;
                transform.localScale = Vector3.one;
            }
            if (playerStuckTo && playerStuckTo.GetComponent<PlayerController>() && playerStuckTo.GetComponent<PlayerController>().IsAlive())
            {
                UnStick();
            }
            StartCoroutine(Explode());
        }
    }
    #endregion

    private IEnumerator StickCooldown()
    {
        stickCooldownRunning = true;
        yield return new WaitForSeconds(0.0025f);
        playerStickCooldownReady = true;
        stickCooldownRunning = false;
    }
}
