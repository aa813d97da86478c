/*
 * Runs the level-select menu as a strip of screens that slides horizontally, 64 units per screen,
 * indexed by currentScreen from -1 up to lastScreen. Arrow input goes through NextScreen or
 * PreviousScreen to StartScreenTweening, which hides the GUI, stops the audio preview and tweens
 * the strip; when the tween ends, FinishScreenTweening rebuilds the arrows, labels, sub-level
 * button, stats and preview for the new index. Screen -1 adjusts volume, screen 0 quits, and the
 * other screens select a level that MoveUpArrow hands to Overlord before a scene loads. A static
 * helper also turns MP3 bytes into an AudioClip.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using NAudio.Wave;
using UnityEngine.SceneManagement;
using System;

public class Menu_C : Screen_C {

	/// <summary>
	/// Set in Awake and returned by Instance, so it refers to the most recently awakened menu.
	/// </summary>
	static Menu_C  instance;
	public GameObject goLeftArrow;
	public GameObject goRightArrow;
	public GameObject goUpArrow;
	public GameObject goLocked2;
	public GameObject goLocked3;
	public GameObject goScreens;
	/// <summary>
	/// Fixed screen indexes: endless is 6, custom is 7 and the credits screen is lastScreen, which
	/// is 8. When there is no custom screen, Awake lowers lastScreen to 7, so credits and
	/// customScreen then share index 7.
	/// </summary>
	int endlessScreen = 6;
	int lastScreen = 8;
	int customScreen = 7;
	public GameObject goLoading;
	public GameObject goCredits;
	public GameObject goCustom;
	public GameObject goEndless;
	public GameObject goVolume;
	public GameObject goFullscreen;
	/// <summary>
	/// Kept within -1..lastScreen by the clamps in NextScreen and PreviousScreen.
	/// </summary>
	public int currentScreen;
	public GameObject goLevelLabel;
	public GameObject goLevelLabelTens;
	public GameObject goLevelLabelUnits;
	SpriteRenderer rndLabelTens;
	SpriteRenderer rndLabelUnits;
	public bool isTweeningScreen;
	public GameObject goDone;
	public Sprite sprDoneC;
	public Sprite sprDoneB;
	public Sprite sprDoneA;
	public Sprite sprDoneAPlus;
	public GameObject goNope;
	public GameObject goComingSoon;
	public Text textTimer;
	/// <summary>
	/// Digit sprites 0-9, indexed by the digit itself.
	/// </summary>
	Sprite[] numberSprites;

	public AudioSource compAudioPreview;
	
	public AudioClip clipPreview1;
	public AudioClip clipPreview2;
	public AudioClip clipPreview3;
	public AudioClip clipPreview4;
	public AudioClip clipPreview5;
	public AudioClip clipPreview6;
	public Text statsLevel;
	public GameObject goMenuButton;
	public GameObject goMenuButtonTop;
	public Sprite sprButtonUp;
	public Sprite sprButtonDown;
	public GameObject goSubLevelLabel;
	public Sprite sprSublevelA;
	public Sprite sprSublevelB;
	/// <summary>
	/// The running press animation, kept so that a quick second press stops it before it can
	/// restore the sprite partway through.
	/// </summary>
	Coroutine crtButton;
	/// <summary>
	/// Sub-level choice for levels 1 and 3, always "a" or "b".
	/// </summary>
	string sublevelFirstLevel;
	string sublevelThirdLevel;
	public GameObject goQuitIcon;
	public Text textLeaderboardCategory;
	/// <summary>
	/// The endless-screen leaderboard loop, stopped on every ShowLevelLabel so at most one runs at
	/// a time.
	/// </summary>
	Coroutine crtLeaderboard;
	/// <summary>
	/// Flipped each time PlayLeaderboardCategories starts, so successive visits to the endless
	/// screen open with alternating categories.
	/// </summary>
	public bool showTimeLeaderboardFirst;

	void Awake() {
		instance = this;
		// Without a custom screen, the strip ends one screen earlier.
		if(!Overlord.Instance.hasCustomScreen) {
			lastScreen = 7;
		}
	}
	// Use this for initialization
	void Start () {
		isTweeningScreen = false;
		rndLabelTens = goLevelLabelTens.GetComponent<SpriteRenderer>();
		rndLabelUnits = goLevelLabelUnits.GetComponent<SpriteRenderer>();
		LoadSprites();
        statsLevel.text = string.Empty;
        // Resumes on the level Overlord remembers, placing the strip directly without a tween; for
        // level 3, x = -3 * 64 = -192.
        currentScreen = Overlord.Instance.currentLevel;
		goScreens.transform.SetPositionX(-1f * currentScreen * 64f);
		goCustom.GetComponent<Text>().text = Translations.GetTextByID("custom");
		if(SteamLeaderboards.Instance != null) {
			SteamLeaderboards.Instance.DownloadScoresFromLeaderboard();
		}
		GetSubLevelStages();
		// Called directly so the first screen gets the same GUI setup as after a slide, without
		// animating.
		FinishScreenTweening();
		// Restores the volume that ToggleLevel saved, defaulting to full.
		AudioListener.volume = PlayerPrefs.GetFloat("volume", 1f);
		showTimeLeaderboardFirst = false;
	}

	void LoadSprites() {
		numberSprites = new Sprite[10];
		for (int i = 0; i < 10; i++) {
			numberSprites[i] = Resources.Load<Sprite>("Sprites/Global/Numbers/spr_" + i);
		}
	}

	/// <summary>
	/// Level 1 opens on sub-level "b" when the save data asks for the tutorial; MoveUpArrow turns
	/// "b" into tutorial phase 1.
	/// </summary>
	void GetSubLevelStages() {
		sublevelThirdLevel = "a";
		if(SaveLoad.Instance.gameData.needsTutorialAtBeginning) {
			sublevelFirstLevel = "b";
		} else {
			sublevelFirstLevel = "a";
		}
	}

	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Copies the selection into Overlord. On level 1, "b" starts the tutorial at phase 1 and "a"
	/// skips to phase 3. On level 3, the first phase counts as done only with "a" and a save that
	/// has finished it at least once.
	/// </summary>
	public void MoveUpArrow() {
		goUpArrow.GetComponent<Animator>().SetTrigger("moveUp");
		Overlord.Instance.currentLevel = currentScreen;
			
		Overlord.Instance.isCustomLevel = false;
		if(currentScreen == 1) {
			if(sublevelFirstLevel == "b") {
				Overlord.Instance.tutorialPhase = 1;
				Overlord.Instance.inTutorial = true;
			} else {
				Overlord.Instance.tutorialPhase = 3;
				Overlord.Instance.inTutorial = false;
			}
		} else if(currentScreen == 3) {
			if(sublevelThirdLevel == "b" || !SaveLoad.Instance.gameData.hasCompletedThirdLevelFirstPhaseAtLeastOnce) {
				Overlord.Instance.hasCompletedThirdLevelFirstPhase = false;
			} else {
				Overlord.Instance.hasCompletedThirdLevelFirstPhase = true;
			}
		}
	}

	/// <summary>
	/// HideGUI removes the arrows so nothing else can be triggered while the scene loads.
	/// </summary>
	public void GoToGameScreen() {
		HideGUI();
		goLoading.SetActive(true);
		SceneManager.LoadSceneAsync("Game Screen");
	}

	/// <summary>
	/// Without a custom screen, index 7 is the credits screen, so this falls back to loading the
	/// credits.
	/// </summary>
	public void GoToCustomScreen() {
		if(Overlord.Instance.hasCustomScreen) {
			HideGUI();
			goLoading.SetActive(true);
			SceneManager.LoadSceneAsync("Custom Levels Screen");
		} else {
			GoToCreditsScreen();
		}
	}

		public void GoToCreditsScreen() {
		HideGUI();
		goLoading.SetActive(true);
		SceneManager.LoadSceneAsync("Credits");
	}

	public void NextScreen() {
		// Clamped at the top: from 8 with lastScreen 8, the index stays 8 and the strip re-tweens
		// in place.
		currentScreen = (currentScreen < lastScreen) ? currentScreen + 1 : lastScreen;
		StartScreenTweening();
	}

	public void PreviousScreen() {
		// Clamped at -1, the volume screen.
		currentScreen = (currentScreen > - 1) ? currentScreen - 1 : -1;
		StartScreenTweening();
	}

	void HideGUI() {
		goLeftArrow.SetActive(false);
		goRightArrow.SetActive(false);
		goUpArrow.SetActive(false);
		textTimer.text = string.Empty;
		goDone.SetActive(false);
		goNope.SetActive(false);
		goComingSoon.SetActive(false);
	}

	/// <summary>
	/// Starts from the defaults, then overrides by index: -1 shows only the right arrow, and 0
	/// shows left and right. Higher screens show the up arrow only when the level is unlocked and
	/// "nope" otherwise, hide the right arrow at lastScreen and show the credits, custom or endless
	/// label that matches the index.
	/// </summary>
	void ShowIndicationsAndArrows() {
		goUpArrow.SetActive(true);
		goCredits.SetActive(false);
		goCustom.SetActive(false);
		goEndless.SetActive(false);
		
		if(currentScreen == -1) {
			goLeftArrow.SetActive(false);
			goUpArrow.SetActive(false);
			goRightArrow.SetActive(true);
		} else if(currentScreen == 0) {
			goLeftArrow.SetActive(true);
			goUpArrow.SetActive(false);
			goRightArrow.SetActive(true);
			
		} else {
			goLeftArrow.SetActive(true);
			if(currentScreen != lastScreen) {
				goRightArrow.SetActive(true);
			} else {
				goRightArrow.SetActive(false);
			}
			goUpArrow.SetActive(LevelsInfo.Instance.IsLevelUnlocked(currentScreen));
			goNope.SetActive(!LevelsInfo.Instance.IsLevelUnlocked(currentScreen));
			goCredits.SetActive(currentScreen == lastScreen);
			Debug.Log(currentScreen + " / " + lastScreen);
			if(Overlord.Instance.hasCustomScreen) {
				goCustom.SetActive(currentScreen == customScreen);
			}
			goEndless.SetActive(currentScreen == endlessScreen);
		}
	}

	/// <summary>
	/// Runs after ShowLevelLabel in FinishScreenTweening, so its label positions win. Level 1, and
	/// level 3 once its first phase has been completed, get the sub-level sprite and a shifted
	/// label, with the units digit at 3.2 for level 1 and 4.5 for level 3. Negative screens show
	/// both menu buttons.
	/// </summary>
	public void ShowSubLevelLabelAndButton() {
		goQuitIcon.SetActive(false);
		if(currentScreen == 1 || (currentScreen == 3 && SaveLoad.Instance.gameData.hasCompletedThirdLevelFirstPhaseAtLeastOnce)) {
			goSubLevelLabel.SetActive(true);
			goLevelLabel.transform.SetPositionX(0.5f);
			float posUnitsX = currentScreen == 1 ? 3.2f : 4.5f;
			goLevelLabelUnits.SetLocalPositionX(posUnitsX);
			goMenuButton.SetActive(true);
			goMenuButtonTop.SetActive(false);
			if(currentScreen == 1) {
				goSubLevelLabel.GetComponent<SpriteRenderer>().sprite = sublevelFirstLevel == "a" ? sprSublevelA : sprSublevelB;
			} else {
				goSubLevelLabel.GetComponent<SpriteRenderer>().sprite = sublevelThirdLevel == "a" ? sprSublevelA : sprSublevelB;
			}
		} else if(currentScreen < 0) {
			goMenuButton.SetActive(true);
			goMenuButtonTop.SetActive(true);
		} else {
			goSubLevelLabel.SetActive(false);
			goLevelLabel.transform.SetPositionX(1.5f);
			goLevelLabelUnits.SetLocalPositionX(5f);
			goMenuButton.SetActive(false);
			goMenuButtonTop.SetActive(false);

		}
	}

	/// <summary>
	/// The same two buttons do different jobs by screen. On sub-level screens they flip between "a"
	/// and "b", on 0 they quit after a delay, and on -1 they step the volume. isDown only chooses
	/// which button sprite animates and, on -1, the direction of the step.
	/// </summary>
	public void ToggleLevel(bool isDown) {
		if(currentScreen == 1 || (currentScreen == 3 && SaveLoad.Instance.gameData.hasCompletedThirdLevelFirstPhaseAtLeastOnce)) {
			if(crtButton != null) StopCoroutine(crtButton);
			crtButton = StartCoroutine(AnimateButton(isDown));
			if(currentScreen == 1) {
				sublevelFirstLevel = sublevelFirstLevel == "a" ? "b" : "a";
				goSubLevelLabel.GetComponent<SpriteRenderer>().sprite = sublevelFirstLevel == "a" ? sprSublevelA : sprSublevelB;
			} else {
				sublevelThirdLevel = sublevelThirdLevel == "a" ? "b" : "a";
				goSubLevelLabel.GetComponent<SpriteRenderer>().sprite = sublevelThirdLevel == "a" ? sprSublevelA : sprSublevelB;
			}
		} else if(currentScreen <= 0) {
			if(crtButton != null) StopCoroutine(crtButton);
			crtButton = StartCoroutine(AnimateButton(isDown));
			if(currentScreen == 0) {
				StartCoroutine(WaitForQuit());
			} else if(currentScreen == -1) {
				// Volume is handled as an integer step from 0 to 10. From 0.7, the step is 7;
				// pressing down gives 6 * 0.1 = 0.6, which is saved and shown as 6. The volume > 0
				// and volume < 10 guards stop stepping at the ends.
				int volume = Mathf.RoundToInt(AudioListener.volume * 10f);
				float newVolume = 1f;
				if(isDown) {
					if(volume > 0) {
						newVolume = (volume - 1) * 0.1f;
						newVolume = (newVolume < 0) ? 0 : newVolume;
						AudioListener.volume = newVolume;
						PlayerPrefs.SetFloat("volume", newVolume);
						volume = Mathf.RoundToInt(AudioListener.volume * 10f);
						goVolume.GetComponent<Text>().text = Translations.GetTextByID("volume") + ": " + volume;
					}
				} else {
					if(volume < 10) {
						newVolume = (volume + 1) * 0.1f;
						newVolume = (newVolume > 10) ? 10 : newVolume;
						AudioListener.volume = newVolume;
						PlayerPrefs.SetFloat("volume", newVolume);
						volume = Mathf.RoundToInt(AudioListener.volume * 10f);
						goVolume.GetComponent<Text>().text = Translations.GetTextByID("volume") + ": " + volume;
					}
				}
				Debug.Log(AudioListener.volume);
			}
		}
	}

	/// <summary>
	/// The delay lets the button press animation be seen before the application exits.
	/// </summary>
	IEnumerator WaitForQuit() {
		yield return new WaitForSeconds(0.5f);
		Application.Quit();
	}

	/// <summary>
	/// isDown animates the lower button and false animates the top one, showing the pressed sprite
	/// for 0.1 s.
	/// </summary>
	IEnumerator AnimateButton(bool isDown) {
		GameObject goButton = isDown ? goMenuButton : goMenuButtonTop;
		goButton.GetComponent<SpriteRenderer>().sprite = sprButtonDown;
		yield return new WaitForSeconds(0.1f);
		goButton.GetComponent<SpriteRenderer>().sprite = sprButtonUp;
	}

	/// <summary>
	/// Sets the flag and clears the GUI before the 0.2 s slide; FinishScreenTweening runs on
	/// completion. Screen 2 slides to x = -128.
	/// </summary>
	void StartScreenTweening() {
		isTweeningScreen = true;
		HideGUI();
		StopPreview();
		goScreens.transform.DOMoveX(-1f * currentScreen * 64f, 0.2f).SetEase(Ease.OutSine).OnComplete(FinishScreenTweening);
	}

	/// <summary>
	/// Order matters: ShowSubLevelLabelAndButton repositions labels after ShowLevelLabel has placed
	/// them.
	/// </summary>
	void FinishScreenTweening() {
		isTweeningScreen = false;
		ShowIndicationsAndArrows();
		ShowLevelLabel();
		ShowSubLevelLabelAndButton();
		PlayPreview();
	}

	/// <summary>
	/// Resets the volume text, fullscreen object and leaderboard state on every screen before
	/// showing what the index needs. For 0-9, a single units sprite is used with the tens digit
	/// hidden, so numberSprites[currentScreen] stays in range.
	/// </summary>
	void ShowLevelLabel() {
		goFullscreen.SetActive(false);
		goVolume.GetComponent<Text>().enabled = false;
		textLeaderboardCategory.text = string.Empty;
		if(crtLeaderboard != null) StopCoroutine(crtLeaderboard);
		if(currentScreen < 10 && currentScreen >= 0) {
			goLevelLabelTens.HideSprite();
			goLevelLabelUnits.ShowSprite();
			goLevelLabel.SetLocalPositionX(1.5f);
			goLevelLabelUnits.SetLocalPositionX(5f);
			rndLabelUnits.sprite = numberSprites[currentScreen];
		} else if(currentScreen == -1) {
			goVolume.GetComponent<Text>().enabled = true;
			int volume = Mathf.RoundToInt(AudioListener.volume * 10f);
			goVolume.GetComponent<Text>().text = Translations.GetTextByID("volume") + ": " + volume;
		}
		goDone.SetActive(false);
		// No timer on non-positive, last or custom screens; the other screens get SetTimerInfo
		// only when unlocked.
		if(currentScreen <= 0 || currentScreen == lastScreen || currentScreen == customScreen) {
			textTimer.text = string.Empty;
		} else {
			if(LevelsInfo.Instance.IsLevelUnlocked(currentScreen)) {
				SetTimerInfo();
			}
		}
		if(currentScreen == lastScreen || currentScreen == customScreen || currentScreen == endlessScreen || currentScreen < 0) {
			goLevelLabel.SetActive(false);
		} else {
			goLevelLabel.SetActive(true);
		}		

		// Player counts come from global stats for levels 1-5 and for index 7 when it is the
		// custom screen. Without a custom screen, 7 is lastScreen and takes the first branch. A
		// missing stat leaves the count at 0, which clears the text.
		if(currentScreen <= 0 || currentScreen == endlessScreen || currentScreen == lastScreen) {
			statsLevel.text = string.Empty;
			if(currentScreen == endlessScreen) {
				crtLeaderboard = StartCoroutine(PlayLeaderboardCategories());
			}
		} else if(SteamStatsAchievements.Instance != null) {
			long amountOfPlayer = 0;
			switch (currentScreen) {
			case 1:
				GameStat toBeFoundStat1 = SteamStatsAchievements.Instance.GetStatFromID(StatID.ST_GLOBAL_INT_PLAYERS_LEVEL_1);
				if(toBeFoundStat1 != null) {
					amountOfPlayer = toBeFoundStat1.currentLongValue;
				}
				break;
			case 2:
				GameStat toBeFoundStat2 = SteamStatsAchievements.Instance.GetStatFromID(StatID.ST_GLOBAL_INT_PLAYERS_LEVEL_2);
				if(toBeFoundStat2 != null) {
					amountOfPlayer = toBeFoundStat2.currentLongValue;
				}
				break;
			case 3:
				GameStat toBeFoundStat3 = SteamStatsAchievements.Instance.GetStatFromID(StatID.ST_GLOBAL_INT_PLAYERS_LEVEL_3);
				if(toBeFoundStat3 != null) {
					amountOfPlayer = toBeFoundStat3.currentLongValue;
				}
				break;
			case 4:
				GameStat toBeFoundStat4 = SteamStatsAchievements.Instance.GetStatFromID(StatID.ST_GLOBAL_INT_PLAYERS_LEVEL_4);
				if(toBeFoundStat4 != null) {
					amountOfPlayer = toBeFoundStat4.currentLongValue;
				}
				break;
			case 5:
				GameStat toBeFoundStat5 = SteamStatsAchievements.Instance.GetStatFromID(StatID.ST_GLOBAL_INT_PLAYERS_LEVEL_5);
				if(toBeFoundStat5 != null) {
					amountOfPlayer = toBeFoundStat5.currentLongValue;
				}
				break;
			case 7:
				GameStat toBeFoundStat7 = SteamStatsAchievements.Instance.GetStatFromID(StatID.ST_GLOBAL_INT_CUSTOM_LEVELS_PLAYED);
				if(toBeFoundStat7 != null) {
					amountOfPlayer = toBeFoundStat7.currentLongValue;
				}
				break;
			default:
				break;
			}
			if(currentScreen == customScreen) {
				statsLevel.text = Translations.GetTextByID("CustomLevelsPlayed_1") + amountOfPlayer + Translations.GetTextByID("CustomLevelsPlayed_2");
			} else {
				statsLevel.text = Translations.GetTextByID("AmountOfPlayers_1") + amountOfPlayer + Translations.GetTextByID("AmountOfPlayers_2");
			}
			if(amountOfPlayer == 0) {
				statsLevel.text = string.Empty;
			}
		}
	}

	/// <summary>
	/// Loops until ShowLevelLabel stops it, swapping between the time and streak first-place text
	/// every 3 s. An empty result also blanks the category label.
	/// </summary>
	IEnumerator PlayLeaderboardCategories() {
		Debug.Log("executing");
		showTimeLeaderboardFirst = !showTimeLeaderboardFirst;
		if(showTimeLeaderboardFirst) {
			while(true) {
				if(SteamLeaderboards.Instance != null) {
					statsLevel.text = SteamLeaderboards.Instance.GetTimeFirstPlaceInfo();
					if(statsLevel.text == string.Empty) {
						textLeaderboardCategory.text = string.Empty;
					} else {
						textLeaderboardCategory.text = Translations.GetTextByID("time");
					}
				}
				yield return new WaitForSeconds(3f);
				if(SteamLeaderboards.Instance != null) {
					statsLevel.text = SteamLeaderboards.Instance.GetStreakFirstPlaceInfo();
					if(statsLevel.text == string.Empty) {
						textLeaderboardCategory.text = string.Empty;
					} else {
						textLeaderboardCategory.text = Translations.GetTextByID("streak_leaderboard");
					}
				}
				yield return new WaitForSeconds(3f);
			}
		} else {
			while(true) {
				if(SteamLeaderboards.Instance != null) {
					statsLevel.text = SteamLeaderboards.Instance.GetStreakFirstPlaceInfo();
					if(statsLevel.text == string.Empty) {
						textLeaderboardCategory.text = string.Empty;
					} else {
						textLeaderboardCategory.text = Translations.GetTextByID("streak_leaderboard");
					}
				}
				yield return new WaitForSeconds(3f);
				if(SteamLeaderboards.Instance != null) {
					statsLevel.text = SteamLeaderboards.Instance.GetTimeFirstPlaceInfo();
					if(statsLevel.text == string.Empty) {
						textLeaderboardCategory.text = string.Empty;
					} else {
						textLeaderboardCategory.text = Translations.GetTextByID("time");
					}
				}
				yield return new WaitForSeconds(3f);
			}
		}
	}

	/// <summary>
	/// Screens 0, 7 and 8 clear the clip, so Play has nothing to play. Indexes outside 0-8 leave
	/// the previous clip assigned.
	/// </summary>
	public void PlayPreview() {
		switch (currentScreen) {
			case 0:
				compAudioPreview.clip = null;
				break;
			case 1:
				compAudioPreview.clip = clipPreview1;
				break;
			case 2:
				compAudioPreview.clip = clipPreview2;
				break;
			case 3:
				compAudioPreview.clip = clipPreview3;
				break;
			case 4:
				compAudioPreview.clip = clipPreview4;
				break;
			case 5:
				compAudioPreview.clip = clipPreview5;
				break;
			case 6:
				compAudioPreview.clip = clipPreview6;
				break;
			case 7:
				compAudioPreview.clip = null;
				break;
			case 8:
				compAudioPreview.clip = null;
				break;
			default:
				break;
		}
		compAudioPreview.Play();
	}

	public void StopPreview() {
		compAudioPreview.Stop();
	}

	/// <summary>
	/// A completed level shows a rank sprite, with 0-3 mapping to C, B, A and A+. Otherwise the
	/// best time is shown as "00.0" (12.34 becomes "12.3") when it is below 64 or the screen is
	/// endless; any other case shows goDone without text.
	/// </summary>
	void SetTimerInfo() {
		if(SaveLoad.Instance.GetCompletedStatusFromOriginalLevel(currentScreen)) {
			goDone.SetActive(true);
			SpriteRenderer goDoneRenderer = goDone.GetComponent<SpriteRenderer>();
			switch (SaveLoad.Instance.GetRank(currentScreen, false)) {
					case 0:
						goDoneRenderer.sprite = sprDoneC;
						break;
					case 1:
						goDoneRenderer.sprite = sprDoneB;
						break;
					case 2:
						goDoneRenderer.sprite = sprDoneA;
						break;
					case 3:
						goDoneRenderer.sprite = sprDoneAPlus;
						break;
					default:
						break;
				}
			textTimer.text = string.Empty;
		} else if(SaveLoad.Instance.GetBestTime(currentScreen, false) < 64f || currentScreen == endlessScreen) {
			textTimer.text = SaveLoad.Instance.GetBestTime(currentScreen, false).ToString("00.0");
		} else {
			goDone.SetActive(true);
			textTimer.text = string.Empty;
		}
	}

	public static Menu_C Instance {
		get {
			return instance;
		}
	}	
}

/// <summary>
/// Decodes MP3 bytes into PCM with NAudio, wraps them as WAV file bytes in memory, then builds a
/// one-channel AudioClip from the parsed WAV's left channel.
/// </summary>
public static class NAudioPlayer {

    /// <summary>
    /// Decode and output the given Mp3 data as an WAV-Clip.
    /// </summary>
    public static AudioClip FromMp3Data(byte[] data) {
        // Load the data into a stream
        MemoryStream mp3stream = new MemoryStream(data);
        // Convert the data in the stream to WAV format
        Mp3FileReader mp3audio = new Mp3FileReader(mp3stream);
        // Converts the compressed MP3 frames into raw PCM so they can be written as WAV data.
        WaveStream waveStream = WaveFormatConversionStream.CreatePcmStream(mp3audio);

        WAV wav = new WAV(AudioMemStream(waveStream).ToArray());
        waveStream.Dispose();
        mp3audio.Dispose();
        Debug.Log(wav);
        // Created with one channel, so only the left channel's samples are loaded.
        AudioClip audioClip = AudioClip.Create("testSound", wav.SampleCount, 1, wav.Frequency, false);
        audioClip.SetData(wav.LeftChannel, 0);

        return audioClip;
    }

    /// <summary>
    /// Writes the whole stream from position 0 into an in-memory WAV file. Convert.ToInt32 throws
    /// an OverflowException if the stream length exceeds int range.
    /// </summary>
    private static MemoryStream AudioMemStream(WaveStream waveStream) {
        MemoryStream outputStream = new MemoryStream();
        using (WaveFileWriter waveFileWriter = new WaveFileWriter(outputStream, waveStream.WaveFormat)) {
            byte[] bytes = new Byte[waveStream.Length];
            waveStream.Position = 0;
            waveStream.Read(bytes, 0, Convert.ToInt32(waveStream.Length));
            waveFileWriter.Write(bytes, 0, bytes.Length);
            waveFileWriter.Flush();
        }
        return outputStream;
    }
}
