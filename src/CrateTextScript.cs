/*
 * Pickup text stays hidden until Activate. It then rises briefly while flashing between its
 * starting colour and borderColorFlash, and destroys itself 1.6 seconds later.
 */
using UnityEngine;

public class CrateTextScript : MonoBehaviour 
{
    private const float _maxMoveTime = 0.4f;

	public Color borderColorFlash;
	
    private Color defaultColor;
	private float flashCounter = 0;
	private float flashRate = 0.05f;
	private bool flashing = false;
    private float moveCounter = 0;
    private float moveRate = 3;
    private float timeToLive = 1.6f;
    private SpriteRenderer sprite;
    private bool activated;
    
	
	void Awake()
	{
		sprite = GetComponent<SpriteRenderer>();		
		defaultColor = sprite.color;
	}

	void Update()
	{
        if (activated)
        {
            // Rises at 3 units per second for about 0.4 seconds, around 1.2 units in all.
            if (moveCounter <= _maxMoveTime)
            {
                float newY = transform.position.y + moveRate * Time.deltaTime;
                transform.position = new Vector2(transform.position.x, newY);
                moveCounter += Time.deltaTime;
            }
            
            // The toggling frame resets the counter without adding its own time, so each flash
            // lasts a little over 0.05 seconds.
            if (flashCounter >= flashRate)
            {
                if (!flashing)
                {
                    flashing = true;
                    sprite.color = borderColorFlash;
                }
                else
                {
                    flashing = false;
                    sprite.color = defaultColor;
                }
                
                flashCounter = 0;
            }
            else
            {
                flashCounter += Time.deltaTime;
            }
        }
	}
	
	public void Activate()
	{
		sprite.enabled = true;
        activated = true;
        Destroy(gameObject, timeToLive);
	}
}
