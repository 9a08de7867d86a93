using UnityEngine;

public class HideOnAndroid : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Runs on every platform, hiding the object at its first Start.
        gameObject.SetActive(false);
	}
}
