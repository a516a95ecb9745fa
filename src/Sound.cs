using UnityEngine;

/// <summary>
/// This class represents a Sound item. It's similar to AudioSource, but implemented outside for more details
/// </summary>
[System.Serializable]
public class Sound
{
    /// <value>User-selected name of the Sound</value>
    public string name;

    /// <value>Audio clip of the Sound</value>
    public AudioClip clip;

    /// <value>Speaker source of the Sound</value>
    [HideInInspector] public AudioSource source;

    /// <summary>
    /// This is copied to the AudioSource once in AudioManager.Awake. Changes made afterwards here
    /// do not reach playback.
    /// </summary>
    [Range(0.0f, 1.0f)] public float volume;
    
    [Range(.1f, 3f)] public float pitch;
    public bool loop;
}
