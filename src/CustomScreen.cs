/*
 * Drives the custom-level selection screen, a row of screens 64 units apart that slides sideways.
 * Screen -1 is the editor, 0 the tutorial, and 1 onward the custom levels found by
 * CustomLevelsInfo, at level index screen - 1. Moving to the next or previous screen changes
 * currentScreen, hides the GUI and tweens the row; when the tween completes it restores the
 * arrows, the name label and the timer or rank badge. The up-arrow action stores the choice in
 * Overlord, and the game screen loads when the player confirms.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CustomScreen : Screen_C
{
	private static CustomScreen instance;

	//gameobjects
	public GameObject goLeftArrow;
	public GameObject goRightArrow;
	public GameObject goUpArrow;
	public GameObject goDownArrow;
	public GameObject goScreens;
	public GameObject goFirstScreen;
  public Sprite sprWallTopBot;
  public Sprite sprWallLeftRightBot;
  public Sprite sprWallLeftTopBot;
  private Sprite[] numberSprites;
  public GameObject goLoading;
  public GameObject goDone;
  public Sprite sprDoneC;
  public Sprite sprDoneB;
  public Sprite sprDoneA;
  public Sprite sprDoneAPlus;

  public int currentScreen;
	/// <summary>
	/// lastScreen caps both navigation and the level count at 20.
	/// </summary>
	private int numScreens = 21;
	private int lastScreen = 20;
	private int numberOfLevels;

  public bool isTweeningScreen;
  public Text textTimer;
  public Text levelName;

  void Awake()
  {
    instance = this;
  }


  // Use this for initialization
  void Start ()
  {
    isTweeningScreen = false;
    // Levels must be loaded before Initialize, which calls SetScreens with the count; Awake has
    // already set both static instances before any Start runs.
    CustomLevelsInfo.instance.StartLoadingLevels();

    currentScreen = Overlord.Instance.currentCustomLevel;
    // Places the row directly at the remembered screen, for example screen 3 at x = -192; calling
    // FinishScreenTweening right after shows the GUI without animating.
    goScreens.transform.SetPositionX(-1 * currentScreen * 64);
    CustomLevelsInfo.instance.Initialize();
    FinishScreenTweening();

    //audio on the web is most often not working so get previous volume from player prefs
    AudioListener.volume = PlayerPrefs.GetFloat("volume",1);

    Overlord.Instance.inRecorder = false;
  }


  // Update is called once per frame
  void Update ()
  {
  }


  public void SetScreens(int numOfLevels)
  {
    // Caps the count, so 25 files give 20 screens and 4 files give 4.
    numberOfLevels = numOfLevels > lastScreen ? lastScreen : numOfLevels;

    //if no create just player is available
    if(numOfLevels == 0)
    {
      goFirstScreen.transform.Find("Wall").GetComponent<SpriteRenderer>().sprite = sprWallLeftTopBot;

      goRightArrow.SetActive(false);

    }

    else
    {
      //get last screen
      GameObject last = GameObject.Find("Screen " + numberOfLevels);
      last.transform.Find("Wall").GetComponent<SpriteRenderer>().sprite = sprWallLeftTopBot;
    }

    Debug.Log("Num of levels 1 - " + numberOfLevels);


  }


  public void MoveUpArrow()
  {
    goUpArrow.GetComponent<Animator>().SetTrigger("moveUp");

    //load level
    Overlord.Instance.isCustomLevel = true;
    Overlord.Instance.currentCustomLevel = currentScreen;

    // Screens -1 and 0 set no path; only level screens pass a full file path, at index screen - 1.
    if(currentScreen > 0)
    {
      Overlord.Instance.customLevelPath = CustomLevelsInfo.instance.GetCustomLevelNameWithFullPath(currentScreen - 1);
    }
  }


  public void MoveDownArrow()
  {
    goDownArrow.GetComponent<Animator>().SetTrigger("moveDown");
  }

  public void OpenTutorial()
  {
    // Random.Range with int bounds excludes the maximum, so rand is 0 to 100; the values 0 to 95
    // (96 of 101) open the first page and the rest open the second.
    int rand = Random.Range(0,101);

    if(rand <= 95)
    {
      //tutorial-guide-how-to-create-your-own-level-in-64
      Application.OpenURL("http://steamcommunity.com/sharedfiles/filedetails/?id=900502538");
    }

    else
    {
      Application.OpenURL("https://www.youtube.com/watch?v=ZZ5LpwO-An4");
    }
  }

  public void GoToGameScreen()
  {
    HideGUI();
    goLoading.SetActive(true);
    SceneManager.LoadSceneAsync("Game Screen");

    // Screen -1 is the editor, so it is flagged for the game screen to run in recorder mode.
    if(currentScreen == -1)
    {
      Overlord.Instance.inRecorder = true;
    }
  }

  public void ReturnToMenuScreen()
  {
    goLoading.SetActive(true);
    SceneManager.LoadSceneAsync("Menu Screen");
  }

  public void NextScreen()
  {
    // Next clamps at lastScreen and Previous clamps at -1, so the row never moves past screen 20
    // or the editor; both restart the tween even when the value did not change.
    currentScreen = currentScreen < lastScreen ? currentScreen + 1 : lastScreen;

    StartScreenTweening();

  }


  public void PreviousScreen()
  {
    currentScreen = currentScreen > -1 ? currentScreen - 1 : -1;

    StartScreenTweening();
  }


  void HideGUI()
  {
    goLeftArrow.SetActive(false);
    goRightArrow.SetActive(false);
    goUpArrow.SetActive(false);
    goDownArrow.SetActive(false);
    goDone.SetActive(false);
    textTimer.text = string.Empty;
  }


  void ShowIndicationsAndArrows()
  {
    // The up arrow is always shown. The left arrow is hidden only on the editor screen, and the
    // right arrow shows on the tutorial only when levels exist and on a level screen unless it is
    // the last one.
    goUpArrow.SetActive(true);

    if(currentScreen == -1)
    {
      goLeftArrow.SetActive(false);
      goUpArrow.SetActive(true);
      goDownArrow.SetActive(true);
      goRightArrow.SetActive(true);
    }

    else if(currentScreen == 0)
    {
      goLeftArrow.SetActive(true);
      goUpArrow.SetActive(true);
      goDownArrow.SetActive(true);
      if(numberOfLevels > 0)
      {
        goRightArrow.SetActive(true);
      }
    }

    else
    {
      goLeftArrow.SetActive(true);
      goDownArrow.SetActive(true);

      if(currentScreen != numberOfLevels)
      {
        goRightArrow.SetActive(true);
      }
    }
  }

	void StartScreenTweening()
	{
		isTweeningScreen = true;

		//hide arrows and indications
    HideGUI();

		// Tweens x to -64 per screen over 0.2 s; the GUI stays hidden until OnComplete.
		goScreens.transform.DOMoveX(-1 * currentScreen * 64,0.2f).SetEase(Ease.InOutCubic).OnComplete(FinishScreenTweening);
	}


  void FinishScreenTweening()
  {
    isTweeningScreen = false;
    ShowIndicationsAndArrows();
    ShowLevelLabel();
  }


  private void ShowLevelLabel()
  {
    if(currentScreen > 0)
    {
      string name = CustomLevelsInfo.instance.GetCustomLevelName(currentScreen - 1);

      // Names longer than 20 characters are cut to their first 20.
      if(name.Length > 20)
      {
        name = name.Substring(0,20);
      }

      levelName.text = name;
    }

    else if(currentScreen == 0)
    {
      levelName.text = Translations.GetTextByID("tutorial");
    }

    else
    {
      levelName.text = Translations.GetTextByID("editor");
    }


    if(currentScreen <= 0)
    {
      textTimer.text = string.Empty;
    }

    else
    {
      SetTimerInfo();
    }
  }


  private void SetTimerInfo()
  {
    // Completed levels show a rank badge and no time: ranks 0 to 3 map to C, B, A and A+, and any
    // other value keeps the previous sprite. Otherwise a best time under 64 is shown with the
    // format "00.0", so 7.5 appears as "07.5", and 64 or more shows nothing.
    if(SaveLoad.Instance.GetCompletedStatusFromCustomLevel(currentScreen))
    {
      goDone.SetActive(true);

      //set done sprite
      SpriteRenderer sr = goDone.GetComponent<SpriteRenderer>();

      switch(SaveLoad.Instance.GetRank(currentScreen,true))
      {
        case 0:
          sr.sprite = sprDoneC;
          break;

        case 1:
          sr.sprite = sprDoneB;
          break;

        case 2:
          sr.sprite = sprDoneA;
          break;

        case 3:
          sr.sprite = sprDoneAPlus;
          break;
      }


      textTimer.text = string.Empty;
    }

    else if(SaveLoad.Instance.GetBestTime(currentScreen,true) < 64)
    {
      textTimer.text = SaveLoad.Instance.GetBestTime(currentScreen,true).ToString("00.0");
    }

    else
    {
      textTimer.text = string.Empty;
    }
  }


  public static CustomScreen Instance
  {
    get
    {
      return instance;
    }
  }
}
