/*
 * Registers this object with the first destructible terrain tile it touches, only once; foundTile
 * blocks later contacts from reassigning it.
 */
using UnityEngine;

public class AssignTileScript : MonoBehaviour
{
    public bool foundTile = false;

    private void OnTriggerEnter2D(Collider2D col)
    {
        if(col.GetComponent<DestructibleTerrainScript>())
        {
            if(!foundTile)
            {
                col.GetComponent<DestructibleTerrainScript>().SetTerrainTrigger(this.gameObject);
                foundTile = true;
            }
        }
    }
}
