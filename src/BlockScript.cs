/*
 * A destructible block that loses condition to explosion damage scaled by its resistance, shows
 * the remaining condition through its animator and destroys itself at zero. Each instance takes
 * the next number from a shared static counter as its objID.
 */
using UnityEngine;

public class BlockScript : AbstractExplosive
{

    public int objID;

    public int condition = 100;

    public float resistance = 1; //resistance to bomb damage

    private static int id = 0;
    private Animator anim;

    void Start()
    {
        Debug.Log("BlockScript in this scene!  Seek and destroy!");
        anim = GetComponent<Animator>();
        anim.SetInteger("condition", condition);
        objID = id;
        id++;
    }

    public override void TakeExplosionDamage(Vector2 dir, int dmg, BombScript explosionSource)
    {

        // For example, dmg 30 at resistance 0.5 rounds to 15, taking condition from 100 to 85;
        // zero or negative damage changes nothing.
        int reducedDmg = Mathf.RoundToInt(dmg * resistance);
        if(reducedDmg < 0)
        {
            reducedDmg = 0;
        }
        int newCondition = condition - reducedDmg;
        if (newCondition < condition)
        {

            if (newCondition <= 0)
            {
                condition = 0;
                Explode(dir);
            }
            else
            {
                condition -= reducedDmg;
                anim.SetInteger("condition", condition);
            }

            //Logs the explosion force on dynamic (not static) bodies
            if(GetComponent<Rigidbody2D>())
            {
                if(!GetComponent<Rigidbody2D>().isKinematic)
                {
                    Debug.Log("Force: " + dir);
                }
            }
           
        }
    }

    private void Explode(Vector2 dir)
    {
        // The collider and renderer go off at once because Destroy only removes the object at the
        // end of the frame.
        GetComponent<BoxCollider2D>().enabled = false;
        GetComponent<SpriteRenderer>().enabled = false;
        Destroy(gameObject);
    }
}
