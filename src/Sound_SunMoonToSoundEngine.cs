using UnityEngine;

public class Sound_SunMoonToSoundEngine : MonoBehaviour
{

    public Script_MainSoundSystem SoundEngineScript;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Each call starts a 10 second ambience fade. The opposite call interrupts it.
    /// </summary>
    public void StartNightAmbiance()
    {
        SoundEngineScript.SetNightAmbiant();
    }

    public void StartDayAmbiance()
    {
        SoundEngineScript.SetDayAmbiant();
    }
}
