/*
 * Drives the game without a screen, from standard input. Main loads saved preferences into
 * PlayerPrefs, builds the scene, runs one frame and then reads one command per line until "quit"
 * or end of input, writing the preferences back at the end. Each command is echoed with "> " and
 * passed to Execute, and any exception it throws is printed as "error: ..." while the session goes
 * on. Find turns a slash path into an active object for click, send and inspect, and the printing
 * commands format values through Show.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host: loads the PlayerPrefs file, builds the scene with MainScene.Load, runs frames and
/// reads typed commands in place of touches, then writes the PlayerPrefs file back.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        // The first argument is the preferences path; with none, a file in the working directory
        // is used.
        string prefsPath = args.Length > 0 ? args[0] : "PlayerPrefs.txt";
        LoadPrefs(prefsPath);
        MainScene.Load();
        Engine.Frame();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0)
            {
                continue;
            }
            // Echoing each command makes the output a transcript in which every printed block
            // follows the command that produced it.
            Console.WriteLine("> " + line);
            // Leaving on "quit" takes the same path as end of input, so the preferences are saved
            // in both cases.
            if (line == "quit")
            {
                break;
            }
            try
            {
                // Empty entries are dropped, so runs of spaces between words do not make empty
                // words.
                Execute(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
            }
            catch (Exception e)
            {
                // A command with a missing word or a number that does not parse fails here, e.g.
                // "wait" alone throws on words[1], and the next line is still read.
                Console.WriteLine("error: " + e.Message);
            }
        }
        SavePrefs(prefsPath);
    }

    static void Execute(string[] words)
    {
        switch (words[0])
        {
            // The number is parsed with the invariant culture, so "wait 0.5" passes 0.5 whatever
            // the machine's locale.
            case "wait": Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
            case "hold": Engine.SetTouch(true); break;
            case "release": Engine.SetTouch(false); break;
            // Key names are matched ignoring case, so "key escape" gives KeyCode.Escape.
            case "key": Engine.PressKey(Enum.Parse<KeyCode>(words[1], true)); break;
            case "click": Engine.Click(Find(words[1])); break;
            // The optional fourth word becomes the message's string argument; without it the
            // argument is null.
            case "send": Find(words[1]).SendMessage(words[2], words.Length > 3 ? words[3] : null); break;
            case "pause": Engine.SendApplicationPause(true); break;
            case "resume": Engine.SendApplicationPause(false); break;
            case "skip-ad": RewardBasedVideoAd.closeNextBeforeReward = true; break;
            case "screen": PrintScreen(); break;
            case "inspect": Inspect(Find(words[1])); break;
            case "prefs": PrintPrefs(); break;
            default:
                // Words starting with "#" are ignored without a message, so a command script can
                // hold comment lines.
                if (!words[0].StartsWith("#"))
                {
                    Console.WriteLine("unknown command: " + words[0]);
                }
                break;
        }
    }

    /// <summary>
    /// The active object at path: the first segment is a root (or any active object of that
    /// name), then children by name, or by index with a segment #N.
    /// </summary>
    static GameObject Find(string path)
    {
        string[] segments = path.Split('/');
        // Active roots of the active scene are tried first; only if none matches does
        // GameObject.Find search for an active object of that name anywhere in the hierarchy.
        GameObject current = Array.Find(SceneManager.GetActiveScene().GetRootGameObjects(), root => root.name == segments[0] && root.activeSelf)
            ?? GameObject.Find(segments[0]);
        for (int i = 1; current != null && i < segments.Length; i++)
        {
            // A segment "#N" takes the child at index N in sibling order, e.g.
            // "HudCanvas/WaitPaneyl/#1" gives RewardedButton, made there after Score; a
            // non-numeric N makes int.Parse throw.
            Transform child = segments[i].StartsWith("#")
                ? current.transform.GetChild(int.Parse(segments[i].Substring(1)))
                : current.transform.Find(segments[i]);
            // A missing child ends the walk with null, which the check below reports.
            current = child == null ? null : child.gameObject;
        }
        // Objects under an inactive parent are rejected too, so a path to RewardedButton fails
        // while WaitPaneyl is inactive.
        if (current == null || !current.activeInHierarchy)
        {
            throw new ArgumentException("no active object at " + path);
        }
        return current;
    }

    static void PrintScreen()
    {
        foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
        {
            PrintTexts(root.transform, root.name, false);
        }
        // GUI labels are printed after all canvas texts.
        foreach (string label in Engine.GuiLabels)
        {
            Console.WriteLine("GUI: " + label);
        }
        Console.WriteLine("AudioListener.volume: " + AudioListener.volume.ToString(CultureInfo.InvariantCulture));
        if (Script_MainSoundSystem.instance != null)
        {
            foreach (KeyValuePair<string, float> parameter in Script_MainSoundSystem.instance.masterMixer.parameters)
            {
                // Mixer values print with at most two decimals, e.g. -12.345 as "-12.35" and 0 as
                // "0".
                Console.WriteLine("mixer " + parameter.Key + ": " + parameter.Value.ToString("0.##", CultureInfo.InvariantCulture));
            }
        }
    }

    static void PrintTexts(Transform transform, string path, bool underCanvas)
    {
        // An object inactive in itself hides its whole subtree, so the walk stops here.
        if (!transform.gameObject.activeSelf)
        {
            return;
        }
        Canvas canvas = transform.GetComponent<Canvas>();
        if (canvas != null)
        {
            // A disabled Canvas hides every Text below it, so its subtree is skipped.
            if (!canvas.enabled)
            {
                return;
            }
            underCanvas = true;
        }
        Text text = transform.GetComponent<Text>();
        // A Text prints only below an enabled Canvas, when enabled and not fully transparent;
        // MainScene disables the main score text, so it stays unlisted until enabled.
        if (underCanvas && text != null && text.enabled && text.canvasRenderer.GetAlpha() > 0)
        {
            Console.WriteLine(path + ": " + text.text);
        }
        // Children are visited in sibling order, each path adding the child's name, e.g.
        // "HudCanvas/Panel/DailyText".
        foreach (Transform child in transform)
        {
            PrintTexts(child, path + "/" + child.name, underCanvas);
        }
    }

    static void Inspect(GameObject target)
    {
        foreach (Component component in target.GetComponents<Component>())
        {
            Console.WriteLine(component.GetType().Name);
            Type type = component.GetType();
            foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                Console.WriteLine("  " + field.Name + " = " + Show(field.GetValue(component)));
            }
            foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                // Indexers need arguments and are skipped; gameObject and transform would only
                // print the inspected object's own name.
                if (property.GetIndexParameters().Length > 0 || property.Name == "gameObject" || property.Name == "transform")
                {
                    continue;
                }
                object value;
                try
                {
                    value = property.GetValue(component);
                }
                catch (TargetInvocationException)
                {
                    // Reflection wraps an exception from a getter in TargetInvocationException;
                    // such a property is left out instead of ending the listing.
                    continue;
                }
                Console.WriteLine("  " + property.Name + " = " + Show(value));
            }
        }
    }

    static string Show(object value)
    {
        // Unity objects print their name; a destroyed one compares equal to null through Unity's
        // == and prints "null".
        if (value is UnityEngine.Object unityObject)
        {
            return unityObject == null ? "null" : unityObject.name;
        }
        if (value is IFormattable formattable)
        {
            // Numbers use the invariant culture, so a float is written with a '.' decimal point
            // that LoadPrefs parses back.
            return formattable.ToString(null, CultureInfo.InvariantCulture);
        }
        return value == null ? "null" : value.ToString();
    }

    static void PrintPrefs()
    {
        foreach (KeyValuePair<string, object> entry in Engine.Prefs)
        {
            Console.WriteLine(entry.Key + " = " + Show(entry.Value));
        }
    }

    // One "key<TAB>int|float|string<TAB>value" a line.
    static void LoadPrefs(string path)
    {
        // With no file, PlayerPrefs are left as they are; SavePrefs creates the file at exit.
        if (!File.Exists(path))
        {
            return;
        }
        foreach (string line in File.ReadAllLines(path))
        {
            // The split stops at three parts, so a string value may itself contain tabs.
            string[] parts = line.Split('\t', 3);
            // Lines with fewer than two tabs are skipped.
            if (parts.Length < 3)
            {
                continue;
            }
            switch (parts[1])
            {
                case "int": PlayerPrefs.SetInt(parts[0], int.Parse(parts[2], CultureInfo.InvariantCulture)); break;
                case "float": PlayerPrefs.SetFloat(parts[0], float.Parse(parts[2], CultureInfo.InvariantCulture)); break;
                // Any type word other than int or float, including "string", stores the value as
                // text.
                default: PlayerPrefs.SetString(parts[0], parts[2]); break;
            }
        }
    }

    static void SavePrefs(string path)
    {
        List<string> lines = new List<string>();
        foreach (KeyValuePair<string, object> entry in Engine.Prefs)
        {
            // The type word comes from the value's runtime type so LoadPrefs restores each entry
            // with the matching setter; anything not int or float is saved as text through Show.
            string type = entry.Value is int ? "int" : entry.Value is float ? "float" : "string";
            lines.Add(entry.Key + "\t" + type + "\t" + Show(entry.Value));
        }
        // The file is overwritten with the current entries only.
        File.WriteAllLines(path, lines);
    }
}
