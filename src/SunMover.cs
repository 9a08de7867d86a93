using UnityEngine;

/// <summary>
/// On the camera: brings the sun back to the start of its course at each new run.
/// </summary>
public class SunMover : MonoBehaviour {

    public Animator sunAnimator;

    public void MoveBackSun() {
        // Rebind returns the sun animator to its first state, so its course plays again.
        sunAnimator.Rebind();
    }
}
