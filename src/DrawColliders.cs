/*
 * Draws this object's edge and box colliders as scene gizmos: the edge collider as a yellow
 * polyline and the box as a white rectangle.
 */
using UnityEngine;

/*
 * this is for debugging purposes, only used for showing where
 * colliders on this object are in the scene
 */

public class DrawColliders : MonoBehaviour {

	
	void OnDrawGizmos()
    {
        EdgeCollider2D coll = GetComponent<EdgeCollider2D>();
		BoxCollider2D box = GetComponent<BoxCollider2D>();
		Transform trans = GetComponent<Transform>();
		
	    if (coll != null)
	    {
	        var index = 0;
	        foreach (var point in coll.points)
	        {
	            // The last point has no successor, so it only ends the previous segment.
	            if (index != coll.points.Length-1)
	            {
					// Only the object's position is added, so points are drawn without its
					// rotation or scale.
					Vector3 myLine = new Vector3(point.x + trans.position.x, point.y + trans.position.y, 0);
					Vector3 myLine2 = new Vector3(coll.points[index+1].x + trans.position.x, coll.points[index+1].y + trans.position.y, 0);
					
				  	Gizmos.color = Color.yellow;
					Gizmos.DrawLine(myLine, myLine2);
					
					index++;
				}
	                
	        }
	    }
		
		if (box != null)
		{
			float xoff = box.offset.x;
			float yoff = box.offset.y;
			
			// Corners are the centre plus offset, shifted by half the size. For example, position
			// (2,3), size (4,2) and zero offset give top-left (0,4) and bottom-right (4,2).
			Vector3 cornerTL = new Vector3(trans.position.x - box.size.x/2f + xoff, 
			                            trans.position.y + box.size.y/2f + yoff, 
			                            0);
			
			Vector3 cornerBL = new Vector3(trans.position.x - box.size.x/2f + xoff, 
			                            trans.position.y - box.size.y/2f + yoff, 
			                            0);
			
			Vector3 cornerBR = new Vector3(trans.position.x + box.size.x/2f + xoff, 
			                            trans.position.y - box.size.y/2f + yoff, 
			                            0);

			Vector3 cornerTR = new Vector3(trans.position.x + box.size.x/2f + xoff, 
			                            trans.position.y + box.size.y/2f + yoff, 
			                            0);

			// Edges run corner to corner around the box and end back at the top-left.
			Gizmos.color = Color.white;
			Gizmos.DrawLine(cornerTL, cornerBL);
			Gizmos.DrawLine(cornerBL, cornerBR);
			Gizmos.DrawLine(cornerBR, cornerTR);
			Gizmos.DrawLine(cornerTR, cornerTL);

		}
    }
	
}
