/*
 * Holds the saved game state: per-level records plus global tutorial, progress and retry flags and
 * the saved and killed counters. The parameterless GameData constructor gives the values of a
 * fresh game.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LevelData
{
	public int id;
	public bool isCustom;

	/// <summary>
	/// The constructor leaves this unset, so a new record starts locked.
	/// </summary>
	public bool isUnlocked = false;

	public float bestTime;
	public int bestRank;
	public bool isCompleted;

    public bool isEndless = false;

    public LevelData (int id, bool isCustom, float bestTime, int bestRank, bool isCompleted)
	{
		this.id = id;
		this.isCustom = isCustom;
		this.bestTime = bestTime;
		this.bestRank = bestRank;
		this.isCompleted = isCompleted;

        // The constructor always resets endless mode, whatever the record is built from.
        this.isEndless = false;
    }
}


[System.Serializable]
public class GameData{

	public bool needsTutorialAtBeginning;

	public bool hasCompletedThirdLevelFirstPhaseAtLeastOnce;

	public List<LevelData> levels;

	public int maximumRetryTimesInARow;

    public int goodGuysSaved;
    public int badGuysKilled;

	public GameData()
	{
		needsTutorialAtBeginning = true;
		hasCompletedThirdLevelFirstPhaseAtLeastOnce = false;
		levels = new List<LevelData> ();
		maximumRetryTimesInARow = 0;


        goodGuysSaved = 0;
        badGuysKilled = 0;
	}
}
