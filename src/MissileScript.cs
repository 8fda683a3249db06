/*
 * Drives a missile that flies straight with gravity off and faces its velocity each physics step.
 * It explodes on hitting a non-player collider or a dead player, or on touching a living player
 * through its trigger. The thrower is a valid target only after the missile has left the thrower's
 * trigger and is no longer just thrown. Other explosions don't affect it. When it explodes it
 * shows the blast for 0.42 s, then detaches its particle trail and destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MissileScript : BombScript
{

    /// <summary>
    /// Set when the thrower's collider leaves the missile's trigger. It can also be set from
    /// outside through SetCanHitThrower.
    /// </summary>
    private bool canHitThrower;
    /// <summary>
    /// While true, FixedUpdate stops turning the missile to face its velocity.
    /// </summary>
    public bool spinning = false;

    private ParticleSystem emitter;

    #region Basic Hazard Actions
    /// <summary>
    /// Replaces the base Awake rather than extending it. It gathers the same components, plus the
    /// child particle emitter that Throw starts and Explode detaches.
    /// </summary>
    public override void Awake()
    {
        sprite = GetComponent<SpriteRenderer>();
        sprite.enabled = enableSprite;

        anim = GetComponent<Animator>();

        blast = GetComponentInChildren<BlastScript>();
        blastRadius = blast.GetComponent<CircleCollider2D>().radius;
        blast.enabled = false;
        bombCollider = GetComponent<BoxCollider2D>();
        body = GetComponent<Rigidbody2D>();
        audioSource = GetComponent<AudioSource>();
        throwSFXSource = AddAudio(throwSFX, false, false, 1.0f);
        throwSFXSource.pitch = 1.0f;

        emitter = GetComponentInChildren<ParticleSystem>();

        SetUpBomb();

    }
    protected override void SetUpBomb()
    {
        hazardName = "missile";
        throwPower = new Vector2(14.0f, 14.0f);
        neutralThrowAngle = new Vector2(1.0f, 0.0f);
        yHop = 0.0f;
        blastPower = 100;
    }
    public void FixedUpdate()
    {
        if (!spinning)
        {
            // The angle comes from Atan2 of the velocity. For example, a velocity of (0, -3) gives
            // -90° and points the missile down.
            transform.rotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, Mathf.Atan2(GetComponent<Rigidbody2D>().velocity.y, GetComponent<Rigidbody2D>().velocity.x) * Mathf.Rad2Deg));
        }
    }

    public override void Cook(GameObject p = null)
    {
        sprite.enabled = true;

        if (p)
        {
            player = p;
        }
    }

    /// <summary>
    /// Clears existing velocity and gravity before the base throw, so the throw velocity carries it
    /// in a straight line.
    /// </summary>
    public override void Throw(Vector2 aimDir)
    {
        if (body)
        {
            GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            body.gravityScale = 0.0f;
        }

        anim.SetBool("fired", true);

        throwSFXSource.Play();
        emitter.Play();
        base.Throw(aimDir);
    }

    /// <summary>
    /// Left empty, so blasts from other bombs neither push nor detonate the missile.
    /// </summary>
    public override void TakeExplosionDamage(Vector2 dir, int dmg, BombScript explosionSource)
    {
    }

    public override IEnumerator Explode()
    {
        // The guard makes repeated triggers and collisions run the sequence only once.
        if (!exploded)
        {
            exploded = true;

            blast.enabled = true;
            blast.Explode();
            audioSource.Play();
            transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

            GetComponent<Rigidbody2D>().isKinematic = true;
            bombCollider.enabled = false;
            sprite.enabled = false;
            DetermineObjectsInRadius();
            SendExplosionMessages();

            blast.GetComponent<SpriteRenderer>().enabled = true;

            yield return new WaitForSeconds(0.42f);

            blast.SetSpriteRendererEnable(false);
            emitter.Stop();
            // Unparents the emitter before Destroy so particles already emitted finish their
            // lifetime. DebrisScript then removes the emitter after startLifetime.
            emitter.gameObject.transform.parent = null;
            emitter.gameObject.GetComponent<DebrisScript>().DestroyAfterDelay(emitter.startLifetime);
            Destroy(this.gameObject, 0.2f);
        }
    }

    public void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.GetComponent<PlayerController>() && other.gameObject.GetComponent<PlayerController>().IsAlive() && thrown && !exploded)
        {
            // Any living player other than the thrower sets it off at once. The thrower only does
            // so once canHitThrower is set and justThrown has ended.
            if ((other.gameObject == player && canHitThrower && !justThrown) || other.gameObject != player)
            {
                GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                StartCoroutine(Explode());
            }
        }
    }


    /// <summary>
    /// Any non-player collision sets the missile off once thrown. A dead player's body sets it off
    /// even before the throw, and living players are left to the trigger handler.
    /// </summary>
    public override void OnCollisionEnter2D(Collision2D other)
    {
        if (!other.gameObject.GetComponent<PlayerController>())
        {
            if (thrown && !exploded)
            {
                StartCoroutine(Explode());
                GetComponent<Rigidbody2D>().isKinematic = true;
                GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            }
        }
        else if (!other.gameObject.GetComponent<PlayerController>().IsAlive())
        {
            StartCoroutine(Explode());
                GetComponent<Rigidbody2D>().isKinematic = true;
                GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        }
    }


    public void OnTriggerExit2D(Collider2D other)
    {
        if (player != null && other.gameObject == player)
        {
            canHitThrower = true;
        }
    }

    public void SetCanHitThrower(bool b)
    {
        canHitThrower = b;
    }
    #endregion
}
