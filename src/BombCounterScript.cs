/*
 * Keeps a static count of bombs, reset to zero in Awake and printed when C is pressed; increments
 * and decrements are unchecked, so the count can go negative.
 */
using UnityEngine;

public class BombCounterScript : MonoBehaviour
{

    public static int bombCount;

    private void Awake()
    {
        bombCount = 0;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.C))
        {
            Debug.Log("bomb count: " + bombCount);
        }
    }

    public static void IncrementBombCount()
    {
        bombCount++;
    }

    public static void DecrementBombCount()
    {
        bombCount--;
    }

    public static int GetBombCount()
    {
        return bombCount;
    }

}
