/*
 * Keeps a static count of live birds, bats and dads, raised in their Start and lowered in OnDestroy.
 */
using UnityEngine;

public class CritterManager : MonoBehaviour {
	public CritterManager () { 
	}

	private static int critterCount = 0;

	public static void IncrementCritterCount() {
		critterCount++;
	}

	public static void DecrementCritterCount(){
		critterCount--;
	}

	public static int GetCritterCount() {
		return critterCount;
	}
}
