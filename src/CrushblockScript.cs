/*
 * Drives a falling crush block that kills players and damages crates it lands on while falling,
 * then settles on breakable terrain. When it rests on a kinematic or body-less terrain tile, it
 * turns kinematic and snaps its parent to the grid. Update drops it back to dynamic once that
 * support is gone, has moved or has its collider disabled, so the block keeps falling as terrain
 * breaks beneath it.
 */
using UnityEngine;

public class CrushblockScript : MonoBehaviour {
	
	public int blockID;
	public GameObject blockUnderneath;
	
	private bool blockSet;
	private Rigidbody2D body;
	private Vector3 blockUnderneathPos;
	private BoxCollider2D blockUnderneathCollider;
	private SnapToGrid snapScriptInParent;
	private float xPos;
	
	//killhazards
	private string hazardName = "crush";
	
	private static int ID_iterator = 0;
	
	void Start()
	{
		// IDs follow the order in which blocks run Start, drawn from a counter shared by all
		// blocks.
		blockID = ID_iterator;
		ID_iterator ++;
		xPos = transform.position.x;
	}
	
	void Awake()
	{
		
		body = GetComponentInParent<Rigidbody2D>();
		snapScriptInParent = GetComponentInParent<SnapToGrid>();
	}
	
	void Update()
	{
		//if there's no block underneath this one,
		//or it moves or gets destroyed
		if (!blockUnderneath || (blockUnderneath.transform.position != blockUnderneathPos) || (blockUnderneathCollider && !blockUnderneathCollider.enabled) )
		{
			//go dynamic again
			body.isKinematic = false;
			blockUnderneath = null;
		}
	}
	
	void LateUpdate()
	{
		//to prevent jitter from DestructibleTerrainScript rigidbodies trying to get underneath
		//masses higher than them
		if (body.velocity.y > 0)
		{
			body.velocity = new Vector2(0, 0);
		}
	}
	
	//kill itemcrates that are underneath the block
	//damage destructible terrain
	void OnCollisionEnter2D(Collision2D col)
	{
		if (col.gameObject.GetComponent<ItemCrateScript>())
		{
			if (col.transform.position.y < transform.position.y)
			{
				if (!body.isKinematic)
				{
					col.gameObject.GetComponent<ItemCrateScript>().TakeExplosionDamage();
					// Returning skips the terrain check below, so a crate hit never also kills
					// triggers.
					return;
				}
			}
		}
		
		if (col.gameObject.GetComponent<DestructibleTerrainScript>())
		{
			col.gameObject.GetComponent<DestructibleTerrainScript>().KillTriggers();
		}
	}
	
	void OnCollisionStay2D(Collision2D col)
	{
		if (col.gameObject.GetComponent<DestructibleTerrainScript>())
		{
			if (col.transform.position.y < transform.position.y)
			{
				if (col.gameObject.GetComponent<Rigidbody2D>())
				{
					//if it's not dynamic, then stop on it too, it means that it has reached ground
					if (col.gameObject.GetComponent<Rigidbody2D>().isKinematic)
					{
						blockUnderneath = col.gameObject;
						blockUnderneathPos = col.transform.position;
						// The support must use a BoxCollider2D, or this cast throws.
						blockUnderneathCollider = (BoxCollider2D)col.collider;
						blockSet = true;
						body.isKinematic = true;
						transform.parent.transform.position = snapScriptInParent.GetSnappedPosition(transform.parent.transform.position);
					}
				}
				else 
				{
					blockUnderneath = col.gameObject;
					blockUnderneathPos = col.transform.position;
					blockUnderneathCollider = (BoxCollider2D)col.collider;
					blockSet = true;
					body.isKinematic = true;
					transform.parent.transform.position = snapScriptInParent.GetSnappedPosition(transform.parent.transform.position);
				}
				
			}
			
		}
		
	}
	
	//true if the object's top is below the crushblock's bottom
	public bool ObjectIsUnderneath(Transform other)
	{
		if (other.gameObject.GetComponent<BoxCollider2D>())
		{
			// Example: other at y 0 with height 1 has its top at 0.5; this block at y 2 with
			// height 1 has its bottom at 1.5, so the other counts as underneath.
			float objTop = other.position.y + other.gameObject.GetComponent<BoxCollider2D>().size.y/2f;
			float crushblockBottom = transform.position.y - GetComponent<BoxCollider2D>().size.y/2f;
			
			if (objTop < crushblockBottom)
			{
				return true;
			}
			return false;
		}
		else
			return false;
	}
	
	
	void OnTriggerEnter2D(Collider2D col)
	{
		if (col.gameObject.GetComponent<PlayerController>())
		{
			if (col.transform.position.y < transform.position.y)
			{
				// Only a falling block kills; a resting kinematic one is harmless.
				if (body.isKinematic == false)
				{
					col.gameObject.GetComponent<PlayerController>().Kill(hazardName, false, true);
				}
			}
		}
	}
	
	public Rigidbody2D GetRigidbody2D()
	{
		return body;
	}
}
