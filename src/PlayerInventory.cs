using System.Collections.Generic;
using UnityEngine;

public class PlayerInventory : MonoBehaviour {

    public delegate void CoinsUpdated();
    public static event CoinsUpdated coinsUpdated;

    public static PlayerInventory instance;

    private int coins;
    private List<string> ownedBikes = new List<string>();

    void Awake() { //Singleton
        if (instance == null) { //If no an instance
            instance = this;
        }
        else if (instance != this) { //If not one, destroy us
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject); //Keep my one instance forever
        LoadInventory();
        //Remove ads because test version
        PlayerPrefs.SetInt("NoAds", 1);
        AdsManager.instance.RemoveAds();
        //Gift new bike
        instance.EarnedNewBike("Scoot1");
    }

    private void LoadInventory() {
        if (PlayerPrefs.HasKey("coins")) {
            coins = PlayerPrefs.GetInt("coins");
        }
        ownedBikes.AddRange(PlayerPrefsX.GetStringArray("ownedBikes"));
        if (!ownedBikes.Contains("Scoot1") && PlayerPrefs.HasKey("NoAds") && PlayerPrefs.GetInt("NoAds") == 1) { //Add free bike if not owned && NoAds 
            // Added in memory only; the saved ownedBikes list is left unchanged.
            ownedBikes.Add("Scoot1"); //Do not save, but load linked bike version at bike change
        }
    }

    /// <summary>
    /// The balance is saved and listeners are notified on every change. coinsUpdated must have at
    /// least one subscriber before this is called.
    /// </summary>
    public void AddCoins(int newCoins) {
        coins += newCoins;
        PlayerPrefs.SetInt("coins", coins);
        coinsUpdated();
    }

    /// <summary>
    /// The balance is not checked here, so callers must make sure the price does not exceed the
    /// coins held.
    /// </summary>
    public void RemoveCoins(int coinsGone) {
        coins -= coinsGone;
        PlayerPrefs.SetInt("coins", coins);
        coinsUpdated();
    }

    public void BoughtNewBike(Bike newBike) {
        // The list is saved first, then the price is taken, then the bike is selected.
        ownedBikes.Add(newBike.name);
        PlayerPrefsX.SetStringArray("ownedBikes", ownedBikes.ToArray());
        RemoveCoins(newBike.price);
        ChangeCurrentBike(newBike);
    }

    public void EarnedNewBike(string newBike) {
        if (!ownedBikes.Contains(newBike)) {
            ownedBikes.Add(newBike);
            PlayerPrefsX.SetStringArray("ownedBikes", ownedBikes.ToArray());
            InventoryManager.instance.BikeEarned(newBike);
        }
    }

    //This works to create two versions of bike without using two prefabs
    public void ChangeCurrentBike(Bike newBike) {
        PlayerBike.instance.ChangeBike(newBike);
        PlayerPrefs.SetString("lastSelectedBike", newBike.name); //Last selected priority for the menu
        // The chosen variant is stored under its standardVersion key, so the same height version
        // is loaded again later.
        PlayerPrefs.SetString(newBike.standardVersion, newBike.name); //Associative height versions
    }

    public int GetCoins() {
        return coins;
    }

    public List<string> GetOwnedBikesNames() {
        return ownedBikes;
    }
}
