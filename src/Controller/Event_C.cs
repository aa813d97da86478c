/*
 * Plays out the loss of a round and the restart that follows. On_Game_Lost runs once per round,
 * because Game_C's lost and won flags guard it. It stops tutorial text, spawning and shooting,
 * records the best time and the Endless Mode leaderboard entries, and halves the time scale. It
 * then starts timed coroutines that kill the mover, turn the player and slide the reason and time
 * panels in. OnGameRestart is guarded by isRestarting and runs ExecuteGameRestart, which undoes
 * those animations; it uses Game_C.hasRotatedCamera, set during the loss, to pick which set of
 * rectangles to send back.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Controller
{
    public class Event_C : MonoBehaviour
    {
        #region Singleton
        /// <summary>
        /// Set in Awake and returned by Instance, so Instance stays null until this component has
        /// awoken.
        /// </summary>
        private static Controller.Event_C instance;
        #endregion
        #region Variables
        #region GameObjects
        public GameObject goArrows;
        public GameObject goEscenario;
        public GameObject goWalls;
        public GameObject goVerticalRects;
        public GameObject goHorizontalRects;
        public GameObject goTutorialText;
        public GameObject goTimeInfo;
        public GameObject goResults;
        public GameObject goReason;
        #endregion
        #region UIText
        public Text textNewRecord;
        public Text textBestTime;
        public Text textBestTimeAmount;
        #endregion
        #region Booleans
        /// <summary>
        /// Keeps a second restart coroutine from starting while one runs. It is cleared only at the
        /// end of ExecuteGameRestart, so calls made during its half-second wait are ignored.
        /// </summary>
        private bool isRestarting;
        #endregion
        public Canvas canvas;
        #endregion
        #region Methods
        #region Core
        /// <summary>
        /// Hides the time panel and the reason text so that they appear only once MoveInfo runs
        /// after a loss.
        /// </summary>
        private void Awake()
        {
            instance = this;
            this.goTimeInfo.SetActive(false);
            this.goReason.GetComponent<Text>().enabled = false;
            this.isRestarting = false;
        }

        /// <summary>
        /// goMover is the object left active and later killed; dir picks the rectangles and the
        /// player rotation; killedAGoodGuy picks the reason text.
        /// </summary>
        public void On_Game_Lost(GameObject goMover, Enums.Direction dir, bool killedAGoodGuy = false)
        {
            
            // After the first loss, or after a win, further calls do nothing.
            if (!Game_C.Instance.hasLost && !Game_C.Instance.hasWon)
            {
                if (TutorialControl.Instance != null)
                {
                    DOTween.Kill(TutorialControl.Instance.textSurvive);
                    TutorialControl.Instance.textSurvive.DOFade(0f, 0.1f);
                }
                Time.timeScale = 1;
                Game_C.Instance.hasLost = true;
                Game_C.Instance.goEndingEffect.SetActive(false);
                Game_C.Instance.DeactivateWhiteArea();

                // Achievement de 64 segundos en Endless Mode
                if (Overlord.Instance.currentLevel == 6 && !Overlord.Instance.isCustomLevel)
                {
                    // The 64-second achievement applies only to level 6 outside custom levels.
                    if (Game_C.Instance.timer >= 64 && SteamStatsAchievements.Instance != null)
                    {
                        SteamStatsAchievements.Instance.AwardAchievement(AchievementID.ACH_ENDLESS_MODE_64_SECONDS);
                    }

                    // Leaderboard de Endless Mode
                    if (SteamStatsAchievements.Instance != null)
                    {
                        SteamLeaderboards.Instance.UploadScore(Game_C.Instance.timer);
                        // Uploads the larger of the two streaks, for example a current streak of 7
                        // over a stored 5 sends 7.
                        if (Game_C.Instance.currentStreak > Game_C.Instance.biggestStreak)
                        {
                            Game_C.Instance.biggestStreak = Game_C.Instance.currentStreak;
                        }
                        SteamLeaderboards.Instance.UploadStreak(Game_C.Instance.biggestStreak);
                    }
                }

                GUI_C.Instance.HideComboLabel();
                GUI_C.Instance.HideComboNumberLabel();
                GUI_C.Instance.StopShowingMessage();
                Background_C.Instance.StopSplitBackground();
                GameObject.Find("Menu Label").GetComponent<Text>().enabled = true;
                if (Overlord.Instance.inTutorial)
                {
                    Game_C.Instance.CancelEndingTutorialCoroutine();
                    TutorialControl.Instance.CancelCoroutines();
                }
                if (Overlord.Instance.isDesktop)
                {
                    this.goResults.transform.SetPositionY(320f);
                    this.goTimeInfo.transform.SetPositionY(100);
                }
                else
                {
                    this.goReason.transform.SetLocalPositionXY(5f, 705f);
                }
                if (Game_C.Instance.areWallsRotated)
                {
                    this.RotateWallsToNormal();
                }
                Game_C.Instance.areWallsRotated = false;

                // Custom levels use their own index, and the same isCustomLevel flag goes to every
                // SaveLoad call so that the two sets of best times stay apart.
                int bestLevel = Overlord.Instance.isCustomLevel ? Overlord.Instance.currentCustomLevel : Overlord.Instance.currentLevel;
                // Me fijo si lo logré superar
                if (Game_C.Instance.timer > SaveLoad.Instance.GetBestTime(bestLevel, Overlord.Instance.isCustomLevel))
                {
                    // The comparison is strict, so a time equal to the stored best shows the old
                    // best rather than the new-record label.
                    this.textBestTime.enabled = false;
                    this.textBestTimeAmount.enabled = false;
                    this.textNewRecord.enabled = true;
                    this.textNewRecord.GetComponent<Animator>().speed = 1.5f;
                }
                else
                {
                    this.textBestTime.enabled = true;
                    this.textBestTimeAmount.enabled = true;
                    this.textNewRecord.enabled = false;
                }
                SaveLoad.Instance.SetBestTime(bestLevel, Game_C.Instance.timer, Overlord.Instance.isCustomLevel);
                SaveLoad.Instance.Save();
                // The timer label gets the best time read back after saving.
                GUI_C.Instance.SetBestTimeToTimer(SaveLoad.Instance.GetBestTime(bestLevel, Overlord.Instance.isCustomLevel));
                Game_C.Instance.canShoot = false;
                Game_C.Instance.pattern_spawner.canSpawn = false;
                Game_C.Instance.goBlinkingLayer.SetActive(false);
                // Keeps the mover that ended the round, so Wait_For_Normal_Time can still kill it.
                Game_C.Instance.SetAllMoversInactiveExceptFor(goMover);

                StartCoroutine(this.WaitForHideTimerTexts());
                // WaitForSeconds runs on scaled time, so at 0.5 the 0.1 s wait in
                // Wait_For_Normal_Time lasts about 0.2 real seconds before normal speed returns.
                Time.timeScale = 0.5f;
                Game_C.Instance.SlowDownMusic();
                StartCoroutine(Wait_For_Normal_Time(goMover));
                Game_C.Instance.pattern_spawner.Stop_Spawning();

                Collider2D[] all_arrows_col = this.goArrows.GetComponentsInChildren<Collider2D>();
                foreach (var arrow in all_arrows_col)
                {
                    arrow.enabled = true;
                }

                // GameObject.Find only sees active objects, so a "Results" object must be active
                // in the scene or the next line fails.
                GameObject goResultsAux = GameObject.Find("Results");

                Animator[] all_animators_results = goResultsAux.GetComponentsInChildren<Animator>();
                foreach (var results in all_animators_results)
                {
                    results.SetTrigger("active");
                }
                // Up and Right use the horizontal rectangles and leave the camera unrotated; any
                // other direction uses the vertical ones, turned after 0.425 s to match the delay
                // in WaitForPlayerRotation.
                if (dir == Enums.Direction.Up || dir == Enums.Direction.Right)
                {
                    Animator[] anims_horz = this.goHorizontalRects.GetComponentsInChildren<Animator>();
                    foreach (var anim in anims_horz)
                    {
                        anim.SetTrigger("active");
                    }
                    Game_C.Instance.hasRotatedCamera = false;
                }
                else
                {
                    Animator[] anims_vert = this.goVerticalRects.GetComponentsInChildren<Animator>();
                    foreach (var anim in anims_vert)
                    {
                        anim.SetTrigger("active");
                    }

                    this.goVerticalRects.transform.DORotate(Vector3.back * 90, 0.4f).SetDelay(0.425f);
                    // ExecuteGameRestart reads this to decide which rectangles to send back and
                    // whether to undo the rotation.
                    Game_C.Instance.hasRotatedCamera = true;

                }
                StartCoroutine(this.WaitForPlayerRotation(dir));
                // The walls fade back in during ExecuteGameRestart.
                this.goWalls.GetComponent<SpriteRenderer>().DOFade(0f, 0.3f).SetEase(Ease.InQuint);
                StartCoroutine(MoveInfo(killedAGoodGuy));
            }
        }

        /// <summary>
        /// Starts the walls' reverse animation, clears the flag and turns the GUI back over 1.3 s.
        /// </summary>
        public void RotateWallsToNormal()
        {
            Game_C.Instance.goWalls.GetComponent<Animator>().SetTrigger("rotation_off");
            Game_C.Instance.areWallsRotated = false;
            GUI_C.Instance.RotateToNormal(1.3f);
        }

        public void OnGameRestart()
        {
            if (!this.isRestarting)
            {
                this.isRestarting = true;
                StartCoroutine(this.ExecuteGameRestart());
            }
        }

        /// <summary>
        /// Reverses the loss presentation, resets game state and music, then after 0.5 s shows the
        /// timer and releases the restart guard.
        /// </summary>
        public IEnumerator ExecuteGameRestart()
        {
            // Desktop and the starting value are both 450; only other platforms move the reason
            // text to 705.
            float destination = 450;
            if (Overlord.Instance.isDesktop)
                destination = 450;
            else
                destination = 705;
            this.goReason.transform.DOLocalMoveY(destination, 0.3f).SetEase(Ease.InQuart);
            // Moves the time panel down by 105 units and deactivates it once the tween finishes,
            // so Awake's hidden state is restored.
            this.goTimeInfo.transform.DOBlendableMoveBy(new Vector3(0, -105, 0), 0.3f).SetEase(Ease.InQuart).OnComplete(HideTimeInfo);

            goArrows.SetActive(false);
            Game_C.Instance.hasJustShotLoseArrow = false;
            GameObject.Find("Menu Label").GetComponent<Animator>().SetTrigger("isBack");
            GameObject.Find("Menu Label").GetComponent<Text>().enabled = false;
            if (Game_C.Instance.hasRotatedCamera)
            {
                Animator[] anims_vert = goVerticalRects.GetComponentsInChildren<Animator>();
                foreach (var anim in anims_vert)
                {
                    anim.SetTrigger("isBack");
                }

                // A zero-length rotation delayed by one second snaps the vertical rectangles back
                // to zero after their isBack animations.
                this.goVerticalRects.transform.DORotate(Vector3.zero, 0f).SetDelay(1f);
            }
            else
            {
                Animator[] anims_horz = goHorizontalRects.GetComponentsInChildren<Animator>();
                foreach (var anim in anims_horz)
                {
                    anim.SetTrigger("isBack");
                }
            }
            Game_C.Instance.RestartMusicPosition();
            Game_C.Instance.AccelerateMusic();
            TutorialControl.Instance.Initialize();
            this.goWalls.GetComponent<SpriteRenderer>().DOFade(1f, 0.3f).SetEase(Ease.OutQuint);
            Game_C.Instance.RestartValues();
            Game_C.Instance.SetCoroutinesForEndingTutorial();
            yield return new WaitForSeconds(0.5f);
            // Skips the streak label and timer only on level 1 while tutorialPhase is not 3.
            if (Overlord.Instance.currentLevel != 1 || Overlord.Instance.tutorialPhase == 3)
            {
                GUI_C.Instance.ShowStreakLabel();
                GUI_C.Instance.ShowTimer();
            }
            this.isRestarting = false;
        }

        private void HideTimeInfo()
        {
            goTimeInfo.SetActive(false);
        }

        /// <summary>
        /// Shows and fills the reason text, then slides it and the time panel in. Desktop uses 200
        /// and 0 as targets; other platforms use 480 and 280.
        /// </summary>
        private IEnumerator MoveInfo(bool killedAGoodGuy)
        {
            this.goReason.GetComponent<Text>().enabled = true;
            if (killedAGoodGuy)
            {
                this.goReason.GetComponent<Text>().text = Translations.GetTextByID("killed_good_guy");
                Debug.Log(killedAGoodGuy);
            }
            else
            {
                this.goReason.GetComponent<Text>().text = Translations.GetTextByID("bad_guy_killed_you");
            }
            float destination = 480;
            float timerDestination = 280f;
            if (Overlord.Instance.isDesktop)
            {
                destination = 200f;
                timerDestination = 0f;
            }
            // Both tweens wait 0.5 s, so the time panel below is activated just before it starts
            // moving.
            this.goReason.transform.DOLocalMoveY(destination, 0.3f).SetEase(Ease.OutQuart).SetDelay(0.5f);
            this.goTimeInfo.transform.DOLocalMoveY(timerDestination, 0.3f).SetEase(Ease.OutQuart).SetDelay(0.5f);
            yield return new WaitForSeconds(0.4f);
            goTimeInfo.SetActive(true);
        }

        /// <summary>
        /// Hides the on-screen timer and fades the tutorial text after a scaled 0.4 s wait.
        /// </summary>
        private IEnumerator WaitForHideTimerTexts()
        {
            yield return new WaitForSeconds(0.4f);
            GUI_C.Instance.textScreenTimer.enabled = false;
            this.goTutorialText.GetComponent<Text>().DOFade(0f, 0.1f);
        }

        private IEnumerator WaitForPlayerRotation(Enums.Direction dir)
        {
            yield return new WaitForSeconds(0.425f);
            // The angle matches the rectangles in On_Game_Lost: 0 for Up and Right, -90 for any
            // other direction, applied after the same 0.425 s delay.
            Vector3 newAngles = Vector3.zero;
            if (dir == Enums.Direction.Up || dir == Enums.Direction.Right)
            {
                newAngles.z = 0;
            }
            else
            {
                newAngles.z = -90;
            }
            Game_C.Instance.playerTransf.DORotate(newAngles, 0.2f);
        }

        /// <summary>
        /// Brings time back to normal and kills the mover if it still exists. It also turns
        /// shooting back on after On_Game_Lost turned it off, restores full effect volume and marks
        /// the player dead.
        /// </summary>
        private IEnumerator Wait_For_Normal_Time(GameObject goMover)
        {
            yield return new WaitForSeconds(0.1f);
            Time.timeScale = 1;
            if (goMover != null)
                goMover.GetComponent<Mover.Model>().Get_Killed();
            Game_C.Instance.canShoot = true;
            SFX_C.Instance.SetVolume(1f);
            Game_C.Instance.obj_player.SetAsDead();
        }

        /// <summary>
        /// Makes the arrow container visible again; ExecuteGameRestart hides it.
        /// </summary>
        public void Show_Arrows()
        {
            goArrows.SetActive(true);
        }
        #region Getter and Setter
        public static Controller.Event_C Instance
        {
            get
            {
                return instance;
            }
        }
        #endregion
        #endregion
        #endregion
    }
}
