/*
 * Plays a random clip on a new AudioSource for each call, so calls overlap; each source is
 * destroyed once its clip length has passed.
 */
using UnityEngine;
using UnityEngine.Audio;

public class Script_RandomSound : MonoBehaviour
{

    public AudioClip[] clips;
    public AudioMixerGroup output;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void PlayRandomSound()
    {
        int index = Random.Range(0, clips.Length);

        AudioSource tempSource = gameObject.AddComponent<AudioSource>();
        tempSource.clip = clips[index];
        tempSource.outputAudioMixerGroup = output;
        tempSource.Play();
        Destroy(tempSource, clips[index].length);
    }
}
