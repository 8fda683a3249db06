/*
 * Fires the Animator's "shake" and "explode" triggers on this object when another script asks.
 */
using UnityEngine;

public class KennelScript : MonoBehaviour {

    Animator anim;

    private void Awake()
    {
        anim = GetComponent<Animator>();
    }

    public void PlayShakeAnimation()
    {
        anim.SetTrigger("shake");
    }

    public void PlayExplodeAnimation()
    {
        anim.SetTrigger("explode");
    }
}
