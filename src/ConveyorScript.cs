/*
 * Pushes players and bombs while they stay in this trigger. In conveyor mode a grounded player is
 * carried sideways. Otherwise the trigger acts as a lift and boosts the player out once their feet
 * near its top. Bombs get forces every frame, and in lift mode a leaving bomb is relaunched along
 * its current heading.
 */
using UnityEngine;

public class ConveyorScript : MonoBehaviour 
{
	public float moveY = 2;
    public float rigidbodyForceY;    

    private PlayerController player_ref;

    public float moveX;
	public float rigidbodyForceX = 30;
	public float playerExitForce = 5;
	
	public bool conveyorMode = false;
	public bool addForceToRigidbody = true;

	/// <summary>
	/// Subtracted from the trigger's top edge so the exit boost starts just before the player's
	/// feet clear it.
	/// </summary>
	private float exitOffset = 0.4f; // FOR BOX COLLIDER ONLY

	void Start () 
	{
		
	}
	
	void OnTriggerStay2D(Collider2D col)
	{		
		if(col.GetComponent<PlayerController>())
		{
			player_ref = col.GetComponent<PlayerController>();
			
			if(player_ref.IsAlive())
			{
				if(conveyorMode)
				{
					if(player_ref.GetGrounded())
                    {
                        player_ref.SetAmountToMove(moveX,0,1);			
					}
				}
                else
                {
                    // With the trigger at y 0, size 2 and scale 1, the top minus exitOffset is
                    // 0.6; once the player's bottom passes it, the vertical push is 2 × 5 = 10
                    // instead of 2.
                    if (player_ref.transform.position.y - player_ref.GetBoxCollider().size.y/2 >
                        //only use for box colliders
 						transform.position.y + ((GetComponent<BoxCollider2D>().size.y /2) * transform.lossyScale.y) - exitOffset)
                    { 
                            player_ref.SetAmountToMove(moveX, moveY * playerExitForce, 1);																
                    } 
                    else
                    {
                        player_ref.SetAmountToMove(moveX, moveY, 1);	
                    }
                }
            }
        }
        else if(col.GetComponent<BombScript>())
        {
        	BombScript colScript = col.GetComponent<BombScript>();
        	
        	colScript.SetHorizontalForce(rigidbodyForceX, addForceToRigidbody);
			colScript.SetVerticalForce(rigidbodyForceY, addForceToRigidbody);			
        }
    }
    
    void OnTriggerExit2D(Collider2D col)
    {
    	if(!conveyorMode && col.GetComponent<BombScript>())
    	{
    		BombScript bombScript = col.GetComponent<BombScript>();
    		Rigidbody2D bombRB2d = bombScript.GetComponent<Rigidbody2D>();
    		// Keeps the bomb's direction but replaces its speed with the bomb's throw power, per
    		// axis.
    		Vector2 launchDir = bombRB2d.velocity.normalized;
    		
    		bombRB2d.velocity = new Vector2(launchDir.x * bombScript.GetThrowPower().x, launchDir.y * bombScript.GetThrowPower().y);
    	}
    }     
}
