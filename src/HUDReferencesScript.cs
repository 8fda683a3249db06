/*
 * Holds the HUD objects assigned on the main camera, which GameManagerScript fetches in its Awake.
 * Each getter returns its field; if the field is unassigned, it logs an error naming the field and
 * returns null.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUDReferencesScript : MonoBehaviour {
  public GameObject HUD_P1;
  public GameObject HUD_P2;
  public Text matchText;
  public Text specialStock_p1;
  public Text specialStock_p2;
  public GameObject specialIcon_p1;
  public GameObject specialIcon_p2;
  public GameObject matchStats;

  /// <summary>
  /// playerNum is 1-based; only 1 and 2 are valid, and anything else logs an error and returns
  /// null.
  /// </summary>
  public GameObject GetHUD_P(int playerNum) {
    if(playerNum == 1) {
      // Unity's implicit bool test, false for unassigned or destroyed objects.
      if(HUD_P1) {
        return HUD_P1;
      }
      Debug.LogError("HUD_P1 is null in Camera's HUDReferencesScript");
      return null;
    }
    else if(playerNum == 2) {
      if(HUD_P2) {
        return HUD_P2;
      }
      Debug.LogError("HUD_P2 is null in Camera's HUDReferencesScript");
      return null;
    }
    Debug.LogError("Invalid playerNum argument.  Must be 1 or 2.");
    return null;
  }

  public Text GetMatchText() {
    if(matchText) {
      return matchText;
    }
    Debug.LogError("matchText is null in Camera's HUDReferencesScript");
    return null;
  }

  /// <summary>
  /// Same 1-or-2 rule as GetHUD_P.
  /// </summary>
  public Text GetSpecialStock_P(int playerNum) {
    if(playerNum == 1) {
      if(specialStock_p1) {
        return specialStock_p1;
      }
      else {
        Debug.LogError("specialStock_p1 is null in Camera's HUDReferencesScript");
        return null;
      }
    }
    else if(playerNum == 2) {
      if(specialStock_p2) {
        return specialStock_p2;
      }
      else {
        Debug.LogError("specialStock_p2 is null in Camera's HUDReferencesScript");
        return null;
      }
    }
    Debug.LogError("Invalid playerNum argument.  Must be 1 or 2.");
    return null;
  }

  /// <summary>
  /// Same 1-or-2 rule, returning the icon objects.
  /// </summary>
  public GameObject GetSpecialIcon_P(int playerNum) {
    if(playerNum == 1) {
      if(specialIcon_p1) {
        return specialIcon_p1;
      }
      else {
        Debug.LogError("specialIcon_p1 is null in Camera's HUDReferencesScript");
        return null;
      }
    }
    else if(playerNum == 2) {
      if(specialIcon_p2) {
        return specialIcon_p2;
      }
      else {
        Debug.LogError("specialIcon_p2 is null in Camera's HUDReferencesScript");
        return null;
      }
    }
    Debug.LogError("Invalid playerNum argument.  Must be 1 or 2.");
    return null;
  }

  public GameObject GetMatchStats() {
    if(matchStats) {
      return matchStats;
    }
    Debug.LogError("matchStats is null in Camera's HUDReferencesScript");
    return null;
  }
}
