using UnityEngine;
using System.Collections;

public class ForceBombScript : RemoteBombScript
{
    private ForceAreaScript forceArea; // the force field object
    private bool locked; // check whether the bomb has locked down (and which directional state it is in when locked)
    public AudioClip lockSFX; // sfx played when bomb locks down

    public bool isOrbiting; // whether the bomb has deployed vs is orbiting the player
    public float rotateAngle;
    public float tempXPos;
    public float tempYPos;
    public Vector2 orbitCentre;
    public Vector2 newPos;
    private float orbitRadius = 0.2f;
    private float orbitSpeed = 20.0f;

    // Awake is called when the script instance is being loaded
    public override void Awake()
    {
        base.Awake();
        forceArea = GetComponentInChildren<ForceAreaScript>();
    }

    // SetUpBomb acts as the constructor; assign initial values to variables here
    protected override void SetUpBomb()
    {
        hazardName = "force";
        throwPower = new Vector2(20.0f, 20.0f);
        neutralThrowAngle = new Vector2(1.0f, 0.5f);
        yHop = 10.0f;
        blastPower = 100;
        anim = GetComponent<Animator>();
        timeToDetonate = 20; // lock for 20 seconds at maximum
        orbitCentre = Vector2.zero;
        newPos = Vector2.zero;
    }

    // Update is called every frame, if the MonoBehaviour is enabled.
    public override void Update()
    {
        if (Time.timeScale != 0) { // not paused
            if (neutral) {
                if (Input.GetButtonDown("Circle_1") || Input.GetButtonDown("Circle_2")) { // default shooting
                    if (!exploded && thrown && !locked) {
                        Activate();
                    }
                }
            } else if (Input.GetButtonDown("Circle_" + playerNum) && !exploded && thrown && !locked) { // default shooting
                Activate();
            }
        }
        if (fuseStarted && !GameManagerScript.paused) {
            CountdownFuse();
        }
    }

    // TakeCrushDamage determines what to do when the bomb is crushed
    public override void TakeCrushDamage()
    {
        if (!forceArea.GetDeployed() && !exploded) { // when not deployed, allow for explosive damage
            StartCoroutine(Explode());
        }
    }

    // TakeExplosionDamage determines what to do when an explosion has been detected (to set off the bomb)
    public override void TakeExplosionDamage(Vector2 dir, int dmg, BombScript explosionSource)
    {
        if (!exploded) {
            StartCoroutine(Explode());
        }
    }

    // Explode determines what to do when the bomb explodes
    public override IEnumerator Explode()
    {
        if (!exploded) {
            exploded = true;
            GetComponent<Rigidbody2D>().isKinematic = true; // disable rigidbody
            SetOrbiting(false);
            blast.enabled = true; // shows blast sprite effect
            sprite.enabled = false; // disables original sprite
            blast.Explode();
            forceArea.Disable();
            bool playedSFX = false;
            if (Camera.main.GetComponent<CamShakeSimple>()) {
                Camera.main.GetComponent<CamShakeSimple>().Shake();
            }
            yield return new WaitForSeconds(0.12f);
            if (GameManagerScript.GetNumRecentExplosions() <= 4) {
                audioSource.pitch = audioSource.pitch * Time.timeScale;
                audioSource.Play();
                GameManagerScript.IncrementNumRecentExplosions();
                playedSFX = true;
            }
            bombCollider.enabled = false;
            DetermineObjectsInRadius(); // calculate objects within blast radius when the bomb explodes
            SendExplosionMessages(); // send explosion messages to all objects in blast radius
            if (sparksEmitter) {
                sparksEmitter.Stop(); // turn off particle emmitter
            }
            GetComponentInChildren<BlastScript>().GetComponent<SpriteRenderer>().enabled = true; // enable the main blast sprite display
            yield return new WaitForSeconds(0.3f);
            blast.SetSpriteRendererEnable(false); // disable the blast sprite display
            if (playedSFX) {
                GameManagerScript.DecrementNumRecentExplosions();
            }
            BombCounterScript.DecrementBombCount(); // decrement the number of bombs in the field once bomb explodes
            Destroy(gameObject, 0.2f); // destroy object after explosion completes
        }
    }
    
    // Activate determines whether to deploy the force bomb (if not deployed) or switch the force's mode to 'pushing' (if mode previously set to 'pulling') or vice versa
    private void Activate()
    {
        if (!forceArea.GetDeployed()) {
            Deploy();
            fuseTimer = timeToDetonate; // start countdown to lockdown
            fuseStarted = true;
        } else if (forceArea.GetPushing()) {
            forceArea.SwitchToPullMode();
        } else {
            forceArea.SwitchToPushMode();
        }
    }

    // Deploy calls logic for deploying the force bomb
    protected void Deploy()
    {
        orbitCentre = transform.position;
        if (body.velocity.x != 0f) {
            orbitSpeed = orbitSpeed * Mathf.Sign(body.velocity.x);
        } else {
            orbitSpeed = orbitSpeed * Mathf.Sign(body.velocity.y);
        }
        body.isKinematic = true;
        forceArea.Deploy();
        SetOrbiting(true);
    }
    
    // SetOrbiting toggles the orbiting state of the bomb
    private void SetOrbiting(bool orbit)
    {
        isOrbiting = orbit;
    }

    // CountdownFuse counts down to the bomb's explosion
    protected override void CountdownFuse()
    {
        if (fuseTimer > 0.0f) {
            fuseTimer -= Time.deltaTime;
        } else {
            fuseTimer = 0;
            Lock();
        }
    }
    
    // Lock performs checks that need to be made when the force bomb locks down in its final position
    private void Lock()
    {
        locked = true;
        fuseStarted = false; // prevent method from being called more than once
        forceArea.SwitchToPullMode();
        cameraAudioSource.PlayOneShot(lockSFX); // force lock SFX indicator
        anim.SetBool("locked", locked); // notify the animator that setting has locked
        transform.localScale = Vector3.one; // revert bomb transform to previous state
        transform.rotation = Quaternion.identity;
    }

    // GetCameraAudioSource returns the audio source on the camera
    public AudioSource GetCameraAudioSource()
    {
        return cameraAudioSource;
    }
}
