/*
 * Scales the orthographic size once so every screen shows the same width as a 9:16 portrait one;
 * for example, 1080×2340 multiplies it by about 1.22.
 */
using UnityEngine;

public class CameraAspectRatioScaler : MonoBehaviour {

	void Awake()
    {
		var maintainVertical16x9 = (9.0f / 16.0f);
		var currentScreenRatio = (float)Screen.width / Screen.height;
		var ratioStretch = maintainVertical16x9 / currentScreenRatio;
		
		Camera cam = GetComponent<Camera>();
        cam.orthographicSize *= ratioStretch;
	}
}
