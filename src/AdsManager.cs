using System;
using UnityEngine;
using GoogleMobileAds.Api;
using UnityEngine.UI;
using GoogleMobileAds.Api.Mediation.Vungle;
using GoogleMobileAds.Api.Mediation.AppLovin;

public class AdsManager : MonoBehaviour {
	public static AdsManager instance = null;

	private BannerView bannerView;
	public static event AdsStatusModified adsStatusModified;
	public delegate void AdsStatusModified(bool status);

	private InterstitialAd interstitial;
	private RewardBasedVideoAd rewardBasedVideo;

	public bool noAds = false;
	private bool lastAdWasARewardedResume = false;
	private bool adHasFollowedARewarded = false;
	private bool lastAdWasARewardedCoins = false;

	private int gameOversSinceLastAd = 0;
	public int maxGamesBetweenAds = 2;
	private float timeSinceLastAd = 0;
	public float maxSecBetweenAds = 30;
	private float bannerLoadingTimer = 0;

	private int rewardedType = 0; 

	void Awake() {
		if (instance == null) {
			instance = this;
		} else if (instance != this) {
			Destroy(gameObject);
		}
		DontDestroyOnLoad(gameObject);

		if (PlayerPrefs.GetInt("NoAds") == 1 || PlayerPrefs.GetInt("NoAds") == 2) {
			noAds = true;
		}
	}

	// Use this for initialization
	void Start () {
        #if UNITY_ANDROID
		string appId = "YOUR_ADMOB_ANDROID_APP_ID";
        #elif UNITY_IPHONE
		string appId = "YOUR_ADMOB_IOS_APP_ID";
        #else
		string appId = "unexpected_platform";
        #endif

		MobileAds.Initialize(appId);
		AppLovin.Initialize();

		rewardBasedVideo = RewardBasedVideoAd.Instance;

		rewardBasedVideo.OnAdLoaded += this.HandleRewardBasedVideoLoaded;
		rewardBasedVideo.OnAdFailedToLoad += this.HandleRewardBasedVideoFailedToLoad;
		rewardBasedVideo.OnAdOpening += this.HandleRewardBasedVideoOpened;
		rewardBasedVideo.OnAdStarted += this.HandleRewardBasedVideoStarted;
		rewardBasedVideo.OnAdRewarded += this.HandleRewardBasedVideoRewarded;
		rewardBasedVideo.OnAdClosed += this.HandleRewardBasedVideoClosed;
		rewardBasedVideo.OnAdLeavingApplication += this.HandleRewardBasedVideoLeftApplication;

		if (!noAds) {		
			RequestBanner();
			RequestInterstitial();
		}

		RequestRewardBasedVideo();
	}

    public void Update(){
        bannerLoadingTimer+=Time.deltaTime;
        timeSinceLastAd+=Time.deltaTime;
    }

	public void RemoveAds() {
		noAds = true;
		RemoveBanner();

		if (adsStatusModified != null)
			adsStatusModified(noAds);
	}

	public void DEBUG_ReactivateAds() {
		noAds = false;
		PlayerPrefs.SetInt("NoAds", 0);

		RequestBanner();
		RequestInterstitial();

		if (adsStatusModified != null)
			adsStatusModified(noAds);
	}

	public void RemoveBanner() {
		if (bannerView != null)
			this.bannerView.Destroy();
	}

    public bool OnGameOver() {
        gameOversSinceLastAd++; //Guardo la cantidad de partidas desde el ultimo anuncio
        if(!noAds && lastAdWasARewardedResume){
			//Siempre que se pierde y tengo anuncio recompensado muestro Video periódico desde la perdida del recompensado
            TryShowInterstitial();
            gameOversSinceLastAd = 0;
            adHasFollowedARewarded = true;
            return true;
        }
        return false;
    }

	public bool OnCountdownOver() {
		if (!noAds) {
			if (gameOversSinceLastAd >= maxGamesBetweenAds || timeSinceLastAd > maxSecBetweenAds) { 
				//Muestro video si pasó una cierta cantidad de partidas o de tiempo
				if (!adHasFollowedARewarded) {
					TryShowInterstitial();
					gameOversSinceLastAd = 0;
					return true;
				}
			}
		}
		return false;
	}

    public bool OnRefuseRewarded() {
        bool videoShowing = false;
        if(!noAds){ 
			//Si se rechaza el video recompensado muestro un video periódico si lo corresponde
			if (gameOversSinceLastAd >= maxGamesBetweenAds || timeSinceLastAd > maxSecBetweenAds) {
				if (!adHasFollowedARewarded) {
					TryShowInterstitial();
					gameOversSinceLastAd = 0;
					videoShowing = true;
				}
			}

			adHasFollowedARewarded = false; //Es necesario que reinicie esto, en caso contrario ignoraría los periódicos 
		} else {
			videoShowing = false;
		}
        return videoShowing;
    }

    #region AdRequests
    public void RequestInterstitial() //Pide un nuevo video a AdMob
    {
        #if UNITY_ANDROID
        string adUnitId = string.Empty;
        if (!Debug.isDebugBuild)
            // Official
            adUnitId = "YOUR_ANDROID_INTERSTITIAL_AD_UNIT_ID";
        else
            // Test
            adUnitId = "YOUR_ANDROID_INTERSTITIAL_TEST_AD_UNIT_ID";
        #elif UNITY_IPHONE
        string adUnitId = "YOUR_IOS_INTERSTITIAL_AD_UNIT_ID";
        #else
        string adUnitId = "unexpected_platform";
        #endif

        AnalyticsManager.instance.OnRequestForInterstitial();

        interstitial = new InterstitialAd(adUnitId);

        VungleInterstitialMediationExtras extrasAndroid = new VungleInterstitialMediationExtras();
        extrasAndroid.SetAllPlacements(new string[] { 
            "YOUR_VUNGLE_INTERSTITIAL_LOW_FLOOR_PLACEMENT_ID",
            "YOUR_VUNGLE_INTERSTITIAL_MID_FLOOR_PLACEMENT_ID",
            "YOUR_VUNGLE_INTERSTITIAL_HIGH_FLOOR_PLACEMENT_ID"
        });
            
        // Add event handlers for this specific ad
        interstitial.OnAdLoaded += this.HandleOnAdLoaded; 
        interstitial.OnAdOpening += this.HandleOnAdOpened; //Callback when app starts to play
        interstitial.OnAdFailedToLoad += this.HandleOnAdFailedToLoad; 
        interstitial.OnAdClosed += this.HandleOnAdClosed; //Callback when ad is completed
        interstitial.OnAdLeavingApplication += this.HandleOnAdLeavingApplication; // When a conversion is made

        AdRequest request = new AdRequest.Builder()
        .AddTestDevice("YOUR_TEST_DEVICE_ID")
        .AddMediationExtras(extrasAndroid)
        .Build();
            
        interstitial.LoadAd(request);
    }

	private void RequestBanner() //Pide un nuevo banner
	{
		#if UNITY_ANDROID
		string adUnitId = string.Empty;
		if (!Debug.isDebugBuild) 
			// Official
			adUnitId = "YOUR_ANDROID_BANNER_AD_UNIT_ID";
		else 
			// Test
			adUnitId = "YOUR_ANDROID_BANNER_TEST_AD_UNIT_ID";
		#elif UNITY_IPHONE
		string adUnitId = "YOUR_IOS_BANNER_AD_UNIT_ID";
		#else
		string adUnitId = "unexpected_platform";
		#endif

		AnalyticsManager.instance.OnBannerRequest();

		bannerView = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Bottom);

		bannerView.OnAdLoaded += this.HandleOnBannerLoaded;
        bannerView.OnAdOpening += this.HandleOnBannerOpened;

		AdRequest request = new AdRequest.Builder()
			.AddTestDevice("YOUR_TEST_DEVICE_ID")
			.Build();
		
		bannerView.LoadAd(request);
        bannerLoadingTimer = 0;
	}

	private void RequestRewardBasedVideo() //Pide un nuevo video recompensado
	{
             
		#if UNITY_ANDROID
		string adUnitId = string.Empty;
		if (!Debug.isDebugBuild)
			// Official
			adUnitId = "YOUR_ANDROID_REWARDED_AD_UNIT_ID";
		else
			// Test
			adUnitId = "YOUR_ANDROID_REWARDED_TEST_AD_UNIT_ID";
		#elif UNITY_IPHONE
		string adUnitId = "YOUR_IOS_INTERSTITIAL_AD_UNIT_ID";
		#else
		string adUnitId = "unexpected_platform";
		#endif

		VungleRewardedVideoMediationExtras extrasAndroid = new VungleRewardedVideoMediationExtras();
		extrasAndroid.SetAllPlacements(new string[] { 
            "YOUR_VUNGLE_REWARDED_LOW_FLOOR_PLACEMENT_ID",
			"YOUR_VUNGLE_REWARDED_MID_FLOOR_PLACEMENT_ID",
			"YOUR_VUNGLE_REWARDED_HIGH_FLOOR_PLACEMENT_ID"
		});

		AnalyticsManager.instance.OnRewardedRequest();

		AdRequest request = new AdRequest.Builder()
			.AddTestDevice("YOUR_TEST_DEVICE_ID")
			.AddMediationExtras(extrasAndroid)
			.Build();

		rewardBasedVideo.LoadAd(request, adUnitId);
	}
        
    #endregion

	#region ShowAdutils
	public void TryShowInterstitial() { 
		AnalyticsManager.instance.OnInterstitialTrigger();
        if (interstitial.IsLoaded()) {
            interstitial.Show();
        } else {
            AnalyticsManager.instance.OnInterstitialNotAvailableOnTrigger();
            GameController.instance.OnAdNotAvailable();
        }
	}

	public void TryShowRewardedResume() {
		rewardedType = 0;

		if (rewardBasedVideo.IsLoaded())
			rewardBasedVideo.Show();
		else
            GameController.instance.RefuseRewarded();
    }

	public void TryShowRewardedCoins() {
		rewardedType = 1;

		if (rewardBasedVideo.IsLoaded()) {
			rewardBasedVideo.Show();
		}
	}
	#endregion

	#region OtrasUtils
	private void ResetAdIntervals() {
		gameOversSinceLastAd = 0;
		timeSinceLastAd = 0;
	}

	public bool IsRewardedAvailable() {
		bool isLoaded = (rewardBasedVideo.IsLoaded() && !lastAdWasARewardedResume);
		if (lastAdWasARewardedResume)
			lastAdWasARewardedResume = false;
		return isLoaded;
	}

	public void SkipRewardedTest() {
		if (lastAdWasARewardedResume)
			lastAdWasARewardedResume = false;
	}
	#endregion

	#region Interstitial callback handlers
	public void HandleOnAdLoaded(object sender, EventArgs args)
	{
        AnalyticsManager.instance.OnInterstitialReady();
	}

    public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
        interstitial.Destroy();
        RequestInterstitial();
	}

    public void HandleOnAdOpened(object sender, EventArgs args)
	{
        GameController.instance.OnAdOpened();
        AnalyticsManager.instance.OnInterstitialStart();
	}

    public void HandleOnAdClosed(object sender, EventArgs args)
	{
        GameController.instance.OnAdClosed();
        interstitial.Destroy();
        RequestInterstitial();

		ResetAdIntervals();

        AnalyticsManager.instance.OnInterstitialClose();
	}

    public void HandleOnAdLeavingApplication(object sender, EventArgs args)
	{
        AnalyticsManager.instance.OnInterstitialClick();
        interstitial.Destroy();
        RequestInterstitial();

		ResetAdIntervals();
	}
	#endregion

	#region Banner callback handlers
	public void HandleOnBannerLoaded(object sender, EventArgs args)
	{
        AnalyticsManager.instance.OnBannerLoaded();
        if(bannerLoadingTimer<15)
            AnalyticsManager.instance.OnBannerLoadedQuick();
	}

    public void HandleOnBannerOpened(object sender, EventArgs args)
	{
        AnalyticsManager.instance.OnBannerClick();
	}
	#endregion

	#region RewardedVideo callback handlers
	public void HandleRewardBasedVideoLoaded(object sender, EventArgs args) {
        AnalyticsManager.instance.OnRewardedReady();
    }

	public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args) {
		RequestRewardBasedVideo();
    }

	public void HandleRewardBasedVideoOpened(object sender, EventArgs args) {
        GameController.instance.OnAdOpened();
    }

	public void HandleRewardBasedVideoStarted(object sender, EventArgs args) {
        AnalyticsManager.instance.OnRewardedStart(rewardedType);
    }

	public void HandleRewardBasedVideoClosed(object sender, EventArgs args) {
		RequestRewardBasedVideo();
        GameController.instance.OnRewardedClosed();
        if (rewardedType == 0) {
            if (!lastAdWasARewardedResume) //No ganó la recompensa
                GameController.instance.RefuseRewarded();
            else
                StartCoroutine(GameController.instance.RewardedCompleted());
        } else if (rewardedType == 1) {
			if (!lastAdWasARewardedCoins) //No recibió la recompensa
				InventoryManager.instance.RewardedCoinsFailed();
			else {
				InventoryManager.instance.RewardedCoinsCompleted();
				lastAdWasARewardedCoins = false;
			}
        }
    }

    //Recompensa al jugador
	public void HandleRewardBasedVideoRewarded(object sender, GoogleMobileAds.Api.Reward args) {
        gameOversSinceLastAd -= maxGamesBetweenAds; //El anuncio recompensado reinicia el contador de partidas
        if (rewardedType == 0) {
            lastAdWasARewardedResume = true;
        } else if (rewardedType == 1) {
			lastAdWasARewardedCoins = true;
		}
        AnalyticsManager.instance.OnRewardedComplete(rewardedType);
    }

	public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args) {
        AnalyticsManager.instance.OnRewardedClick(rewardedType);
    }
    #endregion
}
