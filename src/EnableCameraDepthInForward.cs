using UnityEngine;

// Make sure the camera has this script attaeached to it.
[RequireComponent(typeof(Camera))]

// A simple script that enables Depth Buffer usage in the camera
public class EnableCameraDepthInForward : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        Set();
    }

    /// <summary>
    /// Only sets depth when no mode is set, leaving any existing depth flags as they are.
    /// </summary>
    void Set()
    {
        // Turn on the depth texture if the camera has none
        if (GetComponent<Camera>().depthTextureMode == DepthTextureMode.None)
            GetComponent<Camera>().depthTextureMode = DepthTextureMode.Depth;
    }
}
