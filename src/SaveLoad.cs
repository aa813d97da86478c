using System.IO;
using UnityEngine;

/// <summary>
/// Keeps the player's progress (GameData) as JSON in a file under the persistent data folder.
/// Sits beside Overlord, whose Awake calls Initialize before any screen reads the save.
/// Levels are found by id and isCustom; one never played has best time 0, rank 0 (C) and is not
/// completed, and gets its LevelData entry on the first write.
/// </summary>
public class SaveLoad : MonoBehaviour {

	public static SaveLoad Instance;

	public GameData gameData;

	const string fileName = "savedata.json";

	static string FilePath {
		get { return Path.Combine(Application.persistentDataPath, fileName); }
	}

	void Awake () {
		Instance = this;
	}

	/// <summary>
	/// Loads the save, or starts a fresh GameData when there is none.
	/// </summary>
	public void Initialize () {
		Instance = this;
		if(File.Exists(FilePath)) {
			gameData = JsonUtility.FromJson<GameData>(File.ReadAllText(FilePath));
		} else {
			gameData = new GameData();
		}
	}

	public void Save () {
		File.WriteAllText(FilePath, JsonUtility.ToJson(gameData));
	}

	/// <summary>
	/// Wipes the save file and starts again with a fresh GameData (tutorial pending, no levels).
	/// </summary>
	public void DeleteData () {
		File.Delete(FilePath);
		gameData = new GameData();
		Debug.Log("Save data deleted");
	}

	LevelData FindLevel (int level, bool isCustom) {
		return gameData.levels.Find(l => l.id == level && l.isCustom == isCustom);
	}

	LevelData GetOrCreateLevel (int level, bool isCustom) {
		LevelData data = FindLevel(level, isCustom);
		if(data == null) {
			data = new LevelData(level, isCustom, 0f, 0, false);
			gameData.levels.Add(data);
		}
		return data;
	}

	public float GetBestTime (int level, bool isCustom) {
		LevelData data = FindLevel(level, isCustom);
		return data == null ? 0f : data.bestTime;
	}

	/// <summary>
	/// Only a longer time replaces the one kept.
	/// </summary>
	public void SetBestTime (int level, float time, bool isCustom) {
		LevelData data = GetOrCreateLevel(level, isCustom);
		data.bestTime = Mathf.Max(data.bestTime, time);
	}

	/// <summary>
	/// 0 C, 1 B, 2 A, 3 A+.
	/// </summary>
	public int GetRank (int level, bool isCustom) {
		LevelData data = FindLevel(level, isCustom);
		return data == null ? 0 : data.bestRank;
	}

	/// <summary>
	/// Marks the level as completed, keeping the best rank and the best time reached so far.
	/// </summary>
	public void SetLevelAsCompleted (int level, float time, int rank, bool isCustom) {
		LevelData data = GetOrCreateLevel(level, isCustom);
		data.bestRank = data.isCompleted ? Mathf.Max(data.bestRank, rank) : rank;
		data.bestTime = Mathf.Max(data.bestTime, time);
		data.isCompleted = true;
	}

	public bool GetCompletedStatusFromOriginalLevel (int level) {
		LevelData data = FindLevel(level, false);
		return data != null && data.isCompleted;
	}

	public bool GetCompletedStatusFromCustomLevel (int level) {
		LevelData data = FindLevel(level, true);
		return data != null && data.isCompleted;
	}

	/// <summary>
	/// True when the five original levels are all completed with A+.
	/// </summary>
	public bool AreOriginalLevelsWithPerfectRank () {
		for(int level = 1; level <= 5; level++) {
			LevelData data = FindLevel(level, false);
			if(data == null || !data.isCompleted || data.bestRank < 3) {
				return false;
			}
		}
		return true;
	}

	public void RegisterThirdLevelFirstPhaseCompletion () {
		gameData.hasCompletedThirdLevelFirstPhaseAtLeastOnce = true;
		Save();
	}

	// The mobile tallies; they reach the file with the next Save (on a win or a loss).
	public void IncreaseBadGuysKilled (int amount) {
		gameData.badGuysKilled += amount;
	}

	public int GetBadGuysKilled () {
		return gameData.badGuysKilled;
	}

	public void IncreaseGoodGuysSaved (int amount) {
		gameData.goodGuysSaved += amount;
	}

	public int GetGoodGuysSaved () {
		return gameData.goodGuysSaved;
	}
}
