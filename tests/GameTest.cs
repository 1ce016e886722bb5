using System;
using System.IO;
using System.Reflection;
using GooglePlayGames;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game afresh, as a new launch on a new device with no save, and drives it
/// through the start's commands.
/// </summary>
public abstract class GameTest : IDisposable
{
    readonly string dataDir = Path.Combine(Path.GetTempPath(), "archery-test-" + Guid.NewGuid().ToString("N"));
    readonly TextWriter console = Console.Out;

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
        Relaunch();
    }

    /// <summary>Quits and starts the game again; what was saved stays.</summary>
    protected void Relaunch(Action device = null)
    {
        EngineHost.Reset();
        Static(typeof(Player), "instance", null);
        Static(typeof(GooglePlayServicesWrapper), "instance", null);
        Static(typeof(PlayGamesPlatform), "instance", null);
        Static(typeof(UISystem), "nextSceneStartingScreenId", -1);
        AdMob.Instance = new AdMob();
        UnityEngine.Random.InitState(7);
        device?.Invoke();
        Program.Boot();
    }

    static void Static(Type type, string field, object value)
    {
        type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, value);
    }

    /// <summary>Runs the commands as typed at the start and returns what was printed.</summary>
    protected static string Do(params string[] commands)
    {
        var output = new StringWriter();
        TextWriter old = Console.Out;
        Console.SetOut(output);
        try
        {
            foreach (string c in commands) Program.Execute(c);
        }
        finally
        {
            Console.SetOut(old);
        }
        return output.ToString();
    }

    protected static string Show() { return Do("show"); }

    protected static string RepoRoot
    {
        get
        {
            string dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "README.md"))) dir = Path.GetDirectoryName(dir);
            return dir;
        }
    }

    protected static T Find<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }

    /// <summary>From the main menu into level id (0-based), past its tutorial.</summary>
    protected static void PlayLevel(int id)
    {
        Do("click PlayBtn", "wait 1", "click Area" + (id / 10 + 1), "wait 1", "click Level" + (id % 10 + 1), "wait 2", "click ContinueBtn", "wait 1");
    }

    /// <summary>Into a level "Lnn" or challenge "Cnn" as its button does, past the tutorial.</summary>
    protected static void Enter(string scene)
    {
        int id = int.Parse(scene.Substring(1));
        if (scene[0] == 'L') GameManager.Instance.LoadLevel(0, id);
        else GameManager.Instance.LoadChallenge(0, id);
        UISystem.Instance.SwitchToScene(scene);
        Do("wait 2", "click ContinueBtn", "wait 1");
    }

    /// <summary>Turns the view 45 degrees to the right, away from every target.</summary>
    protected static void AimAway() { Do("touch 640 360", "drag 640 0", "wait 0.3", "untouch"); }

    /// <summary>Turns away from every target and shoots the round's arrows into nothing.</summary>
    protected static string MissEveryArrow()
    {
        AimAway();
        string printed = "";
        for (int i = 0; i < Player.ROUND_AMMO; i++) printed += Shoot(0.6f, 1.6f);
        return printed;
    }

    /// <summary>Holds Shoot for the given seconds and lets go, then waits for the arrow.</summary>
    protected static string Shoot(float hold = 2f, float after = 1f)
    {
        return Do("press ShootBtn", "wait " + hold, "release ShootBtn", "wait " + after);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        EngineHost.Reset();
        if (Directory.Exists(dataDir)) Directory.Delete(dataDir, true);
    }
}
