/*
 * Builds and drives the bike store. StartInit caches references and initialises the purchase
 * panel. EndInit then applies remote prices, sorts the bikes, creates one tile per standard bike,
 * selects the last bike used and hooks coin updates. A bike whose standardVersion equals its own
 * name gets a tile; every other bike is a colour variant, shown as a ColorButton under the
 * selected standard bike. Pressing an owned tile or swatch selects it, and pressing an unowned one
 * opens BikePurchasePanel, which later calls PurchaseConfirmed. lowestPrice drives the
 * notification icon whenever coins change.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InventoryManager : MonoBehaviour
{
    /// <summary>
    /// Shared instance, reached by the purchase panel and other systems through
    /// InventoryManager.instance.
    /// </summary>
    public static InventoryManager instance = null;

    public BikeList bikeList;
    [Space(10)]
    public InventoryBikeButton inventoryBikeButtonTemplate;
    public ColorButton colorButtonTemplate;
    public Image notifIcon;

    GameObject inventoryBikeContent;
    GameObject colorsContent;
    GameObject rewardedButton;
    Animator bikeAnimator;
    BikePurchasePanel purchasePanel;
    Scrollbar scrollBar;
    EventTrigger backButton;

    /// <summary>
    /// Index of the selected bike's standard version in standardBikes; SetScrollbarPosition turns
    /// it into a scrollbar value.
    /// </summary>
    int indexBikeScroll = 0;
    /// <summary>
    /// Cheapest unowned price; 0 means nothing is left to buy, which keeps the notification icon
    /// off.
    /// </summary>
    int lowestPrice = 0;

    /// <summary>
    /// Replaced by the remote value each time the store is displayed.
    /// </summary>
    int rewardedNumberOfCoins = 10;

    List<InventoryBikeButton> bikeButtons = new List<InventoryBikeButton>();
    List<Bike> standardBikes = new List<Bike>();
    List<Bike> variantBikes = new List<Bike>();

    public void StartInit()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }

        inventoryBikeContent = gameObject.transform.Find("Panel/InventoryViewport/BikesContent").gameObject;
        colorsContent = gameObject.transform.Find("Panel/ColorsViewport/ColorsContent").gameObject;
        rewardedButton = transform.Find("UIPanel/VideoRewardedButton").gameObject;
        bikeAnimator = transform.Find("UIPanel/BikeImage").GetComponent<Animator>();
        purchasePanel = transform.Find("PopUpPurchasePaneyl").GetComponent<BikePurchasePanel>();
        scrollBar = transform.Find("Panel/BikesScrollbar").GetComponent<Scrollbar>();
        backButton = transform.Find("UIPanel/BackButton").GetComponent<EventTrigger>();


        // Done here because both PopPurchasePanel overloads use references that InitOnDemand
        // caches.
        purchasePanel.InitOnDemand();
    }

    public void EndInit()
    {
        // Prices must be set and sorted before the tiles are made, since GenInventory creates
        // tiles in list order and tracks lowestPrice from these prices.
        SortBikeList();
        GenInventory();

        SetSelectedBikeOnStartup();

        // Subscribing and then calling once sets the icon for the current balance without waiting
        // for a change.
        PlayerInventory.coinsUpdated += OnCoinsUpdated;
        OnCoinsUpdated();
        // CoinsUI subscribes to coin updates itself in its own StartInit.
        transform.Find("UIPanel/CoinsText").GetComponent<CoinsUI>().StartInit();
    }

    void OnDestroy()
    {
        PlayerInventory.coinsUpdated -= OnCoinsUpdated;
    }

    void Update()
    {
        // Escape acts as the back button only while the purchase pop-up is closed; the pop-up
        // handles Escape itself.
        if (Input.GetKeyUp(KeyCode.Escape) && !purchasePanel.gameObject.activeSelf && !purchasePanel.isActiveAndEnabled)
        {
            // Sends a simulated click so the back button's configured EventTrigger handlers run.
            ExecuteEvents.Execute(backButton.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
        }
    }

    //Generates the possible bikes you can select in store
    void GenInventory()
    {
        foreach(Bike b in bikeList.bikes)
        {
            if(b.standardVersion == b.name)
            {
                standardBikes.Add(b);
                InventoryBikeButton ibb = Instantiate(inventoryBikeButtonTemplate, inventoryBikeContent.transform);
                ibb.SetBike(b);
                // The bike named Default counts as owned even when it is not in the player's list.
                if (PlayerInventory.instance.GetOwnedBikesNames().Contains(b.name) || b.name == "Default")
                {
                    ibb.HasBeenBought();
                    // A PlayerPrefs entry under the standard bike's name holds the variant last
                    // chosen for it, so an owned tile shows that variant.
                    if (PlayerPrefs.HasKey(b.name))
                    {
                        var lastSelectedColor = PlayerPrefs.GetString(b.name);
                        var lastSelectedBike = bikeList.bikes.FirstOrDefault(bike => bike.name == lastSelectedColor);
                        ibb.SetBike(lastSelectedBike);
                    }
                }
                else if (lowestPrice == 0 || b.price < lowestPrice)
                {
                    // A lowestPrice of 0 means unset, so the first unowned price replaces it, and
                    // later prices replace it only if cheaper.
                    lowestPrice = b.price;
                }
                ibb.iAmPressed += ButtonPressed;
                bikeButtons.Add(ibb);
            }
            else
            {
                variantBikes.Add(b);
                if (!PlayerInventory.instance.GetOwnedBikesNames().Contains(b.name) && (lowestPrice == 0 || b.price < lowestPrice))
                {
                    lowestPrice = b.price;
                }
            }
        }
    }

    /// <summary>
    /// An unowned tile opens the purchase pop-up; an owned tile makes its bike current and rebuilds
    /// the colour swatches for it.
    /// </summary>
    void ButtonPressed(InventoryBikeButton button)
    {
        if (!button.isBought)
        {
            purchasePanel.gameObject.SetActive(true);
            purchasePanel.PopPurchasePanel(button);
        }
        else if (button.isBought)
        {
            PlayerInventory.instance.ChangeCurrentBike(button.myBike);
            SetSelectedBike(button.myBike);
        }
    }

    void ButtonPressed(ColorButton button)
    {
        if (!button.isBought)
        {
            purchasePanel.gameObject.SetActive(true);
            purchasePanel.PopPurchasePanel(button);
        }
        else if (button.isBought)
        {
            PlayerInventory.instance.ChangeCurrentBike(button.myBike);
            SetSelectedColor(button);
            // Every swatch is unselected first, so only the pressed one ends up showing as
            // selected.
            foreach(Transform t in colorsContent.transform)
            {
                t.GetComponent<ColorButton>().Unselect();
            }
            button.Select();
            // The tile for the same standard bike switches to this variant, so the list shows the
            // chosen colour.
            InventoryBikeButton ibb = bikeButtons.FirstOrDefault(bikeButton => bikeButton.myBike.standardVersion == button.myBike.standardVersion);
            ibb.SetBike(button.myBike);
        }
    }

    public void PurchaseConfirmed(InventoryBikeButton button)
    {
        // isBought is set before the recount, and the tile loop checks that flag, so this bike
        // drops out even before BoughtNewBike records it.
        button.HasBeenBought();
        // Recomputes the badge threshold from the bikes that are still unowned.
        DetermineLowestPriceInList();

        AnalyticsManager.instance.OnBikePurchased(button.myName);
        PlayerInventory.instance.BoughtNewBike(button.myBike);
        SetSelectedBike(button.myBike);
    }

    public void PurchaseConfirmed(ColorButton button)
    {
        button.HasBeenBought();

        AnalyticsManager.instance.OnBikePurchased(button.myBike.name);
        PlayerInventory.instance.BoughtNewBike(button.myBike);
        // Worked out once the variant is owned, so its own price no longer counts.
        DetermineLowestPriceInList();
        // Refreshes the notification icon against the newly computed lowestPrice.
        OnCoinsUpdated();
        SetSelectedBike(button.myBike);
        InventoryBikeButton ibb = bikeButtons.FirstOrDefault(bikeButton => bikeButton.myBike.standardVersion == button.myBike.standardVersion);
        ibb.SetBike(button.myBike);
    }

    public void BikeEarned(string bikeName)
    {
        // Matches on myName, which follows the variant the tile currently shows.
        // At the first launch the gifted bike is earned before the tiles are made; GenInventory
        // reads it from the owned list then.
        InventoryBikeButton button = bikeButtons.FirstOrDefault(b => b.myName == bikeName);
        // button is null when no tile shows that name; a tile that is already owned is left as it
        // is.
        if (button != null && !button.isBought)
        {
            button.HasBeenBought();
            DetermineLowestPriceInList();
            OnCoinsUpdated();
        }
    }

    /// <summary>
    /// Overwrites every bike's price with the remote value keyed by its name, then sorts ascending.
    /// Bikes with equal prices may change order, since List.Sort is not stable.
    /// </summary>
    public void SortBikeList()
    {
        foreach (Bike bike in bikeList.bikes)
        {
            bike.price = AnalyticsManager.instance.GetRemoteInt(bike.name);
        }
        bikeList.bikes.Sort(SortByPrice);
    }

    static int SortByPrice(Bike b1, Bike b2)
    {
        return b1.price.CompareTo(b2.price);
    }

    //The method will be called when you press a bikebutton and said bike is bought, so change gameview and menubike
    public void SetSelectedBike(Bike bike)
    {
        // Destroy takes effect at the end of the frame, so the old swatches still sit under
        // colorsContent while the new ones are added.
        foreach (Transform t in colorsContent.transform)
        {
            Destroy(t.gameObject);
        }
        // Also works when bike is a variant: its standardVersion leads to the standard bike, which
        // sets the scroll index and supplies the first swatch.
        Bike standardBike = standardBikes.FirstOrDefault(b => b.name == bike.standardVersion);
        bikeAnimator.runtimeAnimatorController = bike.imageAnimator;
        indexBikeScroll = standardBikes.IndexOf(standardBike);
        CreateColorButton(standardBike); //This one will be standard colors
        foreach (Bike b in variantBikes)
        {
            if (b.standardVersion == bike.standardVersion)
            {
                CreateColorButton(b);
            }
        }
    }

    /// <summary>
    /// Unlike SetSelectedBike, this keeps the existing swatches and changes only the image and the
    /// scroll index.
    /// </summary>
    public void SetSelectedColor(ColorButton button)
    {
        bikeAnimator.runtimeAnimatorController = button.myBike.imageAnimator;
        indexBikeScroll = standardBikes.FindIndex(b => b.name == button.myBike.standardVersion);
    }

    public void SetSelectedBikeOnStartup()
    {
        Bike bike;
        if (PlayerPrefs.HasKey("lastSelectedBike"))
        {
            bike = bikeList.bikes.FirstOrDefault(b => b.name == PlayerPrefs.GetString("lastSelectedBike"));
        }
        else
        {
            // With no stored selection, this falls back to the cheapest bike, which is first after
            // SortBikeList.
            bike = bikeList.bikes[0];
        }
        SetSelectedBike(bike);
        PlayerInventory.instance.ChangeCurrentBike(bike);
    }

    public void SetScrollbarPosition()
    {
        // Maps the index onto 0..1; for example, index 2 of 5 standard bikes gives 2 / 4 = 0.5.
        scrollBar.value = (float)indexBikeScroll / (standardBikes.Count - 1);
    }

    //The code for pressing the inventory button in the main menu/start menu
    //Resets color buttons since it could have changed
    public void DisplayInventory()
    {
        gameObject.SetActive(true);
        SetScrollbarPosition();

        foreach (Transform t in colorsContent.transform)
        {
            ColorButton cb = t.GetComponent<ColorButton>();
            // The entry under the standard bike's name holds the chosen variant, and only that
            // variant's swatch is selected again.
            if (PlayerPrefs.HasKey(cb.myBike.standardVersion) && PlayerPrefs.GetString(cb.myBike.standardVersion) == cb.myBike.name)
            {
                cb.Select();
            }
        }

        // A remote flag shows or hides the rewarded-coins button each time the store opens.
        if (AnalyticsManager.instance.GetRemoteBool("rewardedCoins_enabled"))
        {
            rewardedButton.SetActive(true);
        }
        else
        {
            rewardedButton.SetActive(false);
        }

        rewardedNumberOfCoins = AnalyticsManager.instance.GetRemoteInt("rewardedCoinsNumber");
        rewardedButton.transform.Find("CoinsText").GetComponent<Text>().text = "+" + rewardedNumberOfCoins;
        AnalyticsManager.instance.OnBikeStoreDisplay();
    }

    public void CreateColorButton(Bike bike)
    {
        ColorButton cb = Instantiate(colorButtonTemplate, colorsContent.transform);
        cb.SetBike(bike);

        // Uses the same ownership rule as the tiles: the owned list, or the Default bike.
        if (PlayerInventory.instance.GetOwnedBikesNames().Contains(bike.name) || bike.name == "Default")
        {
            cb.HasBeenBought();
            if (PlayerPrefs.HasKey(bike.standardVersion) && PlayerPrefs.GetString(bike.standardVersion) == bike.name)
            {
                cb.Select();
            }
        }
        cb.iAmPressed += ButtonPressed;
    }

    public void RewardedButtonCoinsPressed()
    {
        AdsManager.instance.TryShowRewardedCoins();
    }

    public void RewardedCoinsCompleted()
    {
        StartCoroutine(WaitAndAddCoins(5));
    }

    /// <summary>
    /// Add delay because of issues with coins label going over the text exchange
    /// </summary>
    public IEnumerator WaitAndAddCoins(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            yield return null;
        }
        // Adds the amount read when the store was last displayed, not a freshly fetched value.
        PlayerInventory.instance.AddCoins(rewardedNumberOfCoins);
    }

    public void RewardedCoinsFailed()
    {
    }

    //Update nofif icon since you could have gotten more coins allowing you to buy something
    public void OnCoinsUpdated()
    {
        // The icon shows only when something is unowned and affordable; for example, lowestPrice
        // 150 with 200 coins shows it, while 0 hides it whatever the balance.
        if (lowestPrice <= PlayerInventory.instance.GetCoins() && lowestPrice > 0)
        {
            notifIcon.enabled = true;
        }
        else
        {
            notifIcon.enabled = false;
        }
    }

    //Should be called when you buy something and unlock something
    private void DetermineLowestPriceInList()
    {
        // Scans the standard-bike tiles, each priced by the variant it currently shows, then the
        // unowned colour variants.
        lowestPrice = 0;
        foreach (InventoryBikeButton button in bikeButtons)
        {
            // Owned tiles are skipped through their isBought flag, not through the owned list.
            if (!button.isBought)
            {
                if (lowestPrice == 0 || button.myPrice < lowestPrice)
                {
                    lowestPrice = button.myPrice;
                }
            }
        }
        foreach (Bike b in variantBikes)
        {
            // Variants have no tile flag, so they are checked against the player's owned list
            // instead.
            if (!PlayerInventory.instance.GetOwnedBikesNames().Contains(b.name) && (lowestPrice == 0 || b.price < lowestPrice))
            {
                lowestPrice = b.price;
            }
        }
    }


}
