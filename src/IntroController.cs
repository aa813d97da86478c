using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using SimpleJSON;
using UnityEngine.SceneManagement;

public class IntroController : MonoBehaviour {

	public Text text1;

	private bool alreadyLoading = false;
	private int numTouches = 0;

	// Use this for initialization
	void Start () {
		StartCoroutine(ExecuteIntroSequence());
		// Restores the saved master volume, defaulting to full volume.
		AudioListener.volume = PlayerPrefs.GetFloat("volume", 1f);
	}

	/// <summary>
	/// Timeline: fade in over 1s, hold until 3s, fade out over 0.75s, then load at 4s.
	/// </summary>
	private IEnumerator ExecuteIntroSequence() {
		//Show arcade text
		text1.DOFade(1f, 1f).SetEase(Ease.InCubic);

		yield return new WaitForSeconds(3f);

		text1.DOFade(0f, 0.75f).SetEase(Ease.InCubic);

		yield return new WaitForSeconds(1f);

		GoToTitleScreen();
	}

	private void GoToTitleScreen() {
		// Both the timed sequence and the skip input end up here; the flag makes the scene load
		// only once.
		if(!alreadyLoading) {
			alreadyLoading = true;
			SceneManager.LoadSceneAsync("Title Screen");
		}
	}

	// Update is called once per frame
	void Update () {
		// P deletes the save only in development builds, never in a player's game.
		if(Debug.isDebugBuild && Input.GetKeyDown(KeyCode.P)) {
			SaveLoad.Instance.DeleteData();
		}

		if(Input.anyKeyDown) {
			numTouches++;
			// The first key press is ignored; only the second and later ones skip the intro.
			if(numTouches > 1) {
				GoToTitleScreen();
			}
		}
	}
}
