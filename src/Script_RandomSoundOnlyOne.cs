/*
 * Plays a random clip on one reused source, so each call cuts off the previous clip; the source is
 * created in Start, so calls before Start fail.
 */
using UnityEngine;
using UnityEngine.Audio;

public class Script_RandomSoundOnlyOne : MonoBehaviour
{

    public AudioClip[] clips;
    public AudioMixerGroup output;

    public AudioSource source;

    // Use this for initialization
    void Start()
    {
        source = gameObject.AddComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void PlayRandomSound()
    {
        int index = Random.Range(0, clips.Length);

        source.clip = clips[index];
        source.outputAudioMixerGroup = output;
        source.Play();
    }
}
