using System;
using GameAnalyticsSDK;
using PaperPlaneTools;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RunTests
{
    static PlayerBike Bike { get { return PlayerBike.instance; } }
    static float prev;

    // Holds or releases each frame so that the wheelie would stop at the target angle.
    static void Hover(float target, float seconds)
    {
        for (int i = 0; i < Math.Round(seconds * 30); i++)
        {
            float a = Bike.GetWheelingAngle(), v = a - prev, d = 0, f = v > 0 ? 0.035f : 0.02f;
            for (float s = Math.Abs(v); s > 0; s -= f, f = Math.Min(f + (v > 0 ? 0.006f : 0.004f), 0.25f)) d += s;
            prev = a;
            Engine.SetTouch((v > 0 ? a + d : a - d) < target);
            Engine.Frame();
        }
    }

    static Transform Silhouette() { return Game.Find("GameController").transform.Find("Silhouette"); }

    // Rides at the angle of each coming silhouette until that many are validated.
    static void Ride(int validated)
    {
        for (int i = 0; i < 900 && Bike.silhouettesValidatedDuringGame < validated; i++)
        {
            Transform s = Silhouette();
            Hover(s == null ? 40 : s.localEulerAngles.z, 1 / 30f);
        }
    }

    static void Miss()
    {
        for (int i = 0; i < 300 && Bike.silhouettesValidatedInSequence > 0; i++)
        {
            Transform s = Silhouette();
            Hover(s != null && s.localEulerAngles.z > 40 ? 10 : 70, 1 / 30f);
        }
    }

    static void ScoreTo(float score)
    {
        for (int i = 0; i < 600 && GameController.instance.GetScore() < score; i++) Hover(70, 1 / 30f);
    }

    static void Land()
    {
        Engine.SetTouch(false);
        for (int i = 0; i < 300 && !Game.Find("HudCanvas/WaitPaneyl").activeSelf; i++) Engine.Frame();
    }

    static void Run(float seconds = 2) { Game.StartRun(); Hover(40, seconds); Land(); }

    static bool Playing(string path, string clip)
    {
        return Array.Exists(Game.Find(path).GetComponents<AudioSource>(), s => s.isPlaying && s.clip != null && s.clip.name.StartsWith(clip));
    }

    static string Today(int days = 0) { return DateTime.Now.AddDays(days).ToShortDateString(); }

    [Fact]
    public void LaunchShowsMenuPlaysSoundsAppliesSavedChoicesAndBuildsStore()
    {
        Game.Launch("Sound", 0, "Music", 0f, "lastSelectedBike", "Oldie1_B");
        Engine.Run(1);
        Assert.True(Game.Find("StartMenuCanvas").activeSelf && Game.Find("LogoCanvas").activeSelf);
        Assert.True(Playing("SoundSystem", "clip_Ambiant") && Playing("SoundSystem", "clip_Music"));
        Assert.InRange(Game.Mixer("submasterLPFrequency"), 1800f, 2000f);
        Assert.True(Playing("SoundSystem/Sound_Motor", "clips_Idle"));
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal(-80f, Game.Mixer("musicVolume"));
        Assert.Equal("Sound_Pressed_OFF", Game.Get<Animator>("StartMenuCanvas/SoundButton").lastState);
        Assert.Equal(10, Game.Find("InventoryCanvas/Panel/InventoryViewport/BikesContent").transform.childCount);
        Assert.Contains("Scoot1", PlayerInventory.instance.GetOwnedBikesNames());
        Assert.Equal("Oldie1_B", Bike.GetCurrentBike().name);
    }

    [Fact]
    public void PlayHidesMenuShowsHudBringsSunBackAndSendsSilhouettes()
    {
        Game.Launch();
        Game.Get<Animator>("Diorama/Scenery/Sun").Play("Night");
        Game.StartRun();
        Assert.False(Game.Find("StartMenuCanvas").activeSelf || Game.Find("LogoCanvas").activeSelf);
        Assert.True(Game.Find("HudCanvas").activeSelf);
        Assert.Equal("Started", Game.Get<Animator>("MainCamera").lastTrigger);
        Assert.Contains("game_start:Default", GameAnalytics.events);
        Engine.Run(2.1f);
        Assert.Null(Game.Get<Animator>("Diorama/Scenery/Sun").lastState);
        Assert.NotNull(Silhouette());
    }

    [Fact]
    public void WheelieLiftsFrontWheelMovesSceneryAndScoresLargerInTopZone()
    {
        Game.Launch();
        Game.StartRun();
        Hover(70, 6);
        Assert.True(Bike.isWheeling && Bike.topWheeling);
        Assert.True(Game.Get<Animator>("Diorama").speed > 1.7f);
        Assert.True(Game.Find("MainCamera").transform.localPosition.x < -1.4f);
        Text score = Game.Get<Text>("HudCanvas/ScoreText");
        Assert.True(score.enabled);
        Assert.Equal(((int)GameController.instance.GetScore()).ToString(), score.text);
        Assert.Equal(120, score.fontSize);
        Assert.Equal(new Color(1f, 0.8f, 0f, 1f), score.color);
        Land();
        Assert.True(Bike.hasLanded);
    }

    [Fact]
    public void SilhouetteAtItsAngleCountsAndMissedOneResetsTheRow()
    {
        Game.Launch("daily", 99, "highest", 99, "dailyDate", Today());
        Game.StartRun();
        Ride(1);
        Assert.Equal(1, Bike.silhouettesValidatedInSequence);
        Assert.True(Playing("SoundSystem", "clip_Reward_ShapeSucced"));
        Assert.Equal(1, Handheld.vibrationCount);
        Ride(2);
        Engine.Frame();
        Assert.True(GameController.instance.GetScore() > 10);
        Assert.Equal("x3", Game.Text("HudCanvas/ScoreText/MultiplierText"));
        Assert.True(Game.Get<Text>("HudCanvas/ScoreText/MultiplierText").enabled);
        Miss();
        Assert.Equal(0, Bike.silhouettesValidatedInSequence);
        Assert.True(Playing("SoundSystem", "clip_Reward_ShapeFailed"));
    }

    [Fact]
    public void BeatenRecordsAreSavedShownAndAnnounced()
    {
        Game.Launch("daily", 16, "highest", 20, "dailyDate", Today());
        Assert.Equal("16", Game.Text("HudCanvas/Panel/DailyText/ScoreText"));
        Game.StartRun();
        ScoreTo(16.2f);
        Assert.Equal("DAILY!", Game.Text("HudCanvas/ScoreText/BestText"));
        Assert.True(Playing("SoundSystem", "clip_Reward_BestScoreDaily"));
        ScoreTo(20.2f);
        Assert.Equal("BEST!!", Game.Text("HudCanvas/ScoreText/BestText"));
        Assert.True(Playing("SoundSystem", "clip_Reward_BestScoreEver"));
        int best = (int)GameController.instance.GetScore();
        Assert.Equal(best, Engine.Prefs["highest"]);
        Assert.Equal(best, Engine.Prefs["daily"]);
        Assert.Equal(best.ToString(), Game.Text("HudCanvas/Panel/HighestText/ScoreText"));
    }

    [Fact]
    public void TutorialHandFadesInAfterDelayAndOutWhenWheelieStarts()
    {
        Game.Launch();
        Game.StartRun();
        Engine.Run(3.7f);
        Image hand = Game.Get<Image>("HudCanvas/Tutorial");
        Assert.True(hand.gameObject.activeSelf);
        Assert.Equal(0.9f, hand.canvasRenderer.GetAlpha(), 3);
        Assert.Equal(1, Game.Get<Animator>("HudCanvas/Tutorial").speed);
        Hover(40, 0.3f);
        Assert.InRange(hand.canvasRenderer.GetAlpha(), 0.1f, 0.8f);
        Hover(40, 0.4f);
        Assert.False(hand.gameObject.activeSelf);
    }

    [Fact]
    public void CrashVibratesWindsSceneryDownFloatsScoreAndShowsGameOverPanel()
    {
        Game.Launch();
        Game.StartRun();
        Hover(40, 2);
        Engine.SetTouch(false);
        int vibrations = 0;
        float speed = 0;
        for (int i = 0; i < 200 && !Bike.hasLanded; i++)
        {
            vibrations = Handheld.vibrationCount;
            speed = Game.Get<Animator>("Diorama").speed;
            Engine.Frame();
        }
        Assert.Equal(vibrations + 1, Handheld.vibrationCount);
        Transform copy = Game.Find("HudCanvas").transform.Find("ScoreText(Clone)");
        float y = copy.position.y;
        Engine.Run(0.5f);
        Assert.True(copy.position.y > y);
        Assert.True(Game.Get<Animator>("Diorama").speed < speed - 0.4f);
        Assert.False(Game.Find("HudCanvas/WaitPaneyl").activeSelf);
        Land();
        Assert.Null(Game.Find("HudCanvas").transform.Find("ScoreText(Clone)"));
        Assert.Equal(GameController.instance.GetBestScores().highest.ToString(), Game.Text("HudCanvas/WaitPaneyl/Score"));
        Assert.True(Game.Find("HudCanvas/WaitPaneyl/RewardedButton").activeSelf);
    }

    [Fact]
    public void ContinuePlaysVideoCountsDownRestoresScoreAndPaysSilhouettes()
    {
        Game.Launch();
        GameController.instance.slowdownRotationWhenFallen = 0.03f; // the script's long wind-down
        Game.StartRun();
        Ride(1);
        Land();
        int last = (int)GameController.instance.GetBestScores().highest;
        Game.Click("HudCanvas/WaitPaneyl/RewardedButton");
        Engine.Frame();
        float frozenSpeed = Game.Get<Animator>("Diorama").speed;
        Assert.Contains("rewarded", GoogleMobileAds.Api.AdsLog.shown);
        Assert.Equal("3", Game.Text("HudCanvas/RestartCountdownPaneyl/Countdown"));
        Engine.Run(1.2f);
        Assert.Equal("2", Game.Text("HudCanvas/RestartCountdownPaneyl/Countdown"));
        Assert.Equal((float)last, GameController.instance.GetScore());
        Assert.Equal(1, Engine.Prefs["coins"]);
        Assert.Equal(frozenSpeed, Game.Get<Animator>("Diorama").speed);
        Engine.Run(2);
        Assert.False(Game.Find("HudCanvas/RestartCountdownPaneyl").activeSelf);
        Hover(40, 1);
        Assert.True(GameController.instance.GetScore() > last);
    }

    [Fact]
    public void RefusePaysSilhouettesPlusOneAndReturnsToMenu()
    {
        Game.Launch();
        Game.StartRun();
        Ride(2);
        Land();
        Game.Click("HudCanvas/WaitPaneyl/RefuseButton");
        Assert.Equal(3, Engine.Prefs["coins"]);
        Assert.True(Game.Find("StartMenuCanvas").activeSelf);
        Assert.False(Game.Find("HudCanvas").activeSelf || Game.Find("Diorama/Scenery").activeSelf);
        Assert.Equal(1, Engine.Prefs["GamesCount"]);
        Assert.Contains("game_end:Default", GameAnalytics.events);
    }

    [Fact]
    public void ContinueCountdownRunningOutCountsGameAndConsidersRatingPrompt()
    {
        Game.Launch("GamesCount", 6);
        Run();
        Assert.Equal("5", Game.Text("HudCanvas/WaitPaneyl/RewardedButton/Text"));
        Engine.Run(4.5f);
        Assert.Equal("1", Game.Text("HudCanvas/WaitPaneyl/RewardedButton/Text"));
        Engine.Run(0.6f);
        Assert.False(Game.Find("HudCanvas/WaitPaneyl/RewardedButton").activeSelf);
        Assert.Equal(7, Engine.Prefs["GamesCount"]);
        Assert.Contains("game_end:Default", GameAnalytics.events);
        Assert.Equal(1, RateBox.shows);
    }

    [Fact]
    public void RatingPromptShowsOnFifthCountedGame()
    {
        Game.Launch("GamesCount", 4, "highest", 1000);
        Run();
        Assert.Equal(0, RateBox.shows);
        Game.Click("HudCanvas/WaitPaneyl/RefuseButton");
        Assert.Equal(1, RateBox.shows);
    }

    [Fact]
    public void MultiplierIsZoneTimesSilhouettesInARowPlusOne()
    {
        Game.Launch();
        Game.StartRun();
        Assert.Equal(2f, Rate(12, 1), 1);
        Assert.Equal(1f, Rate(40, 0.8f), 1);
        Assert.Equal(3f, Rate(70, 0.9f), 1);
        GameObject s = new GameObject("Asked");
        s.transform.localEulerAngles = new Vector3(0, 0, Bike.GetWheelingAngle());
        Bike.CheckSilhouette(s);
        Bike.CheckSilhouette(s);
        Assert.Equal(9f, Rate(70, 0), 1);
    }

    static float Rate(float angle, float settle)
    {
        Hover(angle, settle);
        float score = GameController.instance.GetScore();
        Hover(angle, 0.4f);
        return (GameController.instance.GetScore() - score) / 0.4f;
    }

    [Fact]
    public void RecordEventFiresOncePerCrossingWithSoundOnlyOverASavedHighest()
    {
        Game.Launch();
        int highest = 0, daily = 0;
        GameController.highestBeaten += () => highest++;
        GameController.dailyBeaten += () => daily++;
        Game.StartRun();
        Hover(40, 0.6f);
        Assert.Equal(1, highest);
        Assert.False(Playing("SoundSystem", "clip_Reward_BestScoreEver"));
        Hover(40, 1.4f);
        Land();
        Assert.Equal(1, highest);
        Assert.Equal(0, daily);
        Game.Click("HudCanvas/WaitPaneyl/RefuseButton");
        Game.StartRun();
        Hover(40, 1);
        Assert.Equal(1, highest);
        Assert.False(Playing("SoundSystem", "clip_Reward_BestScoreEver"));
        for (int i = 0; i < 150 && highest == 1; i++) Hover(40, 1 / 30f);
        Assert.Equal(2, highest);
        Assert.True(Playing("SoundSystem", "clip_Reward_BestScoreEver"));
        Hover(40, 1);
        Assert.Equal(2, highest);
        Assert.Equal(0, daily);
    }

    [Fact]
    public void DailyHiddenWhileBestShowsAndOlderDailyStartsAgain()
    {
        Game.Launch("daily", 50, "highest", 11, "dailyDate", Today(-1));
        Assert.Equal("0", Game.Text("HudCanvas/Panel/DailyText/ScoreText"));
        Assert.Equal(0, Engine.Prefs["daily"]);
        Assert.Equal(Today(), Engine.Prefs["dailyDate"]);
        Game.StartRun();
        ScoreTo(12);
        Assert.Equal("BEST!!", Game.Text("HudCanvas/ScoreText/BestText"));
        Assert.Equal(130, Game.Get<Text>("HudCanvas/ScoreText/BestText").fontSize);
    }

    [Fact]
    public void TutorialWaitsItsDelayWithoutWheelieAndEndsWhenRunStops()
    {
        Game.Launch();
        Game.StartRun();
        Engine.Run(2.9f);
        Assert.False(Game.Find("HudCanvas/Tutorial").activeSelf);
        Engine.Run(0.3f);
        Assert.True(Game.Find("HudCanvas/Tutorial").activeSelf);
        GameController.instance.PopRewardedScreen();
        Engine.Run(1.2f);
        Assert.False(Game.Find("HudCanvas/Tutorial").activeSelf);
    }

    [Fact]
    public void OnlyOneContinuePerRun()
    {
        Game.Launch();
        Run();
        Game.Click("HudCanvas/WaitPaneyl/RewardedButton");
        Engine.Run(3.2f);
        Land();
        Assert.False(Game.Find("HudCanvas/WaitPaneyl/RewardedButton").activeSelf);
        Assert.Equal(1, Engine.Prefs["GamesCount"]);
        Game.Click("HudCanvas/WaitPaneyl/RefuseButton");
        Run();
        Assert.True(Game.Find("HudCanvas/WaitPaneyl/RewardedButton").activeSelf);
    }

    [Fact]
    public void RefusePaysEverySilhouetteOfTheRunEvenAfterTheRowReset()
    {
        Game.Launch("coins", 10);
        Game.StartRun();
        Ride(1);
        Miss();
        Land();
        Game.Click("HudCanvas/WaitPaneyl/RefuseButton");
        Assert.Equal(12, Engine.Prefs["coins"]);
    }

    [Fact]
    public void RatingPromptOnBestScoreOnlyFromFifthGameOn()
    {
        Game.Launch("GamesCount", 3);
        Run();
        Game.Click("HudCanvas/WaitPaneyl/RefuseButton");
        Assert.Equal(0, RateBox.shows);
        Game.Launch("GamesCount", 6, "highest", 1000);
        Run();
        Game.Click("HudCanvas/WaitPaneyl/RefuseButton");
        Assert.Equal(0, RateBox.shows);
        Game.Launch("GamesCount", 6);
        Run();
        Game.Click("HudCanvas/WaitPaneyl/RefuseButton");
        Assert.Equal(1, RateBox.shows);
    }

    [Fact]
    public void VideoClosedBeforeRewardCountsAsRefuse()
    {
        Game.Launch();
        Run();
        GoogleMobileAds.Api.RewardBasedVideoAd.closeNextBeforeReward = true;
        Game.Click("HudCanvas/WaitPaneyl/RewardedButton");
        Assert.False(Game.Find("HudCanvas/RestartCountdownPaneyl").activeSelf);
        Assert.True(Game.Find("StartMenuCanvas").activeSelf);
        Assert.Equal(1, Engine.Prefs["coins"]);
        Assert.Equal(1, Engine.Prefs["GamesCount"]);
    }
}
