using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Motor sounds of the current bike. Each clip array is indexed by a bike's soundID, and one source
/// to the motor group plays them, so a new motor sound cuts the previous one.
/// </summary>
public class BikesSounds : MonoBehaviour
{
    public static BikesSounds instance = null;

    public AudioMixerGroup outputMotor;

    public AudioClip[] clips_Idle;
    public AudioClip[] clips_Rev;
    public AudioClip[] clips_Landing;
    public AudioClip[] clips_ShowRevving;

    AudioSource source;
    int soundID = 0;

    void Awake()
    {
        if (instance == null)
            instance = this;
        else if (instance != this)
            Destroy(gameObject);

        source = gameObject.AddComponent<AudioSource>();
        source.outputAudioMixerGroup = outputMotor;
    }

    public void PickBikeSounds(int id)
    {
        soundID = id;
        // A looping idle goes on with the picked bike's clip.
        if (source.loop && source.isPlaying)
        {
            PlayBikeIdle();
        }
    }

    public void PlayBikeIdle()
    {
        PlayMotor(clips_Idle, true);
    }

    public void PlayBikeRev()
    {
        PlayMotor(clips_Rev, false);
    }

    public void PlayBikeLanding()
    {
        PlayMotor(clips_Landing, false);
    }

    public void PlayBikeShowRevving()
    {
        PlayMotor(clips_ShowRevving, false);
    }

    void PlayMotor(AudioClip[] clips, bool loop)
    {
        source.clip = clips[soundID];
        source.loop = loop;
        source.Play();
    }
}
