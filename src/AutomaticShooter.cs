/*
 * Loads the current level's shot patterns from a JSON resource and fires them against the song
 * position. Once shooting is enabled, each frame fires every entry of the current pattern whose
 * time has passed, turning the direction for each child shooter. spawnIndex keeps the next entry
 * across frames. After a pattern's last entry, the pattern number advances and spawnIndex resets
 * to zero.
 */
using UnityEngine;
using Controller;
using SimpleJSON;

public class AutomaticShooter : MonoBehaviour
{
	public TextAsset jsonFile;
	SimpleJSON.JSONNode jsonData;
	public int spawnIndex;
	int pattern_to_spawn;
	/// <summary>
	/// Positions inside each pattern entry's array: time, type and direction.
	/// </summary>
	const int _WAIT_TIME = 0;
	const int _TYPE = 1;
	const int _DIR = 2;
	
	public bool canAutomaticShoot;
	public int rotation;
	public AutomaticPlayer[] models;

	#region Unity Callbacks

	private void Start()
	{
		jsonFile = Resources.Load<TextAsset>("Levels/Automatic Shooter/patterns-" + Overlord.Instance.currentLevel);
		models = GetComponentsInChildren<AutomaticPlayer>();
		// Pattern keys in the JSON start at "1".
		pattern_to_spawn = 1;
		jsonData = JSON.Parse(jsonFile.text);
	}

	private void Update()
	{
		// Shooting turns on the first frame a cinematic is active and then stays on.
		if (!canAutomaticShoot && Game_C.Instance.inCinematic)
		{
			canAutomaticShoot = true;
		}
		if (canAutomaticShoot)
		{
			CheckForNextShooting(pattern_to_spawn + string.Empty);
		}
	}

	#endregion

	#region Private Methods

	private void CheckForNextShooting(string id)
	{
		float songPos = Game_C.Instance.songPosition;
		// The scan resumes at spawnIndex, so entries already fired are skipped.
		for (int jsonIndex = spawnIndex; jsonIndex < jsonData[id].Count; jsonIndex++)
		{
			// An entry fires 0.3 seconds after its listed time. Because the first entry not yet
			// due ends the scan, entries must be in ascending time order.
			if (songPos < jsonData[id][jsonIndex][_WAIT_TIME].AsFloat + 0.3f)
				return;

			ShootInDirection(jsonIndex, id);
			spawnIndex = jsonIndex + 1;
		}
		GetNextPatternToSpawn();
		spawnIndex = 0;
	}

	private void ShootInDirection(int index, string patternID)
	{
		Enums.Direction dirA, dirB;
		string answerDir = jsonData[patternID][index][_DIR].Value.ToUpper();

		dirA = Helper.String_To_Direction(answerDir);

		for (int j = 0; j < models.Length; j++)
		{
			// The turn grows by 90 degrees per shooterID, for example ID 1 gives 0, ID 3 gives 180
			// and ID 5 wraps back to 0.
			rotation = ((models[j].shooterID - 1) * 90) % 360;
			dirB = Helper.AddRotationToDirection(dirA, rotation);
			models[j].Shoot(dirB);
		}
	}

	private void GetNextPatternToSpawn()
	{
		pattern_to_spawn++;
	}

	#endregion
}
