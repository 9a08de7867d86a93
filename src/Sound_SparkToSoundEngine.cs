/*
 * Relays rattle requests to the sound system and stops the rattle on any frame where the wheeling
 * angle is below 85.
 */
using UnityEngine;

public class Sound_SparkToSoundEngine : MonoBehaviour
{
    public Script_MainSoundSystem SoundEngineScript;
    float angle;

    // Update is called once per frame
    void Update()
    {
        angle = GameController.instance.GetWheelingAngle();
        if (angle < 85f)
        {
            SoundEngineScript.StopSound_Player_Rattle();
        }
    }

    public void PlayRattle()
    {
        SoundEngineScript.PlaySound_Player_Rattle();
    }
}
