// The example's start: builds the game's scene in Unity's place, then runs the player's commands,
// one a line on standard input, until `quit`, the end of input or the game's own Quit.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Main builds the scene through Scene.Build and runs one frame. It then passes each input line to
/// Run, which splits the line into a verb and the rest and turns it into Host calls: waiting,
/// holding or pressing keys, pointer events on named objects, or a look at the screen. Replies and
/// complaints go to Host.Screen rather than straight to the console.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Scene.Build();
        Host.Frame();
        string line;
        // HasQuit is checked before each read, so a Quit from the game ends the loop without
        // waiting for another line.
        while (!Host.HasQuit && (line = Console.ReadLine()) != null && Run(line))
        {
        }
    }

    /// <summary>
    /// Runs one command; false when it is `quit`.
    /// </summary>
    public static bool Run(string line)
    {
        // The line splits into at most two pieces: "hold A+D 1.5" gives verb "hold" and rest "A+D
        // 1.5". A blank line gives no pieces, so the verb is empty and nothing runs.
        string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        string verb = words.Length > 0 ? words[0] : "";
        string rest = words.Length > 1 ? words[1].Trim() : "";
        try
        {
            switch (verb)
            {
                case "quit":
                    return false;
                case "wait":
                    Host.Run(Seconds(rest));
                    break;
                case "hold":
                    string[] parts = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    KeyCode[] keys = parts[0].Split('+').Select(Key).ToArray();
                    float seconds = Seconds(parts[1]);
                    // All the keys go down together, stay held for the whole wait, then come up
                    // together.
                    Array.ForEach(keys, Host.Hold);
                    Host.Run(seconds);
                    Array.ForEach(keys, Host.Release);
                    break;
                case "press":
                    KeyCode key = Key(rest);
                    // A press holds the key for exactly one frame.
                    Host.Hold(key);
                    Host.Frame();
                    Host.Release(key);
                    break;
                case "click":
                    Point(Host.Click(rest), rest);
                    break;
                case "hover":
                    Point(Host.PointerEnter(rest), rest);
                    break;
                case "leave":
                    Point(Host.PointerExit(rest), rest);
                    break;
                case "look":
                    Host.Look();
                    break;
                case "":
                    break;
                default:
                    Host.Screen.WriteLine("commands: wait S, hold KEY[+KEY] S, press KEY, click NAME, hover NAME, leave NAME, look, quit");
                    break;
            }
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
        {
            Host.Screen.WriteLine("not understood: " + line.Trim());
        }
        return true;
    }

    /// <summary>
    /// The invariant culture makes "1.5" read the same whatever the machine's locale.
    /// </summary>
    private static float Seconds(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    private static KeyCode Key(string name) => Enum.Parse<KeyCode>(name);

    private static void Point(bool found, string name)
    {
        if (!found)
        {
            Host.Screen.WriteLine("nothing named " + name + " is shown");
        }
    }
}
