/*
 * Controls the rewarded-video coins button, whose behaviour depends on the remote flag
 * rewardedCoinsLoadingButton. With the flag off, the button hides whenever no rewarded ad is
 * available and after each use. With it on, the button stays visible and plays a loading
 * animation, hiding its coins text and icon, until Update sees an ad ready and switches back.
 * OnClicked ignores presses while loading; otherwise it asks InventoryManager to show the ad and
 * consumes the button.
 */
using UnityEngine;

public class VideoRewardedCoins : MonoBehaviour {
    
    bool loading = false;
    Animator myAnimator;
    GameObject coinsText;
    GameObject coinIcon;

    void Awake()
    {
        myAnimator = GetComponent<Animator>();
        coinsText = transform.Find("CoinsText").gameObject;
        coinIcon = transform.Find("CoinIcon").gameObject;
    }

    void OnEnable()
    {
        if (!AnalyticsManager.instance.GetRemoteBool("rewardedCoinsLoadingButton"))
        {
            if (!AdsManager.instance.IsRewardedAvailable())
            {
                gameObject.SetActive(false);
            }
        }
        else if (AdsManager.instance.IsRewardedAvailable())
        {
            loading = false;
            coinsText.SetActive(true);
            coinIcon.SetActive(true);
        }
        else
        {
            myAnimator.SetTrigger("Loading");
            loading = true;
            coinsText.SetActive(false);
            coinIcon.SetActive(false);
        }
    }

    void Update()
    {
        if (loading && AdsManager.instance.IsRewardedAvailable() && AnalyticsManager.instance.GetRemoteBool("rewardedCoinsLoadingButton"))
        {
            myAnimator.SetTrigger("Available");
            loading = false;
            coinsText.SetActive(true);
            coinIcon.SetActive(true);
        }
    }

    public void OnConsumed()
    {
        if(!AnalyticsManager.instance.GetRemoteBool("rewardedCoinsLoadingButton"))
        {
           gameObject.SetActive(false);
        }
        else
        {
            myAnimator.SetTrigger("Loading");
            loading = true;
            coinsText.SetActive(false);
            coinIcon.SetActive(false);
        }
    }

    public void OnClicked()
    {
        // loading is only set true in branches where the flag was on, so with the flag off every
        // press goes through.
        if (loading) { return; }
        InventoryManager.instance.RewardedButtonCoinsPressed();
        OnConsumed();
    }
}
