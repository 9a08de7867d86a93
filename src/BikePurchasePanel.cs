/*
 * Shows the purchase pop-up for a locked bike or colour variant and plays the unlock sequence once
 * the player can pay. InventoryManager activates the panel and calls a PopPurchasePanel overload,
 * which records the button that opened it, sets the price, and resets the image, the lock
 * animators and the buy button. TryCoinsPurchase then starts the UnlockBike coroutine. That
 * coroutine animates the bike, triggers the lock animations and finally passes the origin button
 * to InventoryManager.PurchaseConfirmed. InitOnDemand must run before either overload, because it
 * caches every component reference they use.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BikePurchasePanel : MonoBehaviour
{
    InventoryBikeButton originBikeButton;
    ColorButton originColorButton;
    /// <summary>
    /// Decides which of the two origin buttons the sound and confirmation steps read. Set by
    /// whichever PopPurchasePanel overload ran last.
    /// </summary>
    bool sourceIsBike;
    int currentPrice;
    Image bikeImage;
    Animator bikeAnimator;
    Animator lockAnimator;
    Animator lockFXAnimator;
    Animator priceAnimator;
    Text priceText;
    GameObject buyButton;
    Color bikeBaseColor;
    /// <summary>
    /// True for the whole of UnlockBike; it blocks a second purchase and blocks closing the pop-up
    /// mid-animation.
    /// </summary>
    bool unlockingOngoing;
    Vector2 bikeDefaultPosition;
    Vector3 bikeDefaultScale;

    /// <summary>
    /// Finds the child components by hierarchy path and records the bike image's resting position
    /// and scale. Each pop-up restores these values, and the unlock animation lerps from them.
    /// </summary>
    public void InitOnDemand()
    {
        bikeImage = transform.Find("PopUpPanel/BikeImage").GetComponent<Image>();
        bikeAnimator = transform.Find("PopUpPanel/BikeImage").GetComponent<Animator>();
        lockAnimator = transform.Find("PopUpPanel/BikeImage/Lock").GetComponent<Animator>();
        lockFXAnimator = transform.Find("PopUpPanel/BikeImage/unlock_fx").GetComponent<Animator>();
        priceText = transform.Find("PopUpPanel/BuyButton/Price_text").GetComponent<Text>();
        priceAnimator = transform.Find("PopUpPanel/BuyButton/Price_text").GetComponent<Animator>();
        buyButton = transform.Find("PopUpPanel/BuyButton").GetComponent<Button>().gameObject;

        // Near-black, slightly transparent tint that shows a locked bike as a silhouette; the
        // colour pop-up uses full white instead so the variant's colours stay visible.
        bikeBaseColor = new Color32(0, 0, 0, 225);
        bikeDefaultPosition = new Vector2(bikeImage.rectTransform.anchoredPosition.x, bikeImage.rectTransform.anchoredPosition.y);
        bikeDefaultScale = new Vector2(bikeImage.rectTransform.localScale.x, bikeImage.rectTransform.localScale.y);
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            ClosePopUp();
        }
    }

    public void PopPurchasePanel(InventoryBikeButton button)
    {
        originBikeButton = button;
        sourceIsBike = true;

        bikeAnimator.runtimeAnimatorController = button.myBike.imageAnimator;
        priceText.text = button.myBike.price.ToString();
        currentPrice = button.myBike.price;
        // Rebind returns the lock and its effect to their default state, so a lock opened by an
        // earlier purchase shows closed again.
        lockAnimator.Rebind();
        lockFXAnimator.Rebind();

        // UnlockBike hides this button, so it has to be shown again for each new pop-up.
        buyButton.SetActive(true);

        bikeImage.color = bikeBaseColor;
        bikeImage.rectTransform.anchoredPosition = bikeDefaultPosition;
        bikeImage.rectTransform.localScale = bikeDefaultScale;
    }

    public void PopPurchasePanel(ColorButton button)
    {
        originColorButton = button;
        sourceIsBike = false;

        bikeAnimator.runtimeAnimatorController = button.myBike.imageAnimator;
        priceText.text = button.myBike.price.ToString();
        currentPrice = button.myBike.price;
        lockAnimator.Rebind();
        lockFXAnimator.Rebind();

        buyButton.SetActive(true);

        bikeImage.color = new Color32(255, 255, 255, 255);
        bikeImage.rectTransform.anchoredPosition = bikeDefaultPosition;
        bikeImage.rectTransform.localScale = bikeDefaultScale;
    }

    public void TryCoinsPurchase()
    {
        // Returns silently while an unlock runs or when coins fall short; for example, 90 coins
        // against a price of 100 stops here with no sound.
        if (unlockingOngoing || PlayerInventory.instance.GetCoins() < currentPrice)
        {
            return;
        }
        Script_MainSoundSystem.instance.PlaySound_UI_BuyButton();
        if (sourceIsBike)
        {
            Script_MainSoundSystem.instance.PlaySound_Reward_BuyBikeReward();
        }
        else
        {
            Script_MainSoundSystem.instance.PlaySound_Reward_BuyColorReward();
        }
        StartCoroutine(UnlockBike());
    }

    /// <summary>
    /// Runs across many frames: a 0.3 s slide down, a 0.75 s wait for the lock animation, then a
    /// 0.4 s fade and grow, and only then confirms the purchase.
    /// </summary>
    IEnumerator UnlockBike()
    {
        unlockingOngoing = true;
        buyButton.SetActive(false);
        float startTime = Time.time;
        // The target is 70 units below the current position, which the pop-up has just reset to
        // bikeDefaultPosition.
        var endPosition = new Vector2(bikeImage.rectTransform.anchoredPosition.x, bikeImage.rectTransform.anchoredPosition.y - 70);
        var journeyDuration = .3f;
        // j advances by each frame's delta, so the last frame may stop slightly short of
        // endPosition; at 60 fps the slide takes about 18 frames.
        for (float j = 0; j < journeyDuration; j += Time.deltaTime)
        {
            bikeImage.rectTransform.anchoredPosition = Vector2.Lerp(bikeDefaultPosition, endPosition, j / journeyDuration);
            yield return null;
        }
        lockAnimator.SetTrigger("unlock");
        lockFXAnimator.SetTrigger("unlock");
        yield return new WaitForSeconds(0.75f);

        float fadeDuration = .4f;
        if (sourceIsBike)
        {
            BikesSounds.instance.PickBikeSounds(originBikeButton.myBike.soundID);
            BikesSounds.instance.PlayBikeShowRevving();
        }
        else
        {
            BikesSounds.instance.PickBikeSounds(originColorButton.myBike.soundID);
        }
        
        for (float i = 0; i < fadeDuration; i += Time.deltaTime)
        {
            // Only a bike fades from the dark tint to white; a colour variant is already white, so
            // for it only the scale grows from its default to 1.1.
            if (sourceIsBike) { bikeImage.color = Color32.Lerp(bikeBaseColor, new Color32(255, 255, 255, 255), i / fadeDuration); }
            bikeImage.rectTransform.localScale = Vector2.Lerp(bikeDefaultScale, new Vector2(1.1f, 1.1f), i / fadeDuration);
            yield return null;
        }

        if (sourceIsBike)
        {
            // Called after the animation, so InventoryManager updates the buttons and selection
            // once the bike already shows as unlocked.
            InventoryManager.instance.PurchaseConfirmed(originBikeButton);
        }
        else
        {
            InventoryManager.instance.PurchaseConfirmed(originColorButton);
        }

        unlockingOngoing = false;
    }

    public void ClosePopUp()
    {
        // Escape and the close button are ignored during an unlock, so this path never deactivates
        // the panel while UnlockBike is still running.
        if (!unlockingOngoing) { gameObject.SetActive(false); }
    }
}
