/*
 * Central audio hub for the game, kept as a single instance in the static field and reached by
 * other scripts through its public Play, Set and Switch methods. Awake adds seven AudioSources to
 * this object, one per sound category. Each Play method loads a clip into its category's source,
 * routes it to a mixer group and plays it, so sounds sharing a source cut each other off unless
 * the method first checks isPlaying. Start launches the looping ambiance and music, the menu low
 * pass sweep and the bike idle, then restores the sound and music switches saved in PlayerPrefs.
 * Low pass and ambiance fades run as coroutines started by name, and each one stops its opposite
 * before it runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;
using UnityEngine.UI;

public class Script_MainSoundSystem : MonoBehaviour
{

    //Refferings

    public AudioMixer masterMixer;

    /// <summary>
    /// Each Play method assigns one of these groups before playing; the player death sound also
    /// goes to outputReward.
    /// </summary>
    public AudioMixerGroup outputUI;
    public AudioMixerGroup outputReward;
    public AudioMixerGroup outputAmbiant;
    public AudioMixerGroup outputPlayer;
    public AudioMixerGroup outputMusic;

    //Clips
    public AudioClip clip_Player_Landing;

    public AudioClip clip_UI_Click;
    public AudioClip clip_UI_Switch;
    public AudioClip clip_UI_SwitchColor;
    public AudioClip clip_UI_ColorNotBought;
    public AudioClip clip_UI_BuyButton;
    public AudioClip clip_UI_BuyFailed;
    public AudioClip clip_UI_InventorySelect;
    public AudioClip clip_UI_InventoryOpen;
    public AudioClip clip_UI_InventoryClose;

    public AudioClip clip_Reward_BuyBikeReward;
    public AudioClip clip_Reward_BuyColorReward;
    public AudioClip clip_Reward_PlayerDie;
    public AudioClip clip_Reward_BestScoreDaily;
    public AudioClip clip_Reward_BestScoreEver;
    public AudioClip clip_Reward_ShapeSucced;
    public AudioClip clip_Reward_ShapeFailed;
    public AudioClip clip_Reward_CrossSucced;
    public AudioClip clip_Reward_CrossSucced2;

    public AudioClip clip_Player_Rattle;

    public AudioClip clip_Music;

    public AudioClip clip_Ambiant;

    public AudioClip clip_coinTone;

    /// <summary>
    /// PlaySound_Coin picks one clip from this pool at random on each call.
    /// </summary>
    public AudioClip[] clip_coinRattles;

    /// <summary>
    /// Created in Awake, one per category; a source holds one clip at a time, so a new sound in a
    /// category replaces the one playing.
    /// </summary>
    AudioSource sourceUI;
    AudioSource sourceReward;
    AudioSource sourceAmbiant;
    AudioSource sourcePlayer;
    AudioSource sourceCross;
    AudioSource sourceRattle;
    AudioSource sourceMusic;

    /// <summary>
    /// currentLPValue is read back as the start of the next low pass sweep; both fields begin at 0.
    /// </summary>
    float currentLPValue;
    float currentAmbianceValue;

    BikesSounds bikesSounds;

    //Instance

    public static Script_MainSoundSystem instance = null;
    /// <summary>
    /// These mirror the saved switches and start true, so with no saved prefs both sound and music
    /// are on.
    /// </summary>
    bool soundOn = true;
    bool musicOn = true;

    //SoundEffectStart

    float startLPValue = 2000f;
    /// <summary>
    /// Length in seconds of each low pass sweep; ambianceMoveTime below is the length of both the
    /// day and night fades.
    /// </summary>
    float lowPassMoveTime = 1f;

    /// <summary>
    /// SetNightAmbiant and SetDayAmbiant overwrite this before each fade.
    /// </summary>
    float startAmbianceValue = -5.5f;
    float ambianceMoveTime = 10f;

    //////////////////////////

    void Awake()
    {
        // The first instance to wake claims the static field; any later copy destroys its
        // GameObject.
        if (instance == null)
            instance = this;
        else if (instance != this)
            Destroy(gameObject);

        // Sources are added in Awake rather than Start so they already exist when any other
        // script's Start calls a Play method.
        sourceUI = gameObject.AddComponent<AudioSource>();
        sourceReward = gameObject.AddComponent<AudioSource>();
        sourceAmbiant = gameObject.AddComponent<AudioSource>();
        sourcePlayer = gameObject.AddComponent<AudioSource>();
        sourceCross = gameObject.AddComponent<AudioSource>();
        sourceRattle = gameObject.AddComponent<AudioSource>();
        sourceMusic = gameObject.AddComponent<AudioSource>();

        // Needs a child named Sound_Motor carrying BikesSounds; the idle, rev and landing sounds
        // all play through it.
        bikesSounds = gameObject.transform.Find("Sound_Motor").GetComponent<BikesSounds>();
    }


    //Starting audio
    void Start()
    {
        // PlayMenuEffect reads currentLPValue, which is still 0 here, so the first low pass sweep
        // rises from 0 to 2000 over one second.
        PlaySound_Ambiant();
        PlayMusic();
        PlayMenuEffect();
        PlaySound_IdleBike();
        // Saved Sound is 0 for off and 1 for on; any other value, or no key, leaves the listener
        // volume as it is.
        if (PlayerPrefs.HasKey("Sound"))
        {
            if (PlayerPrefs.GetInt("Sound") == 0)
            {
                // ON -> OFF
                soundOn = false;
                // AudioListener.volume is global, so this silences every source, music included.
                AudioListener.volume = 0f;

            }
            else if (PlayerPrefs.GetInt("Sound") == 1)
            {
                // OFF -> ON
                soundOn = true;
                AudioListener.volume = 1f;
            }
        }

        if (PlayerPrefs.HasKey("Music"))
        {
            // Music is stored as a float 0 or 1 and checked by exact comparison; -80 on
            // musicVolume silences music, and -5 is the on level used here and in SwitchMusic.
            if (PlayerPrefs.GetFloat("Music") == 0f)
            {
                musicOn = false;
                masterMixer.SetFloat("musicVolume", -80f);
            }
            else if (PlayerPrefs.GetFloat("Music") == 1f)
            {
                musicOn = true;
                masterMixer.SetFloat("musicVolume", -5f);
            }
        }


    }

    //////////////////////////
    ///     UI             ///
    //////////////////////////


    public void PlaySound_UI_Click()
    {
        // All UI sounds share sourceUI, so a click replaces any UI sound still playing.
        sourceUI.clip = clip_UI_Click;
        sourceUI.outputAudioMixerGroup = outputUI;
        sourceUI.Play();
    }

    public void PlaySound_UI_Switch()
    {
        sourceUI.clip = clip_UI_Switch;
        sourceUI.outputAudioMixerGroup = outputUI;
        sourceUI.Play();
    }

    public void PlaySound_UI_SwitchColor()
    {
        sourceUI.clip = clip_UI_SwitchColor;
        sourceUI.outputAudioMixerGroup = outputUI;
        sourceUI.Play();
    }

    public void PlaySound_UI_BuyButton()
    {
        sourceUI.clip = clip_UI_BuyButton;
        sourceUI.outputAudioMixerGroup = outputUI;
        sourceUI.Play();
    }

    public void PlaySound_UI_BuyBikeFailed()
    {
        sourceUI.clip = clip_UI_BuyFailed;
        sourceUI.outputAudioMixerGroup = outputUI;
        sourceUI.Play();
    }

    /// <summary>
    /// The buy rewards and shape results share sourceReward and interrupt whatever it is playing,
    /// unlike the best score sounds, which wait until it is idle.
    /// </summary>
    public void PlaySound_Reward_BuyBikeReward()
    {
        sourceReward.clip = clip_Reward_BuyBikeReward;
        sourceReward.outputAudioMixerGroup = outputReward;
        sourceReward.Play();
    }

    public void PlaySound_UI_ColorNotBought()
    { 
        sourceUI.clip = clip_UI_ColorNotBought;
        sourceUI.outputAudioMixerGroup = outputUI;
        sourceUI.Play();
    }

    public void PlaySound_Reward_BuyColorReward()
    {
        sourceReward.clip = clip_Reward_BuyColorReward;
        sourceReward.outputAudioMixerGroup = outputReward;
        sourceReward.Play();
    }

    public void PlaySound_UI_InventorySelect()
    {
        sourceUI.clip = clip_UI_InventorySelect;
        sourceUI.outputAudioMixerGroup = outputUI;
        sourceUI.Play();
    }

    public void PlaySound_UI_InventoryOpen()
    {
        sourceUI.clip = clip_UI_InventoryOpen;
        sourceUI.outputAudioMixerGroup = outputUI;
        sourceUI.Play();
    }

    public void PlaySound_UI_InventoryClose()
    {
        sourceUI.clip = clip_UI_InventoryClose;
        sourceUI.outputAudioMixerGroup = outputUI;
        sourceUI.Play();
    }



    //Menu Effect
    public void PlayMenuEffect()
    {
        // The sweep starts from the cutoff the other sweep last reached, so a switch midway does
        // not jump. For example, opening the menu 0.5 s into LowPassDisappear from 2000 starts
        // from about 12000 and falls back to 2000.
        startLPValue = currentLPValue;
        // Started by name so that LowPassDisappear can stop it by name.
        StartCoroutine("LowPassAppear");

        // The menu state also lowers submasterVolume to -10 and motorVolume to -60; StopMenuEffect
        // sets both back to 0.
        masterMixer.SetFloat("submasterVolume", -10f);
        masterMixer.SetFloat("motorVolume", -60f);
    }

    public void StopMenuEffect()
    {
        startLPValue = currentLPValue;
        StartCoroutine("LowPassDisappear");

        masterMixer.SetFloat("submasterVolume", 0f);
        masterMixer.SetFloat("motorVolume", 0f);
    }

    //////////////////////////
    ///     PLAYER         ///
    //////////////////////////

    //IDLE
    public void PlaySound_IdleBike()
    {
        bikesSounds.PlayBikeIdle();
    }

    //GAS
    public void PlaySound_RevingBike()
    {
        bikesSounds.PlayBikeRev();
    }

    //Landing

    public void PlaySound_Player_Landing()
    {
        // Skipped while the death sound plays on sourcePlayer, so a landing never sounds over it;
        // the landing clip itself plays through BikesSounds.
        if (!sourcePlayer.isPlaying)
        {
            bikesSounds.PlayBikeLanding();
        }
    }

    //Falling 

    public void PlaySound_Player_Rattle()
    {
        // Repeated calls while the rattle plays do nothing, and no rattle starts while the death
        // sound is playing.
        if ((!sourceRattle.isPlaying) && (!sourcePlayer.isPlaying))
        {
            sourceRattle.clip = clip_Player_Rattle;
            sourceRattle.outputAudioMixerGroup = outputPlayer;
            sourceRattle.volume = 0.7f;
            sourceRattle.Play();
        }

    }

    public void StopSound_Player_Rattle()
    {
        if (sourceRattle.isPlaying)
            sourceRattle.Stop();
    }

    /// <summary>
    /// The death sound goes on sourcePlayer, which blocks landing and rattle, and it also cuts any
    /// rattle already playing.
    /// </summary>
    public void PlaySound_Reward_PlayerDie()
    {
        sourcePlayer.clip = clip_Reward_PlayerDie;
        sourcePlayer.outputAudioMixerGroup = outputReward;
        sourcePlayer.Play();

        StopSound_Player_Rattle();
    }


    //////////////////////////
    ///     REWARD SOUND   ///
    //////////////////////////


    public void PlaySound_Reward_BestScoreDaily()
    {
        // Waits for sourceReward to be idle, so a best score sound is dropped rather than cutting
        // another reward.
        if (!sourceReward.isPlaying)
        {
            sourceReward.clip = clip_Reward_BestScoreDaily;
            sourceReward.outputAudioMixerGroup = outputReward;
            sourceReward.Play();
        }
    }

    public void PlaySound_Reward_BestScoreEver()
    {
        if (!sourceReward.isPlaying)
        {
            sourceReward.clip = clip_Reward_BestScoreEver;
            sourceReward.outputAudioMixerGroup = outputReward;
            sourceReward.Play();
        }
    }

    public void PlaySound_Reward_ShapeSucced()
    {
        sourceReward.clip = clip_Reward_ShapeSucced;
        sourceReward.outputAudioMixerGroup = outputReward;
        sourceReward.Play();
    }

    public void PlaySound_Reward_CrossSucced()
    {
        // Cross sounds have their own source, so they neither interrupt other rewards nor wait for
        // them; while one cross sound plays, both cross methods do nothing.
        if (!sourceCross.isPlaying)
        {
            sourceCross.clip = clip_Reward_CrossSucced;
            sourceCross.outputAudioMixerGroup = outputReward;
            sourceCross.Play();
        }
    }

    public void PlaySound_Reward_CrossSucced2()
    {
        if (!sourceCross.isPlaying)
        {
            sourceCross.clip = clip_Reward_CrossSucced2;
            sourceCross.outputAudioMixerGroup = outputReward;
            sourceCross.Play();
        }
    }

    public void PlaySound_Reward_ShapeFailed()
    {
        sourceReward.clip = clip_Reward_ShapeFailed;
        sourceReward.outputAudioMixerGroup = outputReward;
        sourceReward.Play();
    }

    public void PlaySound_Coin()
    {
        // Each coin gets two throwaway sources, so rapid pickups overlap instead of cutting each
        // other off; each source is destroyed once its clip length has passed.
        AudioSource tempSource = gameObject.AddComponent<AudioSource>();
        tempSource.clip = clip_coinTone;
        tempSource.outputAudioMixerGroup = outputReward;
        // Pitch starts at 1, so the tone lands between 0.995 and 1.005 and the rattle below
        // between 0.95 and 1.05.
        tempSource.pitch += UnityEngine.Random.Range(-0.005f, 0.005f);
        tempSource.volume = 0.5f;
        tempSource.Play();
        Destroy(tempSource, clip_coinTone.length);

        AudioSource tempSource2 = gameObject.AddComponent<AudioSource>();
        // The integer Range excludes its upper bound, so any index from 0 to Length - 1 can be
        // picked; an empty array yields 0 and the lookup throws.
        tempSource2.clip = clip_coinRattles[UnityEngine.Random.Range(0, clip_coinRattles.Length)];
        tempSource2.outputAudioMixerGroup = outputReward;
        tempSource2.pitch += UnityEngine.Random.Range(-0.05f, 0.05f);
        tempSource2.Play();
        Destroy(tempSource2, tempSource2.clip.length);
    }

    //////////////////////////
    ///     AMBIANCE MUSIC ///
    //////////////////////////

    public void PlaySound_Ambiant()
    {
        // Looping, and started once from Start; the day and night fades change only its mixer
        // level.
        sourceAmbiant.clip = clip_Ambiant;
        sourceAmbiant.outputAudioMixerGroup = outputAmbiant;
        sourceAmbiant.loop = true;
        sourceAmbiant.Play();
    }

    //DayNight effect
    public void SetNightAmbiant()
    {
        // The night fade always starts at -5.5 rather than the current level. It falls to -30 over
        // ten seconds, for example reaching -17.75 after five, even if a day fade was midway.
        startAmbianceValue = -5.5f;
        StartCoroutine("AmbianceDown");
        Debug.Log("Setting up NightAmbiance");
    }

    public void SetDayAmbiant()
    {
        // This mirrors the night fade, rising from -30 to -5.5.
        startAmbianceValue = -30f;
        StartCoroutine("AmbianceUp");
        Debug.Log("Setting up DayAmbiance");
    }

    public void PlayMusic()
    {
        sourceMusic.clip = clip_Music;
        sourceMusic.outputAudioMixerGroup = outputMusic;
        sourceMusic.loop = true;
        sourceMusic.Play();
    }

    public void SwitchSound()
    {
        // Flips the global listener volume and saves the new state as 0 or 1, which Start and
        // SoundButton read back.
        if (soundOn)
        {
            // ON -> OFF
            AudioListener.volume = 0f;
            PlayerPrefs.SetInt("Sound", 0);
            soundOn = false;
        }
        else if (!soundOn)
        {
            // OFF -> ON
            AudioListener.volume = 1f;
            PlayerPrefs.SetInt("Sound", 1);
            soundOn = true;
        }
    }

    public void SwitchMusic()
    {
        if (musicOn)
        {
            // Music is muted at the mixer rather than at the listener, so other sounds keep
            // playing.
            masterMixer.SetFloat("musicVolume", -80f);
            PlayerPrefs.SetFloat("Music", 0f);
            musicOn = false;
        }
        else if (!musicOn)
        {
            masterMixer.SetFloat("musicVolume", -5f);
            PlayerPrefs.SetFloat("Music", 1f);
            musicOn = true;
        }
    }

    /// <summary>
    /// A temporary mute that leaves soundOn and the saved pref untouched. Both this and ReturnSound
    /// do nothing when the player has turned sound off, so ReturnSound cannot override that choice.
    /// </summary>
    public void KillSound()
    {
        if (soundOn)
        {
            AudioListener.volume = 0f;
        }
    }

    public void ReturnSound()
    {
        if (soundOn)
        {
            AudioListener.volume = 1f;
        }
    }
    //Juice

    IEnumerator LowPassAppear()
    {
        // Stops the opposite sweep so the two never write the cutoff in the same frames.
        StopCoroutine("LowPassDisappear");
        float elapsedTime = 0f;
        while (elapsedTime < lowPassMoveTime)
        {
            // The fraction grows with frame time, and the loop exits once elapsed time reaches the
            // duration. The last value written therefore comes from a fraction just below 1, close
            // to 2000.
            currentLPValue = Mathf.Lerp(startLPValue, 2000f, elapsedTime / lowPassMoveTime);
            elapsedTime += Time.deltaTime;
            masterMixer.SetFloat("submasterLPFrequency", currentLPValue);
            yield return null;
        }
    }

    IEnumerator LowPassDisappear()
    {
        StopCoroutine("LowPassAppear");
        float elapsedTime = 0f;
        while (elapsedTime < lowPassMoveTime)
        {
            // Same sweep toward 22000, which opens the filter when leaving the menu.
            currentLPValue = Mathf.Lerp(startLPValue, 22000f, elapsedTime / lowPassMoveTime);
            elapsedTime += Time.deltaTime;
            masterMixer.SetFloat("submasterLPFrequency", currentLPValue);
            yield return null;
        }
    }

    IEnumerator AmbianceUp()
    {
        // Stops the night fade so the two never write ambiantVolume in the same frames.
        StopCoroutine("AmbianceDown");
        float elapsedTime = 0f;
        while (elapsedTime < ambianceMoveTime)
        {
            // For example, five seconds into a fade from -30, the level is -17.75.
            currentAmbianceValue = Mathf.Lerp(startAmbianceValue,-5.5f, elapsedTime / ambianceMoveTime);
            elapsedTime += Time.deltaTime;
            masterMixer.SetFloat("ambiantVolume", currentAmbianceValue);
            yield return null;
        }
    }

    IEnumerator AmbianceDown()
    {
        StopCoroutine("AmbianceUp");
        float elapsedTime = 0f;
        while (elapsedTime < ambianceMoveTime)
        {
            currentAmbianceValue = Mathf.Lerp(startAmbianceValue,-30f, elapsedTime / ambianceMoveTime);
            elapsedTime += Time.deltaTime;
            masterMixer.SetFloat("ambiantVolume", currentAmbianceValue);
            yield return null;
        }
    }
}
