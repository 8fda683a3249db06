/*
 * Runs a homing ghost bomb that stays idle until SetTarget gives it a living player after it has
 * been thrown. It then starts MoveTowardsTarget, which resets its velocity toward the target at
 * fixed steps and stores a heading that Update turns toward and uses to flip the sprite. Contact
 * with a living player sets it off only while it has a target, and only after a player collider
 * has left its trigger or when it has no thrower. Stun calls stop velocity updates and sprite
 * flipping without ending the chase. The child DetectPlayerScript's area sprite is tinted to show
 * the current target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GhostBombScript : BombScript
{
    #region Variables
    public GameObject targetPlayer;
    private DetectPlayerScript detectionScript;
    private bool foundTarget = false;
    private float moveForce = 5.0f;
    private float moveRate = 0.15f;
    /// <summary>
    /// Set while the chase loop waits between steps. A second MoveTowardsTarget started during that
    /// wait sees it set and exits at once, so only one loop steers the body.
    /// </summary>
    private bool pausing = false;
    
    /// <summary>
    /// Stays false until some player collider leaves this bomb's trigger. Until then, touching a
    /// player cannot set the bomb off unless it has no thrower.
    /// </summary>
    private bool exitedPlayer = false;

    private Quaternion newRotation;

    /// <summary>
    /// The heading in whole degrees from 0 to 359. Update uses it to decide whether to flip the
    /// sprite.
    /// </summary>
    private int degreeAngle;

    private float stunTime = 0.8f;
    private bool stunned = false;
    /// <summary>
    /// Counts overlapping Stun coroutines, so the stun ends only when the last one's timer runs
    /// out.
    /// </summary>
    private int hitCounter = 0;

    public AudioClip ghostWooSFX;
    private AudioSource ghostWooSource;

    private Vector2 newDir = Vector2.zero;
    #endregion

    #region Basic Hazard Actions

    protected override void SetUpBomb()
    {
        hazardName = "ghost";
        throwPower = new Vector2(5.5f, 5.5f);
        neutralThrowAngle = new Vector2(1.0f, 0.0f);
        timeToDetonate = 20.0f;
        lerpColorRate = 0.0f;
        specialIndex = 4;
        yHop = 0.0f;
        defaultLerpColorRate = 0.0f;
        // Found on a child object. SetTarget, MoveTowardsTarget and Explode all recolour or hide
        // its area sprite.
        detectionScript = GetComponentInChildren<DetectPlayerScript>();
        if (ghostWooSFX != null)
        {
            ghostWooSource = AddAudio(ghostWooSFX, false, false, 1.0f);
        }
    }

    public override void Update()
    {
        base.Update();
        if (!exploded)
        {
            // Turns a fraction of the remaining angle toward the heading each frame. At 60 fps
            // that is 8 × 1/60 ≈ 0.13 of the gap.
            transform.rotation = Quaternion.Slerp(transform.rotation, newRotation, 8.0f * Time.deltaTime);
        }

        if (foundTarget && !stunned && !exploded)
        {
            // Folds the z angle into 0 to 359 as an int. For example, 200.7 becomes 200.
            if (Mathf.Abs(transform.eulerAngles.z) >= 360.0f)
            {
                degreeAngle = (int) Mathf.Abs(transform.eulerAngles.z) % 360;
            }
            else
            {
                degreeAngle = (int)Mathf.Abs(transform.eulerAngles.z);
            }

            // A heading pointing left (between 90 and 270) sets y scale to -1 so the sprite isn't
            // drawn upside down. For example, 180 flips it and 45 does not.
            if (degreeAngle <= 90 || degreeAngle >= 270)
            {
                //set local scale
                transform.localScale = new Vector3(transform.localScale.x, 1.0f, transform.localScale.z);
            }
            else if (degreeAngle > 90 && degreeAngle < 270)
            {
                //set local scale negative
                transform.localScale = new Vector3(transform.localScale.x, -1.0f, transform.localScale.z);
            }
        }
    }
    /// <summary>
    /// Accepts p only once the bomb is thrown and no target is held. p must not be the thrower
    /// unless canChaseThrower is set or there is no thrower. p must carry a PlayerController and be
    /// alive.
    /// </summary>
    public void SetTarget(GameObject p, bool canChaseThrower)
    {
        if (GetThrown())
        {
            //check to see if given player is thrower and if they're allowed to be targeted
            //check to see if targetPlayer is already set
            if ((p != player || (p == player && canChaseThrower) || player == null) && targetPlayer == null)
            {
                if (p.GetComponent<PlayerController>().IsAlive())
                {
                    if (ghostWooSource != null && !ghostWooSource.isPlaying)
                    {
                        ghostWooSource.Play();
                    }

                    targetPlayer = p;
                    // Player 1 tints the area red and player 2 tints it blue. Any other number
                    // leaves the colour unchanged.
                    if (p.GetComponent<PlayerController>().playerNum == 1)
                    {
                        detectionScript.detectionAreaSprite.color = new Vector4(1.0f, 0.0f, 0.0f, 0.5f);
                    }
                    else if (p.GetComponent<PlayerController>().playerNum == 2)
                    {
                        detectionScript.detectionAreaSprite.color = new Vector4(0.0f, 0.0f, 1.0f, 0.5f);
                    }
                    foundTarget = true;
                    anim.SetBool("chasing", foundTarget);
                    StartCoroutine(MoveTowardsTarget());
                }
            }
        }
    }

    /// <summary>
    /// The body ends non-kinematic in every case. Velocity is zeroed only when the ghost isn't
    /// stunned, so a stunned ghost keeps its current motion.
    /// </summary>
    public void RemoveTarget()
    {
        targetPlayer = null;
        foundTarget = false;
        anim.SetBool("chasing", foundTarget);

        if (!stunned)
        {
            body.velocity = Vector2.zero;
            body.isKinematic = true;
        }

        body.isKinematic = false;
    }
    public void OnTriggerExit2D(Collider2D other)
    {
        if (other.GetComponent<PlayerController>() && !exitedPlayer)
        {
            exitedPlayer = true;
        }
    }
    /// <summary>
    /// Requires a target, so a ghost that isn't chasing passes through players without going off.
    /// </summary>
    public void OnTriggerEnter2D(Collider2D other)
    {
        if (exitedPlayer || player == null)
        {
            if (other.GetComponent<PlayerController>() && other.GetComponent<PlayerController>().IsAlive() && !exploded && targetPlayer != null)
            {
                StartCoroutine(Explode());
            }
        }
    }
    /// <summary>
    /// Each hit adds to the counter and each expiry subtracts one. With hits at 0 s and 0.3 s the
    /// counter goes 1, 2, then 1 at 0.8 s, and 0 at 1.1 s, when the stun ends.
    /// </summary>
    public IEnumerator Stun()
    {
        stunned = true;
        hitCounter++;
        yield return new WaitForSeconds(stunTime);
        hitCounter--;
        if (hitCounter <= 0)
        {
            stunned = false;
            hitCounter = 0;
        }
    }

    /// <summary>
    /// Sets the flag directly without touching hitCounter, so a running Stun coroutine can still
    /// clear it later.
    /// </summary>
    public void SetStunned(bool s)
    {
        stunned = s;
    }

    /// <summary>
    /// Releases the bomb from its holder: re-enables the collider, makes the body dynamic,
    /// unparents it with unit scale, and marks it as just thrown. A UnityException is logged
    /// instead of being raised.
    /// </summary>
    public override void Drop()
    {
        anim.SetBool("started", true);
        try
        {
            if (bombCollider)
            {
                bombCollider.enabled = true;
            }
            if (GetComponent<Rigidbody2D>())
            {
                GetComponent<Rigidbody2D>().isKinematic = false;
            }
            if (transform.parent)
            {
                transform.parent = null;
                transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            }
            thrown = true;
            justThrown = true;
            StartCoroutine(TransitionFromJustThrown());
        }
        catch (UnityException e)
        {
            Debug.Log(e.Message + " HUH!?");
        }
    }
    /// <summary>
    /// Every moveRate (0.15 s) the loop recomputes the heading. With the target 3 right and 4 up,
    /// velocity becomes 5 × (0.6, 0.8) = (3, 4) and the rotation is about 53°. It stops on
    /// explosion or when the target is lost. A lost target resets foundTarget and tints the area
    /// green.
    /// </summary>
    private IEnumerator MoveTowardsTarget()
    {
        while (!exploded && targetPlayer && !pausing)
        {
            Vector2 newDirection = moveForce * (targetPlayer.transform.position - transform.position).normalized;
            newRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, Mathf.Atan2(newDirection.y, newDirection.x) * Mathf.Rad2Deg));
            newDir = newDirection;
            // The heading keeps updating while stunned or while the target is dead, but the
            // velocity is left alone.
            if (!stunned && targetPlayer.GetComponent<PlayerController>().IsAlive())
            {
                GetComponent<Rigidbody2D>().velocity = newDirection;
            }
            pausing = true;
            yield return new WaitForSeconds(moveRate);
            pausing = false;
        }
        if (!targetPlayer)
        {
            foundTarget = false;
            detectionScript.detectionAreaSprite.color = new Vector4(0.0f, 1.0f, 0.0f, 0.5f);
        }
    }
    public bool GetStunned()
    {
        return stunned;
    }

    /// <summary>
    /// Hides the detection area, then hands back the base explosion sequence unchanged.
    /// </summary>
    public override IEnumerator Explode()
    {
        detectionScript.detectionAreaSprite.enabled = false;
        return base.Explode();
    }

    /// <summary>
    /// Shows the sprite, resets the fuse to timeToDetonate (20 s), and records p as thrower when
    /// given.
    /// </summary>
    public override void Cook(GameObject p = null)
    {
        sprite.enabled = true;
        fuseTimer = timeToDetonate;

        if (p)
        {
            player = p;
        }
        fuseStarted = true;
    }

    public override void Throw(Vector2 dir)
    {
        base.Throw(dir);
        anim.SetBool("started", true);
    }
    #endregion
}
