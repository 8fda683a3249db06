/*
 * Once at Start, logs every three-digit multiple of 6 and then their count, which is 150.
 */
using UnityEngine;

public class MathThingDeleteMe : MonoBehaviour {

	// Use this for initialization
	void Start () {
        Counter();
	}

    void Counter()
    {
        int count = 0;
        for (int num = 100; num <= 999; num++)
        {
            if (num % 6 == 0) { count++; Debug.Log("Number divisible by 6: " + num); }
        }
        Debug.Log("Number of numbers divisible by 6: " + count);
    }
}
