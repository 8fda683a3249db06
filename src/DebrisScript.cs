/*
 * Wraps a particle burst. StartBurst plays it and destroys the object after one particle lifetime;
 * DestroyAfterDelay stops emission and destroys it after the given delay. Both reset local scale
 * and rotation.
 */
using UnityEngine;

public class DebrisScript : MonoBehaviour {
	
	ParticleSystem emitter;
	
	void Awake()
	{
		emitter = GetComponent<ParticleSystem>();
	}
	
	public void StartBurst()
	{
		emitter.Play();
		transform.localScale = Vector3.one;
		transform.localRotation = Quaternion.Euler(Vector3.zero);
		Destroy(gameObject, emitter.startLifetime);
	}
	
	public void DestroyAfterDelay(float delay)
	{
		transform.localScale = Vector3.one;
		transform.localRotation = Quaternion.Euler(Vector3.zero);
		emitter.Stop();
		Destroy(gameObject, delay);
	}
}
