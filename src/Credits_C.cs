/*
 * Plays the end-credits scene. Start prepares the song, font and language, then launches the
 * ExecuteCredits coroutine, which steps through timed slides; each slide swaps the background
 * sprite, plays a shot sound and replaces the text. Slides use localized strings from Translations
 * and play statistics from Steam stats or SaveLoad. Either the last slide or any key press leads
 * to GoBackToMenu, which stops the coroutine and loads the menu scene asynchronously, and the
 * isLoadingScene flag keeps a second key press from starting another load.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using System.Collections.Generic;

public class Credits_C : MonoBehaviour
{
	/// <summary>
	/// One text element is reused for every slide: each slide assigns its first line fresh, then
	/// appends more lines separated by blank lines.
	/// </summary>
	public Text textCredits;
	public SpriteRenderer rndbackground;

	//sprites
	public Sprite sprBgRed;
	public Sprite sprBgBlue;
	public Sprite sprBgGreen;
	public Sprite sprBgPurple;

	//audio
	public AudioSource compAudioSFX;
	public AudioClip sndShot;
	public AudioSource compAudioSong;

	//helpers
	private bool isLoadingScene;

	// Use this for initialization
	void Start ()
	{
		isLoadingScene = false;

        // The song starts 51.3 seconds in, at 0.7 pitch; the time is set before Play so playback
        // begins from that offset.
        compAudioSong.time = 51.3f;
        compAudioSong.pitch = 0.7f;
        compAudioSong.Play();

        // Non-desktop builds use a fixed font size of 36 for the credits text.
        if(!Overlord.Instance.isDesktop)
        {
            textCredits.fontSize = 36;
        }

		//change font if in china
		string lang = "EN";
		// The language comes from Steam only when the build targets Steam and Steam has
		// initialized; otherwise the system language is used, replaced by the configured test
		// language when forcing is on.
		if(Overlord.Instance.target == TargetType.Steam && SteamManager.Initialized)
		{
			lang = Translations.GetCurrentLanguageCodeFromSteam();
		}
		else
		{
			//first get system language
			SystemLanguage tempLang = Application.systemLanguage;
			if(Overlord.Instance.forceLanguageGlobally)
			{
				tempLang = Overlord.Instance.languageToTest;
			}
			lang = Translations.GetCurrentLanguageCodeFromSystem(tempLang);
		}

		// Only the CN code swaps the font, loading it from a Resources path; every other language
		// keeps the font already set on the component.
		if(lang == "CN")
		{
            textCredits.font = Resources.Load<Font>("Fonts/CalrodexBC");
		}

		// The coroutine runs on this MonoBehaviour, so StopAllCoroutines in GoBackToMenu ends it.
		StartCoroutine(ExecuteCredits());

		//audio on the web is most often not working so get previous volume from player prefs
        AudioListener.volume = PlayerPrefs.GetFloat("volume",1);
	}

	// Update is called once per frame
	void Update ()
	{
		// anyKeyDown is true only on the frame a key or button goes down, so holding a key makes
		// one call, and the flag blocks any later ones.
		if(Input.anyKeyDown && !isLoadingScene)
		{
			GoBackToMenu();
		}
	}

	/// <summary>
	/// Each slide follows one pattern: set the sprite, play the shot, write the text, wait, fade
	/// the text alpha to 0 over 0.2 s, wait 0.2 s, then start a 0.2 s fade back to 1 without
	/// waiting. The next slide's text is written at once, so it appears while the alpha rises. For
	/// example, the first thank-you slide stays fully visible for 4.8 s, is dark at 5.0 s, and the
	/// following slide begins at that moment.
	/// </summary>
	IEnumerator ExecuteCredits()
	{
		rndbackground.sprite = sprBgRed;
		// The opening slide has no shot sound and no fade; it shows the skip hint for 1.5 s.
		textCredits.text = "- " + Translations.GetTextByID("press_to_skip") + " -";
		yield return new WaitForSeconds(1.5f);


		rndbackground.sprite = sprBgBlue;
		compAudioSFX.PlayOneShot(sndShot);
		textCredits.text = Translations.GetTextByID("completed_64") + "\n\n";
		textCredits.text += Translations.GetTextByID("thank_you") + "\n\n";
		textCredits.text += Translations.GetTextByID("means_a_lot") + "\n\n";
		textCredits.text += Translations.GetTextByID("hope_had_fun");
		yield return new WaitForSeconds(4.8f);
		textCredits.DOFade(0.0f, 0.2f);
		yield return new WaitForSeconds(0.2f);
		textCredits.DOFade(1.0f, 0.2f);


		rndbackground.sprite = sprBgPurple;
		compAudioSFX.PlayOneShot(sndShot);
		textCredits.text = Translations.GetTextByID("while_you_were_playing") + "\n\n";
		textCredits.text += Translations.GetTextByID("we_found_out") + "\n\n";
        textCredits.text += Translations.GetTextByID("interesting_facts");
		yield return new WaitForSeconds(3.0f);
		textCredits.DOFade(0.0f, 0.2f);
		yield return new WaitForSeconds(0.2f);
		textCredits.DOFade(1.0f, 0.2f);


		rndbackground.sprite = sprBgGreen;
		compAudioSFX.PlayOneShot(sndShot);
		textCredits.text = Translations.GetTextByID("once_you_retried") + "\n\n";
        // The int count becomes text through string concatenation and is followed by a localized
        // suffix.
        textCredits.text += SaveLoad.Instance.gameData.maximumRetryTimesInARow + " " + Translations.GetTextByID("times_in_a_row");
		yield return new WaitForSeconds(3.0f);
		textCredits.DOFade(0.0f, 0.2f);
		yield return new WaitForSeconds(0.2f);
		textCredits.DOFade(1.0f, 0.2f);


		rndbackground.sprite = sprBgRed;
		compAudioSFX.PlayOneShot(sndShot);
		textCredits.text = Translations.GetTextByID("you_have_destroyed") + "\n\n";

        // Stays 0 when the Steam stats instance or the stat is missing, so the slide still shows a
        // number.
        int badGuysKilled = 0;
		//need to get bad guys killed so far
		if(Overlord.Instance.isDesktop)
		{
            if(SteamStatsAchievements.Instance != null)
            {
                GameStat gs = SteamStatsAchievements.Instance.GetStatFromID(StatID.ST_USER_INT_TOTAL_BAD_GUYS);
                if(gs != null)
                {
                    badGuysKilled = gs.currentIntValue;
                }
            }
		}

		else
		{
            badGuysKilled = SaveLoad.Instance.GetBadGuysKilled();
		}

        textCredits.text += badGuysKilled + " " + Translations.GetTextByID("bad_guys_credits");
		yield return new WaitForSeconds(3.0f);
		textCredits.DOFade(0.0f, 0.2f);
		yield return new WaitForSeconds(0.2f);
		textCredits.DOFade(1.0f, 0.2f);


		rndbackground.sprite = sprBgBlue;
		compAudioSFX.PlayOneShot(sndShot);
		textCredits.text = Translations.GetTextByID("you_have_saved") + "\n\n";

        // The same local is reset and then holds the good-guys count for this slide.
        badGuysKilled = 0;
		//need to get good guys saved so far
		if(Overlord.Instance.isDesktop)
		{
            if(SteamStatsAchievements.Instance != null)
            {
                GameStat gs = SteamStatsAchievements.Instance.GetStatFromID(StatID.ST_USER_INT_TOTAL_GOOD_GUYS);
                if(gs != null)
                {
                    badGuysKilled = gs.currentIntValue;
                }
            }
		}

		else
		{
            badGuysKilled = SaveLoad.Instance.GetGoodGuysSaved();
		}

		textCredits.text += badGuysKilled + " " + Translations.GetTextByID("good_guys_credits");
		yield return new WaitForSeconds(3.0f);
		textCredits.DOFade(0.0f, 0.2f);
		yield return new WaitForSeconds(0.2f);
		textCredits.DOFade(1.0f, 0.2f);


		rndbackground.sprite = sprBgPurple;
		compAudioSFX.PlayOneShot(sndShot);
		textCredits.text = Translations.GetTextByID("all_of_that") + "\n\n";
		textCredits.text += Translations.GetTextByID("thank_to_these_guys");
		yield return new WaitForSeconds(3.0f);
		textCredits.DOFade(0.0f, 0.2f);
		yield return new WaitForSeconds(0.2f);
		textCredits.DOFade(1.0f, 0.2f);


		// From here the slides mostly show a localized role heading followed by fixed text, and
		// each is held for 2 to 5 seconds before the usual fade.
		rndbackground.sprite = sprBgGreen;
		compAudioSFX.PlayOneShot(sndShot);
		textCredits.text = Translations.GetTextByID("music") + "\n\n";
		textCredits.text += "Jordan Blake a.k.a Drift\n\n";
		textCredits.text += "'Weib Schwarz'";
		yield return new WaitForSeconds(2.0f);
		textCredits.DOFade(0.0f, 0.2f);
		yield return new WaitForSeconds(0.2f);
		textCredits.DOFade(1.0f, 0.2f);


		rndbackground.sprite = sprBgRed;
		compAudioSFX.PlayOneShot(sndShot);
		textCredits.text = Translations.GetTextByID("music") + "\n\n";
		textCredits.text += "DJ Pulse\n\n";
		textCredits.text += "'Cover Trance'";
		yield return new WaitForSeconds(2.0f);
		textCredits.DOFade(0.0f, 0.2f);
		yield return new WaitForSeconds(0.2f);
		textCredits.DOFade(1.0f, 0.2f);


		rndbackground.sprite = sprBgBlue;
		compAudioSFX.PlayOneShot(sndShot);
		textCredits.text = Translations.GetTextByID("music") + "\n\n";
		textCredits.text += "Evan Marsh a.k.a. Wobbles\n\n";
		textCredits.text += "'The Game Corner'\n\n";
		textCredits.text += "'Hide & Seek'\n\n";
		textCredits.text += "'The Funk Tank'\n\n";
		textCredits.text += "'Lucky Coin'";
		yield return new WaitForSeconds(4.0f);
		textCredits.DOFade(0.0f, 0.2f);
		yield return new WaitForSeconds(0.2f);
		textCredits.DOFade(1.0f, 0.2f);


		rndbackground.sprite = sprBgPurple;
		compAudioSFX.PlayOneShot(sndShot);
		textCredits.text = Translations.GetTextByID("programming_art") + "\n\n";
		textCredits.text += "Tomas Vela";
		yield return new WaitForSeconds(3.0f);
		textCredits.DOFade(0.0f, 0.2f);
		yield return new WaitForSeconds(0.2f);
		textCredits.DOFade(1.0f, 0.2f);

		rndbackground.sprite = sprBgGreen;
		compAudioSFX.PlayOneShot(sndShot);
		textCredits.text = Translations.GetTextByID("game_design") + "\n\n";
		textCredits.text += "Tomas Vela\n\n";
		textCredits.text += "Hugo Lara\n\n";
		textCredits.text += "Sam Ortega";
		yield return new WaitForSeconds(2.5f);
		textCredits.DOFade(0.0f, 0.2f);
		yield return new WaitForSeconds(0.2f);
		textCredits.DOFade(1.0f, 0.2f);


		rndbackground.sprite = sprBgRed;
		compAudioSFX.PlayOneShot(sndShot);
		textCredits.text = Translations.GetTextByID("level_design") + "\n\n";
		textCredits.text += "Tomas Vela";
		yield return new WaitForSeconds(2.0f);
		textCredits.DOFade(0.0f, 0.2f);
		yield return new WaitForSeconds(0.2f);
		textCredits.DOFade(1.0f, 0.2f);


		rndbackground.sprite = sprBgBlue;
		compAudioSFX.PlayOneShot(sndShot);
		textCredits.text = Translations.GetTextByID("music_hunting") + "\n\n";
		textCredits.text += "Sam Ortega";
		yield return new WaitForSeconds(2.0f);
		textCredits.DOFade(0.0f, 0.2f);
		yield return new WaitForSeconds(0.2f);
		textCredits.DOFade(1.0f, 0.2f);


		rndbackground.sprite = sprBgPurple;
		compAudioSFX.PlayOneShot(sndShot);
		textCredits.text = Translations.GetTextByID("production") + "\n\n";
		textCredits.text += "Sam Ortega";
		yield return new WaitForSeconds(2.0f);
		textCredits.DOFade(0.0f, 0.2f);
		yield return new WaitForSeconds(0.2f);
		textCredits.DOFade(1.0f, 0.2f);


		rndbackground.sprite = sprBgGreen;
		compAudioSFX.PlayOneShot(sndShot);
		textCredits.text = Translations.GetTextByID("marketing") + "\n\n";
		textCredits.text += "Sam Ortega\n\n";
		textCredits.text += "Calrodex\n\n";
		yield return new WaitForSeconds(2.0f);
		textCredits.DOFade(0.0f, 0.2f);
		yield return new WaitForSeconds(0.2f);
		textCredits.DOFade(1.0f, 0.2f);


		rndbackground.sprite = sprBgRed;
		compAudioSFX.PlayOneShot(sndShot);
		textCredits.text = Translations.GetTextByID("publishing_china");
		yield return new WaitForSeconds(3.0f);
		textCredits.DOFade(0.0f, 0.2f);
		yield return new WaitForSeconds(0.2f);
		textCredits.DOFade(1.0f, 0.2f);


		rndbackground.sprite = sprBgPurple;
		compAudioSFX.PlayOneShot(sndShot);
		textCredits.text = "STEAMWORKS\n\n";
		textCredits.text += "Casey Durand\n\n";
		textCredits.text += "bluefox";
		yield return new WaitForSeconds(2.5f);
		textCredits.DOFade(0.0f, 0.2f);
		yield return new WaitForSeconds(0.2f);
		textCredits.DOFade(1.0f, 0.2f);


		rndbackground.sprite = sprBgGreen;
		compAudioSFX.PlayOneShot(sndShot);
		textCredits.text = Translations.GetTextByID("trailer") + "\n\n";
		textCredits.text += "Owen Price\n\n";
		textCredits.text += Translations.GetTextByID("fonts") + "\n\n";
		textCredits.text += "04 - '04b03'\n\n";
		textCredits.text += "Calrodex - 'CalrodexBC'\n\n";
		textCredits.text += "Leo Hart - m5x7";
		yield return new WaitForSeconds(2.5f);
		textCredits.DOFade(0.0f, 0.2f);
		yield return new WaitForSeconds(0.2f);
		textCredits.DOFade(1.0f, 0.2f);


		rndbackground.sprite = sprBgRed;
		compAudioSFX.PlayOneShot(sndShot);
		textCredits.text = Translations.GetTextByID("localization") + "\n\n";
		textCredits.text += "Marco Ruiz\n\n";
		textCredits.text += "Calrodex\n\n";
		textCredits.text += "Polyglot Works";
		yield return new WaitForSeconds(2.5f);
		textCredits.DOFade(0.0f, 0.2f);
		yield return new WaitForSeconds(0.2f);
		textCredits.DOFade(1.0f, 0.2f);


		rndbackground.sprite = sprBgBlue;
		compAudioSFX.PlayOneShot(sndShot);
		textCredits.text = Translations.GetTextByID("special_thanks");
		yield return new WaitForSeconds(2.0f);
		textCredits.DOFade(0.0f, 0.2f);
		yield return new WaitForSeconds(0.2f);
		textCredits.DOFade(1.0f, 0.2f);

		// This slide and the next two list names only, with no heading, and each is held for 5 s.
		rndbackground.sprite = sprBgPurple;
		compAudioSFX.PlayOneShot(sndShot);

		//we need a smaller line spacing for china
		if(Translations.GetCurrentLanguageCodeFromSteam() == "CN")
		{
			textCredits.lineSpacing = 0.7f;
		}

		textCredits.text = "Ana Reyes\n\n";
		textCredits.text += "Lucia Pardo\n\n";
		textCredits.text += "Elena Soto\n\n";
		textCredits.text += "Clara Vidal\n\n";
		textCredits.text += "Rosa Medina\n\n";
		textCredits.text += "Victor Campos\n\n";
		textCredits.text += "Diego Ibarra\n\n";
		textCredits.text += "Pablo Rojas\n\n";
		textCredits.text += "Mateus Cano";
		yield return new WaitForSeconds(5.0f);
		textCredits.DOFade(0.0f, 0.2f);
		yield return new WaitForSeconds(0.2f);
		textCredits.DOFade(1.0f, 0.2f);


		rndbackground.sprite = sprBgGreen;
		compAudioSFX.PlayOneShot(sndShot);
		textCredits.text = "Ken Ito\n\n";
		textCredits.text += "JT from Calrodex\n\n";
		textCredits.text += "Northwind Interactive\n\n";
		textCredits.text += "Bruno Quispe\n\n";
		textCredits.text += "Dario Fuentes\n\n";
		textCredits.text += "Nina Salas\n\n";
		textCredits.text += "Tito Zapata\n\n";
		textCredits.text += "Iker Molina\n\n";
		textCredits.text += "Raul Benitez";
		yield return new WaitForSeconds(5.0f);
		textCredits.DOFade(0.0f, 0.2f);
		yield return new WaitForSeconds(0.2f);
		textCredits.DOFade(1.0f, 0.2f);


		rndbackground.sprite = sprBgRed;
		compAudioSFX.PlayOneShot(sndShot);
		textCredits.text = "Adrian Pena\n\n";
		textCredits.text += "Felix Arce\n\n";
		textCredits.text += "Oscar Leon\n\n";
		textCredits.text += "Luna Pierce\n\n";
		textCredits.text += "Badger\n\n";
		textCredits.text += "Tim de Boer\n\n";
		textCredits.text += "MegaByteKid\n\n";
		textCredits.text += "pixelNoon\n\n";
		textCredits.text += "Anton";
		yield return new WaitForSeconds(5.0f);


		// The last slide skips the shot and the text fade. Instead the song volume tweens to 0
		// over 3 s while the coroutine waits the same 3 s, so the music has died out by the time
		// GoBackToMenu runs.
		textCredits.text = Translations.GetTextByID("a_game_from") + "\n\n";
		textCredits.text += "Tomas Vela\n\n";
		textCredits.text += "Sam Ortega\n\n";
		textCredits.text += "Hugo Lara";
		compAudioSong.DOFade(0, 3);
		yield return new WaitForSeconds(3.0f);
		GoBackToMenu();
	}

	/// <summary>
	/// The shared exit path for the skip key and the end of the sequence. The flag is set first so
	/// Update ignores further keys. Both fades last 0.2 s and are not awaited, so the scene load
	/// starts immediately.
	/// </summary>
	private void GoBackToMenu()
	{
        isLoadingScene = true;
		textCredits.DOFade(0, 0.2f);
		compAudioSong.DOFade(0, 0.2f);
		textCredits.text = Translations.GetTextByID("loading");
		// Stopping the coroutine keeps ExecuteCredits from overwriting the loading text or
		// reaching its own GoBackToMenu call.
		StopAllCoroutines();
		SceneManager.LoadSceneAsync("Menu Screen");
	}
}
