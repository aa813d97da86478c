using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Controller;
using Steamworks;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the game from its first scene, as the host does, on a fresh data folder and home.</summary>
public sealed class Play
{
    public readonly List<string> Log = new List<string>();
    public readonly string Data, Home;

    public Play(bool desktop = true, bool? steam = null, string data = null, SystemLanguage language = SystemLanguage.English)
    {
        string root = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Data = data ?? Path.Combine(root, "data");
        Home = Path.Combine(root, "home");
        Directory.CreateDirectory(Path.Combine(Home, "Documents"));
        Environment.SetEnvironmentVariable("HOME", Home);
        Engine.DataPath = Data;
        Engine.Reset();
        SteamStandIn.Reset();
        SteamStandIn.Running = steam ?? desktop;
        Engine.Output = Log.Add;
        Engine.Language = language;
        Engine.Platform = desktop ? RuntimePlatform.LinuxPlayer : RuntimePlatform.Android;
        Scenes.IsDesktop = desktop;
        Scenes.Register();
        Engine.LoadScene("Splash");
    }

    public string Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
    public string Screen => Program.Screen();

    public void Run(float seconds) => Engine.Run(seconds);

    public void RunUntil(Func<bool> done, float maxSeconds, Action eachFrame = null)
    {
        double end = Engine.RealTime + maxSeconds;
        while (!done())
        {
            Assert.True(Engine.RealTime < end, "timed out; last lines:\n" + string.Join("\n", Log.TakeLast(15)));
            eachFrame?.Invoke();
            Engine.Step();
        }
    }

    public void WaitForScene(string name, float maxSeconds = 10) => RunUntil(() => Scene == name, maxSeconds);

    public void Key(KeyCode key, float after = 0.1f) { Engine.PressKey(key); Run(after); }

    /// <summary>From the title screen, any key: the game (tutorial) or the menu.</summary>
    public void ToTitleAndPress(string expected)
    {
        WaitForScene("Title Screen");
        Key(KeyCode.Space);
        WaitForScene(expected);
    }

    /// <summary>A save that has played the tutorial, so the title leads to the menu; steam runs before the title.</summary>
    public static Play AtMenu(bool desktop = true, string data = null, Action steam = null)
    {
        var play = new Play(desktop, data: data);
        steam?.Invoke();
        play.WaitForScene("Title Screen");
        SaveLoad.Instance.gameData.needsTutorialAtBeginning = false;
        play.ToTitleAndPress("Menu Screen");
        play.Run(0.3f);
        return play;
    }

    /// <summary>The levels folder as CustomLevelsInfo.LoadLevels builds it, created.</summary>
    public static string LevelsFolder()
    {
        var info = new GameObject("Levels Folder").AddComponent<CustomLevelsInfo>();
        info.StartLoadingLevels();
        var path = (string)typeof(CustomLevelsInfo).GetField("pathLevels", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(info);
        UnityEngine.Object.Destroy(info.gameObject);
        Directory.CreateDirectory(path);
        return path;
    }

    /// <summary>Menu or custom levels screen: moves to a screen with the straight shots.</summary>
    public void MoveTo(int screen)
    {
        int Current() => Menu_C.Instance != null ? Menu_C.Instance.currentScreen : CustomScreen.Instance.currentScreen;
        for (int i = 0; i < 25 && Current() != screen; i++) Shoot(Current() < screen ? "D" : "A", 0.4f);
        Assert.Equal(screen, Current());
    }

    /// <summary>Menu or custom levels screen: moves to a screen and shoots up to open it.</summary>
    public void Open(int screen, string expected)
    {
        Run(0.3f);
        MoveTo(screen);
        Shoot("W");
        WaitForScene(expected);
    }

    static readonly Dictionary<Enums.Direction, KeyCode[]> keys = new Dictionary<Enums.Direction, KeyCode[]>
    {
        { Enums.Direction.Left, new[] { KeyCode.LeftArrow } }, { Enums.Direction.Up, new[] { KeyCode.UpArrow } },
        { Enums.Direction.Right, new[] { KeyCode.RightArrow } }, { Enums.Direction.Down, new[] { KeyCode.DownArrow } },
        { Enums.Direction.LeftUp, new[] { KeyCode.A, KeyCode.W } }, { Enums.Direction.UpRight, new[] { KeyCode.D, KeyCode.W } },
        { Enums.Direction.RightDown, new[] { KeyCode.S, KeyCode.D } }, { Enums.Direction.DownLeft, new[] { KeyCode.A, KeyCode.S } },
    };

    float lastDiagonal = -1;

    /// <summary>A straight shot (W, A, S or D): the key on desktop, the touch pad on mobile.</summary>
    public void Shoot(string pad, float after = 0.1f)
    {
        if (Overlord.Instance.isDesktop) Engine.PressKey(Enum.Parse<KeyCode>(pad)); else Tap(pad);
        Run(after);
    }

    /// <summary>The host's tap: the touch pad's button (W, A, S or D), or the screen where no pad is shown.</summary>
    public static void Tap(string pad) => Program.Execute(new[] { "tap", pad });

    static Mover.Model[] Movers() => Engine.Objects.SelectMany(g => g.GetComponents<Mover.Model>())
        .Where(m => m.state == Enums.MoverState.OnScene && !m.isDead).OrderBy(m => m.transform.position.magnitude).ToArray();

    /// <summary>
    /// A player who shoots each bad guy with nobody nearer in its lane, and never a good guy. Two diagonals are
    /// 0.13 s apart, so a key of the last pair doesn't pair again.
    /// </summary>
    public void ShootEnemies()
    {
        if (!Overlord.Instance.isDesktop) { TapEnemies(); return; }
        Mover.Model[] movers = Movers();
        foreach (Mover.Model m in movers)
        {
            if (m.type != Enums.MoverType.Enemy || movers.TakeWhile(n => n != m).Any(n => n.direction == m.direction)) continue;
            KeyCode[] press = keys[m.direction];
            if (press.Length == 2 && Time.unscaledTime - lastDiagonal < 0.13f) return;
            if (press.Length == 2) lastDiagonal = Time.unscaledTime;
            foreach (KeyCode k in press) Engine.PressKey(k);
            return;
        }
    }

    void TapEnemies()
    {
        foreach (Mover.Model m in Engine.Objects.SelectMany(g => g.GetComponents<Mover.Model>()).ToList())
        {
            if (m.state != Enums.MoverState.OnScene || m.isDead || m.type != Enums.MoverType.Enemy) continue;
            if (Vector2.Distance(m.transform.position, Vector2.zero) > 9) continue;
            Tap("AWDS".Substring((int)m.direction, 1));
            return;
        }
    }
}
