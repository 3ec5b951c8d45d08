using System;
using System.IO;
using System.Linq;
using GameJolt.API;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the start as a player would: commands to Program, standard output read back.</summary>
static class Play
{
    public const string Account = "user nanny s3cret";
    public static StringWriter Out, Err;

    /// <summary>Starts the game afresh with the Game Jolt stand-in's data file holding these lines.</summary>
    public static void Start(string platform = "LinuxPlayer", params string[] data)
    {
        string path = Path.GetTempFileName();
        File.WriteAllLines(path, data);
        Environment.SetEnvironmentVariable("GAMEJOLT_DATA", path);
        Manager.Instance = null;
        UnityEngine.Random.InitState(5);
        Console.SetOut(Out = new StringWriter());
        Console.SetError(Err = new StringWriter());
        Program.Start(platform);
    }

    /// <summary>Runs the commands and answers what they printed.</summary>
    public static string Step(string commands) => Printed(() => Array.ForEach(commands.Split('\n'), Program.Execute));

    public static string Key(string key, float after = 0.1f) => Step($"press {key}\nwait 0.1\nrelease {key}\nwait {after}");

    /// <summary>From the title screen into the round; signed in when the data holds the account.</summary>
    public static void Level(bool signedIn = false, params string[] data)
    {
        Start(signedIn ? "WindowsPlayer" : "LinuxPlayer", data);
        Step(signedIn ? "type user nanny\ntype token s3cret\npress Return\nrelease Return\nwait 0.6" : "wait 0.6");
        Key("Space", 3);
        Key("Space");
    }

    /// <summary>A round with no spawner: the test brings the kids out.</summary>
    public static void Quiet(bool signedIn = false, params string[] data)
    {
        Level(signedIn, data);
        Find("kidSpawner").SetActive(false);
        Step("wait 3");
    }

    public static GameObject Find(string name) => Program.Find(name);
    public static T Find<T>(string name) where T : Component => Find(name).GetComponent<T>();
    public static nannyController Nanny => Find<nannyController>("Nanny");

    /// <summary>Brings a pooled kid out at x on the ground, as the spawner does.</summary>
    public static GameObject Kid(string name, float x)
    {
        GameObject kid = Find(name);
        kid.transform.parent = Find("kidsOnPlay").transform;
        kid.transform.position = new Vector3(x, -2.5f);
        kid.SetActive(true);
        return kid;
    }

    /// <summary>Brings the next pooled basic kids out beside the Nanny, where they cling at once.</summary>
    public static void OnTop(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Kid(Find("basicKids").transform.GetChild(0).name, 1);
        }
    }

    public static object Field(object target, string name) => Scenes.Field(target, name).GetValue(target);
    public static void Field(object target, string name, object value) => Scenes.Field(target, name).SetValue(target, value);

    public static int Count(string text, string line) => text.Split('\n').Count(l => l.Trim() == line);

    /// <summary>What the action printed.</summary>
    public static string Printed(Action action)
    {
        int from = Out.GetStringBuilder().Length;
        action();
        return Out.ToString().Substring(from);
    }
}
