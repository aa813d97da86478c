/*
 * Sets the wall sprite of each numbered level screen in the scene from its unlock flag, and
 * exposes the most recently awakened instance through a static property. Start first fills the
 * flags, then counts the objects tagged "Screen" and rewrites the sprite of the "Wall" child of
 * each "Screen i"; the last screen in the loop gets a right-blocked variant, and when there is no
 * custom screen the right door is blocked one screen earlier.
 */
using UnityEngine;

public class LevelsInfo : MonoBehaviour {
	private static LevelsInfo instance;

	//Level status
	public bool level1Unlocked;
	public bool level2Unlocked;
	public bool level3Unlocked;
	public bool level4Unlocked;
	public bool level5Unlocked;

	[Header("Endless")]
	public bool level6Unlocked;

	[Header("Custom")]
	public bool level7Unlocked;

	[Header("Credits")]
	public bool level8Unlocked;

	public Sprite sprWallsTopDoorBlocked;
	public Sprite sprWallsTopRightDoorBlocked;
	public Sprite sprWallsRightDoorBlocked;
	public Sprite sprWallFree;

	void Awake () {
		instance = this;
	}

	// Use this for initialization
	void Start () {
		GetLevelUnlockStatus();

		// With ten "Screen"-tagged objects, numLevels is 9, so the loop visits Screen 1 to Screen
		// 8 and treats Screen 8 as the last. Each named object must exist, or the Find chain
		// fails.
		int numLevels = GameObject.FindGameObjectsWithTag("Screen").Length - 1;

		for(int i = 1; i < numLevels; i++) {
			GameObject scr = GameObject.Find("Screen " + i);

			if(IsLevelUnlocked(i)) {
				if( i != (numLevels - 1)) {
					scr.transform.Find("Wall").GetComponent<SpriteRenderer>().sprite = sprWallFree;
				} else {
					scr.transform.Find("Wall").GetComponent<SpriteRenderer>().sprite = sprWallsRightDoorBlocked;
				}
			}else {
				if(i != (numLevels - 1)) {
					scr.transform.Find("Wall").GetComponent<SpriteRenderer>().sprite = sprWallsTopDoorBlocked;
				}else {
					scr.transform.Find("Wall").GetComponent<SpriteRenderer>().sprite = sprWallsTopRightDoorBlocked;
				}
			}
		}

		if(!Overlord.Instance.hasCustomScreen) {
			GameObject.Find("Screen " + (numLevels - 2)).transform.Find("Wall").GetComponent<SpriteRenderer>().sprite = sprWallsRightDoorBlocked;
		}
	}

	/// <summary>
	/// Every flag is set true here, so IsLevelUnlocked reports levels 1 to 8 as unlocked.
	/// </summary>
	private void GetLevelUnlockStatus() {
		level1Unlocked = true;
		level2Unlocked = true;
		level3Unlocked = true;
		level4Unlocked = true;
		level5Unlocked = true;
		level6Unlocked = true;
		level7Unlocked = true;
		level8Unlocked = true;
	}

	/// <summary>
	/// Any level outside 1 to 8, including 0 and negative numbers, reports locked.
	/// </summary>
	public bool IsLevelUnlocked(int level) {
		switch(level) {
		case 1:
			return level1Unlocked;
		case 2:
			return level2Unlocked;
		case 3:
			return level3Unlocked;
		case 4:
			return level4Unlocked;
		case 5:
			return level5Unlocked;
		case 6:
			return level6Unlocked;
		case 7:
			return level7Unlocked;
		case 8:
			return level8Unlocked;
		default:
			return false;
		}
	}

	public static LevelsInfo Instance{
		get {
			return instance;
		}
	}
}
