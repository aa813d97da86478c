// The start: runs the game from Splash on the engine stand-in, driven by timed commands from a file or standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    const string Usage = @"usage: dotnet run --project host -- [options] [script]
  --mobile             play as the phone build (touch pad, no Steam); the default is the desktop build
  --no-steam           desktop without the Steam client running
  --language NAME      the system language and Steam's game language (English, Spanish, French, Chinese, ...)
  --data DIR           where the save and the settings are kept (default ./game-data)
  --workshop-example   run the Steam workshop example and stop
The commands come from the script file, or standard input without one.
Commands, one a line: TIME COMMAND, TIME in seconds from the start or +SECONDS after the previous command:
  key NAME   press a key by its KeyCode name (LeftArrow, W, Space, Escape, Alpha1, P, ...)
  stick X Y  hold the gamepad stick at X,Y (-1..1); 'stick 0 0' lets it go
  tap PAD    tap the touch pad's W, A, S or D button (mobile); with no pad shown, the screen
  screen     print the scene, the texts shown and the sprites shown
  quit       stop";

    public static int Main(string[] args)
    {
        // steam starts true, so the desktop build expects the Steam client unless --mobile or
        // --no-steam clears it.
        bool steam = true, workshop = false;
        string script = null;
        // Resolved to a full path once at start, so later changes of the working directory do not
        // move the save and settings; --data replaces it.
        Engine.DataPath = Path.GetFullPath("game-data");
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                // --mobile turns Steam off as well, so a --no-steam next to it changes nothing.
                case "--mobile": Scenes.IsDesktop = false; steam = false; Engine.Platform = RuntimePlatform.Android; break;
                case "--no-steam": steam = false; break;
                case "--language":
                    // Enum.Parse ignores case here, so "spanish" and "Spanish" both work; a name
                    // the enum lacks throws. args[++i] consumes the next argument as the value.
                    Engine.Language = Enum.Parse<SystemLanguage>(args[++i], true);
                    // Steam's game language follows the system language only when --language is
                    // given.
                    SteamStandIn.GameLanguage = SteamLanguage(Engine.Language);
                    break;
                case "--data": Engine.DataPath = Path.GetFullPath(args[++i]); break;
                case "--workshop-example": workshop = true; break;
                default:
                    // An unknown option or a second script name prints the usage and exits with 2.
                    if (args[i].StartsWith("-") || script != null) { Console.Error.WriteLine(Usage); return 2; }
                    script = args[i];
                    break;
            }
        }
        // Written after every option is read, so --mobile and --no-steam take effect in any order.
        SteamStandIn.Running = steam;
        // The workshop example runs on its own: no scene is loaded and no command is read.
        if (workshop) return WorkshopExample.Run();

        TextReader input = script == null ? Console.In : new StreamReader(script);
        Play(ReadCommands(input));
        return 0;
    }

    /// <summary>Steam's name for a language: its English name in lower case, but for Chinese and Portuguese.</summary>
    static string SteamLanguage(SystemLanguage language)
    {
        switch (language)
        {
            case SystemLanguage.Chinese: case SystemLanguage.ChineseSimplified: return "schinese";
            case SystemLanguage.ChineseTraditional: return "tchinese";
            case SystemLanguage.Portuguese: return "brazilian";
            default: return language.ToString().ToLowerInvariant();
        }
    }

    /// <summary>
    /// Turns each line into an absolute time and the remaining words. For example "2 key W" then
    /// "+0.5 key A" gives (2, key W) and (2.5, key A).
    /// </summary>
    public static List<(double at, string[] words)> ReadCommands(TextReader input)
    {
        var commands = new List<(double, string[])>();
        double last = 0;
        string line;
        while ((line = input.ReadLine()) != null)
        {
            string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            // Blank lines, one-word lines and lines whose first word starts with # are skipped,
            // and they do not move the time that + counts from.
            if (words.Length < 2 || words[0].StartsWith("#")) continue;
            // The invariant culture keeps "0.5" meaning half a second on any locale; a first word
            // that is not a number throws FormatException.
            double t = double.Parse(words[0].TrimStart('+'), CultureInfo.InvariantCulture);
            // A + time counts from the previous kept command, and from 0 before any, so a first
            // line "+1 quit" runs at 1.
            last = words[0].StartsWith("+") ? last + t : t;
            commands.Add((last, words.Skip(1).ToArray()));
        }
        return commands;
    }

    /// <summary>Starts at Splash and runs the frames, carrying out each command on its frame.</summary>
    public static void Play(List<(double at, string[] words)> commands)
    {
        Scenes.Register();
        Engine.LoadScene("Splash");
        // OrderBy is stable, so commands with the same time run in file order, and an absolute
        // time earlier than the one before it runs first.
        foreach (var (at, words) in commands.OrderBy(c => c.at))
        {
            while (Engine.RealTime + Engine.FrameTime / 2 < at && !Engine.QuitRequested) Engine.Step();
            // Once the game asks to quit, or after a quit command, no further frame is stepped and
            // the remaining commands are dropped.
            if (Engine.QuitRequested || !Execute(words)) break;
        }
    }

    /// <summary>
    /// Returns false only for quit. key, stick and tap read their arguments from w[1] and w[2]
    /// without checking the count.
    /// </summary>
    public static bool Execute(string[] w)
    {
        switch (w[0])
        {
            case "key": Engine.PressKey(Enum.Parse<KeyCode>(w[1], true)); break;
            case "stick":
                Engine.SetAxis("Horizontal", float.Parse(w[1], CultureInfo.InvariantCulture));
                Engine.SetAxis("Vertical", float.Parse(w[2], CultureInfo.InvariantCulture));
                break;
            case "tap":
                // The tag and the dpad layer together pick the button that PlayerAndInput built,
                // so "tap w" finds the same button as "tap W".
                GameObject pad = GameObject.FindGameObjectsWithTag(w[1].ToUpperInvariant()).FirstOrDefault(g => g.layer == LayerMask.NameToLayer("dpad"));
                // Where no pad button is shown, the tap lands in the middle of the screen.
                Engine.Tap(pad == null ? new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f) : (Vector2)Camera.main.WorldToScreenPoint(pad.transform.position));
                break;
            // The report goes out through Debug.Log, the same channel as the game's own log lines.
            case "screen": Debug.Log(Screen()); break;
            case "quit": return false;
            // An unknown command is logged and skipped, and play goes on.
            default: Debug.Log("unknown command: " + string.Join(" ", w)); break;
        }
        return true;
    }

    /// <summary>The screen as a player would see it: the scene, the texts shown and the sprites shown.</summary>
    public static string Screen()
    {
        var lines = new List<string> { "scene: " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name };
        // ToList enumerates a snapshot, so the report does not walk Engine.Objects itself while it
        // reads components.
        foreach (GameObject g in Engine.Objects.ToList())
        {
            // Inactive objects are left out. So are disabled components, components with an alpha
            // of 0.01 or less, and components with no text or sprite. The report keeps only what a
            // player would see.
            if (!g.activeInHierarchy) continue;
            foreach (Text t in g.GetComponents<Text>())
                if (t.enabled && t.color.a > 0.01f && !string.IsNullOrEmpty(t.text)) lines.Add("  text " + g.name + ": " + t.text.Replace("\n", " / "));
            foreach (Image i in g.GetComponents<Image>())
                if (i.enabled && i.color.a > 0.01f && i.sprite != null) lines.Add("  image " + g.name + ": " + i.sprite.name);
            foreach (SpriteRenderer r in g.GetComponents<SpriteRenderer>())
                if (r.enabled && r.color.a > 0.01f && r.sprite != null && InView(g.transform.position)) lines.Add("  sprite " + g.name + ": " + r.sprite.name);
        }
        return string.Join("\n", lines);
    }

    /// <summary>
    /// Projects the point to screen pixels and keeps it if it lies within 0..width and 0..height,
    /// edges included; a mover parked at x -1500 falls outside.
    /// </summary>
    static bool InView(Vector3 p)
    {
        Camera cam = Camera.main;
        // With no main camera nothing can be ruled out, so every sprite counts as shown.
        if (cam == null) return true;
        Vector3 s = cam.WorldToScreenPoint(p);
        return s.x >= 0 && s.x <= UnityEngine.Screen.width && s.y >= 0 && s.y <= UnityEngine.Screen.height;
    }
}
