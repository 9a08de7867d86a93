using UnityEngine;
using System.Collections.Generic;

// Require a SpriteRenderer otherwise this can't do anything!
[RequireComponent(typeof(SpriteRenderer))]
// Used to switch frames of a sprite to simulate a flipboard animation!
public class SpriteSwitcher : MonoBehaviour
{
    public List<Sprite> SpriteFrames = new List<Sprite>(); // List of Sprites to switch
    /// <summary>
    /// With 0.25 seconds the frames advance four times per second.
    /// </summary>
    public float Interval = 0.25f; // Seconds between switch
    public int Index; // Current index
    /// <summary>
    /// Starts at 0, so the first Update switches immediately, and Index 0 advances to 1 before
    /// anything is drawn.
    /// </summary>
    public float Timer; // Running timer

    private SpriteRenderer spriteRenderer;

    // Awake is called when the script instance is being loaded
    protected virtual void Awake()
    {
        // Get the componenet at the beginning of the game
        spriteRenderer = this.GetComponent<SpriteRenderer>();
    }

    // Update will be called once every frame
    protected virtual void Update()
    {
        // Count down every frame
        Timer -= Time.deltaTime;

        // If run out, then restart
        if (Timer <= 0.0f)
        {
            Timer = Interval; // Set the timer back to the defined interval

            // Wraps around, for example Index 3 with 4 frames gives (3+1)%4 = 0. An empty list
            // resets Index to 0.
            Index = SpriteFrames.Count > 0 ? (Index + 1) % SpriteFrames.Count : 0; // Count up one, and start from 0 if it overruns (modulo list count)

            if (SpriteFrames.Count > 0) // If there are frames, then set the one found at the index
            {
                spriteRenderer.sprite = SpriteFrames[Index];
            }
            else // If there are no frames, then set it to transparent
            {
                // A null sprite draws nothing.
                spriteRenderer.sprite = null;
            }
        }
    }
}
