using UnityEngine;

public class HideOnAndroid : MonoBehaviour {

	// Use this for initialization
	void Start () {
        #if UNITY_ANDROID
        gameObject.SetActive(false);
        #endif
	}
}
