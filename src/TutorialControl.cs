using System.Collections;
using Controller;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Level 1's tutorial: phase 1 (shooting) plays the song from 0, phase 2 (friends) from 22.38 s
/// and phase 3, the level proper, from 51.5 s (Game_C.RestartMusicPosition's offsets). It follows
/// the song, shows each phase's message and moves Overlord.tutorialPhase on at each checkpoint,
/// so a restart resumes there. On any other level it does nothing.
/// </summary>
public class TutorialControl : MonoBehaviour
{
    private static TutorialControl instance;

    public Text textSurvive;

    private const float PHASE_2_START = 22.38f;
    private const float PHASE_3_START = 51.5f;
    private Coroutine crtTutorial;

    private void Awake()
    {
        instance = this;
        textSurvive.color = new Color(textSurvive.color.r, textSurvive.color.g, textSurvive.color.b, 0f);
    }

    private void Start()
    {
        StartCoroutine(WaitForFirstFrame());
    }

    /// <summary>
    /// Game_C.Start gives the AudioSource its clip, so the music is put at the phase's start one
    /// frame later.
    /// </summary>
    private IEnumerator WaitForFirstFrame()
    {
        yield return null;

        if (IsTutorialLevel())
        {
            Game_C.Instance.RestartMusicPosition();
            StartTutorial();
        }
    }

    /// <summary>
    /// Called on every restart, after Event_C has put the music back at the phase's start.
    /// </summary>
    public void Initialize()
    {
        if (IsTutorialLevel())
        {
            StartTutorial();
        }
    }

    public void CancelCoroutines()
    {
        if (crtTutorial != null)
        {
            StopCoroutine(crtTutorial);
            crtTutorial = null;
        }
    }

    private bool IsTutorialLevel()
    {
        return Overlord.Instance.currentLevel == 1 && !Overlord.Instance.isCustomLevel;
    }

    private void StartTutorial()
    {
        CancelCoroutines();
        crtTutorial = StartCoroutine(FollowTutorial());
    }

    private IEnumerator FollowTutorial()
    {
        // One frame first, so Game_C.songPosition reads the music's new position.
        yield return null;

        if (Overlord.Instance.tutorialPhase == 1)
        {
            string shootID = Overlord.Instance.isDesktop ? "tutorial_shoot_desktop" : "tutorial_shoot_mobile";
            GUI_C.Instance.ShowMessage(Translations.GetTextByID(shootID), 8f);
            yield return WaitForSongPosition(PHASE_2_START);
            Overlord.Instance.tutorialPhase = 2;
        }

        if (Overlord.Instance.tutorialPhase == 2)
        {
            GUI_C.Instance.ShowMessage(Translations.GetTextByID("tutorial_friends"), 8f);
            yield return WaitForSongPosition(PHASE_3_START);
            Overlord.Instance.tutorialPhase = 3;
            GUI_C.Instance.ShowComboLabel();
            GUI_C.Instance.ShowMessage(Translations.GetTextByID("tutorial_ready"), 4f);

            // Played through: the menu no longer starts level 1 with the tutorial.
            SaveLoad.Instance.gameData.needsTutorialAtBeginning = false;
            SaveLoad.Instance.Save();
        }

        // Phase 3: "survive" fades in and out. Event_C kills these tweens on a loss.
        textSurvive.DOFade(1f, 0.5f);
        textSurvive.DOFade(0f, 0.5f).SetDelay(2.5f);
        crtTutorial = null;
    }

    private IEnumerator WaitForSongPosition(float time)
    {
        while (Game_C.Instance.songPosition < time || Game_C.Instance.hasLost)
        {
            yield return null;
        }
    }

    public static TutorialControl Instance
    {
        get { return instance; }
    }
}
