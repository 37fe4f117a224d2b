// The start of the game: it does the engine's part on the stand-in of stubs/, loading the scenes
// of Scenes.cs from "Splash" on, with PlayerPrefs kept in a file between runs, and plays the game
// from typed commands, one a line:
//   wait S              run S seconds of frames
//   key K S             hold key K (A, S, D, K, Q, W, X, Z, UpArrow, ...) for S seconds
//   press K, release K  hold key K down, let it go (frames run only through other commands)
//   touch X Y, lift     put one finger on the screen at X Y or move it there, take it off
//   call Type.Method [args]   what a button's click does: calls that public method
//   open NAME, close NAME     a button that shows or hides the object of that name
//   show                the active scene and the text of every active Text and TextMesh
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        PlayerPrefs.KeepIn(PrefsFile);
        Host.SceneContent = Scenes.Build;
        Host.LoadNow("Splash");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            try
            {
                Console.Write(Command(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries)));
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + (e is TargetInvocationException ? e.InnerException : e).Message);
            }
        }
    }

    /// <summary>Where the device keeps PlayerPrefs for this user; deleting it starts a fresh install.</summary>
    public static readonly string PrefsFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SheepHerding", "PlayerPrefs.txt");

    public static string Command(string[] words)
    {
        switch (words[0])
        {
            case "wait" when words.Length == 2:
                Host.Run(Number(words[1]));
                return "";
            case "key" when words.Length == 3 && Enum.TryParse(words[1], out KeyCode key):
                Input.SetKey(key, true);
                Host.Run(Number(words[2]));
                Input.SetKey(key, false);
                Host.Frame();
                return "";
            case "press" when words.Length == 2 && Enum.TryParse(words[1], out KeyCode pressed):
            case "release" when words.Length == 2 && Enum.TryParse(words[1], out pressed):
                Input.SetKey(pressed, words[0] == "press");
                return "";
            case "touch" when words.Length == 3:
                var finger = new Vector2(Number(words[1]), Number(words[2]));
                Input.SetTouches(new Touch { position = finger, phase = Input.touchCount == 0 ? TouchPhase.Began : TouchPhase.Moved });
                Host.Frame();
                Input.SetTouches(new Touch { position = finger, phase = TouchPhase.Stationary });
                return "";
            case "lift" when words.Length == 1:
                Input.SetTouches();
                Host.Frame();
                return "";
            case "call" when words.Length >= 2 && words[1].Contains('.'):
                return Call(words[1].Split('.')[0], words[1].Split('.')[1], words.Skip(2).ToArray());
            case "open" when words.Length == 2:
            case "close" when words.Length == 2:
                GameObject target = Host.Objects.FirstOrDefault(g => g.name == words[1] && !InPrefabs(g));
                if (target == null) return "No object named " + words[1] + "\n";
                target.SetActive(words[0] == "open");
                Host.Frame();
                return "";
            case "show":
                return Show();
        }
        return "Not understood: " + string.Join(" ", words) + "\n";
    }

    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static bool InPrefabs(GameObject go) => go.transform.root.gameObject.name == "Prefabs";

    // Clicks a button: the first component of that type in the scene, open or closed, whose
    // button, if it has one, can be clicked.
    static string Call(string typeName, string methodName, string[] args)
    {
        Type type = typeof(GameManager).Assembly.GetType(typeName);
        if (type == null) return "No such type: " + typeName + "\n";
        Component target = Host.Objects
            .Where(g => !InPrefabs(g))
            .OrderBy(g => g.activeInHierarchy ? 0 : 1)
            .Select(g => g.GetComponent(type))
            .FirstOrDefault(c => c != null && (c.GetComponent<Button>() == null || c.GetComponent<Button>().interactable));
        if (target == null) return "No " + typeName + " to click\n";
        MethodInfo method = type.GetMethod(methodName, BindingFlags.Public | BindingFlags.Instance);
        if (method == null || method.GetParameters().Length != args.Length) return "No method " + typeName + "." + methodName + " taking " + args.Length + " argument(s)\n";
        object[] values = method.GetParameters().Select((p, i) => Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
        object result = method.Invoke(target, values);
        if (result is System.Collections.IEnumerator routine) ((MonoBehaviour)target).StartCoroutine(routine);
        Host.Frame();
        return "";
    }

    static string Show()
    {
        string text = "Scene: " + SceneManager.GetActiveScene().name + "\n";
        foreach (GameObject go in Host.Objects.Where(g => g.activeInHierarchy))
        {
            Text label = go.GetComponent<Text>();
            TextMesh mesh = go.GetComponent<TextMesh>();
            string value = label != null ? label.text : mesh != null ? mesh.text : null;
            if (!string.IsNullOrEmpty(value)) text += "  " + go.name + ": " + value + "\n";
        }
        return text;
    }
}
