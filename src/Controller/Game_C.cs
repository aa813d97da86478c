/*
 * Runs one play session of a level: it starts the music, starts pattern spawning, advances a
 * survival timer and, on most levels, declares the win once that timer passes 64.1 seconds. Start
 * calls Initialize, which branches on Overlord's current level and tutorial phase to set spawn
 * delays, combo counting and the special first phase of level 3. Update then turns the audio
 * sample counter into a song position and drives the timer toward DeclareWinning, which saves
 * completion, rank and stats before WaitForEnding plays the closing animation. Restarts go through
 * RestartLevel, RestartValues and RestartMusicPosition. Custom levels load their song from disk or
 * a URL in a coroutine, and in recorder mode the class writes the opening and closing parts of an
 * autolevel.json file.
 */
using System.Collections;
using DG.Tweening;
using Enums;
using NAudio.Wave;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Controller
{
    /// <summary>
    /// Other objects reach the session through the static Instance property, which Awake points at
    /// the last Game_C to wake up.
    /// </summary>
    public class Game_C : Screen_C
    {
        private static Game_C instance;
        /// <summary>
        /// DeclareWinning clears this on every level except original level 5.
        /// </summary>
        public bool canShoot = true;

        public Transform playerTransf;
        public PatternSpawner pattern_spawner;
        public GameObject goLoadingHorizontal;
        public GameObject goLoadingVertical;
        public GameObject goBlinkingLayer;
        public GameObject goWalls;
        public AudioSource compAudio;
        public AudioClip song;
        public AudioClip closedSFX;

        /// <summary>
        /// Seconds of counted play. Update stops it at 64.1 and that stop is the win, except in
        /// original level 6, where it keeps growing.
        /// </summary>
        public float timer;
        public float audioTimer;
        public bool notifiedAboutAudio;

        public bool hasLost;
        public bool hasWon;
        public bool hasRotatedCamera;
        /// <summary>
        /// Gate for the timer in Update. On level 1 it turns on only when WaitForEndingTutorial
        /// ends; on other levels Initialize sets it at once. ExecuteFalseWinning turns it off
        /// during its pause.
        /// </summary>
        public bool canCount;

        /// <summary>
        /// Playback position in seconds, rebuilt each frame from the sample counter.
        /// </summary>
        public float songPosition;
        /// <summary>
        /// Value of the audio DSP clock at which the current song was scheduled to start.
        /// </summary>
        public double dspsTimeSong;
        public float offsetTime;
        public float startTime;

        public GameObject goTopRect, goBottomRect;
        public GameObject goTopMessage, goBotMessage;
        public GameObject goLevelCleared;
        public GameObject goLevelSaved;

        /// <summary>
        /// The started enumerator is kept so CancelEndingTutorialCoroutine can stop that same run.
        /// </summary>
        private IEnumerator coroutineEndingTutorial;

        public int spawnRotation;
        /// <summary>
        /// Read by ActivateWhiteArea to pick the rotated or the normal sprite.
        /// </summary>
        public bool areWallsRotated;

        /// <summary>
        /// IncreaseCombosBy1 and ResetCombos change the streaks only while this is true.
        /// biggestStreak alone feeds the rank in DeclareWinning.
        /// </summary>
        public bool isCountingCombos;
        public int currentStreak;
        public int biggestStreak;

        public Sprite sprCloseLeft;
        public Sprite sprCloseTop;
        public Sprite sprCloseRight;
        public Sprite sprCloseDown;
        public Sprite sprAllOpen;

        public GameObject goDpad;

        public Text loadingYourSongs;
        public Text noSongFound;

        public bool hasJustShotLoseArrow;

        public GameObject goEndingEffect;
        private Coroutine crtEndingEffect;

        public GameObject goWhiteArea;
        public Sprite sprInitialEffect;
        public Sprite sprMidEffect;
        public Sprite sprLargeEffect;
        public Sprite sprFullEffect;
        public Sprite sprWhiteAreaNormal, sprWhiteAreaRotated;

        public GameObject goLeftArrowBorder, goUpArrowBorder;

        public Player.Model compPlayer;
        /// <summary>
        /// Counts how often original level 6 restarted its song in Update. RestartValues sets it
        /// back to 0.
        /// </summary>
        public int numLaps;

        public GameObject goAutomaticShooterContainers;
        /// <summary>
        /// ContinueCinametic sets this to true. No code in this class sets it back to false.
        /// </summary>
        public bool inCinematic;
        
        public GameObject goBackgroundWallsEnding;
        public Sprite sprBackgroundEnding2;

        /// <summary>
        /// True while WaitForLoadingCustomMusic fetches a song. For custom levels, Update holds the
        /// timer still meanwhile.
        /// </summary>
        bool isloadingCustomSong;

        public Canvas mainCanvas;
        private void Awake()
        {
            // Setting the reference in Awake lets objects in the scene use Instance from their own
            // Start methods.
            instance = this;
        }

        private void Start()
        {
            // set achievements numbers

            if (Overlord.Instance.isCustomLevel && SteamStatsAchievements.Instance != null)
            {
                // One custom level play is counted, and its achievement granted, each time the
                // scene starts. Both calls are skipped when no stats service object exists.
                SteamStatsAchievements.Instance.ModifyStat(StatID.ST_GLOBAL_INT_CUSTOM_LEVELS_PLAYED, 1);
                SteamStatsAchievements.Instance.AwardAchievement(AchievementID.ACH_PLAYED_CUSTOM_LEVEL);
            }

            if (Overlord.Instance.isDesktop)
            {
                goDpad.SetActive(false); // we deactivate if we're on desktop
            }

            // Initialize starts the music and spawning. Only after that is the retry counter set
            // back to 0.
            Initialize();

            // A new run of retries in a row starts each time the level is entered.
            Overlord.Instance.numberOfTimesBeingPlayed = 0;

            // Restores the master volume saved under the "volume" key, or full volume when nothing
            // is stored.
            AudioListener.volume = PlayerPrefs.GetFloat("volume", 1f);

            if (Overlord.Instance.inRecorder) // recorder changes
            {
                // Recorder mode starts a fresh autolevel.json, which DeclareWinning later closes
                // through FinishAutoLevelText.
                InitializeAutoLevelText();
            }
        }

        public void ActivateWhiteArea()
        {
            goWhiteArea.SetActive(true);
            // Starts from 0.14 / 7 = 0.02 and grows to 0.2 over 0.3 s. isTweening stays raised
            // until OnWhiteAreaTweenComplete clears it and resumes pulsing.
            goWhiteArea.transform.localScale = new Vector3(0.14f / 7, 0.14f / 7, 1f);

            goWhiteArea.transform.DOScale(new Vector3(0.2f, 0.2f, 1f), 0.3f).SetEase(Ease.InOutCubic)
                .OnComplete(OnWhiteAreaTweenComplete);

            goWhiteArea.GetComponent<WhiteAreaPulsing>().isTweening = true;

            // The sprite matches the wall orientation at the moment the area appears.
            // RotateWhiteArea and WhiteAreaToNormal switch it afterwards.
            if (areWallsRotated)
            {
                goWhiteArea.GetComponent<SpriteRenderer>().sprite = sprWhiteAreaRotated;
            }
            else
            {
                goWhiteArea.GetComponent<SpriteRenderer>().sprite = sprWhiteAreaNormal;
            }
        }

        private void OnWhiteAreaTweenComplete()
        {
            goWhiteArea.GetComponent<WhiteAreaPulsing>().isTweening = false;
            goWhiteArea.GetComponent<WhiteAreaPulsing>().ResumePulsing();
        }

        public void RotateWhiteArea()
        {
            // The sprite is only swapped while the area is shown, so a call while it is hidden
            // does nothing.
            if (goWhiteArea.activeInHierarchy)
            {
                goWhiteArea.GetComponent<SpriteRenderer>().sprite = sprWhiteAreaRotated;
            }
        }

        public void WhiteAreaToNormal()
        {
            if (goWhiteArea.activeInHierarchy)
            {
                goWhiteArea.GetComponent<SpriteRenderer>().sprite = sprWhiteAreaNormal;
            }
        }

        public void DeactivateWhiteArea()
        {
            // Pulsing and its coroutines are stopped before the shrink. The scale then snaps to
            // 0.2 and tweens down to 0.02 over 0.3 s, and OnWhiteAreaTweenComplete2 hides the
            // object at the end.
            goWhiteArea.GetComponent<WhiteAreaPulsing>().StopPulsing();
            goWhiteArea.GetComponent<WhiteAreaPulsing>().StopAllCoroutines();
            goWhiteArea.transform.localScale = new Vector3(0.2f, 0.2f, 1f);

            goWhiteArea.transform.DOScale(new Vector3(0.14f / 7, 0.14f / 7, 1f), 0.3f).SetEase(Ease.InOutCubic)
                .OnComplete(OnWhiteAreaTweenComplete2);

            goWhiteArea.GetComponent<WhiteAreaPulsing>().isTweening = true;
        }

        private void OnWhiteAreaTweenComplete2()
        {
            goWhiteArea.SetActive(false);
            goWhiteArea.GetComponent<WhiteAreaPulsing>().isTweening = false;
        }

        public void ActivateWhitePlayer()
        {
            // DeclareWinning hides this object again on every level except original level 5.
            goEndingEffect.SetActive(true);
        }

        public void DeactivateWhitePlayer()
        {
            goEndingEffect.SetActive(false);
        }

        public void Initialize() // reset to default
        {
            // Resets the per-session state and chooses the timing for the current level. It is
            // called from Start.
            Background_C.Instance.Change_To_Any_Color();
            
            Cursor.visible = false;
            // The flag is cleared before PlayMusic, because PlayMusic sets it again when a custom
            // song must be loaded.
            isloadingCustomSong = false;
            PlayMusic();

            // extraDelay postpones the first pattern. extraTime is how long WaitForEndingTutorial
            // waits before the timer and the combos start.
            float extraDelay = 0f;

            // adding in a delay because there's dialogues for the first levels in the tutorial
            float extraTime = 0f;

            spawnRotation = 0;
            currentStreak = 0;
            biggestStreak = 0;
            isCountingCombos = true; // in all cases, we'll count combos, in any
            // phase of the tutorial we'll ignore them

            if (Overlord.Instance.currentLevel == 1) // tutorial part 1
            {
                // Phase 1 spawns at once, but the timer and combos wait 51.5 s. Phase 2 spawns
                // after 1 s and counts after 29 s. Phase 3 spawns after 0.2 s, counts combos from
                // the start and, with extraTime still 0, ends the tutorial without a wait.
                if (Overlord.Instance.tutorialPhase == 1)
                {
                    extraTime = 51.5f;
                    isCountingCombos = false;
                }
                else if (Overlord.Instance.tutorialPhase == 2)
                {
                    extraTime = 29f;
                    extraDelay = 1f;
                    startTime = 22.38f;
                    isCountingCombos = false;
                }
                else if (Overlord.Instance.tutorialPhase == 3)
                {
                    extraDelay = 0.2f;
                    startTime = 51.05f;
                }

                coroutineEndingTutorial = WaitForEndingTutorial(extraTime);
                StartCoroutine(coroutineEndingTutorial);
            }
            else // from 2-n
            {
                // Every other level counts time from the first frame and puts the wall animator
                // into phase 5.
                Overlord.Instance.inTutorial = false;
                canCount = true;
                goWalls.GetComponent<Animator>().SetInteger("phase", 5);
            }

            if (extraDelay != 0) // add a delay when we're in a level with dialogue
            {
                StartCoroutine(WaitForSpawningPattern(extraDelay));
            }
            else
            {
                StartSpawning();
            }

            goLoadingHorizontal.SetActive(false);
            goLoadingVertical.SetActive(false);

            // The result flags start false on each session, so Update can count and win again.
            hasLost = false;
            hasWon = false;
            hasRotatedCamera = false;


            // special stuff for the third level
            if (Overlord.Instance.currentLevel == 3 && !Overlord.Instance.isCustomLevel)
            {
                // A saved first-phase completion goes straight to the real level. Otherwise the
                // left and up arrow borders are placed and shown from 2.6 s to 4.45 s, and
                // ForceShootingLeftUp fires its shot at about 3.28 s, inside that window.
                if (Overlord.Instance.hasCompletedThirdLevelFirstPhase)
                {
                    Instance.StartThirdLevelAsRealLevel();
                }
                else
                {
                    goLeftArrowBorder.SetLocalPositionX(-15f);
                    goUpArrowBorder.SetLocalPositionY(15f);

                    goLeftArrowBorder.GetComponent<SpriteRenderer>().DOFade(1f, 0.2f).SetDelay(2.6f);
                    goUpArrowBorder.GetComponent<SpriteRenderer>().DOFade(1f, 0.2f).SetDelay(2.6f);

                    goLeftArrowBorder.GetComponent<SpriteRenderer>().DOFade(0f, 0.2f).SetDelay(4.45f);
                    goUpArrowBorder.GetComponent<SpriteRenderer>().DOFade(0f, 0.2f).SetDelay(4.45f);

                    StartCoroutine(ForceShootingLeftUp());
                }
            }
        }

        public void SetCoroutinesForEndingTutorial()
        {
            // adding in a delay because there's dialogues for the first levels in the tutorial
            float extraTime = 0f;

            // Starts the same tutorial wait as Initialize without touching spawning, combos or
            // audio. On levels other than 1 it starts nothing.
            if (Overlord.Instance.currentLevel == 1) // tutorial part 1
            {
                if (Overlord.Instance.tutorialPhase == 1)
                {
                    extraTime = 51.5f;
                }
                else if (Overlord.Instance.tutorialPhase == 2)
                {
                    extraTime = 29f;
                }

                coroutineEndingTutorial = WaitForEndingTutorial(extraTime);
                StartCoroutine(coroutineEndingTutorial);
            }
        }

        public void StartThirdLevelAsRealLevel()
        {
            // Jumps the song to 67.3 s and sets the spawner to pattern 3. Storing the flag makes
            // later restarts take this path too.
            compAudio.time = 67.3f;
            Overlord.Instance.hasCompletedThirdLevelFirstPhase = true;
            pattern_spawner.pattern_to_spawn = 3;
        }

        private void Update()
        {
            if (compAudio.clip != null) // record current song position
            {
                // Uses the sample counter: 441000 samples of a 44100 Hz clip give 10.0 s.
                songPosition = compAudio.timeSamples / (compAudio.clip.frequency * 1f);
            }

            // Original level 6 loops. Whenever its song stops, the spawner's pattern is reset,
            // playback restarts and one lap is counted.
            if (Overlord.Instance.currentLevel == 6 && !Overlord.Instance.isCustomLevel && !compAudio.isPlaying)
            {
                pattern_spawner.ResetPatternToSpawn();
                compAudio.Play();
                numLaps += 1;
            }

            if (!hasLost && canCount)
            {
                if (Overlord.Instance.isCustomLevel && isloadingCustomSong)
                {
                } // if we're loading a custom mp3, don't start counting
                else if (Overlord.Instance.currentLevel == 6 && !Overlord.Instance.isCustomLevel)
                {
                    // This branch has no cap, so for level 6 the timer never reaches
                    // DeclareWinning.
                    timer += Time.deltaTime;
                }
                else if (timer <= 64.1F)
                {
                    // Other levels count until the timer is past 64.1. At 64.09 plus a 0.02 s
                    // frame it reads 64.11, so the next frame clamps it and wins.
                    timer += Time.deltaTime;
                }
                else if (!hasWon)
                {
                    // The clamp keeps the shown time at exactly 64.1 once the level ends.
                    timer = 64.1F;

                    // On the first run of level 3, reaching 64.1 seconds is only the end of a
                    // first phase. The flag is saved and a fake win resets the streaks and the
                    // timer, but hasWon is never set. The level then goes on as the real level,
                    // and restarts begin there.
                    if (Overlord.Instance.currentLevel == 3 && !Overlord.Instance.hasCompletedThirdLevelFirstPhase &&
                        !Overlord.Instance.isCustomLevel)
                    {
                        Overlord.Instance.hasCompletedThirdLevelFirstPhase = true;
                        SaveLoad.Instance.RegisterThirdLevelFirstPhaseCompletion();

                        StartCoroutine(ExecuteFalseWinning());
                    }
                    else
                    {
                        // DeclareWinning sets hasWon, which stops this branch from firing a second
                        // time.
                        DeclareWinning();
                    }
                }
            }
        }

        IEnumerator ExecuteFalseWinning()
        {
            // Pulsing and counting pause for 2.5 s while the timer and combo labels fade out over
            // 0.7 s. After that the counts are cleared and the labels fade back in over 0.3 s.
            obj_player.StopPulsing();
            goWalls.GetComponent<WallPulsing>().StopPulsing();
            // With canCount false, Update leaves the timer at 64.1 until it is cleared below.
            canCount = false;

            GUI_C.Instance.FadeTimer(0f, 0.7f);
            GUI_C.Instance.FadeComboNumberLabel(0f, 0.7f);

            yield return new WaitForSeconds(2.5f);

            // Both streaks and the timer are cleared so the real level runs its own 64.1 s and its
            // rank does not count combos from the first phase.
            currentStreak = 0;
            biggestStreak = 0;
            timer = 0f;
            // The label is rewritten here so it shows x0 as soon as it fades back in.
            GUI_C.Instance.streakNumberLabel.text = "x" + currentStreak;

            GUI_C.Instance.FadeTimer(1f, 0.3f);
            GUI_C.Instance.FadeComboNumberLabel(1f, 0.3f);
            canCount = true;

            obj_player.ResumePulsing();
            goWalls.GetComponent<WallPulsing>().ResumePulsing();
        }

        public void DeclareWinning()
        {
            // A streak still running at the win never went through ResetCombos, so it is compared
            // here. A best of 8 and a running streak of 12 give 12.
            if (currentStreak > biggestStreak)
            {
                biggestStreak = currentStreak;
            }

            GUI_C.Instance.StopShowingMessage();
            Background_C.Instance.StopSplitBackground();

            // Original level 5 keeps the ending effect, shooting and spawning after the win. Every
            // other level, and every custom level, turns them off.
            if (Overlord.Instance.currentLevel != 5 || Overlord.Instance.isCustomLevel)
            {
                goEndingEffect.SetActive(false);
            }

            Instance.DeactivateWhiteArea();


            // STEAM ACHIEVEMENTS!!
            if (!Overlord.Instance.isCustomLevel)
            {
                if (SteamStatsAchievements.Instance != null)
                {
                    switch (Overlord.Instance.currentLevel)
                    {
                        case 1:
                            SteamStatsAchievements.Instance.AwardAchievement(AchievementID.ACH_COMPLETED_LEVEL_1);
                            // This check runs before SetLevelAsCompleted below, so the
                            // players-per-level stat only grows on the first completion of that
                            // original level.
                            if (!SaveLoad.Instance.GetCompletedStatusFromOriginalLevel(1))
                            {
                                SteamStatsAchievements.Instance
                                    .ModifyStat(StatID.ST_GLOBAL_INT_PLAYERS_LEVEL_1, 1);
                            }

                            break;
                        case 2:
                            SteamStatsAchievements.Instance.AwardAchievement(AchievementID.ACH_COMPLETED_LEVEL_2);
                            if (!SaveLoad.Instance.GetCompletedStatusFromOriginalLevel(2))
                            {
                                SteamStatsAchievements.Instance
                                    .ModifyStat(StatID.ST_GLOBAL_INT_PLAYERS_LEVEL_2, 1);
                            }

                            break;
                        case 3:
                            SteamStatsAchievements.Instance.AwardAchievement(AchievementID.ACH_COMPLETED_LEVEL_3);
                            if (!SaveLoad.Instance.GetCompletedStatusFromOriginalLevel(3))
                            {
                                SteamStatsAchievements.Instance
                                    .ModifyStat(StatID.ST_GLOBAL_INT_PLAYERS_LEVEL_3, 1);
                            }

                            break;
                        case 4:
                            SteamStatsAchievements.Instance.AwardAchievement(AchievementID.ACH_COMPLETED_LEVEL_4);
                            if (!SaveLoad.Instance.GetCompletedStatusFromOriginalLevel(4))
                            {
                                SteamStatsAchievements.Instance
                                    .ModifyStat(StatID.ST_GLOBAL_INT_PLAYERS_LEVEL_4, 1);
                            }

                            break;
                        case 5:
                            SteamStatsAchievements.Instance.AwardAchievement(AchievementID.ACH_COMPLETED_LEVEL_5);
                            if (!SaveLoad.Instance.GetCompletedStatusFromOriginalLevel(5))
                            {
                                SteamStatsAchievements.Instance
                                    .ModifyStat(StatID.ST_GLOBAL_INT_PLAYERS_LEVEL_5, 1);
                            }

                            break;
                    }
                }
            }
            else
            {
                if (SteamStatsAchievements.Instance != null)
                {
                    SteamStatsAchievements.Instance.AwardAchievement(AchievementID.ACH_COMPLETED_CUSTOM_LEVEL);
                }
            }

            // Set after the achievements and before the save. Update reads it so it does not
            // declare a second win.
            hasWon = true;

            if (Overlord.Instance.currentLevel != 5 || Overlord.Instance.isCustomLevel)
            {
                canShoot = false;
                pattern_spawner.canSpawn = false;
            }

            if (!Overlord.Instance.inRecorder)
            {
                // The rank depends only on the best streak.
                int calculatedRank = GUI_C.Instance.GetRankObtained(biggestStreak);
                int currentLevel = Overlord.Instance.isCustomLevel
                    ? Overlord.Instance.currentCustomLevel
                    : Overlord.Instance.currentLevel;

                // Original levels add a tenth per level number, so level 3 stores 64 + 3 / 10 =
                // 64.3. Custom levels always store 64.
                float signedTime = Overlord.Instance.isCustomLevel
                    ? 64
                    : 64 + Overlord.Instance.currentLevel * 1f / 10f;

                Debug.Log("saving time for level " + Overlord.Instance.currentLevel + " as " + signedTime);

                SaveLoad.Instance.SetLevelAsCompleted(currentLevel, signedTime,
                    calculatedRank, Overlord.Instance.isCustomLevel);

                // CHECK ACHIEVEMENT
                if (calculatedRank == 3 && SaveLoad.Instance.AreOriginalLevelsWithPerfectRank())
                {
                    // The all-levels achievement needs a rank value of 3 here and
                    // AreOriginalLevelsWithPerfectRank to be true. That second check runs after
                    // SetLevelAsCompleted.
                    if (SteamStatsAchievements.Instance != null)
                    {
                        SteamStatsAchievements.Instance.AwardAchievement(AchievementID.ACH_PERFECT_SCORE_ALL_LEVELS);
                    }
                }
            }
            else
            {
                // Recorder sessions record no completion. They close autolevel.json instead.
                FinishAutoLevelText();
            }

            SaveLoad.Instance.Save();

            obj_player.StopPulsing();
            goWalls.GetComponent<WallPulsing>().StopPulsing();

            if (SteamStatsAchievements.Instance != null)
            {
                SteamStatsAchievements.Instance.SaveStatsToServer();
            }

            // Stats and the save are written before the closing animation starts.
            StartCoroutine(WaitForEnding());
        }

        IEnumerator WaitForEnding()
        {
            SFX_C.Instance.SetVolume(1f);
            obj_player.Fade(0f);
            GUI_C.Instance.HideComboLabel();
            GUI_C.Instance.HideComboNumberLabel();
            GUI_C.Instance.FadeTimer(0f, 0.3f);
            // The wall animator is disabled before the wall sprite is set by hand below.
            goWalls.GetComponent<Animator>().enabled = false;

            yield return new WaitForSeconds(0.25f);

            // In recorder mode one close-down shot plays, then the saved label, and the menu is
            // requested 2.75 s after the coroutine started.
            if (Overlord.Instance.inRecorder)
            {
                yield return new WaitForSeconds(0.5f);

                goWalls.GetComponent<SpriteRenderer>().sprite = sprCloseDown;
                SFX_C.Instance.Play_Shot_Sound();
                yield return new WaitForSeconds(0.5f);

                goLevelSaved.GetComponent<Text>().DOFade(1f, 0.25f).SetEase(Ease.InQuad);
                yield return new WaitForSeconds(1f);
                goLevelSaved.GetComponent<Text>().DOFade(0f, 0.25f).SetEase(Ease.InQuad);
                yield return new WaitForSeconds(0.5f);

                ReturnToMenuScreen();
            }
            else // normal flow
            {
                // The normal flow closes left, top, right and down, with a shot sound every 0.25
                // s. It then shows the cleared label for 1 s and starts ShowRankAndStreak 2.5 s
                // after the coroutine started.
                goWalls.GetComponent<SpriteRenderer>().sprite = sprCloseLeft;
                SFX_C.Instance.Play_Shot_Sound();
                yield return new WaitForSeconds(0.25f);
                goWalls.GetComponent<SpriteRenderer>().sprite = sprCloseTop;
                SFX_C.Instance.Play_Shot_Sound();
                yield return new WaitForSeconds(0.25f);
                goWalls.GetComponent<SpriteRenderer>().sprite = sprCloseRight;
                SFX_C.Instance.Play_Shot_Sound();
                yield return new WaitForSeconds(0.25f);
                goWalls.GetComponent<SpriteRenderer>().sprite = sprCloseDown;
                SFX_C.Instance.Play_Shot_Sound();
                yield return new WaitForSeconds(0.25f);

                goLevelCleared.GetComponent<Text>().DOFade(1f, 0.25f).SetEase(Ease.InQuad);
                yield return new WaitForSeconds(1f);
                goLevelCleared.GetComponent<Text>().DOFade(0f, 0.25f).SetEase(Ease.InQuad);
                yield return new WaitForSeconds(0.25f);

                StartCoroutine(GUI_C.Instance.ShowRankAndStreak());
            }
        }

        public IEnumerator ContinueCinametic()
        {
            // A public coroutine that the caller must start. It shows the automatic shooters,
            // widens the camera to size 176 after 1 s, restores size 57 and rebuilds the walls at
            // 17.75 s, and loads Credits at 18 s.
            goAutomaticShooterContainers.SetActive(true);
            inCinematic = true;
            Background_C.Instance.Change_Color(RRColor.Red);
            goWalls.GetComponent<Animator>().enabled = false;
            GUI_C.Instance.goWallsEnding.SetActive(true);
            SFX_C.Instance.SetVolume(1f);
            

            yield return new WaitForSeconds(1f);
            goDpad.SetActive(false); // sorry for the misleading name
            // The camera is centred at 0,0, and CameraShake is updated after the move.
            Camera.main.orthographicSize = 176f;
            Camera.main.transform.SetPositionXY(0f, 0f);
            CameraShake.Instance.UpdateOriginalPosition();
            SFX_C.Instance.Play_Shot_Sound();

            yield return new WaitForSeconds(16.75f);
            Camera.main.orthographicSize = 57f;
            goEndingEffect.SetActive(false);
            goAutomaticShooterContainers.SetActive(false);
            // The walls are hidden during the background change, then shown again at 1.8 times
            // their size before the last shot sound.
            goWalls.SetActive(false);
            
            Background_C.Instance.BeforeCreditsMobile();
            mainCanvas.enabled = true;
            GUI_C.Instance.ShowLoadingLabelAsBlack();
            goWalls.SetActive(true);
            goWalls.transform.localScale = new Vector3(1.8f, 1.8f, 1f);
            SFX_C.Instance.Play_Shot_Sound();
            yield return new WaitForSeconds(0.25f);
            
            GoToCreditsScene();
        }

        /// <summary>
        /// Pushes stats, swaps the timer info for a centred loading label, then loads the custom
        /// levels screen or the main menu asynchronously, depending on isCustomLevel.
        /// </summary>
        public void ReturnToMenuScreen()
        {
            if (SteamStatsAchievements.Instance != null)
            {
                SteamStatsAchievements.Instance.SaveStatsToServer();
            }

            GUI_C.Instance.HideTimerInfo();
            GUI_C.Instance.HideNewRecord();
            GUI_C.Instance.ShowLoadingLabel();
            GUI_C.Instance.MoveLoadingLabelToCenter();

            if (Overlord.Instance.isCustomLevel)
            {
                SceneManager.LoadSceneAsync("Custom Levels Screen");
            }
            else
            {
                SceneManager.LoadSceneAsync("Menu Screen");
            }
        }

        public void GoToCreditsScene()
        {
            SceneManager.LoadSceneAsync("Credits");
        }

        public void SetAllMoversInactiveExceptFor(GameObject goMover)
        {
            // Passes goMover's Mover.Model component to the pooler, which deactivates every other
            // mover.
            MoverPooler.Instance.SetAllMoversToInactiveExceptFor(goMover.GetComponent<Mover.Model>());
        }

        /// <summary>
        /// Unlike ReturnToMenuScreen, this always loads the main menu and leaves the GUI as it is.
        /// </summary>
        public void GoToMenu()
        {
            if (SteamStatsAchievements.Instance != null)
            {
                SteamStatsAchievements.Instance.SaveStatsToServer();
            }

            SceneManager.LoadSceneAsync("Menu Screen");
        }

        /// <summary>
        /// The retry is counted first. Listeners of OnGameRestart then rebuild the session, and
        /// sound effects are muted.
        /// </summary>
        public void RestartLevel()
        {
            CountRetryInARow();
            Event_C.Instance.OnGameRestart();
            SFX_C.Instance.SetVolume(0f);
        }

        /// <summary>
        /// A restart of the same level after a loss is one more retry in a row. The save keeps the
        /// longest run, and 64 in a row earns the achievement.
        /// </summary>
        private void CountRetryInARow()
        {
            // Start sets this to 0, so the count is the number of restarts since the level was
            // entered.
            Overlord.Instance.numberOfTimesBeingPlayed++;

            // With a saved best of 10, the 11th retry stores 11 and saves at once. Each later
            // retry that beats the stored value saves again.
            if (Overlord.Instance.numberOfTimesBeingPlayed > SaveLoad.Instance.gameData.maximumRetryTimesInARow)
            {
                SaveLoad.Instance.gameData.maximumRetryTimesInARow = Overlord.Instance.numberOfTimesBeingPlayed;
                SaveLoad.Instance.Save();
            }

            // From 64 retries on, each restart calls AwardAchievement again.
            if (Overlord.Instance.numberOfTimesBeingPlayed >= 64 && SteamStatsAchievements.Instance != null)
            {
                SteamStatsAchievements.Instance.AwardAchievement(AchievementID.ACH_RETRY_LEVEL_64_TIMES);
            }
        }

        public void RestartValues()
        {
            // Tutorial phases 1 and 2 of level 1 leave canCount alone, so the timer keeps waiting
            // for WaitForEndingTutorial.
            if (Overlord.Instance.currentLevel != 1 || Overlord.Instance.tutorialPhase == 3)
            {
                canCount = true;
            } // level 1 only

            hasLost = false;
            numLaps = 0;

            // The spawner is initialized before its values are reset.
            pattern_spawner.Initialize();
            pattern_spawner.ResetValues();

            // This is the same level 3 branch as in Initialize, but the borders show from 2.5 s to
            // 4.6 s.
            if (Overlord.Instance.currentLevel == 3 && !Overlord.Instance.isCustomLevel)
            {
                if (Overlord.Instance.hasCompletedThirdLevelFirstPhase)
                {
                    Instance.StartThirdLevelAsRealLevel();
                }
                else
                {
                    goLeftArrowBorder.SetLocalPositionX(-15f);
                    goUpArrowBorder.SetLocalPositionY(15f);

                    goLeftArrowBorder.GetComponent<SpriteRenderer>().DOFade(1f, 0.2f).SetDelay(2.5f);
                    goUpArrowBorder.GetComponent<SpriteRenderer>().DOFade(1f, 0.2f).SetDelay(2.5f);

                    goLeftArrowBorder.GetComponent<SpriteRenderer>().DOFade(0f, 0.2f).SetDelay(4.6f);
                    goUpArrowBorder.GetComponent<SpriteRenderer>().DOFade(0f, 0.2f).SetDelay(4.6f);

                    StartCoroutine(ForceShootingLeftUp());
                }
            }

            // The timer is cleared last, after the level 3 branch that may have jumped the song.
            timer = 0.00f;
        }

        IEnumerator ForceShootingLeftUp()
        {
            // Waits 3.2 s, punches both borders inward by 0.1 over 0.2 s, and 0.08 s later makes
            // compPlayer shoot LeftUp.
            yield return new WaitForSeconds(3.2f);

            goLeftArrowBorder.transform.DOPunchScale(Vector3.one * -0.1f, 0.2f, 1, 0.2f);
            goUpArrowBorder.transform.DOPunchScale(Vector3.one * -0.1f, 0.2f, 1, 0.2f);

            yield return new WaitForSeconds(0.08f);

            compPlayer.Shoot(Direction.LeftUp);
        }

        void PlayMusic()
        {
            // Original levels load the Resources clip Music/Song plus the level number, such as
            // Music/Song4, and schedule it at the current DSP time. Custom levels hand off to
            // WaitForLoadingCustomMusic.
            if (!Overlord.Instance.isCustomLevel)
            {
                song = Resources.Load<AudioClip>("Music/Song" + Overlord.Instance.currentLevel);

                compAudio.clip = song;
                dspsTimeSong = AudioSettings.dspTime;
                compAudio.PlayScheduled(dspsTimeSong);
            }
            else
            {
                StartCoroutine(WaitForLoadingCustomMusic());
            }
        }

        IEnumerator WaitForLoadingCustomMusic()
        {
            bool foundMusic = false;
            bool isOGG = false;

            // Song info from the spawner, when present, takes priority over files outside recorder
            // mode.
            SongInfo info = pattern_spawner.AskForSongInfo();
            
            // Spawning and the timer are held until the clip is ready or the search has failed.
            pattern_spawner.canSpawn = false;
            isloadingCustomSong = true;
            // The sibling files use the level path with its extension replaced, so a level at
            // x/name.json looks for x/name.mp3 and x/name.ogg.
            string songPathMP3 = System.IO.Path.ChangeExtension(Overlord.Instance.customLevelPath, "mp3");
            string songPathOGG = System.IO.Path.ChangeExtension(Overlord.Instance.customLevelPath, "ogg");

            string editorSongPathMP3 = System.IO.Path.Combine(Overlord.Instance.customEditorPath, "song.mp3");
            string editorSongPathOGG = System.IO.Path.Combine(Overlord.Instance.customEditorPath, "song.ogg");

            string songFinalPath = string.Empty;

            // Recorder mode looks only in the editor folder, and tries OGG before MP3.
            if (Overlord.Instance.inRecorder)
            {
                GUI_C.Instance.streakLabel.text = string.Empty;
                if (System.IO.File.Exists(editorSongPathOGG))
                {
                    foundMusic = true;
                    isOGG = true;
                    songFinalPath = editorSongPathOGG;
                }
                else if (System.IO.File.Exists(editorSongPathMP3))
                {
                    foundMusic = true;
                    isOGG = false;
                    songFinalPath = editorSongPathMP3;
                }
            }
            else
            {
                // Otherwise a song info URL wins, then OGG, then MP3 next to the level file.
                if (info != null)
                {
                    songFinalPath = info.songURL;
                    foundMusic = true;
                }
                else if (System.IO.File.Exists(songPathOGG))
                {
                    foundMusic = true;
                    isOGG = true;
                    songFinalPath = songPathOGG;
                }
                else if (System.IO.File.Exists(songPathMP3))
                {
                    foundMusic = true;
                    isOGG = false;
                    songFinalPath = songPathMP3;
                }
            }

            // With no song, a message shows for 2 s before the menu is requested.
            if (!foundMusic)
            {
                noSongFound.enabled = true;
                GUI_C.Instance.FadeTimer(0f, 0.1f);
                yield return new WaitForSeconds(2f);
                ReturnToMenuScreen();
            }
            else
            {
                loadingYourSongs.enabled = true;

                WWW audioLoader;

                if (info != null)
                {
                    audioLoader = new WWW(info.songURL);    
                }
                else
                {
                    audioLoader = new WWW("file:///" + songFinalPath);   
                }
                
                while (!audioLoader.isDone)
                {
                    // A progress of 0.473 shows as 47/100.
                    int progress = Mathf.FloorToInt(audioLoader.progress * 100f);
                    loadingYourSongs.text = Translations.GetTextByID("loading_song") + "\n" + progress + "/100";
                    yield return null;
                }

                try
                {
                    // For a song taken from info, the format comes from its isMP3 flag rather than
                    // from the file search.
                    if (info != null)
                    {
                        isOGG = !info.isMP3;
                    }

                    // Unity decodes OGG directly. MP3 bytes go through NAudioPlayer.FromMp3Data.
                    if (isOGG)
                    {
                        compAudio.clip = audioLoader.GetAudioClip(false, false, AudioType.OGGVORBIS);
                    }
                    else
                    {
                        compAudio.clip = NAudioPlayer.FromMp3Data(audioLoader.bytes);
                    }

                    dspsTimeSong = AudioSettings.dspTime;
                    float songStart = pattern_spawner.AskForSongStart();
                    compAudio.PlayScheduled(dspsTimeSong);
                    compAudio.time = songStart; // only after we played it
                }
                catch (System.IO.InvalidDataException e)
                {
                    // Bad audio data is only logged, and the lines after the try still run.
                    Debug.Log(e.StackTrace);
                }
            }

            // Reached on every path, so spawning and the timer resume whether or not a clip was
            // started.
            pattern_spawner.canSpawn = true;
            isloadingCustomSong = false;
            loadingYourSongs.enabled = false;
        }

        public void SlowDownMusic()
        {
            // DOKill stops any pitch tween still running, so a slow-down and a speed-up never
            // overlap. Pitch falls to 0 over 2 s.
            compAudio.DOKill();
            compAudio.DOPitch(0f, 2f).SetEase(Ease.OutSine);
        }

        public void AccelerateMusic()
        {
            compAudio.DOKill();
            // Pitch rises back to 1 over 0.75 s, easing in so most of the rise comes at the end.
            compAudio.DOPitch(1f, 0.75f).SetEase(Ease.InQuart);
        }

        public void RestartMusicPosition()
        {
            // The rewind point is 22.38 s for tutorial phase 2 and 51.5 s for phase 3. Custom
            // levels use the spawner's song start when it is not zero, and everything else goes
            // back to 0.
            float extraTime = 0f;

            if (Overlord.Instance.currentLevel == 1) // tutorial part 1
            {
                if (Overlord.Instance.tutorialPhase == 2)
                {
                    extraTime = 22.38f;
                }
                else if (Overlord.Instance.tutorialPhase == 3)
                {
                    extraTime = 51.5f;
                }
            }

            if (Overlord.Instance.isCustomLevel && pattern_spawner.AskForSongStart() != 0f)
            {
                extraTime = pattern_spawner.AskForSongStart();
            }

            compAudio.time = extraTime;
        }

        IEnumerator WaitForEndingTutorial(float time)
        {
            // After the wait, tutorial mode ends, the result labels and timer appear, and time and
            // combos start counting.
            yield return new WaitForSeconds(time);
            Overlord.Instance.inTutorial = false;
            GUI_C.Instance.ShowResultLabels();
            GUI_C.Instance.ShowTimer();
            canCount = true;
            isCountingCombos = true;
        }

        IEnumerator WaitForSpawningPattern(float delay)
        {
            // Delays the first pattern. Initialize uses this path whenever extraDelay is not zero.
            yield return new WaitForSeconds(delay);
            StartSpawning();
        }

        private void StartSpawning()
        {
            pattern_spawner.Spawn_New_Pattern();
        }

        public void CancelEndingTutorialCoroutine()
        {
            // Stops the enumerator last stored by Initialize or SetCoroutinesForEndingTutorial.
            StopCoroutine(coroutineEndingTutorial);
        }

        public void IncreaseCombosBy1()
        {
            // Hits during tutorial phases 1 and 2 add nothing until WaitForEndingTutorial turns
            // counting on.
            if (isCountingCombos)
            {
                currentStreak++;
            }
        }

        public void ResetCombos() // miss, fail or not played
        {
            if (isCountingCombos)
            {
                // A miss folds the streak into the best one before clearing it. A running streak
                // of 5 against a best of 9 keeps 9 and resets to 0.
                if (currentStreak > biggestStreak) // save it
                {
                    biggestStreak = currentStreak;
                }

                currentStreak = 0;
            }
        }

        // increase counter of bad guys/good guys destroyed / saved
        public void IncreaseBadGuysDestroyed()
        {
            // On desktop, a global stat and a per-user stat each grow by one through
            // SteamStatsAchievements. Other platforms count in the local save instead.
            if (Overlord.Instance.isDesktop)
            {
                if (SteamStatsAchievements.Instance != null)
                {
                    SteamStatsAchievements.Instance.ModifyStat(StatID.ST_GLOBAL_INT_TOTAL_BAD_GUYS, 1);
                    SteamStatsAchievements.Instance.ModifyStat(StatID.ST_USER_INT_TOTAL_BAD_GUYS, 1);
                }
            }
            else // Mobile
            {
                SaveLoad.Instance.IncreaseBadGuysKilled(1);
            }
        }

        public void IncreaseGoodGuysSaved()
        {
            // Same split as IncreaseBadGuysDestroyed: stats service on desktop, local save
            // elsewhere.
            if (Overlord.Instance.isDesktop)
            {
                if (SteamStatsAchievements.Instance != null)
                {
                    SteamStatsAchievements.Instance.ModifyStat(StatID.ST_GLOBAL_INT_TOTAL_GOOD_GUYS, 1);
                    SteamStatsAchievements.Instance.ModifyStat(StatID.ST_USER_INT_TOTAL_GOOD_GUYS, 1);
                }
            }
            else // Mobile
            {
                SaveLoad.Instance.IncreaseGoodGuysSaved(1);
            }
        }

        /// <summary>
        /// Pushes the stats when the service object exists, and does nothing otherwise.
        /// </summary>
        public void SaveBadGuysGoodGuysStatsToServer()
        {
            if (SteamStatsAchievements.Instance != null)
            {
                SteamStatsAchievements.Instance.SaveStatsToServer();
            }
        }

        public static Game_C Instance
        {
            get { return instance; }
        }

        // recorder stuff

        void InitializeAutoLevelText()
        {
            // Overwrites autolevel.json in the editor folder with the start of a JSON object. It
            // holds four rank thresholds set to 1 and an open array under the key "1".
            string text = string.Empty;
            string path = Overlord.Instance.customEditorPath;

            // Input_C's recorded-pattern counter starts at 1 along with the new file.
            Input_C.Instance.currentPatternRecorded = 1;

            text += "{";
            text += "\n";
            text += "\t";
            text += "\"rankC\": 1,";
            text += "\n\t";
            text += "\"rankB\": 1,";
            text += "\n\t";
            text += "\"rankA\": 1,";
            text += "\n\t";
            text += "\"rankA+\": 1,";
            text += "\n\t";
            text += "\"1\":";
            text += "\n\t";
            text += "[";
            text += "\n";

            System.IO.File.WriteAllText(path + "/autolevel.json", text);
        }

        public void FinishAutoLevelText()
        {
            // Appends a last entry [64, "none"] and closes the array and the object. Anything
            // appended to the file since InitializeAutoLevelText ends up inside that array, before
            // this entry.
            string text = string.Empty;
            string path = Overlord.Instance.customEditorPath;

            text += "\n\t\t";
            text += "[64, \"none\"]";
            text += "\n\t]";
            text += "\n}";

            // AppendAllText keeps the header written by InitializeAutoLevelText.
            System.IO.File.AppendAllText(path + "/autolevel.json", text);
        }
    }
}
