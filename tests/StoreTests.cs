/*
 * Store screen tests drive the scene through the Game and Engine helpers, tapping tiles, swatches
 * and buttons and advancing frames or seconds. They then check coins, saved prefs, the ridden
 * bike, animator triggers and analytics events. Each test starts from Game.Launch, which is given
 * pref keys and values in pairs. Most tests then call Open before touching anything under
 * InventoryCanvas. Several tests launch a second time to begin again from new prefs.
 */
using System.Linq;
using GameAnalyticsSDK;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StoreTests
{
    const string Pop = "InventoryCanvas/PopUpPurchasePaneyl";
    const string Buy = Pop + "/PopUpPanel/BuyButton";
    const string Video = "InventoryCanvas/UIPanel/VideoRewardedButton";

    /// <summary>
    /// Tiles are expected in this order, which is also ascending price, so tile i is Standards[i]:
    /// tile 1 is Oldie1 at 10 and tile 7 is Scoot1.
    /// </summary>
    static readonly string[] Standards = { "Default", "Oldie1", "Dirt2", "Roady1", "American1", "Racer1", "Dirt1", "Scoot1", "GP1", "Quad1" };

    /// <summary>
    /// Builds the saved owned-bikes value by putting a separator character after each name, so
    /// Owned("Scoot1", "Dirt2") holds two entries with a trailing separator.
    /// </summary>
    static string Owned(params string[] names) { return string.Concat(names.Select(n => n + "\u001F")); }
    /// <summary>
    /// Tiles and swatches are looked up by child index under their content object, so an index
    /// follows on-screen order.
    /// </summary>
    static InventoryBikeButton Tile(int i) { return Game.Find("InventoryCanvas/Panel/InventoryViewport/BikesContent").transform.GetChild(i).GetComponent<InventoryBikeButton>(); }
    static ColorButton Swatch(int i) { return Game.Find("InventoryCanvas/Panel/ColorsViewport/ColorsContent").transform.GetChild(i).GetComponent<ColorButton>(); }
    static int Swatches() { return Game.Find("InventoryCanvas/Panel/ColorsViewport/ColorsContent").transform.childCount; }
    /// <summary>
    /// The extra frame lets the click's handlers run before the next assertion.
    /// </summary>
    static void Tap(Component c) { Engine.Click(c.gameObject); Engine.Frame(); }
    static void Open() { Game.Click("StartMenuCanvas/StoreButton"); Engine.Frame(); }
    static int Coins() { return PlayerInventory.instance.GetCoins(); }
    static bool Badge() { return Game.Get<Image>("StartMenuCanvas/StoreButton/NotifIcon").enabled; }
    static string Label() { return Game.Text("InventoryCanvas/UIPanel/CoinsText"); }
    static string Rider() { return PlayerBike.instance.GetCurrentBike().name; }
    static string[] OwnedSaved() { return PlayerPrefsX.GetStringArray("ownedBikes"); }

    /// <summary>
    /// Selects tile i, buys it, waits out the two-second unlock and closes the pop-up, so the store
    /// is left on its main panel.
    /// </summary>
    static void BuyTile(int i)
    {
        Tap(Tile(i));
        Game.Click(Buy);
        Engine.Run(2f);
        Game.Click(Pop + "/PopUpPanel/CloseButton");
    }

    [Fact]
    public void OpeningTheStoreShowsTheSelectedBikeCoinsAndRewardedOffer()
    {
        Game.Launch("coins", 120, "lastSelectedBike", "Dirt2", "ownedBikes", Owned("Scoot1", "Dirt2"));
        Open();
        Assert.True(Game.Find("InventoryCanvas").activeSelf);
        // Dirt2 is tile 2 of 10, so the scrollbar sits at step 2 of 9, which is 2/9.
        Assert.Equal(2f / 9f, Game.Get<Scrollbar>("InventoryCanvas/Panel/BikesScrollbar").value, 4);
        // The swatch row lists the selected bike's family: the standard bike first, then its _B
        // colour, which is not owned here.
        Assert.Equal(new[] { "Dirt2", "Dirt2_B" }, new[] { Swatch(0).myBike.name, Swatch(1).myBike.name });
        Assert.True(Swatch(0).isBought);
        Assert.False(Swatch(1).isBought);
        Assert.True(Game.Find(Video).activeSelf);
        Assert.Equal("+250", Game.Text(Video + "/CoinsText"));
        Assert.Equal("120", Label());
        Assert.Contains("store_displayed", GameAnalytics.events);
    }

    [Fact]
    public void TappingAnOwnedTileOrSwatchRidesAndSavesThatBike()
    {
        Game.Launch("ownedBikes", Owned("Scoot1", "Scoot1_B"));
        Open();
        // Tile 7 is Scoot1, and it is already owned, so tapping it rides it at once instead of
        // opening the purchase pop-up.
        Tap(Tile(7));
        Assert.Equal("Scoot1", Rider());
        Assert.Equal("Scoot1", Engine.Prefs["lastSelectedBike"]);
        Assert.Equal(2, Swatches());
        Assert.Equal("Scoot1_B", Swatch(1).myBike.name);
        Tap(Swatch(1));
        Assert.Equal("Scoot1_B", Rider());
        Assert.Equal(Swatch(1).myBike.color1, PlayerBike.instance.GetComponent<SpriteRenderer>().material.GetColor("_Color1"));
        Assert.Equal("Scoot1_B", Engine.Prefs["lastSelectedBike"]);
        // The chosen colour is also saved under the family's base name, so the tile shows that
        // colour on later launches.
        Assert.Equal("Scoot1_B", Engine.Prefs["Scoot1"]);
        Assert.Equal("Scoot1_B", Tile(7).myName);
        Assert.Equal("Pressed", Swatch(1).GetComponent<Animator>().lastTrigger);
        Assert.Equal("Normal", Swatch(0).GetComponent<Animator>().lastTrigger);
    }

    [Fact]
    public void BuyingALockedTileOrSwatchTakesThePriceOwnsAndSelectsIt()
    {
        Game.Launch("coins", 100);
        Open();
        Tap(Tile(1));
        Assert.True(Game.Find(Pop).activeSelf);
        Assert.Equal("10", Game.Text(Buy + "/Price_text"));
        Game.Click(Buy);
        Engine.Run(2f);
        Assert.Equal("unlock", Game.Get<Animator>(Pop + "/PopUpPanel/BikeImage/Lock").lastTrigger);
        // Oldie1 costs 10, so the 100 coins drop to 90, and the _B swatch at 5 then takes them to
        // 85.
        Assert.Equal(90, Engine.Prefs["coins"]);
        Assert.Contains("Oldie1", OwnedSaved());
        Assert.Equal("Oldie1", Rider());
        Assert.True(Tile(1).isBought);
        Assert.False(Tile(1).transform.Find("InventoryBikeButtonLock").GetComponent<Image>().enabled);
        Assert.Contains("bike_bought:Oldie1", GameAnalytics.events);
        Game.Click(Pop + "/PopUpPanel/CloseButton");
        Tap(Swatch(1));
        Assert.Equal("5", Game.Text(Buy + "/Price_text"));
        Game.Click(Buy);
        Engine.Run(2f);
        Assert.Equal(85, Engine.Prefs["coins"]);
        Assert.Contains("Oldie1_B", OwnedSaved());
        Assert.Equal("Oldie1_B", Engine.Prefs["lastSelectedBike"]);
        Assert.Equal("Oldie1_B", Tile(1).myName);
        Assert.Contains("bike_bought:Oldie1_B", GameAnalytics.events);
        // the family's tile shows the colour saved for it, not the standard bike
        Game.Launch("coins", 100, "ownedBikes", Owned("Scoot1", "Oldie1"), "Oldie1", "Oldie1_B", "lastSelectedBike", "Oldie1");
        Open();
        Tap(Swatch(1));
        Game.Click(Buy);
        Engine.Run(2f);
        Game.Click(Pop + "/PopUpPanel/CloseButton");
        Assert.False(Game.Find(Pop).activeSelf);
        Assert.Equal("Oldie1_B", Tile(1).myName);
    }

    [Fact]
    public void CoinLabelCountsUpAndBadgeShowsWhenTheCheapestLockedBikeIsAffordable()
    {
        // With 4 coins, the cheapest locked bike is Oldie1 at 10, so the badge starts off.
        Game.Launch("coins", 4);
        Assert.False(Badge());
        Open();
        Game.Click(Video);
        Engine.Run(0.3f);
        int shown = int.Parse(Label());
        // At 0.3 s the label has counted up part of the way, anywhere between the old 4 and the
        // new 254.
        Assert.InRange(shown, 5, 253);
        Engine.Run(2.5f);
        Assert.Equal("254", Label());
        Assert.True(Badge());
    }

    [Fact]
    public void RewardedVideoGivesItsCoinsFiveFramesLaterAndHidesTheButton()
    {
        Game.Launch();
        Open();
        Game.Click(Video);
        Assert.Equal("rewarded", AdsLog.shown.Last());
        Assert.False(Game.Find(Video).activeSelf);
        // After four frames the reward still has not been paid, and the fifth frame adds the 250
        // coins.
        for (int i = 0; i < 4; i++) Engine.Frame();
        Assert.Equal(0, Coins());
        Engine.Frame();
        Assert.Equal(250, Coins());
        Assert.Equal(250, Engine.Prefs["coins"]);
    }

    [Fact]
    public void BackKeyClosesThePopUpThenTheStore()
    {
        Game.Launch();
        Open();
        Tap(Tile(1));
        Engine.PressKey(KeyCode.Escape);
        Assert.False(Game.Find(Pop).activeSelf);
        Assert.True(Game.Find("InventoryCanvas").activeSelf);
        Engine.PressKey(KeyCode.Escape);
        Assert.False(Game.Find("InventoryCanvas").activeSelf);
    }

    [Fact]
    public void TilesAreSortedByRemotePriceWithDefaultAndTheGiftedScootOwned()
    {
        // Console output during launch is captured so any logged exception fails the test.
        System.IO.TextWriter console = System.Console.Out;
        System.IO.StringWriter log = new System.IO.StringWriter();
        System.Console.SetOut(log);
        Game.Launch();
        System.Console.SetOut(console);
        Assert.DoesNotContain("Exception", log.ToString());
        int[] prices = { 0, 10, 30, 75, 175, 300, 600, 900, 1200, 1500 };
        for (int i = 0; i < 10; i++)
        {
            Assert.Equal(Standards[i], Tile(i).myName);
            Assert.Equal(prices[i], Tile(i).myPrice);
            // Only Default and the gifted Scoot1 (tiles 0 and 7) start owned.
            Assert.Equal(i == 0 || i == 7, Tile(i).isBought);
        }
        Assert.Equal(new[] { "Scoot1" }, OwnedSaved());
        Assert.Equal("Default", Rider());
        // With NoAds set and an empty owned list, Scoot1 is still shown as bought, but nothing is
        // written back to the saved list.
        Game.Launch("NoAds", 1, "ownedBikes", "");
        Assert.True(Tile(7).isBought);
        Assert.Empty(OwnedSaved());
    }

    [Fact]
    public void LastSelectedBikeAndFamilyColoursAreRestoredAtLaunch()
    {
        Game.Launch("lastSelectedBike", "Scoot1_B", "Scoot1", "Scoot1_B", "Default", "Default_B",
            "ownedBikes", Owned("Scoot1", "Scoot1_B", "Default_B"));
        Assert.Equal("Scoot1_B", Rider());
        Assert.Equal("Default_B", Tile(0).myName);
        Assert.Equal("Scoot1_B", Tile(7).myName);
        Assert.Equal("Pressed", Swatch(1).GetComponent<Animator>().lastTrigger);
        // The swatch for the saved colour is pressed at launch, and the other swatch gets no
        // trigger at all.
        Assert.Null(Swatch(0).GetComponent<Animator>().lastTrigger);
    }

    [Fact]
    public void PurchaseIsRefusedBelowThePriceAndDuringAnUnlock()
    {
        Game.Launch("coins", 25);
        Open();
        // Dirt2 costs 30 against 25 coins, so the buy leaves coins unchanged and keeps BuyButton
        // on screen.
        Tap(Tile(2));
        Game.Click(Buy);
        Engine.Run(2f);
        Assert.Equal(25, Coins());
        Assert.False(Tile(2).isBought);
        Assert.True(Game.Find(Buy).activeSelf);
        Game.Click(Pop + "/PopUpPanel/CloseButton");
        Tap(Tile(1));
        Game.Click(Buy);
        Engine.Frame();
        // a tap reaching the tile behind the pop-up shows BuyButton again mid-unlock
        Tap(Tile(1));
        Game.Click(Buy);
        Engine.Run(2f);
        // 25 minus Oldie1's 10 is 15: the second Buy click during the unlock charges nothing and
        // logs no second purchase.
        Assert.Equal(15, Coins());
        Assert.Single(GameAnalytics.events, e => e.StartsWith("bike_bought"));
    }

    [Fact]
    public void BadgeIsWorkedOutAgainAfterAPurchaseAndClearedWhenNothingIsLeft()
    {
        // 35 coins covers Oldie1 at 10, so the badge shows. After buying it, 25 coins is less than
        // Dirt2's 30, so the badge clears.
        Game.Launch("coins", 35, "ownedBikes", Owned("Scoot1", "Oldie1_B", "Dirt2_B"));
        Assert.True(Badge());
        Open();
        BuyTile(1);
        Assert.Equal(25, Coins());
        Assert.False(Badge());
        // Every bike and colour is owned except Quad1 at 1500. Buying it leaves 1600 − 1500 = 100
        // coins and nothing locked, so the badge clears.
        Game.Launch("coins", 1600, "ownedBikes", Owned(Standards.SelectMany(n => new[] { n, n + "_B" }).Where(n => n != "Quad1").ToArray()));
        Assert.True(Badge());
        Open();
        BuyTile(9);
        Assert.Equal(100, Coins());
        Assert.False(Badge());
    }

    [Fact]
    public void CoinLabelDropsAtOnceOnASpend()
    {
        Game.Launch("coins", 100);
        Open();
        Tap(Tile(1));
        Game.Click(Buy);
        // Runs frames only until the purchase changes the coins, then checks that the label
        // already shows the new total.
        for (int i = 0; i < 90 && Coins() == 100; i++) Engine.Frame();
        Assert.Equal("90", Label());
        // a spend while the rewarded coins still count up
        Game.Click(Pop + "/PopUpPanel/CloseButton");
        Game.Click(Video);
        Engine.Run(0.6f);
        Tap(Tile(3));
        Game.Click(Buy);
        Engine.Run(4f);
        // 90 plus 250 rewarded is 340. Buying Roady1 (tile 3) for 75 then gives 265, even though
        // the count-up was still running.
        Assert.Equal("265", Label());
    }

    [Fact]
    public void RewardedButtonHidesWhenUsedWithoutLoadingAndShowsAgainOnReopen()
    {
        Game.Launch();
        Open();
        // Makes the next rewarded video close before it pays out.
        RewardBasedVideoAd.closeNextBeforeReward = true;
        Game.Click(Video);
        Engine.Run(0.5f);
        Assert.Equal(0, Coins());
        Assert.False(Game.Find(Video).activeSelf);
        // No animator trigger is fired on the button when the video closes without a reward.
        Assert.Null(Game.Get<Animator>(Video).lastTrigger);
        Engine.PressKey(KeyCode.Escape);
        Open();
        Assert.True(Game.Find(Video).activeSelf);
        Assert.True(Game.Find(Video + "/CoinsText").activeSelf);
        Assert.True(Game.Find(Video + "/CoinIcon").activeSelf);
    }

    [Fact]
    public void EscapeIsLeftToThePopUpAndIgnoredDuringAnUnlock()
    {
        Game.Launch("coins", 100);
        Open();
        Tap(Tile(1));
        Game.Click(Buy);
        Engine.Frame();
        // During the unlock, both Escape and the close button leave the pop-up and store open.
        Engine.PressKey(KeyCode.Escape);
        Game.Click(Pop + "/PopUpPanel/CloseButton");
        Assert.True(Game.Find(Pop).activeSelf);
        Assert.True(Game.Find("InventoryCanvas").activeSelf);
        Engine.Run(2f);
        // Once the unlock has finished, Escape closes only the pop-up and leaves the store open.
        Engine.PressKey(KeyCode.Escape);
        Assert.False(Game.Find(Pop).activeSelf);
        Assert.True(Game.Find("InventoryCanvas").activeSelf);
    }
}
