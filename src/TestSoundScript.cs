using UnityEngine;

public class TestSoundScript : MonoBehaviour
{
    public Script_RandomSound CallRandomSound;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        // The space key triggers the pool. CallRandomSound must be assigned.
        if (Input.GetKeyDown("space"))
            CallRandomSound.PlayRandomSound();
	}
}
