/*
 * A bomb variant whose fuse waits while its holder still has blitz bombs stocked as their current
 * special. The fuse lights once that stock runs out, the special changes or the holder dies. Cook
 * records the holder, Update watches it every frame, and Throw detaches the bomb, launches it and
 * orients its sprite along the flight path. Throw also pitches its sound by how many blitz bombs
 * the holder has.
 */
using UnityEngine;

public class BlitzBombScript : BombScript
{
    private PlayerController playerController;

    public AudioClip warningSFX;
    private AudioSource warningSourceSFX;

    private bool hasOwner = false;

    override protected void SetUpBomb()
    {
        // Tuning that overrides the base bomb's values: a one-second fuse and low gravity for a
        // flatter arc.
        hazardName = "blitz";
        throwPower = new Vector2(14,14);
        neutralThrowAngle = new Vector2(1.0f,0.5f);
        timeToDetonate = 1.0f;
        lerpColor = Color.black;

        defaultGravityScale = 0.2f;

        throwSFXSource.volume = 0.9f;


    }

    public override void Awake()
    {
        base.Awake();
    }

    

    public override void Update()
    {
        base.Update();

        //record if player has a special AND it is a blitz bomb command
        if (playerController)
        {
            // Lights the fuse only once; fuseStarted stops later frames from resetting fuseTimer.
            if ((playerController.GetCurrentSpecial() == null || !(playerController.GetCurrentSpecial() is BlitzBombScript) || playerController.GetSpecialStock() == 0 || (playerController == null)))
            {
                if (!fuseStarted)
                {

                    fuseTimer = timeToDetonate;
                    fuseStarted = true;

                }
            }
        }
        if(hasOwner)
        {
            // Also lights the fuse if the holder dies while still stocked.
            if(!playerController.IsAlive() && !fuseStarted)
            {
                fuseTimer = timeToDetonate;
                fuseStarted = true;
            }
        }

        
    }

    override public void Cook(GameObject p = null)
    {
        //Starts the bomb fuse before throwing it
        sprite.enabled = true;

        
        // With no holder the fuse starts at once; with one, it waits while the holder still has
        // blitz stock as their special.
        if (p)
        { 
            player = p;
            hasOwner = true;
            if (p.GetComponent<PlayerController>())
            {
                playerController = p.GetComponent<PlayerController>();
                if ((playerController.GetCurrentSpecial() == null || !(playerController.GetCurrentSpecial() is BlitzBombScript) || playerController.GetSpecialStock() == 0))
                {
                    fuseTimer = timeToDetonate;
                    fuseStarted = true;
                }
            }
        }
        else
        {
            fuseTimer = timeToDetonate;
            fuseStarted = true;
        }


    }


    override public void Throw(Vector2 aimDir )
    {
        //Throws the bomb based on direction provided and a specified throw power

        Vector3 parentScaleTemp = transform.localScale;
        // parentScaleTemp keeps the holder's scale so the facing is known after detaching; without
        // a parent it holds the bomb's own scale.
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
            if (transform.parent)
            {
                parentScaleTemp = transform.parent.localScale;
                transform.parent = null;
                // After detaching, scale is reset to 1 so the holder's scale does not carry over.
                transform.localScale = new Vector3(1, 1, 1);
            }
            


            AdjustThrowSFXPitch();
            throwSFXSource.Play();
            // Per-axis product: aimDir (1, 0.5) with throwPower (14, 14) gives velocity (14, 7).
            GetComponent<Rigidbody2D>().velocity = new Vector2(aimDir.x * throwPower.x, aimDir.y * throwPower.y);
            // Turns the bomb to face its velocity; for example, (14, 7) gives about 26.6 degrees.
            transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, Mathf.Rad2Deg * Mathf.Atan2(GetComponent<Rigidbody2D>().velocity.y, GetComponent<Rigidbody2D>().velocity.x)));

            int directionValForFlip;

            if (Mathf.Abs(transform.eulerAngles.z) >= 360)
            {
                directionValForFlip = (int)(Mathf.Abs(transform.eulerAngles.z) % 360);
            }
            else
            {
                directionValForFlip = (int)Mathf.Abs(transform.eulerAngles.z);
            }

            // Sets the sprite's Y scale from travel direction and holder facing; exactly 90 or 270
            // degrees (straight up or down) takes the holder's X scale instead.
            if (directionValForFlip < 90 || directionValForFlip > 270)
            {
                if (parentScaleTemp.x > 0)
                {
                    transform.localScale = new Vector3(transform.localScale.x, 1, transform.localScale.z);
                }
                else
                {
                    transform.localScale = new Vector3(transform.localScale.x, -1, transform.localScale.z);
                }
            }
            else if (directionValForFlip > 90 && directionValForFlip < 270)
            {
                if (parentScaleTemp.x < 0)
                {
                    transform.localScale = new Vector3(transform.localScale.x, -1, transform.localScale.z);
                }
                else
                {
                    transform.localScale = new Vector3(transform.localScale.x, 1, transform.localScale.z);
                }
            }
            else
            {
                transform.localScale = new Vector3(transform.localScale.x, parentScaleTemp.x, transform.localScale.z);
            }


            thrown = true;
            justThrown = true;
            StartCoroutine(TransitionFromJustThrown());
        }
        catch(UnityException e)
        {
            //for testing
            Debug.Log(e.Message + " HUH!?");
        }
        
    }

    public void PlayWarning()
    {
        // Plays at the main camera's position rather than the bomb's, at volume 0.8.
        AudioSource.PlayClipAtPoint(warningSFX, Camera.main.transform.position, 0.8f);
    }

    private void AdjustThrowSFXPitch()
    {

        // Defaults to one bomb when there is no holder.
        float numBombs = 1;

        if(playerController!=null)
        {
            numBombs = playerController.GetNumBlitzBombs();
        }

        //handling cancel out on spammed ThrowBomb()
        if (numBombs > 10)
        {
            numBombs = 10;
        }

        // Pitch falls as the holder's count grows: 1 bomb gives 1.9, 5 give 1.5, and 10 or more
        // give 1.0.
        throwSFXSource.pitch = 2 - 0.1f * numBombs;


    }

    

}
