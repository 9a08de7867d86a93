/*
 * Builds the wheelie score each frame from the bike's state, checks it against the stored all-time
 * and daily bests, and draws the floating score label next to the front wheel. GameController
 * calls UpdateScore once per frame. That call starts a fading copy of the label after a crash,
 * adds points while the bike is unfrozen, then saves any beaten bests and refreshes the UI. Bests
 * live in a PlayerScores object copied to PlayerPrefs under "highest", "daily" and "dailyDate". A
 * daily best dated on an earlier calendar day is replaced by the current score.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System;

public class ScoreManager : MonoBehaviour {

    public Script_MainSoundSystem SoundEngineScript;

    public Camera mainCamera;
    public GameObject frontWheel;

    public float scoreRightOffset;

    public Text scoreUI;
    public Text dailyUI;
    public Text highestUI;
    public Text multiplierUI;
    public Text bestUI;

    public float elevationSpeed;
    public float fadeSpeed;
    public float scoreFontMultiplier;
    public Color scoreFontModifiedColor;
    public int topWheelingMultiplier;
    public int lowWheelingMultiplier;

    public int scoreMinLimitToDisplay = 10;
    public float scoreMaxElevation = 0.3f;

    /// <summary>
    /// The score is kept as a float so fractions added each frame build up. lastScore keeps its
    /// last whole value after a reset, for the continue panel, RestoreScore and IsHighScore.
    /// </summary>
    float score;
    public int increment = 1;
    private int positionMultiplier = 1;
    private int silhouettesMultiplier = 1;
    private int multiplier = 1;
    private float lastScore;

    private Color scoreInitialColor;
    private int scoreInitialFontSize;

    private bool dailyBeaten = false;
    private bool highestBeaten = false;
    private PlayerScores bestScores;

    void Start() {
        // The score is zeroed before LoadPlayerScore, so a daily reset there writes 0.
        score = 0;
        scoreInitialColor = scoreUI.color;
        scoreInitialFontSize = scoreUI.fontSize;
        LoadPlayerScore();
    }

    private void LoadPlayerScore() {
        bestScores = new PlayerScores();
        if (PlayerPrefs.HasKey("highest")) {
            bestScores.highest = PlayerPrefs.GetInt("highest");
        }
        if (PlayerPrefs.HasKey("dailyDate")) {
            // Parses the short date string that SaveDailyScore writes with the current culture.
            bestScores.dailyDate = Convert.ToDateTime(PlayerPrefs.GetString("dailyDate"));
            if (IsDailyScoreToday()) {
                if (PlayerPrefs.HasKey("daily")) {
                    bestScores.daily = PlayerPrefs.GetInt("daily");
                }
            } else {
                SaveDailyScore(); //Reset
            }
        }
    }

    /// <summary>
    /// Compares only year, month and day, so the time of day never matters.
    /// </summary>
    public bool IsDailyScoreToday() {
        if (bestScores.dailyDate.Year == DateTime.Now.Year) {
            if (bestScores.dailyDate.Month == DateTime.Now.Month) {
                if (bestScores.dailyDate.Day == DateTime.Now.Day) {
                    return true;
                }
            }
        }
        return false;
    }

    public void Scoring(PlayerBike playerBike) {
        if (playerBike.isWheeling && !playerBike.hasFallen) {
            determineMultiplier(playerBike);
            // Example: increment 1 with multiplier 6 (top multiplier 3, one silhouette in sequence
            // giving 2) at 1/30 s per frame adds 0.2 points per frame, or 6 per second.
            score += increment * multiplier * Time.deltaTime;
            lastScore = (int)score;
        } else {
            // Drops to zero as soon as the wheelie ends or the bike falls; lastScore still holds
            // the last whole value.
            score = 0; //Reset score
        }
    }

    public void determineMultiplier(PlayerBike playerBike) {
        //Positional multiplier
        if (playerBike.topWheeling) {
            positionMultiplier = topWheelingMultiplier;
        }
        else if (playerBike.lowWheeling) {
            positionMultiplier = lowWheelingMultiplier;
        }
        else {
            positionMultiplier = 1;
        }
        silhouettesMultiplier = playerBike.silhouettesValidatedInSequence + 1;
        multiplier = positionMultiplier * silhouettesMultiplier;
    }

    /// <summary>
    /// The highestBeaten flag stays set while the score keeps passing the saved best, so
    /// HighScoreBeaten fires only on the first frame of a new record. The sound plays only when an
    /// earlier record existed. A daily win is not announced in a frame where the all-time record is
    /// also beaten, but it is still saved.
    /// </summary>
    public void CheckHighScores() {
        if (score > bestScores.highest) { //BEST SCORES
            if (!this.highestBeaten) {
                if (PlayerPrefs.HasKey("highest")) {
                    SoundEngineScript.PlaySound_Reward_BestScoreEver();
                }
                GameController.instance.HighScoreBeaten(); //Call only once
            }
            SaveHighestScore();
            this.highestBeaten = true;
        } else {
            this.highestBeaten = false;
        }
        if (IsDailyScoreToday()) {
            if (score > bestScores.daily) { //DAILY SCORE
                if (!this.dailyBeaten && !this.highestBeaten) {
                    if (IsDailyScoreToday()) {
                        SoundEngineScript.PlaySound_Reward_BestScoreDaily();
                    }
                    GameController.instance.DailyScoreBeaten(); //Call only once
                }
                SaveDailyScore();
                this.dailyBeaten = true;
            } else {
                this.dailyBeaten = false;
            }
        } else {
            // The day changed during play, so the daily best restarts at the current score.
            SaveDailyScore(); //Reset
        }
    }
    
    public void UpdateScore(PlayerBike playerBike) {
        if (score > 0) { //If player has some points
            // Non-short-circuit | evaluates both flags; the result is the same as ||.
            if (playerBike.hasLanded | playerBike.hasFallen) { //If fallen or landed
                StartCoroutine("FadeAndMoveScore");
            }
        }
        if (!playerBike.isFrozen) { //If to count
            Scoring(playerBike);
        }
        CheckHighScores();
        DisplayScores();
    }

    /// <summary>
    /// Brings back the whole-number score for a rewarded continue. A position multiplier of 0 keeps
    /// the label in its normal style until determineMultiplier runs again.
    /// </summary>
    public void RestoreScore() {
        score = lastScore;
        positionMultiplier = 0;
    }

    IEnumerator FadeAndMoveScore() {
        Text _lastScore = Instantiate(scoreUI); //Duplicate score text to keep the original
        _lastScore.transform.SetParent(scoreUI.transform.parent);
        _lastScore.transform.position = scoreUI.transform.position;
        _lastScore.transform.localScale = scoreUI.transform.localScale;
        _lastScore.color = scoreInitialColor;
        _lastScore.fontSize = scoreInitialFontSize;
        foreach (Transform child in _lastScore.transform) {
            Destroy(child.gameObject);
        }

        //Fade
        _lastScore.CrossFadeAlpha(0f, fadeSpeed, false);
        //Move
        float _duration = 0f;
        // Each frame the copy rises by elevationSpeed × screen height. For example, 0.002 × 1920
        // is about 3.8 pixels. It is destroyed fadeSpeed + 0.1 seconds later, after the fade ends.
        while (_duration < fadeSpeed + 0.1f) {
            Vector3 _newPosition = new Vector3(_lastScore.transform.position.x, _lastScore.transform.position.y + (elevationSpeed* Screen.height), _lastScore.transform.position.z);
            _lastScore.transform.position = _newPosition;
            _duration += Time.deltaTime;
            yield return null;
        }
        Destroy(_lastScore.gameObject);
    }

    private void DisplayScores() {
        // The label stays hidden until the score passes scoreMinLimitToDisplay (10 by default).
        if (score > scoreMinLimitToDisplay) {
            scoreUI.enabled = true;
            scoreUI.transform.position = ScorePosition();
            scoreUI.text = "" + (int)score;
            ScoreFormat();
            if (silhouettesMultiplier > 1) {
                multiplierUI.enabled = true;
                multiplierUI.text = "x" + silhouettesMultiplier;
            }
            else {
                multiplierUI.enabled = false;
            }
            // BEST takes precedence over DAILY when both flags are set.
            if (highestBeaten) {
                bestUI.enabled = true;
                bestUI.fontSize = 130;
                bestUI.text = "BEST!!";
            } else {
                if (dailyBeaten) {
                    bestUI.enabled = true;
                    bestUI.fontSize = 105;
                    bestUI.text = "DAILY!";
                } else {
                    bestUI.enabled = false;
                }
            }
        } else {
            scoreUI.enabled = false;
            multiplierUI.enabled = false;
            bestUI.enabled = false;
        }
        //Update allways daily UI & highest UI
        dailyUI.text = bestScores.daily.ToString();
        highestUI.text = bestScores.highest.ToString();
    }

    private Vector3 ScorePosition() {
        // Screen position of the front wheel, moved right by a fraction of screen width. For
        // example, 0.05 × 1080 gives 54 pixels.
        Vector3 _score = mainCamera.WorldToScreenPoint(frontWheel.transform.position);
        float _rightOffset = Screen.width * scoreRightOffset;
        _score.x += _rightOffset;
        return _score;
    }

    private void ScoreFormat() {
        // Uses the enlarged, recolored style whenever the position multiplier matches the top or
        // low value. For example, 1.5 × 60 gives a font size of 90.
        if (positionMultiplier == topWheelingMultiplier || positionMultiplier == lowWheelingMultiplier) {
            scoreUI.fontSize = (int)(scoreFontMultiplier * scoreInitialFontSize);
            scoreUI.color = scoreFontModifiedColor;
        }
        else {
            scoreUI.fontSize = scoreInitialFontSize;
            scoreUI.color = scoreInitialColor;
        }
    }

    public void DEBUG_ResetDailyScore() {
        score = 0;
        SaveDailyScore();
    }

    public void DEBUG_ResetHighestScore() {
        score = 0;
        SaveHighestScore();
    }

    /// <summary>
    /// Used both to record a new daily best and to reset it: it writes the current score with
    /// today's date.
    /// </summary>
    private void SaveDailyScore() {
        bestScores.daily = (int)score;
        bestScores.dailyDate = DateTime.Now;
        PlayerPrefs.SetInt("daily", bestScores.daily);
        PlayerPrefs.SetString("dailyDate", bestScores.dailyDate.ToShortDateString());
    }

    public float GetScore() {
        return score;
    }

    public float GetLastScore() {
        return lastScore;
    }

    public bool IsHighScore() {
        // True when the round that just ended set the record, since both values hold the truncated
        // score.
        return (lastScore == bestScores.highest);
    }

    public int GetSilhouetteMultiplier(PlayerBike playerBike) {
        // The assignment also updates the field that DisplayScores uses for the "x" label.
        return silhouettesMultiplier = playerBike.silhouettesValidatedInSequence + 1;
    }

    public PlayerScores GetBestScores() {
        return bestScores;
    }
    
    private void SaveHighestScore() {
        bestScores.highest = (int)score;
        PlayerPrefs.SetInt("highest", bestScores.highest);
    }
}

public class PlayerScores {
    public int daily;
    /// <summary>
    /// Defaults to now, so a daily score with no saved date counts as today's.
    /// </summary>
    public DateTime dailyDate = DateTime.Now;
    public int highest;
}
