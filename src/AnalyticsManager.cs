/*
 * Keeps one persistent instance that starts the Tenjin, GameAnalytics and Facebook SDKs on start
 * and again on each resume, stores the Firebase Messaging token, and assigns a cohort id kept in
 * PlayerPrefs. Other scripts call its public On... methods at ad, purchase and game moments. Each
 * of these sends a GameAnalytics design event, and some also send a Tenjin event whose value is
 * what GetRemoteInt returns for "ABTestVariantID". The GetRemote lookups return fixed values from
 * chains of string comparisons and fall back to a default for unknown keys. Start must run before
 * any method that uses tenjinInstance, because the field is null until then.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using GameAnalyticsSDK;
using EasyMobile;
using Facebook.Unity;
using Firebase.Messaging;

public class AnalyticsManager : MonoBehaviour
{
	/// <summary>
	/// Set by the first Awake to run. DebugManager reads the token through this field.
	/// </summary>
	public static AnalyticsManager instance = null;

	/// <summary>
	/// Assigned in Start and again on every resume. Calls to SendEvent or Transaction before Start
	/// would hit a null reference.
	/// </summary>
	private BaseTenjin tenjinInstance;
	/// <summary>
	/// Stays empty until the Firebase token event fires. DebugManager polls this field until it is
	/// non-empty.
	/// </summary>
	public string fbTokenID = string.Empty;
	/// <summary>
	/// Stays empty until Start reloads it from PlayerPrefs or AttributeCohort sets it. GetCohortID
	/// returns it unchanged.
	/// </summary>
	private string cohortID = string.Empty;

	void Awake ()
	{
		// The first instance is kept. Any later copy destroys its own GameObject.
		if (instance == null) {
			instance = this;
		} else if (instance != this) {
			Destroy (gameObject);
		}
		DontDestroyOnLoad (gameObject);

		// Starting FB.Init here gives the SDK time to finish before Start, so Start can take the
		// IsInitialized branch.
		FB.Init ();
	}

	void Start ()
	{
		tenjinInstance = Tenjin.getInstance ("TENJIN_API_KEY");
		tenjinInstance.Connect ();

		GameAnalytics.Initialize ();

		if (FB.IsInitialized) {
			FB.ActivateApp ();
			FB.Mobile.FetchDeferredAppLinkData (DeepLinkCallback);
		} else {
			// If initialization is still pending, this callback runs ActivateApp and the deep-link
			// fetch once Init completes.
			FB.Init (delegate {
				FB.ActivateApp ();
				FB.Mobile.FetchDeferredAppLinkData (DeepLinkCallback);
			});
		}

		// The token arrives asynchronously, so fbTokenID can stay empty for several frames or
		// longer.
		FirebaseMessaging.TokenReceived += OnTokenReceived;

		// There are three cases. A stored cohort is reloaded. A player with neither "cohort" nor
		// "highest" in PlayerPrefs is attributed now. A player who has "highest" but no "cohort"
		// keeps an empty cohortID.
		if (PlayerPrefs.HasKey ("cohort")) { // attribute cohort only once
			cohortID = PlayerPrefs.GetString ("cohort");
		} else if (!PlayerPrefs.HasKey ("highest")) {
			AttributeCohort ();
		}
	}

	// The Firebase Cloud Messaging registration token, shown by the debug overlay.
	private void OnTokenReceived (object sender, TokenReceivedEventArgs token)
	{
		fbTokenID = token.Token;
	}

	void OnApplicationPause (bool pauseStatus)
	{
		// A pause (true) does nothing. A resume (false) repeats Start's SDK setup but not the
		// token subscription or the cohort logic.
		if (pauseStatus) {
		} else {
			tenjinInstance = Tenjin.getInstance ("TENJIN_API_KEY");
			tenjinInstance.Connect ();

			GameAnalytics.Initialize ();

			if (FB.IsInitialized) {
				FB.ActivateApp ();
				FB.Mobile.FetchDeferredAppLinkData (DeepLinkCallback);
			} else {
				FB.Init (delegate {
					FB.ActivateApp ();
					FB.Mobile.FetchDeferredAppLinkData (DeepLinkCallback);
				});
			}
		}
	}

	/// <summary>
	/// Returns true only for the exact key "rewardedCoins_enabled". Any other key, including null,
	/// returns false.
	/// </summary>
	public bool GetRemoteBool(string key) {
		if (key == "rewardedCoins_enabled") {
			return true;
		} else {
			return false;
		}
	}

	/// <summary>
	/// Works by exact-match lookup, with most bike keys paired as a base name and a "_B" variant.
	/// For example, "Racer1" gives 300 and "Racer1_B" gives 80. Unknown or misspelled keys return
	/// 10, not 0.
	/// </summary>
	public int GetRemoteInt(string key) {
		if (key == "rewardedCoinsNumber") {
			return 250;
		}  else if (key == "Default") {
			return 0;
		} else if (key == "Default_B") {
			return 30;
		} else if (key == "Oldie1") {
			return 10;
		} else if (key == "Oldie1_B") {
			return 5;
		} else if (key == "Dirt2") {
			return 30;
		} else if (key == "Dirt2_B") {
			return 15;
		} else if (key == "Roady1") {
			return 75;
		} else if (key == "Roady1_B") {
			return 30;
		} else if (key == "American1") {
			return 175;
		} else if (key == "American1_B") {
			return 50;
		} else if (key == "Racer1") {
			return 300;
		} else if (key == "Racer1_B") {
			return 80;
		} else if (key == "Dirt1") {
			return 600;
		} else if (key == "Dirt1_B") {
			return 80;
		} else if (key == "Scoot1") {
			return 900;
		} else if (key == "Scoot1_B") {
			return 80;
		} else if (key == "GP1") {
			return 1200;
		} else if (key == "GP1_B") {
			return 150;
		} else if (key == "Quad1") {
			return 1500;
		} else if (key == "Quad1_B") {
			return 150;
		} else if (key == "ABTestVariantID") {
			return 666;
		} else {
			return 10;
		}
	}

	/// <summary>
	/// Works by exact-match lookup like GetRemoteInt, but unknown keys return 0f.
	/// </summary>
	public float GetRemoteFloat(string key) {
		if (key == "SilhouetteValidationAngle") {
			return 17.5f;
		} else if (key == "WheelingSpeedInitial") {
			return 0.1f;
		} else if (key == "WheelingSpeedMin") {
			return -1.5f;
		} else if (key == "WheelingSpeedMax") {
			return 1.5f;
		} else if (key == "AccelerationInitial") {
			return 0.02f;
		} else if (key == "AccelerationIncrement") {
			return 0.004f;
		} else if (key == "AccelerationMax") {
			return 0.25f;
		} else if (key == "FallInitial") {
			return 0.035f;
		} else if (key == "FallIncrement") {
			return 0.006f;
		} else if (key == "FallMax") {
			return 0.255f;
		} else {
			return 0;
		}
	}

	/// <summary>
	/// Always writes "0" and saves it, so Start reloads "0" on every later launch instead of
	/// attributing again.
	/// </summary>
	public void AttributeCohort ()
	{
		cohortID = "0";
		PlayerPrefs.SetString ("cohort", cohortID);
	}

	public void OnInterstitialStart ()
	{
		// The integer from GetRemoteInt("ABTestVariantID") is sent as the Tenjin event's value
		// string, here "666".
		tenjinInstance.SendEvent ("interstitial_start", GetRemoteInt ("ABTestVariantID").ToString ());
		GameAnalytics.NewDesignEvent ("interstitial_start");
	}

	public void OnInterstitialClick ()
	{
		tenjinInstance.SendEvent ("interstitial_click", GetRemoteInt ("ABTestVariantID").ToString ());
		GameAnalytics.NewDesignEvent ("interstitial_click");
	}

	public void OnInterstitialClose ()
	{
		GameAnalytics.NewDesignEvent ("interstitial_adSkipCompleted");
	}

	public void OnRequestForInterstitial ()
	{
		GameAnalytics.NewDesignEvent ("interstitial_adRequest");
	}

	public void OnInterstitialReady ()
	{
		GameAnalytics.NewDesignEvent ("interestitial_adReady");
	}

	public void OnInterstitialTrigger ()
	{
		GameAnalytics.NewDesignEvent ("interstitial_trigger");
	}

	public void OnInterstitialNotAvailableOnTrigger ()
	{
		GameAnalytics.NewDesignEvent ("interstitial_adNotAvailableOnTrigger");

		// After the general event, exactly one of the two network events follows. The Wifi event
		// is sent whenever reachability is not carrier data, which includes having no connection
		// at all.
		if (IsNetworkCellular ()) {
			GameAnalytics.NewDesignEvent ("interstitial_adNotAvailableOnTriggerCellularData");
		} else {
			GameAnalytics.NewDesignEvent ("interstitial_adNotAvailableOnTriggerWifi");
		}
	}

	public void OnBannerRequest ()
	{
		GameAnalytics.NewDesignEvent ("banner_adRequest");
	}

	public void OnBannerLoaded ()
	{
		GameAnalytics.NewDesignEvent ("banner_start");
	}

	public void OnBannerLoadedQuick ()
	{
		GameAnalytics.NewDesignEvent ("banner_1startBefore15sec");
	}

	public void OnBannerClick ()
	{
		tenjinInstance.SendEvent ("banner_click", GetRemoteInt ("ABTestVariantID").ToString ());
		GameAnalytics.NewDesignEvent ("banner_click");
	}

	public void OnRewardedRequest ()
	{
		GameAnalytics.NewDesignEvent ("rewarded_adRequest");
	}

	public void OnRewardedReady ()
	{
		GameAnalytics.NewDesignEvent ("rewarded_adReady");
	}

	public void OnRewardedTrigger ()
	{
		GameAnalytics.NewDesignEvent ("rewarded_trigger");
	}

	public void OnRewardedStart (int type)
	{
		tenjinInstance.SendEvent ("rewarded_start", GetRemoteInt ("ABTestVariantID").ToString ());
		GameAnalytics.NewDesignEvent ("rewarded_start");

		// Type 0 and type 1 each add one more specific event. Any other type sends only the
		// general events.
		if (type == 0) {
			GameAnalytics.NewDesignEvent ("rewardedRevive_start");
		} else if (type == 1) {
			GameAnalytics.NewDesignEvent ("rewardedCoins_start");
		}
	}

	public void OnRewardedComplete (int type)
	{
		GameAnalytics.NewDesignEvent ("rewarded_complete");

		// Uses the same type mapping as OnRewardedStart, but sends no Tenjin event on completion.
		if (type == 0) {
			GameAnalytics.NewDesignEvent ("rewardedRevive_complete");
		} else if (type == 1) {
			GameAnalytics.NewDesignEvent ("rewardedCoins_complete");
		}
	}

	public void OnRewardedNotAvailableOnTrigger ()
	{
		GameAnalytics.NewDesignEvent ("rewarded_adNotAvailableOnTrigger");
	}

	public void OnRewardedClick (int type)
	{
		GameAnalytics.NewDesignEvent ("rewarded_click");
		tenjinInstance.SendEvent ("rewarded_click", GetRemoteInt ("ABTestVariantID").ToString ());

		if (type == 0) {
			GameAnalytics.NewDesignEvent ("rewardedRevive_click");
		} else if (type == 1) {
			GameAnalytics.NewDesignEvent ("rewardedCoins_click");
		}
	}

	public void OnGameOver (int gamesCount, string bikeName)
	{
		// Sent on every call, with the bike name appended after a colon.
		GameAnalytics.NewDesignEvent ("game_end:" + bikeName);

		// Tenjin milestones fire only when gamesCount equals exactly 2, 10, 20, 100 or 1000. A
		// count that skips past one of these never sends that milestone.
		if (gamesCount == 2) {
			tenjinInstance.SendEvent ("2_games_completed", GetRemoteInt ("ABTestVariantID").ToString ());
		}

		if (gamesCount == 10) {
			tenjinInstance.SendEvent ("10_games_completed", GetRemoteInt ("ABTestVariantID").ToString ());
		}

		if (gamesCount == 20) {
			tenjinInstance.SendEvent ("20_games_completed", GetRemoteInt ("ABTestVariantID").ToString ());
		}

		if (gamesCount == 100) {
			tenjinInstance.SendEvent ("100_games_completed", GetRemoteInt ("ABTestVariantID").ToString ());
		}

		if (gamesCount == 1000) {
			tenjinInstance.SendEvent ("1000_games_completed", GetRemoteInt ("ABTestVariantID").ToString ());
		}
	}

	bool IsNetworkCellular ()
	{
		// Returns true only for carrier data. Both LAN (Wi-Fi) and no connection count as false.
		if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork) {
			return true;
		} else {
			return false;
		}
	}

	public void OnCompletedAndroidPurchase (string ProductId, string CurrencyCode, Int32 Quantity, Double UnitPrice, string Receipt, string Signature)
	{
		tenjinInstance.SendEvent ("iapPurchased_NoAds", GetRemoteInt ("ABTestVariantID").ToString ());
		// The Android path passes null for the transaction id.
		tenjinInstance.Transaction (ProductId, CurrencyCode, Quantity, UnitPrice, null, Receipt, Signature);
	}

	public void OnCompletedIosPurchase (string ProductId, string CurrencyCode, Int32 Quantity, Double UnitPrice, string TransactionId, string Receipt)
	{
		tenjinInstance.SendEvent ("iapPurchased_NoAds", GetRemoteInt ("ABTestVariantID").ToString ());
		// The iOS path passes null for the signature.
		tenjinInstance.Transaction (ProductId, CurrencyCode, Quantity, UnitPrice, TransactionId, Receipt, null);
	}

	// GAME
	public void OnGameStart (string bikeName)
	{
		GameAnalytics.NewDesignEvent ("game_start:" + bikeName);
	}

	// BIKE
	public void OnBikeStoreDisplay ()
	{
		GameAnalytics.NewDesignEvent ("store_displayed");
	}

	public void OnBikePurchased (string bikeName)
	{
		GameAnalytics.NewDesignEvent ("bike_bought:" + bikeName);
	}

	// UTILITIES
	public string GetCohortID ()
	{
		return cohortID;
	}

	// FACEBOOK
	private void DeepLinkCallback (IAppLinkResult result)
	{
		// Only logs the URL and its emptiness. No navigation happens here.
		Debug.Log ("DEEP LINK CALLBAK WITH result.Url : " + result.Url);

		if (!String.IsNullOrEmpty (result.Url)) {
			Debug.Log ("DEEPLINK = " + result.Url);
		} else {
			Debug.Log ("EMPTY DEEPLINK");
		}
	}
}
