/*
 * Runs each round of the bike game, from start to game over. Every frame it passes the bike to the
 * score manager. On a fall or landing it stops silhouette spawning, slows the speed-linked
 * animators to a halt, waits for the bike to finish falling, then shows the rewarded-continue
 * panel. From there the round either resumes through RewardedCompleted with the score restored, or
 * ends through RefuseRewarded or the countdown running out, which count the game through
 * GameIsNowOverForSure. Static events pass silhouette, multiplier and best-score changes to
 * listeners.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameController : MonoBehaviour {

    /// <summary>
    /// Raised with the current silhouette multiplier, which is the count of silhouettes validated
    /// in sequence plus one.
    /// </summary>
    public delegate void SilhouetteValidated(int silhouettesMultiplier);
    public static event SilhouetteValidated silhouetteValidated;

    public delegate void MultiplierReset();
    public static event MultiplierReset multiplierReset;

    public delegate void DailyBeaten();
    public static event DailyBeaten dailyBeaten;

    public delegate void HighestBeaten();
    public static event HighestBeaten highestBeaten;

    /// <summary>
    /// Set by the first Awake to run; any later copy destroys itself, so other scripts reach the
    /// live controller through this field.
    /// </summary>
    public static GameController instance = null;

    private ScoreManager scoreManager;
    private SilhouettesManager silhouettesManager;
    private List<Animator> speedRelatedAnimators;
    private Animator cameraAnimator;
    private Animator tutorialAnimator1;
    private Animator tutorialAnimator2;
    private Vector3 initialCameraPosition;

    public PlayerBike playerBike;
    public Canvas hudCanvas;
    public Canvas startMenuCanvas;
    public Canvas logoCanvas;
    public InventoryManager inventoryManager;
    private GameObject rewardedPanel;
    private GameObject rewardedButton;
    private GameObject dailyText;
    private GameObject highestText;
    private GameObject dailyScore;
    private GameObject highestScore;

    public Camera mainCamera;
    public float maxCameraOffset;

    public Image tutorial1;
    private Image tutorial2;

    public GameObject diorama;
    public GameObject scenery;
    public GameObject fxWheel1;
    public GameObject fxWheel2;

    public float maxAddedSpeedWhenAccelerating;
    public float addedSpeedAccelerator;
    public float addedSpeedDecelerator;
    /// <summary>
    /// Extra animator speed on top of the wheeling curve. It grows while accelerating and decays
    /// otherwise; lastAddedSpeed keeps its value from the moment of a crash, so a frozen bike holds
    /// that speed.
    /// </summary>
    private float addedSpeed = 0f;
    private float lastAddedSpeed = 0f;
    public AnimationCurve wheelingToRotationSpeed;
    public float timeBeforeTutorial;
    public float tutorialTimer;
    private bool tutorialOngoing = false;
    /// <summary>
    /// Makes GameIsNowOverForSure count a round only once, even when several end-of-round paths
    /// call it.
    /// </summary>
    private bool gameWasAlreadyOver = false;
    private float countdownToRestart = 0f;

    /////   Attributes
    [HideInInspector]
    public bool isStarted = false; //for menu
    public float rotationSpeed = 1f;
    [Space(5), Header("Falling")]
    public float slowdownRotationWhenFallen = 0.03f;
    public float playerBikeOffsetWhenFallen;
    [HideInInspector]
    public int bikeID = 1;
    private int gamesCount = 0;
    private int singleSessionGamesCount = 0;
    /// <summary>
    /// Stops Update from starting the game-over coroutines again on every frame while hasFallen or
    /// hasLanded stays true; StartGame and RewardedCompleted clear it.
    /// </summary>
    private bool gameOverTriggered = false;

    void Awake() { //Singleton
        if (instance == null) { //If no an instance
            instance = this;
        }
        else if (instance != this) { //If not one, destroy us
            // The return skips the rest of Awake, so a duplicate never overwrites shared settings
            // or looks up UI objects.
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject); //Keep my one instance forever
        // vSyncCount is set to zero because Unity ignores targetFrameRate while vSync is on.
        Application.targetFrameRate = 30;
        QualitySettings.vSyncCount = 0;
        QualitySettings.antiAliasing = 0;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        if (PlayerPrefs.HasKey("GamesCount"))
        {
            gamesCount = PlayerPrefs.GetInt("GamesCount");
        }

        //Set animators list
        speedRelatedAnimators = new List<Animator>();
        // The diorama must stay at index 0, because SlowAndStopRotation reads its speed as the
        // starting value for all three animators.
        speedRelatedAnimators.Add(diorama.GetComponent<Animator>()); //Diorama
        speedRelatedAnimators.Add(fxWheel1.GetComponent<Animator>()); //Wheel FX 1
        speedRelatedAnimators.Add(fxWheel2.GetComponent<Animator>()); //Wheel FX 2
        //Set camera animation state
        cameraAnimator = mainCamera.GetComponent<Animator>();
        //Tutorial
        tutorialAnimator1 = tutorial1.GetComponent<Animator>();
        // Both tutorial images start paused and at zero alpha (a fade of zero duration), so they
        // stay hidden until the Tutorial coroutine fades them in.
        tutorialAnimator1.speed = 0;
        tutorial1.CrossFadeAlpha(0f, 0, false);
        tutorial2 = tutorial1.transform.Find("Hand_tuto_FX").GetComponent<Image>();
        tutorialAnimator2 = tutorial2.GetComponent<Animator>();
        tutorialAnimator2.speed = 0;
        tutorial2.CrossFadeAlpha(0f, 0, false);
        //Initial position
        initialCameraPosition = mainCamera.transform.localPosition;
        //Get managers from prefab
        scoreManager = GetComponent<ScoreManager>();
        silhouettesManager = GetComponent<SilhouettesManager>();
        // These paths must match the HUD hierarchy: Transform.Find returns null on a miss, and
        // reading .gameObject from that null throws.
        rewardedPanel = hudCanvas.transform.Find("WaitPaneyl").gameObject;
        rewardedButton = rewardedPanel.transform.Find("RewardedButton").gameObject;
        dailyText = hudCanvas.transform.Find("Panel/DailyText").gameObject;
        dailyScore = hudCanvas.transform.Find("Panel/DailyText/ScoreText").gameObject;
        highestText = hudCanvas.transform.Find("Panel/HighestText").gameObject;
        highestScore = hudCanvas.transform.Find("Panel/HighestText/ScoreText").gameObject;
        if (PlayerPrefs.HasKey("bikeID")) {
            bikeID = PlayerPrefs.GetInt("bikeID");
        }
        // Inventory setup is split between Awake and Start, so EndInit runs after the Awake calls
        // of objects loaded with this one.
        inventoryManager.StartInit();
    }

    void Start() {
        inventoryManager.EndInit();
    }
    
    void Update() {
        // The score updates every frame, even after a crash, so its fade-out and best-score checks
        // still run.
        scoreManager.UpdateScore(playerBike);
        if (playerBike.hasFallen || playerBike.hasLanded) { //If bike has collided
            if (!gameOverTriggered) {
                RumbleManager.instance.TriggerImpactHeavy();
                isStarted = false;
                // Keeps the boost reached at the crash, so a rewarded resume (which freezes the
                // bike) continues at that speed.
                lastAddedSpeed = addedSpeed;
                silhouettesManager.ResetSpawner(); //Reset & block silhouettes spawning
                // These are started by name so that StopCoroutine("SlowAndStopRotation") in
                // StartGame and RewardedCompleted can stop them.
                StartCoroutine("SlowAndStopRotation"); //FX
                StartCoroutine("GameOver");
                multiplierReset();
                gameOverTriggered = true;
            }
        }
        else {
            // The idle timer counts only during play and only while no wheelie is held. For
            // example, with timeBeforeTutorial 3 the tutorial starts after about three seconds
            // without a wheelie. Tutorial sets tutorialOngoing before its first yield, so it is
            // never started twice.
            if (isStarted && !tutorialOngoing) { //If not fallen, has started, tutorial is not ongoing
                if (!playerBike.isWheeling) {
                    if (tutorialTimer > timeBeforeTutorial) {
                        StartCoroutine("Tutorial");
                    }
                    else { //Increment tutorial timer
                        tutorialTimer += Time.deltaTime;
                    }
                }
                else { //Reset tutorial timer if wheeling
                    tutorialTimer = 0;
                }
            }
            // Runs only while the bike is up; after a crash, SlowAndStopRotation sets the animator
            // speeds instead.
            SetRotationSpeed();
        }
    }

    private void LateUpdate() {
        CameraMovement();
    }

    /// <summary>
    /// At 30 fps with addedSpeedAccelerator 2, the boost rises by about 0.067 per frame. It stops
    /// rising once it reaches the maximum, but one step can pass it. When decelerating, a step can
    /// dip below zero; the next frame then sets it to zero.
    /// </summary>
    private void SetRotationSpeed() {
        if (playerBike.isFrozen) {
            addedSpeed = lastAddedSpeed;
        }
        else {
            if (playerBike.isAccelerating && addedSpeed < maxAddedSpeedWhenAccelerating) {
                addedSpeed += addedSpeedAccelerator * Time.deltaTime;
            }
            else if (addedSpeed > 0) { //Decelerate if lower than wheeling speed
                addedSpeed -= addedSpeedDecelerator * Time.deltaTime;
            } else {
                addedSpeed = 0;
            }
        }
        // Final speed is (curve(angle) + boost) × rotationSpeed. For example, a curve value of 0.5
        // and a boost of 0.2 with rotationSpeed 1.5 give 1.05.
        SetSpeedAnimators( (wheelingToRotationSpeed.Evaluate(playerBike.GetWheelingAngle()) + addedSpeed) * rotationSpeed );
    }

    /// <summary>
    /// Runs in LateUpdate so it uses the bike's state after this frame's updates. For example,
    /// initial x 2, progression 0.5 and maxCameraOffset 4 put the camera at x 0.
    /// </summary>
    private void CameraMovement() {
        //Camera turnaround, linear
        mainCamera.transform.localPosition = new Vector3(initialCameraPosition.x - (playerBike.GetWheelingProgression() * maxCameraOffset), mainCamera.transform.localPosition.y, mainCamera.transform.localPosition.z);
    }

    /// <summary>
    /// Slows all animators linearly from the diorama's speed. For example, from 1 with a slowdown
    /// of 0.03 per second it takes about 33 seconds. The final call sets exactly zero, because the
    /// last step can go below zero.
    /// </summary>
    IEnumerator SlowAndStopRotation() {
        float _speed = speedRelatedAnimators[0].speed; //Take diorama speed as the reference
        while (_speed > 0) {
            SetSpeedAnimators(_speed);
            _speed -= slowdownRotationWhenFallen * Time.deltaTime;
            yield return null;
        }
        SetSpeedAnimators(0);
    }

    private void SetSpeedAnimators(float speed) {
        foreach (Animator a in speedRelatedAnimators) {
            a.speed = speed;
        }
    }

    public void StartGame() {
        // A slowdown still running from the previous crash would otherwise keep overwriting the
        // animator speeds.
        StopCoroutine("SlowAndStopRotation");
        gameOverTriggered = false;
        gameWasAlreadyOver = false;
        cameraAnimator.SetTrigger("Started");
        StartCoroutine(MakeSunAppear(0.8f));
        hudCanvas.gameObject.SetActive(true);
        silhouettesManager.ResetSpawner();
        silhouettesManager.UnpauseSpawner();
        // The bike's state is reset before playerBike.StartGame is called.
        playerBike.ResetStartState();
        scenery.SetActive(true);
        isStarted = true;
        playerBike.StartGame();
        AnalyticsManager.instance.OnGameStart(PlayerBike.instance.GetCurrentBike().name);
        singleSessionGamesCount += 1;
    }

    IEnumerator MakeSunAppear(float delay) {
        yield return new WaitForSeconds(delay);
        cameraAnimator.GetComponent<SunMover>().MoveBackSun();
    }

    IEnumerator GameOver() {
        // A landing has no fall animation to wait for, so after one second this marks the fall
        // finished itself. On a fall, the loop waits until the bike sets the flag.
        if (playerBike.hasLanded) {
            yield return new WaitForSeconds(1f);
            playerBike.hasFinishedFalling = true;
        }
        while (!playerBike.hasFinishedFalling) { //When all bike FX have finished & slowed
            yield return null;
        }
        cameraAnimator.SetTrigger("Fallen");
        Script_MainSoundSystem.instance.PlayMenuEffect();
        yield return new WaitForSeconds(0.5f);
        // Rebind puts the camera animator back to its default state before the continue panel
        // appears.
        cameraAnimator.Rebind();
        PopRewardedScreen();
    }

    IEnumerator Tutorial() {
        tutorialOngoing = true;
        tutorial1.gameObject.SetActive(true);
        tutorial1.CrossFadeAlpha(0f, 0, false);
        yield return new WaitForSeconds(0f);
        //Display tutorial
        tutorial1.CrossFadeAlpha(0.9f, 0.5f, false);
        tutorial2.CrossFadeAlpha(0.9f, 0.5f, false);
        yield return new WaitForSeconds(0.5f); //Animation duration
        //Play tutorial animations
        tutorialAnimator1.speed = 1;
        tutorialAnimator2.speed = 1;
        bool stopTutorial = false;
        // Ends as soon as the player starts a wheelie or the round stops, since a crash clears
        // isStarted.
        while (!stopTutorial) { //While the player wheeling
            if (playerBike.isWheeling || !isStarted) { //Check continously
                stopTutorial = true;
            }
            yield return null;
        }
        //Hide tutorial
        tutorial1.CrossFadeAlpha(0f, 0.5f, false);
        tutorial2.CrossFadeAlpha(0f, 0.5f, false);
        yield return new WaitForSeconds(0.5f); //Animation duration
        tutorialOngoing = false;
        // The timer is reset only after the fade-out, so Update cannot start a new tutorial while
        // this one is still closing.
        tutorialTimer = 0;
        tutorial1.gameObject.SetActive(false);
    }

    public void PopRewardedScreen() {
        //Freeze game
        isStarted = false;
        DisplayScores(false);
        //Display menu
        rewardedPanel.SetActive(true);
        rewardedPanel.transform.Find("Score").GetComponent<Text>().text = (Mathf.Floor(scoreManager.GetLastScore())).ToString();
        logoCanvas.gameObject.SetActive(true);
        // If AdsManager.OnGameOver returns true, the round ends at once. Otherwise a rewarded
        // continue is offered when one is available; its countdown then ends through
        // OnRewardedCountdownOver, AcceptRewarded or RefuseRewarded.
        if (!AdsManager.instance.OnGameOver()) { //True if free trigger
            if (AdsManager.instance.IsRewardedAvailable()) {
                rewardedButton.GetComponent<RewardedButton>().StartCountdown();
            } else {
                GameIsNowOverForSure();
                PopRatingPrompt();
            }
        } else {
            GameIsNowOverForSure();
            AdsManager.instance.SkipRewardedTest();
        }
    }

    /// <summary>
    /// The rating prompt appears only when AdsManager.OnCountdownOver returns false.
    /// </summary>
    public void OnRewardedCountdownOver() { //If player didn't make a choice in time
        if (!AdsManager.instance.OnCountdownOver()) {
            PopRatingPrompt();
        }
        GameIsNowOverForSure();
    }

    public void AcceptRewarded() {
        hudCanvas.transform.Find("WaitPaneyl").gameObject.SetActive(false);
        AdsManager.instance.TryShowRewardedResume();
    }

    /// <summary>
    /// This coroutine must be started by the caller through StartCoroutine. It resets the round but
    /// keeps the bike frozen in a wheelie for a three-second countdown, then releases it.
    /// </summary>
    public IEnumerator RewardedCompleted() {
        StopCoroutine("SlowAndStopRotation");
        // Jumps the camera to the end of "CameraDown" (normalized time 1) rather than playing the
        // transition.
        cameraAnimator.Play("CameraDown", 0, 1);
        StartCoroutine(MakeSunAppear(0));
        Script_MainSoundSystem.instance.StopMenuEffect();
        logoCanvas.gameObject.SetActive(false);
        DisplayScores(true);
        GameObject countdownPanel = hudCanvas.transform.Find("RestartCountdownPaneyl").gameObject;
        countdownPanel.SetActive(true);
        countdownToRestart = 3; //Countdown duration
        Text countdown = countdownPanel.transform.Find("Countdown").GetComponent<Text>();
        // The continue path pays one coin per silhouette validated; RefuseRewarded pays one more.
        PlayerInventory.instance.AddCoins(playerBike.silhouettesValidatedDuringGame);
        //Set everything to start state
        silhouettesManager.ResetSpawner();
        silhouettesManager.UnpauseSpawner();
        playerBike.ResetStartState();
        playerBike.RemoveCooldown();
        playerBike.StartGame();
        playerBike.FrozeInWheelie();
        scoreManager.RestoreScore();
        while (countdownToRestart > 0) {
            // Ceil shows 3, 2, 1. For example, 2.4 seconds left displays "3".
            countdown.text = Mathf.Ceil(countdownToRestart).ToString();
            countdownToRestart -= Time.deltaTime;
            yield return null;
        }
        // gameOverTriggered stays true until the countdown ends, so the crash branch in Update
        // cannot fire during it.
        gameOverTriggered = false;
        playerBike.isFrozen = false;
        playerBike.isWheeling = true;
        isStarted = true;
        countdownPanel.SetActive(false);
    }

    public void RefuseRewarded() {
        DisplayScores(true);
        rewardedPanel.SetActive(false);
        GameIsNowOverForSure();
        // Runs after GameIsNowOverForSure, so the coin award and any rating prompt see the updated
        // game count.
        PlayerInventory.instance.AddCoins(playerBike.silhouettesValidatedDuringGame + 1);
        if (!AdsManager.instance.OnRefuseRewarded()) {
            PopRatingPrompt();
        }
        hudCanvas.gameObject.SetActive(false);
        startMenuCanvas.gameObject.SetActive(true);
        scenery.SetActive(false);
        foreach (Animator a in speedRelatedAnimators) {
            // Rebind returns the diorama and wheel animators to their default state for the menu.
            a.Rebind();
        }
    }

    public void PopRatingPrompt() {
        // The prompt is checked from the fifth counted game onward: always on the fifth, and after
        // that only when the round just ended set the all-time best. RateBox's own conditions
        // decide whether it shows.
        if (gamesCount >= 5) { //If five games
            if ( gamesCount == 5 || scoreManager.IsHighScore() ) { //First time OR Best score
                //Pop rating prompt, only once
                if (PaperPlaneTools.RateBox.Instance.CheckConditionsAreMet()) {
                    PaperPlaneTools.RateBox.Instance.Show();
                }
            }
        }
    }

    private void GameIsNowOverForSure() {
        if (!gameWasAlreadyOver) {
            gamesCount += 1;
            // The count is saved right away so it survives restarts; Awake reads it back.
            PlayerPrefs.SetInt("GamesCount", gamesCount);
            AnalyticsManager.instance.OnGameOver(gamesCount, playerBike.GetCurrentBike().name);
            gameWasAlreadyOver = true;
        }
    }

    public void ValidateSilhouette() { //By PlayerBike
        if (silhouetteValidated != null) {
            // The multiplier is computed when the event is raised, so listeners get the value for
            // the current sequence.
            silhouetteValidated(scoreManager.GetSilhouetteMultiplier(playerBike)); //Call listeners delegates
        }
        RumbleManager.instance.TriggerNotifSuccess();
    }

    public void FailSilhouette() { //By PlayerBike
        // Ends the silhouette sequence for listeners such as the multiplier display.
        multiplierReset();
        RumbleManager.instance.TriggerNotifFailure();
    }

    public void HighScoreBeaten() {
        if (highestBeaten != null) {
            highestBeaten();
        }
        RumbleManager.instance.TriggerImpactHeavy();
    }

    public void DailyScoreBeaten() {
        if (dailyBeaten != null) {
             dailyBeaten();
        }
        RumbleManager.instance.TriggerImpactHeavy();
    }

    /// <summary>
    /// Hidden while the continue panel is up, and shown again when play resumes or returns to the
    /// menu.
    /// </summary>
    public void DisplayScores(bool enabled) {
        dailyText.SetActive(enabled);
        highestText.SetActive(enabled);
        dailyScore.SetActive(enabled);
        highestScore.SetActive(enabled);
    }

    public void DEBUG_ResetDailyScore() {
        scoreManager.DEBUG_ResetDailyScore();
    }

    public void DEBUG_ResetHighestScore() {
        scoreManager.DEBUG_ResetHighestScore();
    }

    public float GetScore() {
        return scoreManager.GetScore();
    }

    public PlayerScores GetBestScores() {
        return scoreManager.GetBestScores();
    }

    public int GetSilhouetteMultiplier() {
        return scoreManager.GetSilhouetteMultiplier(playerBike);
    }

    public int GetSilhouetteValidatedInSequence() {
        return playerBike.silhouettesValidatedInSequence;
    }

    public float GetWheelingAngle() {
        return playerBike.GetWheelingAngle();
    }

    public float GetTopWheelingThreshold() {
        return playerBike.topWheelingThreshold;
    }

    public float GetMaxWheelingAngle() { //By tutorial
        return playerBike.GetMaxWheelingAngle();
    }

    /// <summary>
    /// Counts StartGame calls in this run of the app only; it is not saved, unlike gamesCount.
    /// </summary>
    public int GetSingleSessionGamesCount() {
        return singleSessionGamesCount;
    }

    public void OnAdOpened() {
        // Sound is cut for the ad and restored in OnAdClosed or OnRewardedClosed.
        Script_MainSoundSystem.instance.KillSound();
    }

    public void OnAdClosed() {
        Script_MainSoundSystem.instance.ReturnSound();
        PopRatingPrompt();
    }

    public void OnRewardedClosed() {
        // Unlike OnAdClosed, this does not try the rating prompt.
        Script_MainSoundSystem.instance.ReturnSound();
    }

    public void OnAdNotAvailable() {
        PopRatingPrompt();
    }
}
