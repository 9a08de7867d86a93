using GameAnalyticsSDK;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ServiceTests
{
    static void Crash() { Game.WheelieAndLand(1f); }

    static void Refuse() { Game.Click("HudCanvas/WaitPaneyl/RefuseButton"); }

    static void CrashAndRefuse() { Game.StartRun(); Crash(); Refuse(); }

    // 0 UI, 1 Reward, 2 Ambiant, 3 Player, 4 Cross, 5 Rattle, 6 Music: the channels made in Awake.
    static AudioSource Channel(int i) { return Game.Find("SoundSystem").GetComponents<AudioSource>()[i]; }

    static AudioSource Motor() { return Game.Get<AudioSource>("SoundSystem/Sound_Motor"); }

    static string ClipOf(AudioSource source) { return source.clip == null ? null : source.clip.name; }

    static void Send(string path, string method) { Game.Find(path).SendMessage(method); }

    [Fact]
    public void TestVersionHasNoAdsUntilSwitchAdsThenASecondGameOverShowsAnInterstitial()
    {
        Game.Launch("GamesCount", 3);
        Assert.Empty(AdsLog.banner);
        Game.Click("DebugCanvas/SwitchAds");
        Assert.Contains("requested", AdsLog.banner);
        CrashAndRefuse();
        Assert.Empty(AdsLog.shown);
        CrashAndRefuse();
        Assert.Equal(new[] { "interstitial" }, AdsLog.shown);
        Assert.Equal(1f, AudioListener.volume);
        Assert.Equal(1, PaperPlaneTools.RateBox.shows);
        Assert.True(Game.Find("StartMenuCanvas").activeSelf);
    }

    [Fact]
    public void InterstitialComesAfterTwoGameOversOrThirtySecondsOnRefuseAndOnCountdownRunOut()
    {
        Game.Launch();
        Game.Click("DebugCanvas/SwitchAds");
        Game.StartRun();
        Crash();
        Engine.Run(6f);
        Assert.Empty(AdsLog.shown);
        Refuse();
        Game.StartRun();
        Crash();
        Engine.Run(6f);
        Assert.Equal(new[] { "interstitial" }, AdsLog.shown);
        Refuse();
        Assert.Single(AdsLog.shown);
        Engine.Run(30f);
        CrashAndRefuse();
        Assert.Equal(2, AdsLog.shown.Count);
    }

    [Fact]
    public void AContinueMakesTheNextGameOverShowAnInterstitialAtOnceAndAnUnrewardedVideoIsARefuse()
    {
        Game.Launch();
        Game.Click("DebugCanvas/SwitchAds");
        Game.StartRun();
        Crash();
        RewardBasedVideoAd.closeNextBeforeReward = true;
        Game.Click("HudCanvas/WaitPaneyl/RewardedButton");
        Assert.True(Game.Find("StartMenuCanvas").activeSelf);
        Assert.Equal(1, PlayerInventory.instance.GetCoins());
        Game.StartRun();
        Crash();
        Game.Click("HudCanvas/WaitPaneyl/RewardedButton");
        Engine.Run(3.5f);
        Assert.True(GameController.instance.isStarted);
        Crash();
        Assert.Equal(new[] { "rewarded", "rewarded", "interstitial" }, AdsLog.shown);
        Assert.False(Game.Find("HudCanvas/WaitPaneyl/RewardedButton").activeSelf);
        // adHasFollowedARewarded: 31 s later the refuse still shows none, the next one does.
        Engine.Run(31f);
        Refuse();
        Assert.Equal(3, AdsLog.shown.Count);
        CrashAndRefuse();
        Assert.Equal(4, AdsLog.shown.Count);
    }

    [Fact]
    public void SwitchAdsTwiceRemovesTheBannerAndInterstitialsAgain()
    {
        Game.Launch("NoAds", 0);
        Assert.True(AdsManager.instance.noAds);
        Game.Click("DebugCanvas/SwitchAds");
        Assert.False(AdsManager.instance.noAds);
        Assert.Equal(0, Engine.Prefs["NoAds"]);
        Game.Click("DebugCanvas/SwitchAds");
        Assert.Equal("destroyed", AdsLog.banner[AdsLog.banner.Count - 1]);
        CrashAndRefuse();
        CrashAndRefuse();
        Assert.Empty(AdsLog.shown);
        Game.StartRun();
        Crash();
        Assert.True(Game.Find("HudCanvas/WaitPaneyl/RewardedButton").activeSelf);
    }

    [Fact]
    public void GameStoreAndPurchaseEventsAreSentAndResumeReconnects()
    {
        Game.Launch("GamesCount", 1);
        Assert.Contains("rewarded_adReady", GameAnalytics.events);
        CrashAndRefuse();
        Assert.Contains("game_start:Default", GameAnalytics.events);
        Assert.Contains("game_end:Default", GameAnalytics.events);
        Assert.Equal(new[] { "2_games_completed:666" }, Tenjin.events);
        Game.Click("DebugCanvas/Add10000Coins");
        Game.Click("StartMenuCanvas/StoreButton");
        Assert.Contains("store_displayed", GameAnalytics.events);
        Engine.Click(Game.Find("InventoryCanvas/Panel/InventoryViewport/BikesContent").transform.GetChild(1).gameObject);
        Game.Click("InventoryCanvas/PopUpPurchasePaneyl/PopUpPanel/BuyButton");
        Engine.Run(3f);
        Assert.Contains("bike_bought:Oldie1", GameAnalytics.events);
        Assert.Equal(1, Tenjin.connects);
        Engine.SendApplicationPause(true);
        Assert.Equal(1, Tenjin.connects);
        Engine.SendApplicationPause(false);
        Assert.Equal(2, Tenjin.connects);
        Assert.Equal(2, GameAnalytics.initializations);
        Assert.Equal(2, Facebook.Unity.FB.activations);
    }

    [Fact]
    public void GameMilestonesAreSentOnlyOnTheirExactCount()
    {
        Game.Launch("GamesCount", 9);
        CrashAndRefuse();
        Assert.Equal(new[] { "10_games_completed:666" }, Tenjin.events);
        CrashAndRefuse();
        Assert.Single(Tenjin.events);
        Game.Launch("GamesCount", 19);
        CrashAndRefuse();
        Assert.Equal(new[] { "20_games_completed:666" }, Tenjin.events);
    }

    [Fact]
    public void CohortIsAttributedOnceOnAFreshInstallAndNeverForAPlayerWithAHighest()
    {
        Game.Launch();
        Assert.Equal("0", Engine.Prefs["cohort"]);
        Game.Launch("cohort", "7");
        Assert.Equal("7", AnalyticsManager.instance.GetCohortID());
        Assert.Equal("7", Engine.Prefs["cohort"]);
        Game.Launch("highest", 12);
        Assert.False(Engine.Prefs.ContainsKey("cohort"));
        Assert.Equal("", AnalyticsManager.instance.GetCohortID());
    }

    [Fact]
    public void RemoteValuesFallBackToTenZeroAndFalseForUnknownKeys()
    {
        Game.Launch();
        AnalyticsManager analytics = AnalyticsManager.instance;
        Assert.Equal(300, analytics.GetRemoteInt("Racer1"));
        Assert.Equal(80, analytics.GetRemoteInt("Racer1_B"));
        Assert.Equal(10, analytics.GetRemoteInt("Racer9"));
        Assert.Equal(17.5f, analytics.GetRemoteFloat("SilhouetteValidationAngle"));
        Assert.Equal(0f, analytics.GetRemoteFloat("FallSpeed"));
        Assert.True(analytics.GetRemoteBool("rewardedCoins_enabled"));
        Assert.False(analytics.GetRemoteBool("rewardedCoinsLoadingButton"));
    }

    [Fact]
    public void SoundAndMusicButtonsMuteSaveAndApplyAtTheNextLaunch()
    {
        Game.Launch();
        Game.Click("StartMenuCanvas/SoundButton");
        Game.Click("StartMenuCanvas/MusicButton");
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal(-80f, Game.Mixer("musicVolume"));
        Game.Click("StartMenuCanvas/SoundButton");
        Assert.Equal(1f, AudioListener.volume);
        Game.Click("StartMenuCanvas/SoundButton");
        Game.Launch("Sound", Engine.Prefs["Sound"], "Music", Engine.Prefs["Music"]);
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal(-80f, Game.Mixer("musicVolume"));
        Assert.Equal("Sound_Pressed_OFF", Game.Get<Animator>("StartMenuCanvas/SoundButton").lastState);
        Game.Click("StartMenuCanvas/MusicButton");
        Assert.Equal(-5f, Game.Mixer("musicVolume"));
    }

    [Fact]
    public void SavedOnValuesApplyAtLaunchAndAdsNeverUnmuteAPlayerWhoTurnedSoundOff()
    {
        Game.Launch("Sound", 1, "Music", 1f);
        Assert.Equal(1f, AudioListener.volume);
        Assert.Equal(-5f, Game.Mixer("musicVolume"));
        Assert.Null(Game.Get<Animator>("StartMenuCanvas/SoundButton").lastState);
        Game.Launch("Sound", 0);
        Game.Click("DebugCanvas/SwitchAds");
        CrashAndRefuse();
        CrashAndRefuse();
        Assert.Single(AdsLog.shown);
        Assert.Equal(0f, AudioListener.volume);
    }

    [Fact]
    public void EffectsPlayOnTheirChannelsWithTheMenuLowPassAndAmbianceFades()
    {
        Game.Launch();
        Engine.Run(1.5f);
        Assert.InRange(Game.Mixer("submasterLPFrequency"), 1900f, 2000f);
        Assert.Equal(-60f, Game.Mixer("motorVolume"));
        Assert.True(Motor().isPlaying && Motor().loop);
        Assert.Equal("clips_Idle0", ClipOf(Motor()));
        Assert.Equal("clip_Music", ClipOf(Channel(6)));
        Engine.PressKey(KeyCode.Space);
        Assert.StartsWith("clips", ClipOf(Game.Get<AudioSource>("SoundSystem/TestSound")));
        Game.Click("StartMenuCanvas/StoreButton");
        Game.Click("InventoryCanvas/UIPanel/VideoRewardedButton");
        Engine.Run(0.5f);
        Assert.True(System.Array.FindAll(Game.Find("SoundSystem").GetComponents<AudioSource>(), s => ClipOf(s) == "clip_coinTone").Length > 2);
        Game.Click("InventoryCanvas/UIPanel/BackButton");
        Game.StartRun();
        Assert.Equal("clip_UI_Click", ClipOf(Channel(0)));
        Engine.Run(1.5f);
        Assert.True(Game.Mixer("submasterLPFrequency") > 21000f);
        Assert.Equal(0f, Game.Mixer("submasterVolume"));
        Engine.SetTouch(true);
        Engine.Frame();
        Assert.Equal("clips_Rev0", ClipOf(Motor()));
        Send("Diorama/Scenery/NPCs/Tipe", "TipeLaught");
        Assert.True(Game.Get<AudioSource>("Diorama/Scenery/NPCs/Tipe").isPlaying);
        Send("GameController", "CrossSucced2");
        Assert.Equal("clip_Reward_CrossSucced2", ClipOf(Channel(4)));
        Send("Diorama/Scenery/Sun", "StartNightAmbiance");
        Engine.SetTouch(false);
        Engine.Run(10f);
        Assert.True(Game.Mixer("ambiantVolume") < -29f);
    }

    [Fact]
    public void BusyChannelsDropRewardsCrossSoundsLandingAndRattleRestarts()
    {
        Game.Launch();
        Send("SoundSystem", "PlaySound_Reward_ShapeSucced");
        Send("SoundSystem", "PlaySound_Reward_BestScoreDaily");
        Assert.Equal("clip_Reward_ShapeSucced", ClipOf(Channel(1)));
        Send("SoundSystem", "PlaySound_Reward_ShapeFailed");
        Assert.Equal("clip_Reward_ShapeFailed", ClipOf(Channel(1)));
        Engine.Run(1.1f);
        Send("SoundSystem", "PlaySound_Reward_BestScoreEver");
        Assert.Equal("clip_Reward_BestScoreEver", ClipOf(Channel(1)));
        Send("GameController", "CrossSucced");
        Send("GameController", "CrossSucced2");
        Assert.Equal("clip_Reward_CrossSucced", ClipOf(Channel(4)));
        Game.StartRun();
        Engine.SetTouch(true);
        while (!PlayerBike.instance.hasFallen) Engine.Frame();
        Engine.SetTouch(false);
        Assert.Equal("clip_Reward_PlayerDie", ClipOf(Channel(3)));
        Send("SoundSystem", "PlaySound_Player_Landing");
        Assert.Equal("clips_Rev0", ClipOf(Motor()));
        Send("PlayerBike/Sparks", "PlayRattle");
        Assert.False(Channel(5).isPlaying);
        Engine.Run(1.1f);
        Send("PlayerBike/Sparks", "PlayRattle");
        Engine.Run(0.5f);
        Assert.True(Channel(5).isPlaying);
        Send("PlayerBike/Sparks", "PlayRattle");
        Engine.Run(0.6f);
        Assert.False(Channel(5).isPlaying);
        Send("PlayerBike/Sparks", "PlayRattle");
        Assert.True(Channel(5).isPlaying);
        Send("SoundSystem", "PlaySound_Player_Landing");
        Assert.Equal("clips_Landing0", ClipOf(Motor()));
        Refuse();
        Game.StartRun();
        Assert.False(Channel(5).isPlaying);
    }

    [Fact]
    public void DebugOverlayButtonsSwitchObjectsAddCoinsAndResetScores()
    {
        Game.Launch("highest", 50, "daily", 40, "dailyDate", System.DateTime.Now.ToShortDateString());
        Assert.True(Game.Get<Canvas>("DebugCanvas").enabled);
        Game.Click("DebugCanvas/SwitchTrees");
        Game.Click("DebugCanvas/SwitchBuildings");
        Assert.False(Game.Find("Diorama/Scenery/Trees").activeSelf);
        Assert.False(Game.Find("Diorama/Scenery/BuildingsFences").activeSelf);
        Game.Click("DebugCanvas/SwitchCurrentScoreText");
        Assert.False(Game.Find("HudCanvas/ScoreText").activeSelf);
        Game.Click("DebugCanvas/Add10000Coins");
        Assert.Equal(10000, Engine.Prefs["coins"]);
        Game.Click("DebugCanvas/ResetDailyScore");
        Game.Click("DebugCanvas/ResetHighestScore");
        Assert.Equal(0, Engine.Prefs["highest"]);
        Assert.Equal(0, Engine.Prefs["daily"]);
        Game.Click("DebugCanvas/SwitchSilhouettes");
        Assert.Equal(0, Game.Get<SilhouettesManager>("GameController").simultaneousSilhouettes);
        Game.Click("DebugCanvas/SwitchSilhouettes");
        Assert.Equal(1, Game.Get<SilhouettesManager>("GameController").simultaneousSilhouettes);
        Game.Click("DebugCanvas/SwitchAllOff");
        Assert.False(Game.Find("Diorama/Scenery/Buildings").activeSelf);
        Assert.False(Game.Find("HudCanvas/Panel/DailyText/ScoreText").activeSelf);
        Assert.Equal(0, Game.Get<SilhouettesManager>("GameController").simultaneousSilhouettes);
        Game.Click("DebugCanvas/SwitchAllOn");
        Assert.True(Game.Find("Diorama/Scenery/Trees").activeSelf);
        Assert.True(Game.Find("HudCanvas/Panel/HighestText/ScoreText").activeSelf);
        Assert.Equal(1, Game.Get<SilhouettesManager>("GameController").simultaneousSilhouettes);
    }

    [Fact]
    public void DebugOverlayShowsTheMessagingToken()
    {
        Game.Launch();
        Assert.NotEmpty(AnalyticsManager.instance.fbTokenID);
        Assert.Equal(AnalyticsManager.instance.fbTokenID, Game.Text("DebugCanvas/FbTokenID"));
    }

    [Fact]
    public void DebugOverlayIsHiddenInARunAndInTheStore()
    {
        Game.Launch();
        Canvas overlay = Game.Get<Canvas>("DebugCanvas");
        Game.StartRun();
        Assert.False(overlay.enabled);
        Crash();
        Assert.False(overlay.enabled);
        Refuse();
        Engine.Frame();
        Assert.True(overlay.enabled);
        Game.Click("StartMenuCanvas/StoreButton");
        Engine.Frame();
        Assert.False(overlay.enabled);
    }

    [Fact]
    public void SceneComponentsScaleTheCameraCopyMaterialsFlipCloudsAndShowFps()
    {
        Engine.Reset();
        MainScene.Load();
        Material bikeMaterial = Game.Get<SpriteRenderer>("PlayerBike").material;
        Engine.Frame();
        Assert.NotSame(bikeMaterial, Game.Get<SpriteRenderer>("PlayerBike").material);
        Camera camera = Game.Get<Camera>("MainCamera");
        Assert.Equal(5f, camera.orthographicSize);
        Assert.Equal(DepthTextureMode.Depth, camera.depthTextureMode);
        Material roadMaterial = Game.Get<MeshRenderer>("Diorama/Scenery/Road").material;
        Game.StartRun();
        Assert.NotSame(roadMaterial, Game.Get<MeshRenderer>("Diorama/Scenery/Road").material);
        SpriteRenderer clouds = Game.Get<SpriteRenderer>("Diorama/Scenery/Clouds");
        Assert.Equal("Clouds1", clouds.sprite.name);
        Engine.Run(0.25f);
        Assert.Equal("Clouds0", clouds.sprite.name);
        Crash();
        Assert.Contains("33.3 ms (30 fps)", Engine.GuiLabels);
        Button refuse = Game.Get<Button>("HudCanvas/WaitPaneyl/RefuseButton");
        refuse.interactable = false;
        Send("HudCanvas/WaitPaneyl/RefuseButton", "SetInteractableTrue");
        Assert.True(refuse.interactable);
    }

    [Fact]
    public void HideOnAndroidLeavesItsObjectShownOutsideAndroidBuilds()
    {
        Engine.Reset();
        GameObject shown = new GameObject("Shown");
        shown.AddComponent<HideOnAndroid>();
        Engine.Frame();
        Assert.True(shown.activeSelf);
    }

    [Fact]
    public void SpAtlasStartsDirtyAndSpHelperDivideGivesZeroForZero()
    {
        SpAtlas atlas = ScriptableObject.CreateInstance<SpAtlas>();
        Assert.True(atlas.Dirty && atlas.DefaultTrim);
        Assert.Equal(1, atlas.DefaultPadSize);
        Assert.Empty(atlas.Sources);
        Assert.Equal(2f, SpHelper.Divide(6f, 3f));
        Assert.Equal(0f, SpHelper.Divide(5f, 0f));
    }
}
