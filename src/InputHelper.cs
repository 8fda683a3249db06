/*
 * Logs each joystick button, 0 to 19, pressed in a frame.
 */
using UnityEngine;

public class InputHelper : MonoBehaviour
{
  void Update ()
  {
    for (int i = 0; i < 20; i++)
    {
      if (Input.GetKeyDown ("joystick button " + i))
      {
        Debug.Log ("Joystick button " + i + " was pressed");
      }
    }
  }
}
