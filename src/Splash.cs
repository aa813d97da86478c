/*
 * Shows a timed splash sequence while the intro scene loads in the background. Activation is held
 * back until the sequence ends, so the scene cannot appear early however fast it loads.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Splash : MonoBehaviour {

	public Image logoImage;
	public Sprite sprSplashWithIcon;
	public Sprite sprSplashWithIconAndWords;
	public Sprite sprSplashWithWords;
	public Sprite sprPublishersLogos;
	public AudioClip sndSplash;

	AsyncOperation asyncOp;


	// Use this for initialization
	void Start () {
		asyncOp = SceneManager.LoadSceneAsync("Intro Screen");
		// With activation off, the load can finish but the scene waits until it is switched back
		// on.
		asyncOp.allowSceneActivation=false;
		StartCoroutine(WaitForSplashAnimation());
		AudioListener.volume = PlayerPrefs.GetFloat("volume", 1f);
	}

	IEnumerator WaitForSplashAnimation() {
		// Zero-duration fades hide the logo instantly for the first 0.5 s, then reveal it
		// instantly.
		logoImage.DOFade(0f, 0f);
		yield return new WaitForSeconds(0.5f);
		logoImage.DOFade(1f, 0f);
		logoImage.sprite = sprSplashWithIcon;
		GetComponent<AudioSource>().PlayOneShot(sndSplash);
		yield return new WaitForSeconds(0.25f);
		logoImage.sprite = sprSplashWithIconAndWords;
		GetComponent<AudioSource>().PlayOneShot(sndSplash);
		yield return new WaitForSeconds(1.5f);
		logoImage.sprite = sprPublishersLogos;
		GetComponent<AudioSource>().PlayOneShot(sndSplash);
		yield return new WaitForSeconds(1.5f);
		// Lets the preloaded intro scene activate about 3.75 s after the sequence started.
		asyncOp.allowSceneActivation=true;
	} 
}
