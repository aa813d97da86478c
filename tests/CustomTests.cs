/*
 * Drives the custom levels screen, the level recorder and the WAV reader end to end through the
 * Play harness, checking rendered screen text, log lines, save data and achievements. Each test
 * starts from a save past the tutorial. AtCustom lets the test write level JSON and .ogg files
 * into the levels folder before the screen opens, so the strip lists them. OpenLevel and
 * StartRecorder then enter a game, and Push and Watch steer and observe it frame by frame. The
 * recorder tests parse the autolevel.json it writes, and Entries reduces each pattern to "type
 * value" strings for comparison.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using Controller;
using UnityEngine;
using Xunit;

public class CustomTests
{
    /// <summary>
    /// Full path of SongN.ogg in the Resources/Music folder beside the test binary; tests copy
    /// these files next to level files and into the editor folder, or link them by URL.
    /// </summary>
    static string Music(int n) => Path.Combine(AppContext.BaseDirectory, "Resources", "Music", "Song" + n + ".ogg");

    /// <summary>A save past the tutorial, at the custom levels screen; fill writes the levels folder.</summary>
    static Play AtCustom(Action<string> fill)
    {
        var play = Play.AtMenu();
        // The files must exist before the screen opens, because the strip is filled from the
        // folder when the Custom Levels Screen loads.
        fill(Play.LevelsFolder());
        play.Open(7, "Custom Levels Screen");
        play.Run(0.3f);
        return play;
    }

    /// <summary>Browses to the level file named name (the folder's order is the file system's) and plays it.</summary>
    static void OpenLevel(Play play, string name)
    {
        // The strip puts the editor at screen -1, the tutorial at 0 and custom level i at screen i
        // + 1, so the third file found (i = 2) is screen 3. Only the first 20 slots are searched,
        // and First throws if the name is not among them, which fails the test early.
        play.MoveTo(1 + Enumerable.Range(0, 20).First(i => CustomLevelsInfo.instance.GetCustomLevelName(i) == name));
        play.Key(KeyCode.UpArrow);
        play.WaitForScene("Game Screen");
    }

    /// <summary>The editor's song, then the editor screen's up arrow; returns the recording's path.</summary>
    static string StartRecorder(Play play)
    {
        string editor = Overlord.Instance.customEditorPath;
        Directory.CreateDirectory(editor);
        // File.Copy throws if song.ogg is already there, so a test enters the recorder only once.
        File.Copy(Music(4), Path.Combine(editor, "song.ogg"));
        // Screen -1 is the editor slot, left of the tutorial.
        play.MoveTo(-1);
        play.Key(KeyCode.UpArrow);
        play.WaitForScene("Game Screen");
        play.Run(0.5f);
        return Path.Combine(editor, "autolevel.json");
    }

    /// <summary>Pushes the stick and lets go; returns the song position at the push.</summary>
    static float Push(Play play, float x, float y)
    {
        // The position is read before the axes move, so it can be compared with the time the
        // recorder writes for this push.
        float at = Game_C.Instance.songPosition;
        Engine.SetAxis("Horizontal", x); Engine.SetAxis("Vertical", y);
        play.Run(0.1f);
        // The stick is held for 0.1 s and then released for 0.2 s, so the next Push counts as a
        // separate push.
        Engine.SetAxis("Horizontal", 0); Engine.SetAxis("Vertical", 0);
        play.Run(0.2f);
        return at;
    }

    /// <summary>Each frame: notes the side of every bad or good guy that comes on, and shoots the bad ones.</summary>
    static Action Watch(Play play, List<Enums.Direction> sides, bool shoot = true)
    {
        // Movers currently on screen are kept here, so each appearance adds its side once. A mover
        // is removed when it dies or leaves, so a later reappearance is counted again.
        var on = new HashSet<Mover.Model>();
        return () =>
        {
            foreach (Mover.Model m in Engine.Objects.SelectMany(g => g.GetComponents<Mover.Model>()).ToList())
            {
                if (m.state == Enums.MoverState.OnScene && !m.isDead) { if (on.Add(m)) sides.Add(m.direction); }
                else on.Remove(m);
            }
            if (shoot) play.ShootEnemies();
        };
    }

    /// <summary>
    /// True only when the lookup succeeds and the achievement is set.
    /// </summary>
    static bool Achieved(string id) => Steamworks.SteamUserStats.GetAchievement(id, out bool done) && done;

    /// <summary>A pattern's entries as "type value", e.g. "enemy L", "blinking 1", "none".</summary>
    static string[] Entries(JsonElement level, string pattern) => level.GetProperty(pattern).EnumerateArray()
        .Select(e => string.Join(" ", e.EnumerateArray().Skip(1).Take(2).Select(v => v.ToString()))).ToArray();

    [Fact]
    public void ALevelPlaysWithTheSongBesideItAndItsWinIsKeptUnderItsScreen()
    {
        // The level and its song share a base name, so the game pairs them. The long name checks
        // that it is cut on screen.
        var play = AtCustom(dir =>
        {
            File.Copy(Path.Combine(AppContext.BaseDirectory, "Resources", "Levels", "level-2.json"), Path.Combine(dir, "Two with a rather long name.json"));
            File.Copy(Music(2), Path.Combine(dir, "Two with a rather long name.ogg"));
        });
        Assert.Contains("text Level Name: tutorial", play.Screen);
        play.Key(KeyCode.RightArrow, 0.4f);
        string screen = play.Screen;
        // "Two with a rather lo" is the first 20 characters. The appended newline makes the check
        // pass only if the name line ends there, even when it is the last line of the screen text.
        Assert.Contains("text Level Name: Two with a rather lo\n", screen + "\n");
        // With one custom level, screen 1 is the last, so no right arrow is drawn.
        Assert.DoesNotContain("Right Arrow", screen);
        Assert.Contains("sprite Wall: spr_walls_left_top_bot", screen);

        play.Key(KeyCode.UpArrow);
        play.WaitForScene("Game Screen");
        play.Run(0.1f);
        // This achievement is expected as soon as a custom level starts, before it is won.
        Assert.True(Achieved("ACH_PLAYED_CUSTOM_LEVEL"));
        var sides = new List<Enums.Direction>();
        play.RunUntil(() => Game_C.Instance.hasWon, 70, Watch(play, sides));
        // With no songURL, the clip is the .ogg beside the level and takes the file's base name.
        Assert.Equal("Two with a rather long name", Game_C.Instance.compAudio.clip.name);
        Assert.Equal(new[] { Enums.Direction.Left, Enums.Direction.Up, Enums.Direction.Right }, sides.Take(3));
        Assert.False(Game_C.Instance.hasLost);
        Assert.True(Achieved("ACH_COMPLETED_CUSTOM_LEVEL"));
        Assert.True(SaveLoad.Instance.GetCompletedStatusFromCustomLevel(1));
        // Rank 3 is the top rank, drawn as the A+ Done sprite checked below.
        Assert.Equal(3, SaveLoad.Instance.GetRank(1, true));
        // A custom win must add only custom entries to the save, never an original level.
        Assert.DoesNotContain(SaveLoad.Instance.gameData.levels, l => !l.isCustom);

        play.WaitForScene("Custom Levels Screen", 20);
        play.Run(0.3f);
        Assert.Equal(1, CustomScreen.Instance.currentScreen);
        Assert.Contains("sprite Done: spr_done_a_plus", play.Screen);
        Assert.DoesNotContain("Right Arrow", play.Screen);
        play.Key(KeyCode.DownArrow);
        play.WaitForScene("Menu Screen");
        play.Run(0.3f);
        Assert.Contains("text Stats Level: custom levels played 1 times", play.Screen);
    }

    [Fact]
    public void TheStripHoldsTwentyLevelsBetweenTheEditorAndTheGuideOpensItsLink()
    {
        // A fresh save with no custom files shows the tutorial with nothing to its right.
        var empty = Play.AtMenu();
        empty.Open(7, "Custom Levels Screen");
        empty.Run(0.3f);
        Assert.Contains("text Level Name: tutorial", empty.Screen);
        Assert.DoesNotContain("Right Arrow", empty.Screen);

        var play = AtCustom(dir =>
        {
            // Twenty-one empty level files are written, one more than the strip holds. The
            // two-digit names keep them distinct.
            for (int i = 1; i <= 21; i++) File.WriteAllText(Path.Combine(dir, "level " + i.ToString("00") + ".json"), "{}");
        });
        var names = new HashSet<string>();
        // Right arrow is pressed until the arrow disappears; the cap of 25 keeps the loop finite
        // if the strip never ends.
        for (int i = 0; i < 25 && play.Screen.Contains("Right Arrow"); i++)
        {
            play.Key(KeyCode.RightArrow, 0.4f);
            names.Add(CustomScreen.Instance.levelName.text);
        }
        // The strip stops at screen 20 and shows 20 distinct level names, so the 21st file is
        // never reached.
        Assert.Equal(20, CustomScreen.Instance.currentScreen);
        Assert.Equal(20, names.Count(n => n.StartsWith("level ")));
        Assert.Contains("sprite Wall: spr_walls_left_top_bot", play.Screen);

        for (int i = 0; i < 25 && play.Screen.Contains("Left Arrow"); i++) play.Key(KeyCode.LeftArrow, 0.4f);
        Assert.Equal(-1, CustomScreen.Instance.currentScreen);
        Assert.Contains("text Level Name: editor", play.Screen);
        play.Key(KeyCode.RightArrow, 0.4f);
        Assert.Contains("text Level Name: tutorial", play.Screen);
        // Up on the tutorial screen is expected to open a web link, seen here only as an OpenURL
        // log line, and to stay on the custom screen.
        play.Key(KeyCode.UpArrow, 0.5f);
        Assert.Contains(play.Log, l => l.Contains("OpenURL http"));
        Assert.Equal("Custom Levels Screen", play.Scene);
        play.Key(KeyCode.DownArrow);
        play.WaitForScene("Menu Screen");
        play.Run(0.3f);
        Assert.Equal(7, Menu_C.Instance.currentScreen);
    }

    [Fact]
    public void ALevelsSongUrlStartsAtSongStartAndLevelsWithoutSongOrWithMp3DoNot()
    {
        // TrimStart strips any leading slash from the path, so the URL always has exactly three
        // slashes after "file:".
        string url = "file:///" + Music(3).TrimStart('/');
        var play = AtCustom(dir =>
        {
            File.WriteAllText(Path.Combine(dir, "url.json"), "{\"rankC\":1,\"songURL\":\"" + url + "\",\"isMP3\":false,\"songStart\":10," +
                "\"1\":[[5,\"enemy\",\"R\",50],[11,\"enemy\",\"U\",50],[40,\"none\"]]}");
            // A differently named song also sits beside url.json. The clip name checked below
            // shows that songURL wins over it.
            File.Copy(Music(2), Path.Combine(dir, "url.ogg"));
            File.WriteAllText(Path.Combine(dir, "nosong.json"), "{\"1\":[[1,\"enemy\",\"L\",50],[2,\"none\"]]}");
            File.WriteAllText(Path.Combine(dir, "mp3.json"), "{\"songURL\":\"" + url + "\",\"isMP3\":true,\"1\":[[1,\"enemy\",\"L\",50],[2,\"none\"]]}");
        });
        OpenLevel(play, "url");
        int urlScreen = Overlord.Instance.currentCustomLevel;
        play.Run(0.1f);
        Assert.Equal("Song3", Game_C.Instance.compAudio.clip.name);
        // songStart 10 sets where playback begins, so the clip is expected between 10 and 10.5 s.
        Assert.InRange(Game_C.Instance.compAudio.time, 10f, 10.5f);
        var sides = new List<Enums.Direction>();
        play.RunUntil(() => Game_C.Instance.hasLost, 10, Watch(play, sides, false));
        // Only the U enemy timed at 11 comes on; the R enemy at 5, before songStart 10, is
        // expected not to. Watch is built without shooting, so the U enemy ends the run.
        Assert.Equal(new[] { Enums.Direction.Up }, sides);
        float lost = Game_C.Instance.timer;
        // A lost custom run stores its timer as that custom level's best time.
        Assert.Equal(lost, SaveLoad.Instance.GetBestTime(urlScreen, true));
        play.Run(1.5f);
        play.Key(KeyCode.RightArrow, 0.5f);
        // A retry starts the song again from songStart, not from 0.
        Assert.InRange(Game_C.Instance.compAudio.time, 10f, 10.7f);
        play.RunUntil(() => Game_C.Instance.hasLost, 10);
        play.Run(1.5f);
        play.Key(KeyCode.LeftArrow);
        play.WaitForScene("Menu Screen");
        play.Open(7, "Custom Levels Screen");
        play.Run(0.3f);
        // The custom screen shows the stored best time with the "00.0" format.
        Assert.Contains("text Timer: " + SaveLoad.Instance.GetBestTime(urlScreen, true).ToString("00.0"), play.Screen);

        OpenLevel(play, "nosong");
        play.Run(0.5f);
        // A level with neither songURL nor a matching .ogg shows this label, leaves the clip null
        // and, as checked next, goes back to the custom screen within 3 s.
        Assert.Contains("text No Song Found: no song found", play.Screen);
        Assert.Null(Game_C.Instance.compAudio.clip);
        play.WaitForScene("Custom Levels Screen", 3);
        play.Run(0.3f);

        OpenLevel(play, "mp3");
        play.Run(0.5f);
        // isMP3 true is expected to fail with an error log naming NAudio and to leave no clip.
        Assert.Contains(play.Log, l => l.Contains("ERROR") && l.Contains("NAudio"));
        Assert.Null(Game_C.Instance.compAudio.clip);
    }

    [Fact]
    public void TheRecorderWritesPushesPatternsAndEffectsAndEscapeThrowsItAway()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        // A German culture writes a decimal comma, so any number the recorder formatted with the
        // current culture would break the JSON parse below. The finally block restores the culture
        // for later tests.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try { RecordAndThrowAway(); }
        finally { CultureInfo.CurrentCulture = culture; }
    }

    static void RecordAndThrowAway()
    {
        var play = AtCustom(dir => { });
        string screen = play.Screen;
        Assert.DoesNotContain("Right Arrow", screen);
        Assert.Contains("sprite Wall: spr_walls_left_top_bot", screen);

        string file = StartRecorder(play);
        Assert.Contains("text Streak Number Label: REC", play.Screen);
        Assert.Equal("song", Game_C.Instance.compAudio.clip.name);
        Assert.True(Game_C.Instance.compAudio.isPlaying);
        float left = Push(play, -1, 0);
        Push(play, 0, 1);
        // Space closes pattern "1" with a "none" entry and starts pattern "2".
        play.Key(KeyCode.Space, 0.3f);
        Push(play, 1, 0);
        float blink = Game_C.Instance.songPosition;
        // Keys 1 to 4 produce the five effect entries between "enemy R" and "enemy LU" in pattern
        // "2".
        play.Key(KeyCode.Alpha1, 0.3f);
        play.Key(KeyCode.Alpha2, 0.3f);
        play.Key(KeyCode.Alpha3, 0.5f);
        play.Key(KeyCode.Alpha4, 0.5f);
        screen = play.Screen;
        Assert.Contains("sprite Blinking Layer: spr_blinking_layer", screen);
        Assert.Contains("sprite Split Background: spr_bg_", screen);
        Assert.True(Game_C.Instance.areWallsRotated);
        Assert.Contains("sprite White Area: spr_white_area_rotated", screen);
        // A diagonal push records both sides, here "enemy LU".
        Push(play, -1, 1);
        play.Key(KeyCode.Alpha1, 0.3f);
        // Pressing 1 again turns blinking off and records "blinking 0".
        Assert.DoesNotContain("Blinking Layer", play.Screen);

        // The recording is still open, so the test appends a closing "none" entry and brackets to
        // make it parse. The last "none" read below is this appended one.
        JsonElement level = JsonDocument.Parse(File.ReadAllText(file) + "[64, \"none\"]]}").RootElement;
        // Entries drops each entry's time and anything after its second item, so
        // [5,"enemy","R",50] reads "enemy R" and [40,"none"] reads "none".
        Assert.Equal(new[] { "enemy L", "enemy U", "none" }, Entries(level, "1"));
        Assert.Equal(new[] { "enemy R", "blinking 1", "split 1", "rotation 1", "whitearea 1", "whiteplayer 1", "enemy LU", "blinking 0", "none" }, Entries(level, "2"));
        // The written time is 0.4 s before the song position at the push, within 0.02; a push at
        // 3.0 s is written near 2.6.
        Assert.Equal(left - 0.4, level.GetProperty("1")[0][0].GetDouble(), 0.02);
        Assert.Equal(blink, level.GetProperty("2")[1][0].GetDouble(), 0.05);
        // Each recorded enemy carries 50 as its fourth value.
        Assert.Equal(50, level.GetProperty("1")[0][3].GetDouble());

        play.Key(KeyCode.Escape);
        // Escape truncates the recording to zero bytes rather than deleting the file.
        Assert.Equal(0, new FileInfo(file).Length);
        play.WaitForScene("Custom Levels Screen");
        play.Run(0.3f);
        Assert.Contains("text Level Name: editor", play.Screen);
        Assert.False(Overlord.Instance.inRecorder);
    }

    [Fact]
    public void ARecordingIsClosedAtTheWinAndPlaysBackFromTheCustomScreen()
    {
        string levels = null;
        var play = AtCustom(dir => levels = dir);
        string file = StartRecorder(play);
        play.Run(1);
        Push(play, -1, 0);
        play.Key(KeyCode.Space, 0.3f);
        Push(play, 0, -1);
        play.RunUntil(() => Game_C.Instance.hasWon, 70);
        JsonElement level = JsonDocument.Parse(File.ReadAllText(file)).RootElement;
        // After a win the file is closed by the recorder itself, so it parses without anything
        // appended.
        Assert.Equal(new[] { "enemy L", "none" }, Entries(level, "1"));
        Assert.Equal(new[] { "enemy D", "none" }, Entries(level, "2"));
        // The closing "none" of the last pattern is written at 64.
        Assert.Equal(64, level.GetProperty("2")[1][0].GetDouble());
        // Recording must not store any level result in the save.
        Assert.Empty(SaveLoad.Instance.gameData.levels);
        play.RunUntil(() => play.Screen.Contains("text Level Saved: level saved!"), 5);

        // Copying the recording and a song under one base name makes it an ordinary custom level.
        File.Copy(file, Path.Combine(levels, "recorded.json"));
        File.Copy(Music(4), Path.Combine(levels, "recorded.ogg"));
        play.WaitForScene("Custom Levels Screen", 10);
        play.Run(0.3f);
        OpenLevel(play, "recorded");
        var sides = new List<Enums.Direction>();
        play.RunUntil(() => Game_C.Instance.timer > 4, 10, Watch(play, sides));
        // Playback brings on the two recorded enemies in order; shooting both gives a streak of 2.
        Assert.Equal(new[] { Enums.Direction.Left, Enums.Direction.Down }, sides);
        Assert.False(Game_C.Instance.hasLost);
        Assert.Equal(2, Game_C.Instance.currentStreak);
    }

    [Fact]
    public void WavReadsTheLeftChannelOfSixteenBitStereoPcmPastOddChunks()
    {
        // Three stereo frames, each a left sample followed by a right sample; the right ones
        // (-16384, 32767, 1) must be ignored.
        short[] frames = { 16384, -16384, -32768, 32767, 0, 1 };
        var s = new MemoryStream();
        var w = new BinaryWriter(s, Encoding.ASCII);
        w.Write("RIFF".ToCharArray()); w.Write(0); w.Write("WAVE".ToCharArray());
        // PCM format 1, 2 channels, 22050 Hz, 88200 bytes per second, block align 4, 16 bits.
        w.Write("fmt ".ToCharArray()); w.Write(16); w.Write((short)1); w.Write((short)2); w.Write(22050); w.Write(22050 * 4); w.Write((short)4); w.Write((short)16);
        // A LIST chunk with an odd size of 3 is followed by one pad byte, as RIFF aligns chunks to
        // even lengths, so the reader must skip 4 bytes to find "data".
        w.Write("LIST".ToCharArray()); w.Write(3); w.Write(new byte[] { 1, 2, 3, 0 });
        w.Write("data".ToCharArray()); w.Write(frames.Length * 2);
        foreach (short f in frames) w.Write(f);
        var wav = new WAV(s.ToArray());
        // 12 data bytes over 4 per frame give 3 samples per channel.
        Assert.Equal(3, wav.SampleCount);
        Assert.Equal(22050, wav.Frequency);
        // Samples are divided by 32768: 16384 gives 0.5, -32768 gives -1 and 0 gives 0.
        Assert.Equal(new[] { 0.5f, -1f, 0f }, wav.LeftChannel);
    }
}
