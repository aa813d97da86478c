/*
 * Drives the in-game HUD through a single static instance: the running timer, the combo (streak)
 * counter, tutorial messages, loading text and the end-of-level rank tally. Awake publishes the
 * instance, Start looks up labels by scene object name and hides what level 1 should not show, and
 * Update refreshes the timer text while Game_C allows counting. Other controllers call the public
 * Show, Hide and Move methods. SetCombosForRanks must run before GetRankObtained or
 * ShowRankAndStreak, since both read its thresholds. ShowRankAndStreak is a coroutine that counts
 * up the biggest streak, raises the rank as thresholds pass, then hands off to the cinematic or
 * the menu.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Plugins.Options;

namespace Controller
{
    public class GUI_C : MonoBehaviour
    {
        /// <summary>
        /// Backing field for Instance; it is set in Awake, so other scripts get null if they read
        /// it before this object has awoken.
        /// </summary>
        static GUI_C instance;

        /*Screen Timer*/
        public GameObject goBestTime, goCurrentTime, goBestLabel, goCurrentLabel, goWallsEnding;
        public GameObject goTimerInfo;
        public Text textScreenTimer;
        /// <summary>
        /// Filled by GetComponent in GetReferences, so these stay null until Start has run.
        /// </summary>
        Text textNowTimer, textBestTimer;

        GameObject go_indication;

        /*Streak*/
        public Text streakLabel, streakNumberLabel;
        /// <summary>
        /// Found by GameObject name in GetReferences; if a scene object is renamed, Find returns
        /// null and the GetComponent call throws.
        /// </summary>
        Text biggestStreakLabel, biggestStreakNumberLabel, rankLabel, yourRankIsLabel, rankAdjectiveLabel;
        Tweener tweenPunchCombo;
        /// <summary>
        /// Thresholds for ranks B, A and A+ sit at indexes 1 to 3; index 0 holds the C value, which
        /// neither GetRankObtained nor ShowRankAndStreak reads.
        /// </summary>
        int[] combosForRanks;

        /*Message*/
        public Text messageLabel;
        /// <summary>
        /// Kept so StopShowingMessage can cancel a message that is still fading when a new one is
        /// shown.
        /// </summary>
        Tweener tweenMessageFadeIn, tweenMessageFadeOut;

        /*Record*/
        public Text textNewRecord;

        private void Awake()
        {
            instance = this;
            go_indication = null;
        }

        private void Start()
        {
            GetReferences();
            HideResultLabels();

            // In recorder mode the combo counter is replaced by a fixed "REC" marker, and
            // UpdateCombo keeps it that way.
            if (Overlord.Instance.inRecorder)
            {
                streakLabel.text = string.Empty;
                streakNumberLabel.text = "REC";
                streakNumberLabel.enabled = true;
            }
        }

        public void SetCombosForRanks(int forRankC,int forRankB,int forRankA, int forRankAPlus)
        {
            combosForRanks = new int[4];
            combosForRanks[0] = forRankC;
            // A zero threshold becomes 1000, so SetCombosForRanks(0, 20, 0, 0) stores {0, 20,
            // 1000, 1000}: rank B from a streak of 20, A and A+ only from 1000.
            combosForRanks[1] = forRankB == 0 ? 1000 : forRankB;
            combosForRanks[2] = forRankA == 0 ? 1000 : forRankA;
            combosForRanks[3] = forRankAPlus == 0 ? 1000 : forRankAPlus;
        }

        void GetReferences()
        {
            textNowTimer = goCurrentTime.GetComponent<Text>();
            textBestTimer = goBestTime.GetComponent<Text>();
            streakLabel = GameObject.Find("Streak Label").GetComponent<Text>();
            streakNumberLabel = GameObject.Find("Streak Number Label").GetComponent<Text>();
            biggestStreakLabel = GameObject.Find("Biggest Streak Label").GetComponent<Text>();
            biggestStreakNumberLabel = GameObject.Find("Biggest Streak Number Label").GetComponent<Text>();
            rankLabel = GameObject.Find("Rank Label").GetComponent<Text>();
            yourRankIsLabel = GameObject.Find("Your Rank Is Label").GetComponent<Text>();
            rankAdjectiveLabel = GameObject.Find("Rank Adjective Label").GetComponent<Text>();

            streakNumberLabel.enabled = false;
            SetComboNumerPosition();

            // Level 1 runs without the timer, and its streak label stays visible only in tutorial
            // phase 3.
            if (Overlord.Instance.currentLevel == 1)
            {
                textScreenTimer.enabled = false;
                goCurrentTime.SetActive(false);
                goBestTime.SetActive(false);

                if (Overlord.Instance.tutorialPhase != 3)
                    streakLabel.enabled = false;
            }

            // Fixed x offsets for the timer info under French and Polish; every other language
            // keeps the position set in the scene.
            if (Translations.GetCurrentLanguage() == "FR")
                goTimerInfo.SetLocalPositionX(90);
            else if (Translations.GetCurrentLanguage() == "POL")
                goTimerInfo.SetLocalPositionX(70);

        }

        private void Update()
        {
            if (Game_C.Instance.canCount)
                Update_Timer();
        }

        /*TIMER*/
        public void Update_Timer()
        {
            // The "00.0" format pads to two integer digits with one decimal, so a timer of 7.46
            // shows as "07.5".
            textScreenTimer.text = Game_C.Instance.timer.ToString("00.0");
            textNowTimer.text = Game_C.Instance.timer.ToString("00.0");

        }
        public void FadeTimer(float alpha, float time)
        {
            textScreenTimer.DOFade(alpha, time);
        }
        /*END*/

        /*COMBO COUNTER*/
        public void SetComboNumerPosition()
        {
            // Desktop places the number label at y -275, other platforms at 16; x -220 matches the
            // rest position used by RotateToNormal.
            var OffSet = Overlord.Instance.isDesktop ? -275 : 16.0f;
            streakNumberLabel.transform.localPosition = new Vector3(-220, OffSet);
        }

        public void UpdateCombo()
        {
            // A punch killed midway leaves the scale wherever it stopped, so it is reset to one
            // before the next punch; without this, rapid combos would make the label drift in
            // size.
            if (tweenPunchCombo != null)
            {
                tweenPunchCombo.Kill();
                streakNumberLabel.transform.localScale = Vector3.one;
            }

            // On the first combo the "streak" text label is swapped out for the number label.
            if (streakLabel.enabled)
            {
                streakLabel.enabled = false;
                streakNumberLabel.enabled = true;
            }     

            if (!Overlord.Instance.inRecorder)
                streakNumberLabel.text = "x" + Game_C.Instance.currentStreak;
            else
                streakNumberLabel.text = "REC";

            tweenPunchCombo = streakNumberLabel.transform.DOPunchScale(Vector3.one * 0.9f, 0.2f, 1, 0.1f);
        }

        /// <summary>
        /// Checks the highest threshold first and returns 0 (C) to 3 (A+); with thresholds {_, 20,
        /// 40, 60}, a count of 45 returns 2, and any count below the B threshold returns 0.
        /// </summary>
        public int GetRankObtained(int combos)
        {
            if (combos >= combosForRanks[3])
                return 3;
            else if (combos >= combosForRanks[2])
                return 2;
            else if (combos >= combosForRanks[1])
                return 1;
           else
                return 0;
        }

        public void HideComboLabel()
        {
            streakLabel.enabled = false;
        }

        public void HideComboNumberLabel()
        {
            streakNumberLabel.enabled = false;
        }

        public void FadeComboNumberLabel(float to, float time)
        {
            streakNumberLabel.DOFade(to, time);
        }

        public void ShowComboLabel()
        {
            streakLabel.enabled = true;
        }

        public void ShowComboNumberLabel()
        {
            streakNumberLabel.enabled = true;
        }

        /*END*/

        /*SHOWING RANK AND STREAK AT THE END*/
        public IEnumerator ShowRankAndStreak()
        {
            // biggestStreak / 200 is integer division, so streaks under 200 give a zero wait per
            // step, while 450 gives 2 * 0.0001 = 0.0002 s.
            float interval = Game_C.Instance.biggestStreak / 200 * 0.0001f; 
            int currentRank = 0;

            rankLabel.text = "C";

            biggestStreakLabel.enabled = true;
            yourRankIsLabel.enabled = true;
            SFX_C.Instance.Play_Shot_Sound();

            // i is advanced at the loop bottom after each displayed value: by 1 under 150,
            // otherwise by 2 with a step back when it overshoots by one, so the last shown value
            // equals biggestStreak. For 151: 0, 2, …, 150, then 152 becomes 151 and is shown, then
            // 153 exits.
            for (int i = 0; i <= Game_C.Instance.biggestStreak; )
            {
                // At most one rank step per displayed value; because the test is >=, a threshold
                // skipped by a 2-step is still caught on the next pass.
                if (currentRank != 3)
                {
                    if (i >= combosForRanks[currentRank + 1]) //GO TO NEXT RANK
                    {
                        currentRank++;
                        SFX_C.Instance.Play_Shot_Sound();
                        biggestStreakNumberLabel.transform.DOPunchScale(Vector3.one * 1.05f, 0.15f, 1, 0.2f);

                        switch (currentRank)
                        {
                            case 1:
                                rankLabel.text = "B";
                                break;

                            case 2:
                                rankLabel.text = "A";
                                break;

                            case 3:
                                rankLabel.text = "A+";
                                break;
                        }
                    }
                }

                biggestStreakNumberLabel.text = "x" + i;
                yield return new WaitForSeconds(interval);

                if (Game_C.Instance.biggestStreak < 150)
                    i++;
                else
                {
                    i += 2;

                    if (i == Game_C.Instance.biggestStreak + 1)
                        i--;

                }
            }

            yield return new WaitForSeconds(1);

            SFX_C.Instance.Play_Shot_Sound();
            yourRankIsLabel.enabled = false;
            biggestStreakLabel.enabled = false;
            biggestStreakNumberLabel.enabled = false;

            // The translation key is built from the final rank, e.g. "rank_message_2" for A.
            rankAdjectiveLabel.text = Translations.GetTextByID("rank_message_" + currentRank);

            var offset = Overlord.Instance.isDesktop ? 20 : 35;

            rankAdjectiveLabel.transform.DOMoveY(rankAdjectiveLabel.transform.position.y + offset, 0.5f).SetEase(Ease.InOutCubic);
            rankLabel.transform.DOMoveY(rankLabel.transform.position.y - 10, 0.5f).SetEase(Ease.InOutCubic);
            yield return new WaitForSeconds(2);

            // Only level 5 outside custom levels ends with the cinematic; every other case returns
            // to the menu.
            if (Overlord.Instance.currentLevel == 5 && !Overlord.Instance.isCustomLevel)
            {
                StartCinematicEnding();
            }
            else
            {
                Game_C.Instance.ReturnToMenuScreen();
            }

        }

        /// <summary>
        /// Hides the whole main canvas and the two rank labels still enabled after the tally, then
        /// runs Game_C's cinematic as a coroutine on this object.
        /// </summary>
        void StartCinematicEnding()
        {
            mainCanvas.enabled = false;
            rankAdjectiveLabel.enabled = false;
            rankLabel.enabled = false;
            StartCoroutine(Game_C.Instance.ContinueCinametic());
        }

        /*END*/

        /*RESULTS INFO*/
        public void HideResultLabels()
        {
            // Unlike HideTimerInfo, this acts only on level 1.
            if (Overlord.Instance.currentLevel == 1)
            {
                goBestTime.SetActive(false);
                goCurrentTime.SetActive(false);
                goBestLabel.SetActive(false);
                goCurrentLabel.SetActive(false);
            }
        }

        public void HideTimerInfo()
        {
            goBestTime.SetActive(false);
            goCurrentTime.SetActive(false);
            goBestLabel.SetActive(false);
            goCurrentLabel.SetActive(false);
        }

        public void HideNewRecord()
        {
            textNewRecord.enabled = false;
        }

        public void ShowNewRecord()
        {
            textNewRecord.enabled = true;
        }

        /*LOADING*/
        public Canvas mainCanvas;
        public Text textLoading;

        public void ShowLoadingLabel()
        {
            textLoading.enabled = true;
            textLoading.text = Translations.GetTextByID("loading");
        }

        /// <summary>
        /// The black colour, font size 36 and centred position stay on the label after this call;
        /// later loading calls do not restore them.
        /// </summary>
        public void ShowLoadingLabelAsBlack()
        {
            textLoading.enabled = true;
            textLoading.text = Translations.GetTextByID("loading");
            textLoading.color = Color.black;
            textLoading.fontSize = 36;
            textLoading.transform.SetLocalPositionXY(0, 0);
        }

        public void MoveLoadingLabelToCenter()
        {
            textLoading.transform.SetLocalPositionXY(0, 30);
        }

        public void ShowResultLabels()
        {
            goBestTime.SetActive(true);
            goCurrentTime.SetActive(true);
            goBestLabel.SetActive(true);
            goCurrentLabel.SetActive(true);
        }

        public void ShowStreakLabel()
        {
            streakLabel.enabled = true;
            streakLabel.text = Translations.GetTextByID("streak");
        }

        /*END*/
        public void ShowTimer()
        {
            textScreenTimer.enabled = true;
            textNowTimer.gameObject.SetActive(true);
            textBestTimer.gameObject.SetActive(true);
            goBestLabel.SetActive(true);
            goCurrentLabel.SetActive(true);
        }

        public void SetBestTimeToTimer(float bestTime)
        {
            textBestTimer.text = bestTime.ToString("00.0");
        }

        public void ScaleTimerTo(float newScale)
        {
            textScreenTimer.transform.localScale = Vector3.one * newScale;
        }

        /*MOVING*/
        public void MoveTimerTo(float x, float y)
        {
            textScreenTimer.transform.SetPositionXY(x, y);
        }

        /// <summary>
        /// Slides the timer and both streak labels to local x 0; RotateToNormal brings them back to
        /// 245 and -220.
        /// </summary>
        public void RotateGUI(float desiredDuration = 1.3f)
        {
            textScreenTimer.transform.DOLocalMoveX(0, desiredDuration).SetEase(Ease.InOutCubic);
            streakLabel.transform.DOLocalMoveX(0, desiredDuration).SetEase(Ease.InOutCubic);
            streakNumberLabel.transform.DOLocalMoveX(0, desiredDuration).SetEase(Ease.InOutCubic);
        }

        public void RotateToNormal(float time)
        {
            textScreenTimer.transform.DOLocalMoveX(245, time).SetEase(Ease.InCubic);
            streakLabel.transform.DOLocalMoveX(-220, time).SetEase(Ease.InCubic);
            streakNumberLabel.transform.DOLocalMoveX(-220, time).SetEase(Ease.InCubic);
        }
        /*END*/

        /*TUTORIAL STUFF (MESSAGES, INDICATORS)*/
        public void ShowMessage(string message, float time)
        {
            StopShowingMessage();

            // Each fade takes an eighth of the total; with time 4, the fade in runs 0 to 0.5 s and
            // the fade out 3 to 3.5 s.
            float fadeInTime = time / 8;
            float fadeOutTime = time / 8;

            tweenMessageFadeIn = messageLabel.DOFade(1, fadeInTime);
            messageLabel.text = message;
            // The delay counts from this call, the same moment the fade in starts, not from the
            // end of the fade in.
            tweenMessageFadeOut = messageLabel.DOFade(0, fadeOutTime).SetDelay(time-fadeInTime-fadeOutTime);
        }

        public void StopShowingMessage()
        {
            if (tweenMessageFadeIn != null)
                tweenMessageFadeIn.Kill();

            if (tweenMessageFadeOut != null)
                tweenMessageFadeOut.Kill();

            // A zero-length fade hides any current text at once, so a new message always starts
            // from transparent.
            messageLabel.DOFade(0, 0);
        }

        /// <summary>
        /// Global access point used by other controllers; valid only while this component exists in
        /// the scene.
        /// </summary>
        public static GUI_C Instance { get { return instance; } }
    }
}
