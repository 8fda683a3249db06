/*
 * Crushes bombs that a falling crush block lands on. It reads the block's rigidbody from the
 * CrushblockScript under the same parent, and only damages unexploded bombs centred below its box
 * while that body is dynamic.
 */
using UnityEngine;

public class CrushBombScript : MonoBehaviour {

	Rigidbody2D body;
	BoxCollider2D box;
	BombScript bomb;
	void Awake()
	{
		box = GetComponent<BoxCollider2D>();
		Debug.Log("crush bomb script in scene");
	}
	void Start()
	{
		// Done in Start because the sibling sets its body in Awake.
		body = transform.parent.GetComponentInChildren<CrushblockScript>().GetRigidbody2D();
	}
	
	void OnCollisionEnter2D(Collision2D col)
	{
		if (col.gameObject.GetComponent<BombScript>())
		{
			bomb = col.gameObject.GetComponent<BombScript>();
			if (bomb.exploded != true)
			{
				if (ObjectIsUnderneath(bomb.transform))
				{
					if (!body.isKinematic)
					{
						bomb.TakeCrushDamage();
					}
				}
			}	
		}
	}
	
	private bool ObjectIsUnderneath(Transform t)
	{
		if (t.position.y < transform.position.y)
		{
			if (t.position.x > transform.position.x - box.size.x/2f)
			{
				if (t.position.x < transform.position.x + box.size.x/2f)
				{
					return true;
				}
			}
			return false;
			
		}
		return false;
	}
}
