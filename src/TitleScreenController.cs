/*
 * Runs the title screen. Start hides the cursor, caps the frame rate at 60, restores the saved
 * volume and keeps only the Desktop or Mobile object tree active. Update waits for the first key
 * press, then slides the logo up, plays a sound, swaps the prompt for a loading label and starts
 * loading either the tutorial game scene or the menu.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class TitleScreenController : MonoBehaviour {
    public GameObject goLogo;
    public GameObject goLabelMobile;
    public GameObject goLoadingMobile;
    public GameObject goLabelDesktop;
    public GameObject goLoadingDesktop;
    GameObject goLabel;
    GameObject goLoading;
    bool alreadyLoading = false;
    public GameObject goWalls;

    public Sprite sprBGRed;
    public Sprite sprBGYellow;
    public Sprite sprBGBlue;
    public Sprite sprBGGreen;

    // Use this for initialization
    void Start () {
        Cursor.visible = false;
        Application.targetFrameRate = 60;
        // Falls back to full volume 1 when no volume has been saved yet.
        AudioListener.volume = PlayerPrefs.GetFloat("volume", 1);


        //defining which version of label is the active one
        if (!Overlord.Instance.isDesktop) {
            goLabel = goLabelMobile;
            goLoading = goLoadingMobile;

            // GameObject.Find skips inactive objects, so both the Mobile and Desktop objects must
            // be active when Start runs. Each one is looked up before the other is deactivated.
            GameObject.Find("Mobile").SetActive(true);
            GameObject.Find("Desktop").SetActive(false);
        }
        else {
            goLabel = goLabelDesktop;
            goLoading = goLoadingDesktop;

            GameObject.Find("Desktop").SetActive(true);
            GameObject.Find("Mobile").SetActive(false);
        }

    }
	
	// Update is called once per frame
	void Update () {
		// anyKeyDown is true only on the frame a key or mouse button goes down, so holding a key
		// triggers this once.
		if ( Input.anyKeyDown && !alreadyLoading) {

            if (!Overlord.Instance.isDesktop) {
                Vibration.Vibrate(45);
            }

            // The flag is set before the load starts and is never cleared, so further presses
            // during the asynchronous load are ignored.
            alreadyLoading = true;
            goLogo.transform.DOMoveY(5f, 0.3f).SetEase(Ease.OutCubic);
            GetComponent<AudioSource>().Play();
            
            goLabel.SetActive(false);
            goLoading.SetActive(true);

            if (SaveLoad.Instance.gameData.needsTutorialAtBeginning)
            {
                SceneManager.LoadSceneAsync("Game Screen");
                // These Overlord values are set just after LoadSceneAsync starts, which still
                // works because an asynchronous load does not finish within the same frame.
                Overlord.Instance.currentLevel = 1;
                Overlord.Instance.tutorialPhase = 1;
            }
            else {
                SceneManager.LoadSceneAsync("Menu Screen");
                Overlord.Instance.currentLevel = 0;
            }
            
        }

	}

}
