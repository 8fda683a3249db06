/*
 * Level-edge kill zone acting on whatever leaves its trigger: players die as a pitfall, crates are
 * killed, missiles explode, and blocks or other explosives are destroyed. Only the first matching
 * component, in that order, is handled.
 */
using UnityEngine;

public class Destroyer : MonoBehaviour {
	
	private string hazardName = "pitfall";
	void OnTriggerExit2D(Collider2D col)
	{
		if (col.GetComponent<Collider2D>())
		{
			if ( col.GetComponent<Collider2D>().GetComponent<PlayerController>() )
			{
				col.GetComponent<Collider2D>().GetComponent<PlayerController>().Kill(hazardName, false, true);
			}
			else if ( col.GetComponent<Collider2D>().GetComponent<ItemCrateScript>() )
			{
				col.GetComponent<Collider2D>().GetComponent<ItemCrateScript>().Kill();
			}
			else if ( col.GetComponent<Collider2D>().GetComponent<MissileScript>() )
			{
				// The explosion coroutine runs on this component.
				StartCoroutine( col.GetComponent<Collider2D>().GetComponent<MissileScript>().Explode() );
			}
			else if (col.GetComponent<Collider2D>().GetComponent<BlockScript>())
			{
				Destroy(col.gameObject);
			}
			else if (col.GetComponent<AbstractExplosive>())
			{
				Destroy(col.gameObject);
			}
		}
	}
}
