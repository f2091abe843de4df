/*
 * Plays named audio clips through a caller's AudioSource, either once or looped, and can pick a
 * random clip from a named group. Start copies the inspector arrays into static dictionaries
 * shared by every instance, and the static play methods read those dictionaries by key.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour {

    [System.Serializable]
    public struct SoundAsset
    {
        public string name;
        public AudioClip sound;
    }

    [System.Serializable]
    public struct SoundGroup
    {
        public string groupName;
        public string[] soundName;
    }

    public SoundAsset[] sounds;
    public SoundGroup[] soundGroups;
    public static Dictionary<string, AudioClip> soundClip = new Dictionary<string, AudioClip>();
    public static Dictionary<string, string[]> soundGroup = new Dictionary<string, string[]>();

    // Use this for initialization
    void Start()
    {
        //Adds all the defined sounds into the dictionary to load the sound by key
        if (soundClip.Count < 10)
        {
            // The static maps are filled only while they hold fewer than 10 clips, and a repeated
            // name overwrites the earlier entry instead of throwing.
            foreach (SoundAsset sa in sounds)
                soundClip[sa.name] = sa.sound;

            foreach (SoundGroup sg in soundGroups)
                soundGroup[sg.groupName] = sg.soundName;
        }
    }

    //Here are some static functions to referece the sounds in the dictionary and play them accordingly
    public static void PlayOnce( AudioSource source, string clipName)
    {
        source.PlayOneShot(soundClip[clipName]);
    }

    public static void PlayRandomOnce(AudioSource source, string groupName)
    {
        // Random.Range with int arguments excludes the upper bound, so for a group of 3 names the
        // index is 0, 1 or 2. An unknown group or clip name throws KeyNotFoundException.
        source.PlayOneShot(soundClip[soundGroup[groupName][Random.Range(0, soundGroup[groupName].Length)]]);
    }

    public static void PlayLoop(AudioSource source, string clipName)
    {
        source.loop = true;
        // Assigning the clip replaces whatever the source held, and Play restarts it from the
        // beginning.
        source.clip = soundClip[clipName];
        source.Play();
    }

    public static void PlayRandomLoop(AudioSource source, string groupName)
    {
        source.loop = true;
        source.clip = soundClip[soundGroup[groupName][Random.Range(0, soundGroup[groupName].Length)]];
        source.Play();
    }

    public static void StopLoop(AudioSource source)
    {
        source.loop = false;
        source.Stop();
    }
}
