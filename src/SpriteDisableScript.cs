/*
 * Hides this object's sprite as soon as it wakes.
 */
using UnityEngine;

public class SpriteDisableScript : MonoBehaviour {

	void Awake()
	{
		GetComponent<SpriteRenderer>().enabled = false;
	}
}
