/*
 * Drives the game from text: command-line flags set the device, Boot registers the scene builder
 * and loads the first scene, then each line of standard input is echoed and passed to Execute.
 * Execute splits the words and asks Command to find what they name. That lookup happens before
 * anything runs, so a bad word is reported and the game goes on. The action it returns then moves
 * the game, usually followed by one engine frame through Then. The loop ends when input runs out
 * or Application.HasQuit turns true.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's start: sets the device, loads "MainMenu" and reads commands from standard input,
/// one a line, echoing each and printing what the game prints.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        // Flags are read in order. "--screen 1280x720" sets width 1280 and height 720. The ++i
        // skips the size so it is not read as a flag, and a trailing "--screen" is ignored by the
        // i + 1 bound.
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--gyro") SystemInfo.supportsGyroscope = true;
            else if (args[i] == "--screen" && i + 1 < args.Length)
            {
                string[] size = args[++i].Split('x');
                UnityEngine.Screen.width = int.Parse(size[0]);
                UnityEngine.Screen.height = int.Parse(size[1]);
            }
        }
        Boot();
        string line;
        // ReadLine gives null at the end of input, which ends the loop and returns 0 even if the
        // game never quit.
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            if (!Execute(line)) break;
        }
        return 0;
    }

    /// <summary>Registers the scenes and loads the first one, as the player does at launch.</summary>
    public static void Boot()
    {
        // The builder is assigned before the first load; Scenes.Build turns "MainMenu" into
        // objects.
        EngineHost.SceneBuilder = Scenes.Build;
        Application.LoadLevel("MainMenu");
        // One second of engine time, the same step as "wait 1".
        EngineHost.Run(1f);
    }

    /// <summary>
    /// Runs one command; false once the game has quit. Only the start's own errors (a bad command,
    /// a missing object, a bad number) are answered; what the game's code throws ends the run.
    /// </summary>
    public static bool Execute(string line)
    {
        // Repeated spaces are dropped, so "wait   2" gives two words. A blank line gives none and
        // is skipped.
        string[] w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return true;
        Action run;
        // Only building the action is guarded. "wait" alone throws IndexOutOfRangeException, "wait
        // x" FormatException, and an unknown hold name KeyNotFoundException. Find and Call throw
        // ArgumentException.
        try
        {
            run = Command(w);
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is InvalidCastException || e is ArgumentException || e is System.Collections.Generic.KeyNotFoundException)
        {
            Console.WriteLine("Cannot do that: " + e.Message);
            return true;
        }
        // This runs outside the try, so an exception from game code reaches Main instead of being
        // answered.
        run();
        // Checked after the action, so "quit", or a button whose listener quits, ends the loop on
        // that same line.
        if (!Application.HasQuit) return true;
        Console.WriteLine("The game has quit.");
        return false;
    }

    /// <summary>Reads a command and finds what it names; the action it returns runs the game.</summary>
    static Action Command(string[] w)
    {
        switch (w[0])
        {
            // Not wrapped in Then, because Run advances the engine itself. The seconds are parsed
            // now, so a bad number is caught by Execute.
            case "wait": float seconds = Number(w[1]); return () => EngineHost.Run(seconds);
            // The key name ignores case, so "key escape" gives KeyCode.Escape.
            case "key": var key = (KeyCode)Enum.Parse(typeof(KeyCode), w[1], true); return Then(() => EngineHost.PressKey(key));
            case "click": return Then(Click(w[1]));
            // Holds has entries only in round scenes, so "press ShootBtn" in the main menu is
            // reported as an error.
            case "press": return Then(Scenes.Holds[w[1]].down);
            case "release": return Then(Scenes.Holds[w[1]].up);
            case "set": return Then(Set(w[1], Number(w[2])));
            case "call": return Then(Call(w[1], w[2], w.Skip(3).ToArray()));
            case "touch": return Touch(new Vector2(Number(w[1]), Number(w[2])), "OnPress", true);
            case "drag": return Touch(new Vector2(Number(w[1]), Number(w[2])), "OnDrag", null);
            case "untouch": return Touch(Vector2.zero, "OnPress", false);
            // Euler angles in degrees, x, y, then z.
            case "gyro": var attitude = Quaternion.Euler(Number(w[1]), Number(w[2]), Number(w[3])); return Then(() => Input.gyro.attitude = attitude);
            case "show": return Show;
            case "quit": return Application.Quit;
            default: return () => Console.WriteLine("Unknown command; try wait, key, click, press, release, set, call, touch, drag, untouch, gyro, show or quit.");
        }
    }

    /// <summary>The action, then one frame.</summary>
    static Action Then(Action action) { return () => { action(); EngineHost.Frame(); }; }

    /// <summary>
    /// Invariant culture, so "0.5" parses the same under any system locale.
    /// </summary>
    static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    static GameObject Find(string name)
    {
        // GameObject.Find sees only active objects, so the scenes' inactive templates cannot be
        // named.
        GameObject g = GameObject.Find(name);
        if (g == null) throw new ArgumentException("no active object named " + name);
        return g;
    }

    /// <summary>A click reaches a button that is interactable and not behind a group that blocks it.</summary>
    static Action Click(string name)
    {
        GameObject g = Find(name);
        Button button = g.GetComponent<Button>();
        if (button == null) throw new ArgumentException(name + " is not a button");
        UISystem ui = UnityEngine.Object.FindObjectOfType<UISystem>();
        // Blocked if any CanvasGroup from the button up to the first group that ignores its
        // parents has blocksRaycasts off, or if the black transition object is active. An area's
        // Unlock button has its own ignoring group, so its area's group cannot block it.
        bool blocked = g.GetComponentsInParentGroups().Any(c => !c.blocksRaycasts) || (ui != null && ui.TransitionSpriteBlack.gameObject.activeSelf);
        if (!button.interactable || blocked) return () => Console.WriteLine(name + " does not respond.");
        // Runs every listener the scene added. ShootBtn has none and is driven by press and
        // release instead.
        return button.onClick.Invoke;
    }

    /// <summary>A player moves a slider only while it is interactable, and an NGUI bar always.</summary>
    static Action Set(string name, float value)
    {
        GameObject g = Find(name);
        // The bar is tested first and has no interactable check, so an object with both components
        // is set as a bar.
        UIProgressBar bar = g.GetComponent<UIProgressBar>();
        if (bar != null) return () => bar.value = value;
        Slider slider = g.GetComponent<Slider>();
        if (slider == null) throw new ArgumentException(name + " is not a slider");
        if (!slider.interactable) return () => Console.WriteLine(name + " does not respond.");
        return () => slider.value = value;
    }

    /// <summary>
    /// With no groups in the chain, All is true, so objects outside any CanvasGroup always count as
    /// visible.
    /// </summary>
    static bool Visible(GameObject g) { return g.GetComponentsInParentGroups().All(c => c.alpha > 0.01f); }

    /// <summary>
    /// Collects CanvasGroups from the object up through its parents. It stops after the level whose
    /// group sets ignoreParentGroups; that group is kept, but nothing above it.
    /// </summary>
    static CanvasGroup[] GetComponentsInParentGroups(this GameObject g)
    {
        var groups = new System.Collections.Generic.List<CanvasGroup>();
        for (Transform t = g.transform; t != null; t = t.parent)
        {
            groups.AddRange(t.GetComponents<CanvasGroup>());
            if (groups.Any(c => c.ignoreParentGroups)) break;
        }
        return groups.ToArray();
    }

    static Action Call(string objectName, string method, string[] args)
    {
        foreach (MonoBehaviour mb in Find(objectName).GetComponents<MonoBehaviour>())
        {
            // Takes the first method of that name with at least as many words as required
            // parameters and no more words than parameters. M(int a, int b = 0) fits one or two
            // words. Components are tried in order.
            MethodInfo m = mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(x => x.Name == method && x.GetParameters().Count(p => !p.IsOptional) <= args.Length && x.GetParameters().Length >= args.Length);
            if (m == null) continue;
            ParameterInfo[] ps = m.GetParameters();
            // Each word is converted to its parameter's type, so "3" becomes int 3. Parameters
            // past the words take their defaults.
            object[] values = ps.Select((p, i) => i < args.Length ? Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture) : p.DefaultValue).ToArray();
            // DoNotWrapExceptions lets a game exception reach Main as itself rather than inside
            // TargetInvocationException.
            return () => m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, values, null);
        }
        throw new ArgumentException(objectName + " has no method " + method + " taking " + args.Length + " arguments");
    }

    /// <summary>NGUI's touch on the joystick: the position in screen pixels, then the message.</summary>
    static Action Touch(Vector2 value, string message, object arg)
    {
        TouchJoystick joystick = UnityEngine.Object.FindObjectOfType<TouchJoystick>();
        if (joystick == null) throw new ArgumentException("no joystick in this scene");
        return Then(() =>
        {
            // Only a press moves the touch position. Untouch keeps the last one, and drag sends
            // the position as the argument.
            if (message == "OnPress" && (bool)arg) UICamera.currentTouch.pos = value;
            joystick.SendMessage(message, message == "OnDrag" ? value : arg);
        });
    }

    /// <summary>The renderer's stand-in: the active screen, its texts, widgets and the targets.</summary>
    public static void Show()
    {
        UISystem ui = UnityEngine.Object.FindObjectOfType<UISystem>();
        // Each active screen with its index in ui.screens, e.g. "0 GameScreen"; "none" without a
        // UISystem.
        string screens = ui == null ? "none" : string.Join(", ", ui.screens.Select((s, i) => s.gameObject.activeSelf ? i + " " + s.name : null).Where(s => s != null));
        Console.WriteLine("Scene " + Application.loadedLevelName + ", screen " + screens + ", time scale " + Time.timeScale.ToString("0.00", CultureInfo.InvariantCulture)
            + ", volume " + AudioListener.volume.ToString("0.00", CultureInfo.InvariantCulture) + (AdMob.Instance.BannerShown ? ", banner shown" : "") + (Camera.main != null ? ", field of view " + Camera.main.fieldOfView.ToString("0.0", CultureInfo.InvariantCulture) : ""));
        var visible = EngineHost.AllObjects.Where(g => g.activeInHierarchy && Visible(g)).ToList();
        Console.WriteLine("  buttons: " + string.Join(" ", visible.Where(g => g.GetComponent<Button>() != null)
            .Select(g => g.name + (g.GetComponent<Button>().interactable ? "" : "(off)"))));
        foreach (GameObject g in visible)
        {
            Text text = g.GetComponent<Text>();
            if (text != null && text.text != "") Console.WriteLine("  " + g.name + ": " + text.text + (text.color != Color.white ? " " + text.color : ""));
            Slider slider = g.GetComponent<Slider>();
            if (slider != null) Console.WriteLine("  " + g.name + (slider.interactable ? "" : "(off)") + ": " + slider.value.ToString("0.00", CultureInfo.InvariantCulture));
            UIProgressBar bar = g.GetComponent<UIProgressBar>();
            if (bar != null) Console.WriteLine("  " + g.name + ": " + bar.value.ToString("0.00", CultureInfo.InvariantCulture));
            Image image = g.GetComponent<Image>();
            // Prints the parent's name, e.g. "Level3 is locked" while that level's Lock is active
            // and visible.
            if (image != null && g.name == "Lock") Console.WriteLine("  " + g.transform.parent.name + " is locked");
            // Child sprite x positions from left to right, with "*" on any sprite that is not
            // white.
            if (g.GetComponent<UIStars>() != null || g.GetComponent<UIDots>() != null)
                Console.WriteLine("  " + g.name + ": " + string.Join(" ", g.GetComponentsInChildren<UISprite>().OrderBy(s => s.transform.localPosition.x)
                    .Select(s => s.transform.localPosition.x + (s.color == Color.white ? "" : "*"))));
            UIAtlas atlas = g.GetComponent<UIAtlas>();
            if (atlas != null && atlas.replacement != null) Console.WriteLine("  " + g.name + " uses " + atlas.replacement.name);
            UIFont font = g.GetComponent<UIFont>();
            if (font != null && font.replacement != null) Console.WriteLine("  " + g.name + " uses " + font.replacement.name);
            if (g.GetComponent<Projectile>() != null) Console.WriteLine("  arrow at " + g.transform.position);
            Enemy enemy = g.GetComponent<Enemy>();
            // Down wins over ready; a target that is neither prints "waiting".
            if (enemy != null) Console.WriteLine("  target " + g.name + " at " + g.transform.position + (enemy.isShotDown ? " down" : enemy.isReady ? " standing" : " waiting"));
        }
    }
}
