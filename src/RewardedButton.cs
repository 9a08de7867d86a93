using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Continue button of the game-over panel. It shows the seconds left to accept the rewarded video;
/// when they run out it hides itself and tells GameController.
/// </summary>
public class RewardedButton : MonoBehaviour
{
    public float countdownDuration = 5f;
    public Text countdownText;

    public void StartCountdown()
    {
        gameObject.SetActive(true);
        StartCoroutine("Countdown");
    }

    IEnumerator Countdown()
    {
        float timeLeft = countdownDuration;
        while (timeLeft > 0)
        {
            countdownText.text = Mathf.Ceil(timeLeft).ToString();
            timeLeft -= Time.deltaTime;
            yield return null;
        }
        gameObject.SetActive(false);
        GameController.instance.OnRewardedCountdownOver();
    }
}
