/*
 * Holds an explosion's visual and its circular hit area; both are switched off in Awake until
 * Explode turns them on and fires the optional animator's trigger.
 */
using UnityEngine;

public class BlastScript : MonoBehaviour
{
    private SpriteRenderer sprite;
    private CircleCollider2D blastArea;
    private float blastRadius;
    private Animator anim;

    private void Awake()
    {
        sprite = GetComponent<SpriteRenderer>();
        sprite.enabled = false;

        blastArea = GetComponent<CircleCollider2D>();
        blastArea.enabled = false;
        blastRadius = blastArea.radius;
        // The Animator is optional; Explode skips the trigger without one.
        if(GetComponent<Animator>())
        {
            anim = GetComponent<Animator>();
        }
    }
    public void Explode()
    {
        sprite.enabled = true;
        blastArea.enabled = true;
        if(anim)
        {
            anim.SetTrigger("explode");
        }

    }

    public void SetSpriteRendererEnable(bool b)
    {
        sprite.enabled = b;
    }



}
