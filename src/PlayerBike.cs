using System.Collections;
using UnityEngine;

/// <summary>
/// The player's bike. Holding the screen lifts the front wheel and letting go lets it fall back.
/// Tuning values are in degrees per frame at 30 frames a second: while held, the acceleration
/// starts at its initial value, grows by its increment each frame up to its max and is added to
/// the wheeling speed; while released, the fall does the same and is taken off. The speed stays
/// within its min and max and is added to the wheeling angle. Bringing the front wheel down again
/// is a landing and reaching the max angle is a fall; both end the run.
/// </summary>
public class PlayerBike : MonoBehaviour {

    public static PlayerBike instance = null;

    public Script_MainSoundSystem SoundEngineScript;

    [HideInInspector]
    public bool isWheeling = false; //Front wheel up
    [HideInInspector]
    public bool isAccelerating = false; //Screen held
    [HideInInspector]
    public bool isFrozen = false;
    [HideInInspector]
    public bool hasFallen = false;
    [HideInInspector]
    public bool hasLanded = false;
    [HideInInspector]
    public bool hasFinishedFalling = false;
    [HideInInspector]
    public bool topWheeling = false;
    [HideInInspector]
    public bool lowWheeling = false;
    [HideInInspector]
    public int silhouettesValidatedInSequence = 0;
    [HideInInspector]
    public int silhouettesValidatedDuringGame = 0;

    public float topWheelingThreshold = 60f;
    public float lowWheelingThreshold = 20f;
    public float maxWheelingAngle = 90f;
    public float frozenWheelingAngle = 40f;
    public float startCooldown = 0.3f;
    public float fallingDuration = 1f;

    private float wheelingAngle = 0f;
    private float wheelingSpeed;
    private float acceleration;
    private float fall;
    private float cooldown = 0f;
    private bool isStarted = false;
    private Bike currentBike;

    private float wheelingSpeedInitial;
    private float wheelingSpeedMin;
    private float wheelingSpeedMax;
    private float accelerationInitial;
    private float accelerationIncrement;
    private float accelerationMax;
    private float fallInitial;
    private float fallIncrement;
    private float fallMax;
    private float silhouetteValidationAngle;

    void Awake() {
        if (instance == null) {
            instance = this;
        }
        else if (instance != this) {
            Destroy(gameObject);
        }
        // Remote values are read only in Awake, so AnalyticsManager must already be awake;
        // MainScene activates its root before this one.
        wheelingSpeedInitial = AnalyticsManager.instance.GetRemoteFloat("WheelingSpeedInitial");
        wheelingSpeedMin = AnalyticsManager.instance.GetRemoteFloat("WheelingSpeedMin");
        wheelingSpeedMax = AnalyticsManager.instance.GetRemoteFloat("WheelingSpeedMax");
        accelerationInitial = AnalyticsManager.instance.GetRemoteFloat("AccelerationInitial");
        accelerationIncrement = AnalyticsManager.instance.GetRemoteFloat("AccelerationIncrement");
        accelerationMax = AnalyticsManager.instance.GetRemoteFloat("AccelerationMax");
        fallInitial = AnalyticsManager.instance.GetRemoteFloat("FallInitial");
        fallIncrement = AnalyticsManager.instance.GetRemoteFloat("FallIncrement");
        fallMax = AnalyticsManager.instance.GetRemoteFloat("FallMax");
        silhouetteValidationAngle = AnalyticsManager.instance.GetRemoteFloat("SilhouetteValidationAngle");
        // isWheeling is still false here, so returning the angle to 0 is not taken as a landing.
        ResetStartState();
    }

    void OnEnable() {
        GameController.multiplierReset += OnMultiplierReset;
    }

    void OnDisable() {
        GameController.multiplierReset -= OnMultiplierReset;
    }

    void Update() {
        // The cooldown counts down before the check, so input is ignored for startCooldown seconds
        // (0.3 by default) after StartGame.
        if (cooldown > 0) {
            cooldown -= Time.deltaTime;
        }
        if (!isStarted || isFrozen || hasFallen || hasLanded || cooldown > 0) {
            return;
        }
        bool held = Input.GetMouseButton(0);
        if (held && !isAccelerating) { //Hold starts
            isAccelerating = true;
            // Each new hold restarts acceleration from its initial value, and each release
            // restarts fall the same way.
            acceleration = accelerationInitial;
            SoundEngineScript.PlaySound_RevingBike();
        }
        else if (!held && isAccelerating) { //Hold ends
            isAccelerating = false;
            fall = fallInitial;
            SoundEngineScript.PlaySound_IdleBike();
        }
        // With both wheels down and no hold, wheelingSpeed keeps its last value until the next
        // hold.
        if (!isAccelerating && !isWheeling) { //Both wheels on the ground
            return;
        }
        // Tuning is per frame at 30 fps: at 60 fps a frame is 0.5, so an acceleration of 2 adds 1
        // to the speed per update.
        float frames = Time.deltaTime * 30f;
        if (isAccelerating) {
            wheelingSpeed += acceleration * frames;
            // Acceleration grows only after it is used, so the first update of a hold uses
            // accelerationInitial.
            acceleration = Mathf.Min(acceleration + accelerationIncrement * frames, accelerationMax);
        }
        else {
            wheelingSpeed -= fall * frames;
            fall = Mathf.Min(fall + fallIncrement * frames, fallMax);
        }
        wheelingSpeed = Mathf.Clamp(wheelingSpeed, wheelingSpeedMin, wheelingSpeedMax);
        // For example, angle 30, speed 2 and one frame give 32.
        SetWheelingAngle(wheelingAngle + wheelingSpeed * frames);
    }

    private void SetWheelingAngle(float angle) {
        // After hasFallen, Update returns early, so the fall sound and coroutine fire once per
        // run.
        if (angle >= maxWheelingAngle) { //Falls back
            angle = maxWheelingAngle;
            hasFallen = true;
            SoundEngineScript.PlaySound_Reward_PlayerDie();
            // Started by name so that ResetStartState can stop it by the same name.
            StartCoroutine("FinishFalling");
        }
        else if (angle <= 0) {
            angle = 0;
            // Reaching 0 counts as a landing only if the front wheel was up, so a reset at 0 plays
            // no landing sound.
            if (isWheeling) { //Front wheel comes down again
                hasLanded = true;
                SoundEngineScript.PlaySound_Player_Landing();
            }
        }
        wheelingAngle = angle;
        isWheeling = wheelingAngle > 0;
        topWheeling = wheelingAngle >= topWheelingThreshold;
        // lowWheeling is false at 0°, since the bike is then not wheeling.
        lowWheeling = isWheeling && wheelingAngle < lowWheelingThreshold;
        transform.localEulerAngles = new Vector3(0, 0, wheelingAngle);
    }

    IEnumerator FinishFalling() {
        yield return new WaitForSeconds(fallingDuration);
        hasFinishedFalling = true;
    }

    /// <summary>
    /// Called by SilhouettesManager when a silhouette reaches the bike.
    /// </summary>
    public void CheckSilhouette(GameObject silhouette) {
        // localEulerAngles.z lies in [0, 360), so a tilt of -10° reads as 350.
        float askedAngle = silhouette.transform.localEulerAngles.z;
        // With a validation angle of 10, asked 45 and bike 38 differ by 7 and pass.
        if (Mathf.Abs(wheelingAngle - askedAngle) <= silhouetteValidationAngle) {
            silhouettesValidatedInSequence += 1;
            silhouettesValidatedDuringGame += 1;
            GameController.instance.ValidateSilhouette();
            SoundEngineScript.PlaySound_Reward_ShapeSucced();
        }
        else {
            GameController.instance.FailSilhouette();
            SoundEngineScript.PlaySound_Reward_ShapeFailed();
        }
    }

    /// <summary>
    /// Subscribed only while enabled, so a disabled bike keeps its sequence count through a reset.
    /// </summary>
    private void OnMultiplierReset() {
        silhouettesValidatedInSequence = 0;
    }

    public void StartGame() {
        isStarted = true;
        cooldown = startCooldown;
    }

    public void RemoveCooldown() {
        cooldown = 0;
    }

    public void ResetStartState() {
        // Stopping the pending fall means hasFinishedFalling from an earlier run cannot be set
        // after the reset.
        StopCoroutine("FinishFalling");
        isStarted = false;
        isWheeling = false;
        isAccelerating = false;
        isFrozen = false;
        hasFallen = false;
        hasLanded = false;
        hasFinishedFalling = false;
        silhouettesValidatedInSequence = 0;
        silhouettesValidatedDuringGame = 0;
        wheelingSpeed = wheelingSpeedInitial;
        acceleration = accelerationInitial;
        fall = fallInitial;
        SetWheelingAngle(0);
    }

    /// <summary>
    /// Holds the bike in a middle wheelie with no input until GameController releases it.
    /// </summary>
    public void FrozeInWheelie() {
        // isFrozen is set first, so Update ignores input while the angle is placed directly.
        isFrozen = true;
        SetWheelingAngle(frozenWheelingAngle);
    }

    public void ChangeBike(Bike bike) {
        currentBike = bike;
        // Renderer.material gives this renderer its own material instance, so other renderers keep
        // their colours.
        Material material = GetComponent<SpriteRenderer>().material;
        material.SetColor("_Color1", bike.color1);
        material.SetColor("_Color2", bike.color2);
        // BikesSounds.instance must exist before the first bike change.
        BikesSounds.instance.PickBikeSounds(bike.soundID);
    }

    public Bike GetCurrentBike() {
        return currentBike;
    }

    public float GetWheelingAngle() {
        return wheelingAngle;
    }

    public float GetMaxWheelingAngle() {
        return maxWheelingAngle;
    }

    public float GetWheelingProgression() {
        // Ranges 0 to 1, e.g. 45 / 90 = 0.5.
        return wheelingAngle / maxWheelingAngle;
    }
}
