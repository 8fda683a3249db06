/*
 * Sets the attached camera's orthographic size from the screen height every frame, so a height of
 * 720 gives 11.25.
 */
using UnityEngine;

public class PixelPerfectCameraScript : MonoBehaviour
{
    private float pxPerUn = 16.0f;
    private float panIncrement = 0.001f;

    void Awake()
    {
        GetComponent<Camera>().orthographicSize = Screen.height / 2 / (pxPerUn * 2);
    }

    void Update()
    {
        GetComponent<Camera>().orthographicSize = Screen.height / 2 / (pxPerUn*2);
    }
}
