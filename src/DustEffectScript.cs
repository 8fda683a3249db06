/*
 * Plays a short one-shot dust animation: it shows the sprite, fires the given animator trigger,
 * and hides the sprite again after 0.29 seconds. The ready flag blocks overlapping runs started
 * through StartEffect.
 */
using UnityEngine;
using System.Collections;

public class DustEffectScript : MonoBehaviour {

	SpriteRenderer sprite;
	Animator anim;
	bool ready = true;

	void Awake()
	{
		anim = GetComponent<Animator>();
		sprite = GetComponent<SpriteRenderer>();
	}

	/**
	 * Sets the animation's trigger and begins showing the dust
	 * effect, if it's ready.
	 * @param animationName the trigger for the right animation
	 */
	public void StartEffect(string animationName)
	{
		
		if (ready)
		{
			StartCoroutine(PlayEffect(animationName));
		}
	}

	/**
	 * plays the effects
	 * @param animationName the trigger for the right animation
	 */
	public IEnumerator PlayEffect(string animationName)
	{
		
		// Calling this directly skips the ready check, so effects can overlap.
		anim.SetTrigger(animationName);
		sprite.enabled = true;
		ready = false;
		yield return new WaitForSeconds(0.29f);
		sprite.enabled = false;
		ready = true;
	}

	/**
	 * is the effect available?
	 */
	public bool GetReady()
	{
		return ready;
	}
}
