using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is one static world: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the host does (a fresh engine, the saved PlayerPrefs, MainScene.Load and a
/// first frame) and reaches its objects by MainScene's paths, inactive ones too.
/// </summary>
static class Game
{
    /// <summary>
    /// Launches with the saved PlayerPrefs given as key, value pairs.
    /// </summary>
    public static void Launch(params object[] savedPrefs)
    {
        Engine.Reset();
        for (int i = 0; i < savedPrefs.Length; i += 2)
        {
            Engine.Prefs[(string)savedPrefs[i]] = savedPrefs[i + 1];
        }
        MainScene.Load();
        Engine.Frame();
    }

    public static GameObject Find(string path)
    {
        string[] segments = path.Split('/', 2);
        foreach (GameObject root in UnityEngine.SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects())
        {
            if (root.name == segments[0])
            {
                return segments.Length == 1 ? root : root.transform.Find(segments[1]).gameObject;
            }
        }
        return null;
    }

    public static T Get<T>(string path) where T : Component
    {
        return Find(path).GetComponent<T>();
    }

    public static string Text(string path)
    {
        return Get<Text>(path).text;
    }

    public static float Mixer(string name)
    {
        Script_MainSoundSystem.instance.masterMixer.GetFloat(name, out float value);
        return value;
    }

    public static void Click(string path)
    {
        Engine.Click(Find(path));
    }

    public static void StartRun()
    {
        Click("StartMenuCanvas/PlayButton");
        Engine.Frame();
    }

    /// <summary>
    /// Lifts the front wheel for the given seconds, lets it down and waits for the game-over panel.
    /// </summary>
    public static void WheelieAndLand(float holdSeconds)
    {
        Engine.SetTouch(true);
        Engine.Run(holdSeconds);
        Engine.SetTouch(false);
        Engine.Run(4f);
    }
}
