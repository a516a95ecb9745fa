/*
 * Gives each sound in the inspector array its own AudioSource on Awake and lets Play and Stop find
 * a sound by name. Awake stores the array in a static field, so the static calls work only after
 * an instance has awoken. A later instance replaces the array.
 */
using System;
using UnityEngine;

/// <summary>
/// Classe che gestisce l'audio del gioco o di parte di esso.
/// </summary>
public class AudioManager : MonoBehaviour
{
    //ATTRIBUTES


    /// <value>Contains the sounds</value>
    [SerializeField] private Sound[] sounds;
    private static Sound[] real_sounds;


    //METHODS

    private void Awake()
    {
        foreach (Sound s in sounds)
        {
            s.source = gameObject.AddComponent<AudioSource>();
            s.source.clip = s.clip;
            s.source.volume = s.volume;
            s.source.pitch = s.pitch;
            s.source.loop = s.loop;
        }
        real_sounds = sounds;
    }

    private void Start() => Play("StartEndMenu");

    public static void Play(string name)
    {
        // Array.Find returns the first match, so when two sounds share a name, only the first
        // plays.
        Sound s = Array.Find(real_sounds, sound => sound.name == name);
        if (s == null)
        {
            Debug.LogWarning("Sound of name " + name + " not found");
            return;
        }
        s.source.Play();
    }

    public static void Stop(string name)
    {
        Sound s = Array.Find(real_sounds, sound => sound.name == name);
        if (s == null)
        {
            Debug.LogWarning("Sound of name " + name + " not found");
            return;
        }
        s.source.Stop();
    }
}
