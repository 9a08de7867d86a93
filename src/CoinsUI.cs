/*
 * Keeps a Text label in step with the player's coin count, counting up gradually when coins are
 * gained and jumping straight down when they are spent. StartInit must run first: it caches the
 * Text and subscribes to PlayerInventory.coinsUpdated, and OnDestroy removes that subscription.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CoinsUI : MonoBehaviour
{
    Text myText;
    public float newCoinsAnimationDuration = 2f;

    public void StartInit()
    {
        myText = GetComponent<Text>();
        myText.text = PlayerInventory.instance.GetCoins().ToString();
        PlayerInventory.coinsUpdated += UpdateCoins;
    }

    void OnEnable()
    {
        myText.text = PlayerInventory.instance.GetCoins().ToString();
    }

    void OnDestroy()
    {
        PlayerInventory.coinsUpdated -= UpdateCoins;
    }

    void UpdateCoins()
    {
        // A count-up still running would go on writing its own, older target.
        StopAllCoroutines();
        // The start value is read from the label itself, so an interrupted count-up resumes from
        // the number it had reached.
        int currentCoins = int.Parse(myText.text);
        int endCoins = PlayerInventory.instance.GetCoins();

        if (endCoins < currentCoins) // Avoid animation when spending coins
        {
            myText.text = PlayerInventory.instance.GetCoins().ToString();
        }
        else if (gameObject.activeInHierarchy)
        {
            // A coroutine cannot run on an inactive object, so the label is left as it is here and
            // OnEnable rewrites it on return.
            StartCoroutine(NewCoins(currentCoins, endCoins));
        }
    }

    IEnumerator NewCoins(int currentCoins, int endCoins)
    {
        // With 2 s and 40 new coins, each step is 0.05 s, and a 0.12 s gap between passes adds
        // floor(0.12 / 0.05) = 2 coins. Equal counts skip the loop entirely.
        float singleCoinAnimationDuration = newCoinsAnimationDuration / (endCoins - currentCoins);
        float _time = Time.time;
        while (currentCoins < endCoins)
        {
            float _deltaTime = Time.time - _time;
            _time = Time.time;

            int _numberOfCoinsToAdd = Mathf.FloorToInt(_deltaTime / singleCoinAnimationDuration);

            for (int i = 0; i < _numberOfCoinsToAdd && currentCoins < endCoins; i++)
            {
                currentCoins++;
            }

            myText.text = currentCoins.ToString();
            RumbleManager.instance.TriggerImpactLight();
            Script_MainSoundSystem.instance.PlaySound_Coin();

            yield return new WaitForSeconds(singleCoinAnimationDuration);
        }
    }
}
