/*
 * Circular trigger owned by a force bomb that, once deployed, pulls or pushes nearby live bombs
 * every physics step and turns each to face the force direction. Missiles entering get gravity and
 * bombs leaving get spin. Players leaving, or caught inside when the area is disabled, get their
 * gravity back. Deploy starts in pull mode, the Switch methods change color, sound and the
 * animator's pushing flag, and Disable shuts everything off.
 */
using UnityEngine;

public class ForceAreaScript : MonoBehaviour 
{
	
	
	private bool isPushing;
	private bool deployed;
	public bool modeLocked;
	private ForceBombScript forceBomb;
	private SpriteRenderer sprite;
	private Animator anim;
	
		
	//exposed variables
	public Color pushColor;
	public Color pullColor;
	public AudioClip pushSFX;
	public AudioClip pullSFX;
	
	private PlayerController playerRef;
	private CircleCollider2D forceAreaCollider;
	private LayerMask playerMask;
	private float maxForcePower = 80f;	//the force area can only effect an object with a maximum velocity of this
	
	void Awake()
	{
		sprite = GetComponent<SpriteRenderer>();
		anim = GetComponent<Animator>();
		forceAreaCollider = GetComponent<CircleCollider2D>();
		
		// Requires a BombScript above this object; its explodable layers are reused for the
		// overlap query in Disable.
		playerMask = GetComponentInParent<BombScript>().explodable;
		
		try
		{
			forceBomb = GetComponentInParent<ForceBombScript>();
		}
		catch(UnityException e)
		{
			Debug.Log("No forcebBomb attached to forceArea yet!  Exception: "+e.Message);
		}
	}
	
	/*
	 * this is specifically for missiles when they enter the area,
	 * turning on their gravity
	 */
	
	public void OnTriggerEnter2D(Collider2D col)
	{
		if(deployed && col.GetComponent<MissileScript>() && col.GetComponent<Rigidbody2D>())
		{
			MissileScript missile = col.GetComponent<MissileScript>();
			Rigidbody2D colRb = col.GetComponent<Rigidbody2D>();
			
			if (!colRb.isKinematic && !missile.GetExploded())
			{
				
				// Gravity is only switched on for dynamic, unexploded missiles, and only while the
				// area is deployed.
				colRb.gravityScale = 1;
			}
		}
	}
	
	
	/*
	 * pushes or pulls the bombs in the area after the boolean deployed is set.
	 * Rotates them toward their direction and changes their velocity
	 * depending on its mode (pushing or pulling)
	 */
    public void OnTriggerStay2D(Collider2D col)
    {
		if (deployed)
		{
			// Skipping the owning bomb stops the area from moving itself.
			if(col.gameObject != forceBomb.gameObject  && col.GetComponent<Rigidbody2D>() && col.GetComponent<BombScript>())
			{
				BombScript bomb = col.GetComponent<BombScript>();
				Rigidbody2D colRb = col.GetComponent<Rigidbody2D>();
				if (colRb.isKinematic == false && !bomb.GetExploded())
				{
					float forcePower;
					Vector2 difference;
					
					if(isPushing)
					{
						difference = (col.transform.position - forceBomb.transform.position).normalized;
						// Push falls off with distance: at 2 units the force is 40, at 0.5 units
						// it is 160.
						forcePower = (1f/Vector2.Distance(col.transform.position, forceBomb.transform.position)) * maxForcePower;
						
					}
					else
					{
						difference = (forceBomb.transform.position - col.transform.position).normalized;
						// Pull grows with distance: at 2 units the force is 160 toward the bomb.
						forcePower = (Vector2.Distance(col.transform.position, forceBomb.transform.position)) * maxForcePower / 1.0f;
					}
						
					//rotate in direction of position
					col.transform.rotation = Quaternion.Euler(new Vector3(0, 0, (Mathf.Atan2(difference.y, difference.x)*Mathf.Rad2Deg) ));

					//change velocity accordingly
					colRb.AddForce(difference * forcePower);
				}
			}
		}
    }
	
	
	/*
	 * Resets GameObjects when they leave the deployed force area.
	 * 
	 * Bombs get some torque and missiles are set spinning;
	 * players get their gravity back.
	 */
	public void OnTriggerExit2D(Collider2D col)
	{
		if (deployed)
		{
		
			if(col.gameObject != forceBomb.gameObject && col.GetComponent<Rigidbody2D>() && col.GetComponent<BombScript>())
			{
				BombScript bomb = col.GetComponent<BombScript>();
				Rigidbody2D colRb = col.GetComponent<Rigidbody2D>();
				if (colRb.isKinematic == false && !bomb.GetExploded())
				{
					colRb.AddTorque(50);
					if (col.GetComponent<MissileScript>())
					{
						col.GetComponent<MissileScript>().spinning = true;
					}
			
				}
			}	
			else if (col.GetComponent<PlayerController>() && deployed)
			{
				// Players are only restored here when they are not bombs, since the bomb branch is
				// checked first.
				PlayerController playerRef = col.GetComponent<PlayerController>();
				playerRef.EnableGravity();
			}
		}
	}
	
	

	
	
	/*
	 * Deploys this object in pull mode
	 */
	
	public void Deploy()
	{
		deployed = true;
		// Color always starts as the pull color; the animator gets whatever isPushing currently
		// holds.
		sprite.color = pullColor;
		forceBomb.GetCameraAudioSource().PlayOneShot(pullSFX);
		
		anim.SetBool("pushing", isPushing);
		anim.SetTrigger("deploy");
	}
	
	public void SwitchToPushMode()
	{
		sprite.color = pushColor;
		isPushing = true;
		forceBomb.GetCameraAudioSource().PlayOneShot(pushSFX);
		anim.SetBool("pushing", isPushing);
		
	}
	
	/*
	 * switches the sprite color and the mode to pulling
	 */
	public void SwitchToPullMode()
	{
		sprite.color = pullColor;
		isPushing = false;
		forceBomb.GetCameraAudioSource().PlayOneShot(pullSFX);
		anim.SetBool("pushing", isPushing);
		
	}
	
	/*
	 * Disables the force area and gives players inside it their gravity back
	 */
	
	public void Disable()
	{
		
		// Clearing deployed first makes the exit handler ignore any exit callbacks caused by
		// disabling the collider, so players in range are found by the overlap query instead.
		deployed = false;
		GetComponent<CircleCollider2D>().enabled = false;
		// Uses the collider radius, unscaled, around this object's position.
		Collider2D[] hits = Physics2D.OverlapCircleAll(transform.position, forceAreaCollider.radius, (int)playerMask);
		for (int i = 0; i < hits.Length; i++)
		{
			if (hits[i].gameObject.GetComponent<PlayerController>())
			{
				hits[i].gameObject.GetComponent<PlayerController>().EnableGravity();
			}
		}
		sprite.enabled = false;
	}
	
	public bool GetDeployed()
	{
		return deployed;
	}
	
	public bool GetPushing()
	{
		return isPushing;
	}
	
	public void Lock()
	{
		// Nothing here resets the lock.
		modeLocked = true;
	}
	
}
