using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start: registers the scenes, loads the login scene and runs the player loop on commands read
/// from standard input, one a line: wait SECONDS, press KEY, release KEY, type OBJECT TEXT,
/// click OBJECT METHOD, show.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Start(args.Length > 0 ? args[0] : "LinuxPlayer");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Execute(line);
        }
    }

    public static void Start(string platform)
    {
        PlayerLoop.Reset();
        Scenes.Register();
        Application.platform = Enum.Parse<RuntimePlatform>(platform);
        SceneManager.LoadScene("login");
    }

    public static void Execute(string line)
    {
        string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case null:
                break;
            case "wait":
                PlayerLoop.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "press":
                Input.Press(Enum.Parse<KeyCode>(words[1]));
                break;
            case "release":
                Input.Release(Enum.Parse<KeyCode>(words[1]));
                break;
            case "type":
                Find(words[1]).GetComponent<InputField>().text = words.Length > 2 ? words[2] : "";
                break;
            case "click":
                Find(words[1]).SendMessage(words[2]);
                break;
            case "show":
                foreach (GameObject root in SceneManager.GetRootGameObjects())
                {
                    Show(root.transform, 0);
                }
                break;
            default:
                Console.Error.WriteLine("unknown command: " + line);
                break;
        }
    }

    /// <summary>An object of the loaded scene by name, active or not.</summary>
    public static GameObject Find(string name) => SceneManager.GetRootGameObjects().Select(r => Find(r.transform, name)).FirstOrDefault(t => t != null)?.gameObject;

    static Transform Find(Transform t, string name) =>
        t.name == name ? t : Enumerable.Range(0, t.childCount).Select(i => Find(t.GetChild(i), name)).FirstOrDefault(c => c != null);

    static string Number(float value) => value.ToString("0.##", CultureInfo.InvariantCulture);

    static void Show(Transform t, int depth)
    {
        if (!t.gameObject.activeSelf)
        {
            return;
        }
        string line = new string(' ', 2 * depth) + t.name + " " + Number(t.position.x) + "," + Number(t.position.y);
        Animator animator = t.GetComponent<Animator>();
        Text text = t.GetComponent<Text>();
        Image image = t.GetComponent<Image>();
        CanvasGroup group = t.GetComponent<CanvasGroup>();
        if (animator != null)
        {
            line += " state=" + animator.currentState;
        }
        if (text != null)
        {
            line += " text=\"" + text.text + "\" color=" + Number(text.color.r) + "," + Number(text.color.g) + "," + Number(text.color.b);
        }
        if (image != null)
        {
            line += " fill=" + Number(image.fillAmount) + (image.sprite != null ? " sprite=\"" + image.sprite.name + "\"" : "");
        }
        if (group != null)
        {
            line += " alpha=" + Number(group.alpha);
        }
        Console.WriteLine(line);
        for (int i = 0; i < t.childCount; i++)
        {
            Show(t.GetChild(i), depth + 1);
        }
    }
}
