/*
 * Runs a remote-detonated bomb. At Start it takes its owner from a PlayerController on its parent,
 * or becomes neutral if there is none. Once thrown, the owner's "Circle_" button sets it off, and
 * a neutral bomb answers to either player's button. The bomb subscribes to
 * PlayerController.OnDeath while enabled. When an owned bomb's player dies, it passes ownership to
 * the other player once the GameManager can return that player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RemoteBombScript : BombScript
{
    #region Variables
    protected PlayerController playerController;
    protected GameManagerScript spawner;
    /// <summary>
    /// True when no player owns the bomb. Update then accepts either Circle button, and
    /// SwitchOwnership does nothing.
    /// </summary>
    public bool neutral = true;
    /// <summary>
    /// Forms the input name "Circle_" + playerNum and drives the animator's "player" value, which
    /// is 0 when neutral.
    /// </summary>
    protected int playerNum = 1;

    #endregion

    #region Basic Hazard Actions

    protected override void SetUpBomb()
    {
        hazardName = "remote";
        throwPower = new Vector2(10.0f, 10.0f);
        neutralThrowAngle = new Vector2(1.0f, 0.0f);
        yHop = 0.0f;
        blastPower = 100;
        anim = GetComponent<Animator>();
    }

    public override void Start()
    {
        base.Start();

        if (transform.parent && transform.parent.gameObject.GetComponent<PlayerController>())
        {
            playerController = transform.parent.gameObject.GetComponent<PlayerController>();
            playerNum = playerController.playerNum;
            anim.SetInteger("player", playerNum);
            neutral = false;
        }
        else
        {
            SetNeutral();
        }

        //GET GAME MANAGER
        GameObject spawnerObj = GameObject.FindGameObjectWithTag("GameManager");
        // AssignNewPlayer reads players from this spawner, so ownership transfer depends on this
        // lookup succeeding.
        if (spawnerObj)
            spawner = spawnerObj.GetComponent<GameManagerScript>();
        else
            Debug.LogError("No object with GameManager tag found");

    }

    public override void Update()
    {
        // A time scale of zero means the game is paused, so button presses don't set the bomb off.
        if (Time.timeScale != 0.0f)
        {
            if (neutral)
            {
                if (Input.GetButtonDown("Circle_1") || Input.GetButtonDown("Circle_2"))
                {
                    if (!exploded && thrown)
                    {
                        StartCoroutine(Explode());
                    }
                }
            }
            else
            {
                // For example, owner 2 listens only to "Circle_2".
                if (Input.GetButtonDown("Circle_" + playerNum) && !exploded && thrown)
                {
                    StartCoroutine(Explode());
                }
            }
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

    public override void Throw(Vector2 aimdir)
    {
        base.Throw(aimdir);
        anim.SetBool("thrown", thrown);

        // Spins against the direction of horizontal travel. Velocity x of 4 gives a torque of -20.
        // Unity's Mathf.Sign returns 1 for zero, so a bomb with no horizontal speed also gets -20.
        GetComponent<Rigidbody2D>().AddTorque(20.0f * -Mathf.Sign(GetComponent<Rigidbody2D>().velocity.x));
    }
    /// <summary>
    /// Unlike Throw, Drop sends the bomb straight down at speed 1. Its facing comes from that
    /// velocity via Atan2, which gives -90°, and a fixed torque of 20 spins it.
    /// </summary>
    public override void Drop()
    {
        try
        {
            if (bombCollider)
            {
                bombCollider.enabled = true;
            }
            if (body)
            {
                body.isKinematic = false;
            }
            GetComponent<Rigidbody2D>().velocity = Vector2.up * -1.0f;
            if (transform.parent)
            {
                transform.parent = null;
                transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            }
            transform.rotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, Mathf.Atan2(GetComponent<Rigidbody2D>().velocity.y, GetComponent<Rigidbody2D>().velocity.x) * Mathf.Rad2Deg));
            thrown = true;
            justThrown = true;
            StartCoroutine(TransitionFromJustThrown());
            anim.SetBool("thrown", thrown);
            GetComponent<Rigidbody2D>().AddTorque(20.0f);
        }
        catch (UnityException e)
        {
            Debug.Log(e.Message);
        }
    }

    /// <summary>
    /// Pushes the bomb instead of setting it off. Damage 50 gives a force of 600 times dir.
    /// </summary>
    public override void TakeExplosionDamage(Vector2 dir, int dmg, BombScript explosionSource)
    {
        GetComponent<Rigidbody2D>().AddForce(dir * (float)dmg * 12.0f);
    }

    private void SetNeutral() {
        playerController = null;
        anim.SetInteger("player", 0);
        neutral = true;
    }

    /// <summary>
    /// Receives the player number from PlayerController.OnDeath. Neutral bombs stay neutral.
    /// </summary>
    private void SwitchOwnership(int p)
    {
        if (!neutral)
        {
            StartCoroutine(AssignNewPlayer(p));
        }
    }

    /// <summary>
    /// Maps 1 to 2 and any other number to 1. It then waits frame by frame until the spawner
    /// returns that player with a PlayerController, and makes them owner.
    /// </summary>
    private IEnumerator AssignNewPlayer(int p)
    {
        int other = 0;
        if (p == 1)
        {
            other = 2;
        }
        else
        {
            other = 1;
        }
        while (!spawner.GetPlayer(other) || !spawner.GetPlayer(other).GetComponent<PlayerController>())
        {
            yield return null;
        }
        player = spawner.GetPlayer(other);
        playerController = player.GetComponent<PlayerController>();
        playerNum = playerController.playerNum;
        anim.SetInteger("player", playerNum);
    }

    /// <summary>
    /// The event handler is added here and removed in OnDisable. A disabled or destroyed bomb
    /// therefore stops reacting to deaths.
    /// </summary>
    void OnEnable() {
        PlayerController.OnDeath += SwitchOwnership;
    }
    void OnDisable() {
        PlayerController.OnDeath -= SwitchOwnership;
    }
    #endregion
}
