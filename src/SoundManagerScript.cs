using UnityEngine;

public class SoundManagerScript : MonoBehaviour {
	private static int maxSFX = 400; 	// to prevent SFX overlaps that create unpleasant loud clipping
	private static int numRecentSFX = 0;

	public static int GetNumRecentSFX() {
		return numRecentSFX;
	}

	public static void IncrementNumRecentSFX() {
		numRecentSFX++;
	}

	public static void DecerementNumRecentSFX() {
		if (numRecentSFX > 0) {
			numRecentSFX--;
		}
	}

	public static int GetMaxSFX() {
		return maxSFX;
	}
}
