using UnityEngine;

public class SilhoueteToSoundEngine : MonoBehaviour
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
    /// Both forwarders share the cross source, so a second call while one plays is ignored.
    /// </summary>
    public void CrossSucced()
    {
        SoundEngineScript.PlaySound_Reward_CrossSucced();
    }

    public void CrossSucced2()
    {
        SoundEngineScript.PlaySound_Reward_CrossSucced2();
    }
}
