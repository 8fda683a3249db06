/*
 * Points a player's arm sprite along the stick direction and hides it when there is no aim input
 * or the player is dead. Each frame the right stick takes priority, and the left stick's axes are
 * used when the right stick is idle or the game is paused. Start must run before Update, because
 * it caches the parent PlayerController and copies the player number that suffixes every axis
 * name. Other code reads the resulting angle through GetRotation.
 */
using UnityEngine;

public class ArmAimer : MonoBehaviour
{
    private SpriteRenderer sprite;

    private PlayerController player;

    /// <summary>
    /// Degrees about Z; starts at 90 and keeps its last value while no stick is held.
    /// </summary>
    public float aimAngle = 90;

    public int playerNum = 1;

    private void Awake()
    {
        sprite = GetComponent<SpriteRenderer>();
        // Hidden until the first aim input arrives.
        sprite.enabled = false;
    }
    void Start()
    {
        player = GetComponentInParent<PlayerController>();

        // Overrides the Inspector value, so player 2 reads axes such as "RightStickX_2".
        playerNum = player.playerNum;
    }

    // Update is called once per frame
    void Update()
    {
        if (player.IsAlive())
        {
            if (Input.GetAxis("RightStickX_" + playerNum)!=0 || Input.GetAxis("RightStickY_" + playerNum) != 0)
            {
                if (!GameManagerScript.paused)
                {
                    if (player.transform.localScale.x > 0)
                    {
                        // Facing right: stick (0,1) gives Atan2(1,0) = 90 degrees, and stick (1,0)
                        // gives 0.
                        aimAngle = Mathf.Atan2(Input.GetAxis("RightStickY_" + playerNum), Input.GetAxis("RightStickX_" + playerNum)) * Mathf.Rad2Deg;
                    }
                    else if (transform.parent.localScale.x < 0)
                    {
                        // Facing left, the arguments are swapped and 90 is added: stick (-1,0)
                        // gives Atan2(-1,0) + 90 = 0.
                        aimAngle = Mathf.Atan2(Input.GetAxis("RightStickX_" + playerNum), Input.GetAxis("RightStickY_" + playerNum)) * Mathf.Rad2Deg + 90;
                    }

                    // Aiming behind the player turns them around, so the right stick also sets
                    // facing.
                    if ((Input.GetAxis("RightStickX_" + playerNum) > 0 && player.transform.localScale.x < 0) || (Input.GetAxis("RightStickX_" + playerNum) < 0 && player.transform.localScale.x > 0))
                    {
                        player.Flip();
                    }

                    transform.rotation = Quaternion.AngleAxis(aimAngle, Vector3.forward);
                    sprite.enabled = true;
                }
                else
                {
                    // While paused, the right stick is ignored and the left stick's axes drive the
                    // aim instead.
                    if (Input.GetAxis("Horizontal_" + playerNum) != 0 || Input.GetAxis("Vertical_" + playerNum) != 0)
                    {
                        if (player.transform.localScale.x > 0)
                        {
                            aimAngle = Mathf.Atan2(Input.GetAxis("Vertical_" + playerNum), Input.GetAxis("Horizontal_" + playerNum)) * Mathf.Rad2Deg;
                        }
                        else if (player.transform.localScale.x < 0)
                        {
                            aimAngle = Mathf.Atan2(Input.GetAxis("Horizontal_" + playerNum), Input.GetAxis("Vertical_" + playerNum)) * Mathf.Rad2Deg + 90;
                        }

                        transform.localRotation = Quaternion.AngleAxis(aimAngle, Vector3.forward);
                        sprite.enabled = true;
                    }
                    else if (sprite.enabled)
                    {
                        sprite.enabled = false;
                    }
                }
            }
            else
            {
                if (Input.GetAxis("Horizontal_" + playerNum) != 0 || Input.GetAxis("Vertical_" + playerNum) != 0)
                {
                    if (player.transform.localScale.x > 0)
                    {
                        aimAngle = Mathf.Atan2(Input.GetAxis("Vertical_" + playerNum), Input.GetAxis("Horizontal_" + playerNum)) * Mathf.Rad2Deg;
                    }
                    else if (player.transform.localScale.x < 0)
                    {
                        aimAngle = Mathf.Atan2(Input.GetAxis("Horizontal_" + playerNum), Input.GetAxis("Vertical_" + playerNum)) * Mathf.Rad2Deg + 90;
                    }

                    transform.localRotation = Quaternion.AngleAxis(aimAngle, Vector3.forward);
                    sprite.enabled = true;
                }
                else if (sprite.enabled)
                {
                    sprite.enabled = false;
                }
            }
        }
        else
        {
            // A dead player's arm stays hidden whatever the input.
            sprite.enabled = false;
        }

    }

    public Quaternion GetRotation()
    {
        // Local, not world, rotation, so the value is relative to the player's transform.
        return transform.localRotation;
    }
}
