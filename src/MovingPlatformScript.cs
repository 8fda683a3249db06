/*
 * Moves a platform vertically each frame at a speed clamped to maxSpeed and stepped by
 * IncrementTowards. It hands that speed to any living player standing in its trigger, and leaving
 * the trigger re-enables the player's gravity.
 */
using UnityEngine;

public class MovingPlatformScript : MonoBehaviour
{
    void OnTriggerStay2D(Collider2D col)
    {
        if (col.GetComponent<PlayerController>())
        {
            player_ref = col.GetComponent<PlayerController>();
            if (player_ref.IsAlive())
            {
                // Runs every physics step the player stays inside, passing the platform's current
                // speed.
                player_ref.CallMove(0f, currentSpeedX, 1.0f);
            }
        }
    }
    
    void OnTriggerExit2D(Collider2D col)
    {
        if(col.GetComponent<PlayerController>())
        {
            col.GetComponent<PlayerController>().EnableGravity();
            Debug.Log("enabled gravity");
        }
    }

    private PlayerController player_ref;

	private float moveY;
    private float moveX = 6f;
    private float moveSpeedY;
    private float moveSpeedX = 0.2f;
    private float currentSpeedX;
    private float currentSpeedY;
    private float acceleration = -10;
    private float maxSpeed = 1f;

    void Update()
    {
        if (Mathf.Abs(currentSpeedX) > maxSpeed)
        {
            currentSpeedX = maxSpeed * Mathf.Sign(currentSpeedX);
        }

        currentSpeedX = IncrementTowards(currentSpeedX, -moveX, acceleration);

        Move(currentSpeedX);
    }

    private void Move(float speed)
	{
		Vector2 v = new Vector2(0, speed);
        transform.Translate(v * Time.deltaTime);
	}
    /// <summary>
    /// Steps n toward target by acc per second. If the step crosses the target, the target is
    /// returned instead of the overshot value.
    /// </summary>
    private float IncrementTowards(float n, float target, float acc)
    {
        if (n == target) { return n; }
        else
        {
            float direction = Mathf.Sign(target - n);
            n += acc * Time.deltaTime * direction;
            return (direction == Mathf.Sign(target - n)) ? n : target;
        }
    }
}
