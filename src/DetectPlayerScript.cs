/*
 * Trigger zone under a ghost bomb that hands the ghost a player target while one is inside, and
 * clears it when that player leaves.
 */
using UnityEngine;

public class DetectPlayerScript : MonoBehaviour
{
	GhostBombScript ghostParent;
	public bool canChaseThrower = false;
	public SpriteRenderer detectionAreaSprite;

	void Awake()
	{
		ghostParent = GetComponentInParent<GhostBombScript>();
		detectionAreaSprite = GetComponent<SpriteRenderer>();
	}

	/*
	 * if the player is in the trigger, set the target
	 */
	void OnTriggerStay2D(Collider2D other)
	{
		if(other.gameObject && other.gameObject.GetComponent<PlayerController>() && !ghostParent.targetPlayer)
		{
			// Only the first player found becomes the target; others are ignored until that target
			// is removed.
			ghostParent.SetTarget(other.gameObject, canChaseThrower);
		}
	}

	//if the target has exited the trigger, remove target
	void OnTriggerExit2D(Collider2D other)
	{
		if(other.gameObject && other.gameObject == ghostParent.targetPlayer)
		{
			ghostParent.RemoveTarget();
		}

		//this ensures that the ghost can never chase the thrower, though it may search for it
		//at the bomb, if the thrower was in the ghosts detection zone at the time of detonation
		if(!canChaseThrower && other.gameObject && other.gameObject == ghostParent.player)
		{
			// After ghostParent.player leaves the zone once, later SetTarget calls pass true.
			canChaseThrower = true;
		}
	}

}
