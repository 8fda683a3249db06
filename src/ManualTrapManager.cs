/*
 * Lets each player flip the toggle platforms under this object with their own button, while the
 * game is not paused. When a platform that would become solid has something inside it, the whole
 * flip is refused and a sound plays.
 */
using UnityEngine;

public class ManualTrapManager : MonoBehaviour {

    TogglePlatformScript[] togglePlatforms;
    AudioSource obstructionSFX;

    // Use this for initialization
    void Awake () {
        togglePlatforms = GetComponentsInChildren<TogglePlatformScript>();
        obstructionSFX = GetComponent<AudioSource>();
    }
	
	// Update is called once per frame
	void Update ()
    {
		if (Input.GetButtonDown("Circle_1") && !GameManagerScript.paused)
        {
            TriggerTogglePlatforms(1);
        }
        
        if (Input.GetButtonDown("Circle_2") && !GameManagerScript.paused)
        {
            TriggerTogglePlatforms(2);
        }
	}

    /// <summary>
    /// A platform answers player p when it is assigned to p or shared. Only platforms that are
    /// currently off are area-checked, and the first blocked one plays the sound and cancels the
    /// flip.
    /// </summary>
    void TriggerTogglePlatforms(int p)
    {
        if (togglePlatforms.Length > 0)
        {
            bool objectInPlatform = false;
            foreach(TogglePlatformScript toggle in togglePlatforms)
            {
                if (toggle.playerControlled == p || toggle.shared)
                {
                    if (!toggle.collisionState)
                    {
                        objectInPlatform = toggle.CheckArea();
                    }
                    
                    if (objectInPlatform)
                    {
                        obstructionSFX.Play();
                        break;
                    }
                }
            }

            if (!objectInPlatform)
            {
                // The second pass flips every matching platform together, so one press changes all
                // of p's platforms or none of them.
                foreach (TogglePlatformScript toggle in togglePlatforms)
                {
                    if (toggle.playerControlled == p || toggle.shared)
                    {
                        toggle.ToggleState(!toggle.collisionState);
                    }
                }
            }
        }
    }
}
