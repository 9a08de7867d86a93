using UnityEngine;

public class TipeToSoundEngine : MonoBehaviour
{

    public Script_MainSoundSystem SoundEngineScript;
    public Script_RandomSoundOnlyOne KidLaughtsPool;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Goes through the single-source pool, so a new laugh cuts the previous one.
    /// </summary>
    public void TipeLaught()
    {
        KidLaughtsPool.PlayRandomSound();
    }
}
