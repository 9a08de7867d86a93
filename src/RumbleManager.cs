/*
 * Keeps one instance reachable through the static field across scene loads, and turns each of its
 * four feedback calls into the same plain device vibration.
 */
using UnityEngine;

/// <summary>
/// Singleton for haptic feedback: every trigger makes the phone vibrate.
/// </summary>
public class RumbleManager : MonoBehaviour {

    public static RumbleManager instance = null;

    void Awake() {
        // The first object to wake claims the field; later copies destroy their own object.
        if (instance == null) {
            instance = this;
        }
        else if (instance != this) {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);
    }

    public void TriggerImpactHeavy() {
        Handheld.Vibrate();
    }

    public void TriggerImpactLight() {
        Handheld.Vibrate();
    }

    public void TriggerNotifSuccess() {
        Handheld.Vibrate();
    }

    public void TriggerNotifFailure() {
        Handheld.Vibrate();
    }
}
