/*
 * Dims a HUD image to 10 percent alpha while a living player or an unexploded bomb is in its
 * trigger. It goes back to its original color when they leave, die or explode.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUDDimmerScript : MonoBehaviour {
  private const float dimmedAlpha = 0.1f;
  private Image HUDimage;
  private Color defaultColor;
  private Color dimmedColor;

  void Awake() {
    HUDimage = GetComponent<Image>();
    defaultColor = HUDimage.color;
    dimmedColor = new Color(defaultColor.r, defaultColor.g, defaultColor.b, dimmedAlpha);
  }

  /// <summary>
  /// Runs each physics step while the collider stays, so a death or explosion inside the area
  /// restores the color without an exit event.
  /// </summary>
  void OnTriggerStay2D(Collider2D col) {
    //dim colored enter
    if(col.gameObject) {
      if(col.gameObject.GetComponent<PlayerController>()) {
        if(col.gameObject.GetComponent<PlayerController>().IsAlive()) {
          HUDimage.color = dimmedColor;
        }
        else {
          HUDimage.color = defaultColor;
        }
      }
      else if(col.gameObject.GetComponent<BombScript>()) {
        if(!col.gameObject.GetComponent<BombScript>().GetExploded()) {
          HUDimage.color = dimmedColor;
        }
        else {
          HUDimage.color = defaultColor;
        }
      }
    }
  }
   
  /// <summary>
  /// Other objects leaving the trigger leave the color unchanged.
  /// </summary>
  void OnTriggerExit2D(Collider2D col) {
    //return color to default exit
    if(col.gameObject) {
      if(col.gameObject.GetComponent<PlayerController>() || col.gameObject.GetComponent<BombScript>()) {
        HUDimage.color = defaultColor;
      }
    }
  }
}
