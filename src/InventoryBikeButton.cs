/*
 * One standard-bike tile in the inventory list. It holds the bike it currently shows, with a name
 * and price copied from that bike, and raises iAmPressed, plus a sound and a rumble, when pressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventoryBikeButton : MonoBehaviour
{
    public Image myIcon;
    public string myName;
    public int myPrice;
    public bool isBought = false;
    public Bike myBike;
    public Animator myAnimator;

    public event ButtonPressed iAmPressed;

    public delegate void ButtonPressed(InventoryBikeButton button);

    public void SetIcon(Sprite s)
    {
        myIcon.sprite = s;
    }

    public void SetPrice(int p)
    {
        myPrice = p;
    }

    public void SetName(string n)
    {
        myName = n; 
    }

    /// <summary>
    /// Replacing the bike also replaces myName and myPrice, so a tile switched to a colour variant
    /// is matched and priced by that variant.
    /// </summary>
    public void SetBike(Bike b)
    {
        myBike = b;
        myAnimator.runtimeAnimatorController = b.imageAnimator;
        myName = b.name;
        myPrice = b.price;
    }

    public void SetAnimator(RuntimeAnimatorController animator)
    {
        myAnimator.runtimeAnimatorController = animator;
    }

    public void HasBeenBought()
    {
        isBought = true;
        // The lock overlay is found by its child name and hidden.
        transform.Find("InventoryBikeButtonLock").GetComponent<Image>().enabled = false;
        myIcon.color = new Color(255, 255, 255, 255);
    }

    public void Pressed()
    {
        // Presses are ignored until a listener subscribes; InventoryManager subscribes when it
        // creates the tile.
        if (iAmPressed != null)
        {
            iAmPressed(this);
            Script_MainSoundSystem.instance.PlaySound_UI_InventorySelect();
            RumbleManager.instance.TriggerImpactLight();
        }
    }

}
