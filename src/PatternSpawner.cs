using System.Collections.Generic;
using Controller;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// Plays a level file, in the format the recorder writes (Game_C.InitializeAutoLevelText,
/// Input_C): "rankC", "rankB", "rankA", "rankA+" and the patterns "1", "2", ..., each a list of
/// song-timed entries [t, "enemy"|"friend", dir, speed], [t, "blinking"|"split"|"whitearea"|
/// "whiteplayer", 0|1], [t, "rotation", 0|1, 1], closed by [t, "none"]. An entry fires once the
/// song reaches t; "none" goes on to the next pattern.
/// </summary>
public class PatternSpawner : MonoBehaviour
{
    private const int _TIME = 0;
    private const int _TYPE = 1;
    private const int _VALUE = 2;
    private const int _SPEED = 3;

    public bool canSpawn;
    public int pattern_to_spawn = 1;

    private JSONNode levelData;
    // The pattern spawnIndex belongs to; Game_C may set pattern_to_spawn itself (level 3).
    private int currentPattern;
    private int spawnIndex;

    private void Awake()
    {
        Initialize();
    }

    /// <summary>
    /// Loads the level: a custom level from its file, built-in level N from
    /// Resources/Levels/level-N; nothing in the recorder, which writes a level instead.
    /// </summary>
    public void Initialize()
    {
        if (Overlord.Instance.inRecorder)
        {
            return;
        }

        if (Overlord.Instance.isCustomLevel)
        {
            levelData = JSON.Parse(System.IO.File.ReadAllText(Overlord.Instance.customLevelPath));
        }
        else
        {
            levelData = JSON.Parse(Resources.Load<TextAsset>("Levels/level-" + Overlord.Instance.currentLevel).text);
        }

        GUI_C.Instance.SetCombosForRanks(levelData["rankC"].AsInt, levelData["rankB"].AsInt, levelData["rankA"].AsInt, levelData["rankA+"].AsInt);
    }

    private void Update()
    {
        if (!canSpawn || levelData == null)
        {
            return;
        }

        if (currentPattern != pattern_to_spawn)
        {
            StartPattern(pattern_to_spawn);
        }

        float songPosition = GetSongPosition();

        // Every entry already due fires in this frame.
        while (canSpawn)
        {
            JSONNode pattern = levelData[pattern_to_spawn + string.Empty];

            if (pattern.Count == 0)
            {
                canSpawn = false;
            }
            else if (spawnIndex >= pattern.Count || pattern[spawnIndex][_TIME].AsFloat > songPosition)
            {
                break;
            }
            else
            {
                spawnIndex++;
                Fire(pattern[spawnIndex - 1]);
            }
        }
    }

    /// <summary>
    /// Game_C.songPosition's sample-based reading, taken now: a restart or an endless lap that
    /// has just moved the music is seen before Game_C updates.
    /// </summary>
    private float GetSongPosition()
    {
        AudioSource audio = Game_C.Instance.compAudio;

        if (audio.clip == null)
        {
            return Game_C.Instance.songPosition;
        }

        return (float)audio.timeSamples / (audio.clip.frequency * 1f);
    }

    private void Fire(JSONNode entry)
    {
        string type = entry[_TYPE].Value;

        if (type == "enemy" || type == "friend")
        {
            Enums.Direction dir = Helper.String_To_Direction(entry[_VALUE].Value.ToUpper());

            if (dir != Enums.Direction.None)
            {
                Enums.MoverType moverType = type == "enemy" ? Enums.MoverType.Enemy : Enums.MoverType.Friend;
                MoverPooler.Instance.GetInactiveMover().GetComponent<Mover.Model>().Spawn(dir, moverType, entry[_SPEED].AsFloat);
            }
        }
        else if (type == "none")
        {
            pattern_to_spawn++;

            if (levelData[pattern_to_spawn + string.Empty].Count == 0)
            {
                canSpawn = false;
            }
            else
            {
                Spawn_New_Pattern();
            }
        }
        else
        {
            ApplyEffect(type, entry[_VALUE].AsInt != 0);
        }
    }

    private void StartPattern(int pattern)
    {
        pattern_to_spawn = pattern;
        currentPattern = pattern;
        spawnIndex = 0;
    }

    /// <summary>
    /// Starts pattern pattern_to_spawn from its first entry, past any that lie before the
    /// level's start in the song (tutorial phases 2 and 3 start at Game_C.startTime, a custom
    /// level at its "songStart"), and changes the background colour.
    /// </summary>
    public void Spawn_New_Pattern()
    {
        StartPattern(pattern_to_spawn);
        SkipEntriesBefore(Overlord.Instance.isCustomLevel ? AskForSongStart() : Game_C.Instance.startTime);
        canSpawn = true;
        Background_C.Instance.Change_Color();
    }

    public void Stop_Spawning()
    {
        canSpawn = false;
    }

    /// <summary>
    /// A restart after a loss: the music has just been put back (Game_C.RestartMusicPosition), so
    /// spawning resumes at the first entry from there. The effects are turned off, then set as
    /// the entries passed over leave them.
    /// </summary>
    public void ResetValues()
    {
        StartPattern(1);

        DeactivateBlinkingLayer();
        DeactivateSplitBackground();
        ApplyEffect("rotation", false);
        ApplyEffect("whitearea", false);
        Game_C.Instance.DeactivateWhitePlayer();

        SkipEntriesBefore(Game_C.Instance.compAudio.time);
        canSpawn = true;
    }

    /// <summary>
    /// Endless mode's next lap: the song starts again, and so does the first pattern.
    /// </summary>
    public void ResetPatternToSpawn()
    {
        StartPattern(1);
        canSpawn = !Game_C.Instance.hasLost;
    }

    /// <summary>
    /// Passes over the entries before time without firing them, on through the patterns. The
    /// effects toggled on the way are set as they stand at time.
    /// </summary>
    private void SkipEntriesBefore(float time)
    {
        if (levelData == null)
        {
            return;
        }

        Dictionary<string, bool> effects = new Dictionary<string, bool>();

        while (true)
        {
            JSONNode pattern = levelData[pattern_to_spawn + string.Empty];

            if (spawnIndex >= pattern.Count || pattern[spawnIndex][_TIME].AsFloat >= time)
            {
                break;
            }

            string type = pattern[spawnIndex][_TYPE].Value;

            if (type == "none")
            {
                // The last pattern's "none" is left to fire, and stops spawning.
                if (levelData[(pattern_to_spawn + 1) + string.Empty].Count == 0)
                {
                    break;
                }

                StartPattern(pattern_to_spawn + 1);
                continue;
            }

            if (type != "enemy" && type != "friend")
            {
                effects[type] = pattern[spawnIndex][_VALUE].AsInt != 0;
            }

            spawnIndex++;
        }

        foreach (KeyValuePair<string, bool> effect in effects)
        {
            ApplyEffect(effect.Key, effect.Value);
        }
    }

    private void ApplyEffect(string type, bool on)
    {
        switch (type)
        {
            case "blinking":
                if (on)
                    ActivateBlinkingLayer();
                else
                    DeactivateBlinkingLayer();
                break;
            case "split":
                if (on)
                    ActivateSplitBackground();
                else
                    DeactivateSplitBackground();
                break;
            case "rotation":
                if (on && !CheckIfWallRotationIsActive())
                    ActivateWallRotation();
                else if (!on && CheckIfWallRotationIsActive())
                    DeactivateWallRotation();
                break;
            case "whitearea":
                if (on && !CheckIfWhiteAreaIsActive())
                    ActivateWhiteArea();
                else if (!on && CheckIfWhiteAreaIsActive())
                    DeactivateWhiteArea();
                break;
            case "whiteplayer":
                if (on)
                    Game_C.Instance.ActivateWhitePlayer();
                else
                    Game_C.Instance.DeactivateWhitePlayer();
                break;
        }
    }

    /// <summary>
    /// A custom level's own song ("songURL", "isMP3"), or null to look next to the level file.
    /// </summary>
    public SongInfo AskForSongInfo()
    {
        if (!Overlord.Instance.isCustomLevel || levelData == null || levelData["songURL"].Value == string.Empty)
        {
            return null;
        }

        SongInfo info = new SongInfo();
        info.songURL = levelData["songURL"].Value;
        info.isMP3 = levelData["isMP3"].AsBool;
        return info;
    }

    /// <summary>
    /// Where in the song the level starts ("songStart"), 0 when the level does not say.
    /// </summary>
    public float AskForSongStart()
    {
        return levelData == null ? 0f : levelData["songStart"].AsFloat;
    }

    // EFFECTS

    public bool CheckIfBlinkingLayerIsActive()
    {
        return Game_C.Instance.goBlinkingLayer.activeSelf;
    }

    public void ActivateBlinkingLayer()
    {
        Game_C.Instance.goBlinkingLayer.SetActive(true);
    }

    public void DeactivateBlinkingLayer()
    {
        Game_C.Instance.goBlinkingLayer.SetActive(false);
    }

    public bool CheckIfSplitBackgroundIsActive()
    {
        return Background_C.Instance.IsSplitActive();
    }

    public void ActivateSplitBackground()
    {
        Background_C.Instance.ActivateSplitBackground();
    }

    public void DeactivateSplitBackground()
    {
        Background_C.Instance.StopSplitBackground();
    }

    public bool CheckIfWallRotationIsActive()
    {
        return Game_C.Instance.areWallsRotated;
    }

    /// <summary>
    /// The walls turn 45 degrees: the player now shoots the diagonals.
    /// </summary>
    public void ActivateWallRotation()
    {
        Game_C.Instance.goWalls.GetComponent<Animator>().SetTrigger("rotation_on");
        Game_C.Instance.areWallsRotated = true;
        GUI_C.Instance.RotateGUI();
        Game_C.Instance.RotateWhiteArea();
    }

    public void DeactivateWallRotation()
    {
        Event_C.Instance.RotateWallsToNormal();
        Game_C.Instance.WhiteAreaToNormal();
    }

    public bool CheckIfWhiteAreaIsActive()
    {
        return Game_C.Instance.goWhiteArea.activeSelf;
    }

    public void ActivateWhiteArea()
    {
        Game_C.Instance.ActivateWhiteArea();
    }

    public void DeactivateWhiteArea()
    {
        Game_C.Instance.DeactivateWhiteArea();
    }
}
