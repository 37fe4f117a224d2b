using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the game as the start does: the scenes of example/ on the engine stand-in.
/// </summary>
static class Play
{
    public static readonly List<string> Log = new List<string>();

    /// <summary>A fresh install, started: the splash, then the main menu.</summary>
    public static void Menu()
    {
        PlayerPrefs.DeleteAll();
        Reopen();
    }

    /// <summary>The program started again on the same device, at its main menu.</summary>
    public static void Reopen()
    {
        Restart("Splash");
        Host.LoadNow("MainMenu");
        Host.Frame();
    }

    /// <summary>The program started again on the same device: PlayerPrefs are kept.</summary>
    public static void Restart(string scene)
    {
        Host.Restart();
        Log.Clear();
        Debug.Output = Log.Add;
        Host.SceneContent = Scenes.Build;
        Host.LoadNow(scene);
    }

    /// <summary>A stage reached from the menu's Play, with the saved world and level set.</summary>
    public static GameManager Stage(int world, int level, System.Action saved = null)
    {
        Menu();
        saved?.Invoke();
        PlayerPrefs.SetInt("CurrentWorld", world - 1);
        PlayerPrefs.SetInt("CurrentLevelWorld" + world, level);
        MainMenuManager.instance.Play();
        ThroughLoading();
        return GameManager.Instance;
    }

    /// <summary>An asynchronous load as the game asks for it: the loading screen, then the scene's first frame.</summary>
    public static void ThroughLoading() => Wait(2 * Host.LoadTime + Host.FrameTime);

    public static void Wait(float seconds) => Host.Run(seconds);

    public static void Hold(KeyCode key, float seconds)
    {
        Input.SetKey(key, true);
        Host.Run(seconds);
        Input.SetKey(key, false);
        Host.Frame();
    }

    public static GameObject Named(string name) => Host.Objects.FirstOrDefault(g => g.name == name && g.transform.root.name != "Prefabs");

    public static T Find<T>() where T : Component => Host.Objects.Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null && c.transform.root.name != "Prefabs");

    public static string Text(string name) => Named(name).GetComponent<UnityEngine.UI.Text>().text;

    public static bool Logged(string part) => Log.Any(l => l.Contains(part));

    /// <summary>Wins the stage with the K cheat, then lets the win screen start.</summary>
    public static WinManager Win()
    {
        Hold(KeyCode.K, 0.02f);
        Host.Frame();
        return Find<WinManager>();
    }
}
