/*
 * A colour-variant swatch that tints its own copy of the icon material with the bike's two
 * colours. When pressed, it raises iAmPressed for InventoryManager and adds a sound and a rumble.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorButton : MonoBehaviour
{
    public bool isBought = false;
    public Bike myBike;

    public void SetBike(Bike bike)
    {
        myBike = bike;
        Image icon = GetComponent<Image>();
        // Copying the material first means setting _Color1 and _Color2 changes only this swatch,
        // not every image that shares the original material.
        Material material = new Material(icon.material);
        icon.material = material;
        icon.material.SetColor("_Color1", bike.color1);
        icon.material.SetColor("_Color2", bike.color2);
    }

    public void HasBeenBought()
    {
        isBought = true;
        transform.Find("LockIcon").GetComponent<Image>().enabled = false;
    }

    public event ButtonPressed iAmPressed;

    public delegate void ButtonPressed(ColorButton button);

    public void Pressed()
    {
        Debug.Log("PRESSED");
        // Without a subscriber the press does nothing at all, including no sound or rumble.
        if (iAmPressed != null)
        {
            Debug.Log("PRESSED PART 2");
            iAmPressed(this);
            if (isBought) { Script_MainSoundSystem.instance.PlaySound_UI_SwitchColor(); }
            else { Script_MainSoundSystem.instance.PlaySound_UI_ColorNotBought(); }
            RumbleManager.instance.TriggerImpactLight();
        }        
    }

    /// <summary>
    /// Select and Unselect only fire animator triggers; InventoryManager unselects all sibling
    /// swatches before it selects one.
    /// </summary>
    public void Select()
    {
        GetComponent<Animator>().SetTrigger("Pressed");
    }

    public void Unselect()
    {
        GetComponent<Animator>().SetTrigger("Normal");
    }

}
