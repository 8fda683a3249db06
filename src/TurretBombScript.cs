/*
 * Drives a turret bomb that, when thrown, picks one player within 6 units other than its thrower
 * and aims at them. Every 2 s while the target stays in range, it casts a ray toward the target
 * and draws the aim line. After the wait it casts the same ray again and deals 50 damage if the
 * ray still hits the target, which clears the target and ends aiming. Pressing J throws an
 * unthrown turret from where it is.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TurretBombScript : BombScript
{
    private CircleCollider2D detectionArea;

    public GameObject targetPlayer;

    private IEnumerator aimRoutine;
    private LineRenderer line;
    public LayerMask aimerLayerMask;

    public LayerMask playerLayer;

    public bool aiming;

    #region Bomb Actions

    public override void Awake()
    {
        // Adds this turret to the shared count in BombCounterScript, unlike the other bombs' Awake
        // methods.
        BombCounterScript.IncrementBombCount();

        sprite = GetComponent<SpriteRenderer>();
        sprite.enabled = enableSprite;

        blast = GetComponentInChildren<BlastScript>();
        blastRadius = blast.GetComponent<CircleCollider2D>().radius;
        blast.enabled = false;
        bombCollider = GetComponent<BoxCollider2D>();
        body = GetComponent<Rigidbody2D>();
        audioSource = GetComponent<AudioSource>();
        throwSFXSource = AddAudio(throwSFX, false, false, 0.01f);
        throwSFXSource.pitch = 1.5f;

        line = GetComponent<LineRenderer>();

        SetUpBomb();
    }

    public override void Update()
    {
        base.Update();

        if (Input.GetKeyDown(KeyCode.J) && !thrown)
        {
            Throw(Vector2.zero);
        }
    }

    public override void Throw(Vector2 aimDir)
    {
        base.Throw(aimDir);
        sprite.enabled = true;

        // The target is chosen once at throw time. If nobody is in range, Aim ends immediately.
        targetPlayer = CheckForPlayersInArea();

        line.SetColors(Color.green, Color.green);
        aimRoutine = Aim();
        StartCoroutine(aimRoutine);
    }

    /// <summary>
    /// Returns the first collider's object on playerLayer within 6 units that isn't the thrower.
    /// With no thrower it returns the first player found, and it returns null when there is no
    /// match.
    /// </summary>
    private GameObject CheckForPlayersInArea()
    {
        Collider2D[] playerColliders = Physics2D.OverlapCircleAll(transform.position, 6.0f, playerLayer);
        if (playerColliders.Length > 0)
        {
            Debug.Log(playerColliders.Length);
            foreach (Collider2D player in playerColliders)
            {
                Debug.Log(player.gameObject.name);
                // && binds before ||, so this reads as "a thrower exists and this isn't it, or
                // there is no thrower".
                if (this.player && player.gameObject != this.player || (!this.player && player.gameObject))
                {
                    Debug.Log("found a player");
                    return player.gameObject;
                }
            }
            return null;
        }
        else
        {
            return null;
        }
    }

    private IEnumerator Aim()
    {
        aiming = true;
        while (targetPlayer && Vector2.Distance(transform.position, targetPlayer.transform.position) <= 6.0f)
        {
            Ray2D ray = new Ray2D(transform.position, targetPlayer.transform.position - transform.position);
            line.SetPosition(0, ray.origin);
            // Turning queriesStartInColliders off keeps the ray from hitting the turret's own
            // collider. The setting is global, so it is restored right after each cast.
            Physics2D.queriesStartInColliders = false;
            RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, 6.0f, aimerLayerMask);
            Physics2D.queriesStartInColliders = true;
            if (hit)
            {
                Debug.Log(hit.collider.gameObject.name);
                line.SetPosition(1, hit.point);
                line.enabled = true;
            }

            yield return new WaitForSeconds(2.0f);

            Physics2D.queriesStartInColliders = false;
            // Reuses the ray built before the 2 s wait. A target that moved off that line escapes
            // damage.
            hit = Physics2D.Raycast(ray.origin, ray.direction, 6.0f, aimerLayerMask);
            Physics2D.queriesStartInColliders = true;
            if (hit && hit.collider.gameObject == targetPlayer)
            {
                // Deals 50 damage pushed away from the turret. Clearing targetPlayer ends the
                // loop, so each throw damages at most once.
                targetPlayer.GetComponent<PlayerController>().TakeExplosionDamage(targetPlayer.transform.position - transform.position, 50, this);
                targetPlayer = null;
            }
        }
        aiming = false;
    }
    #endregion
}
