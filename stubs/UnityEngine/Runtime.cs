// A plain stand-in for Unity's time, input, sound, logging, waits and attributes: not the engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        internal static float realtimeSinceStartup { get; set; }
        public static float timeScale { get; set; } = 1;
    }

    public enum KeyCode
    {
        W, S, P, UpArrow, DownArrow, LeftControl, RightControl, Escape
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) => held.Contains(key);

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    }

    public static class Debug
    {
        public static void LogWarning(object message) => Host.Screen.WriteLine("warning: " + message);
    }

    public static class Application
    {
        /// <summary>
        /// Sends OnApplicationQuit, prints "quit" and ends the run.
        /// </summary>
        public static void Quit()
        {
            Host.Broadcast("OnApplicationQuit");
            Host.Screen.WriteLine("quit");
            Host.HasQuit = true;
        }
    }

    /// <summary>
    /// Waits the given seconds of game time.
    /// </summary>
    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    /// <summary>
    /// Waits the given seconds of real time, whatever Time.timeScale is.
    /// </summary>
    public class WaitForSecondsRealtime
    {
        internal readonly float seconds;

        public WaitForSecondsRealtime(float seconds) => this.seconds = seconds;
    }

    /// <summary>
    /// A blank placeholder for a sound: only its name.
    /// </summary>
    public class AudioClip : Object
    {
        public AudioClip(string name) => this.name = name;
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    /// <summary>
    /// Plays by printing "sound: CLIP" while the listener's volume is above 0.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;
        public bool loop;
        private bool isPlaying;

        public void Play()
        {
            isPlaying = true;
            if (AudioListener.volume > 0)
            {
                Host.Screen.WriteLine("sound: " + clip?.name);
            }
        }

        public void Stop()
        {
            if (isPlaying && AudioListener.volume > 0)
            {
                Host.Screen.WriteLine("sound stopped: " + clip?.name);
            }
            isPlaying = false;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }
}
