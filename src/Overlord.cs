/*
 * Holds game-wide settings and progress flags in one scene object that other scripts reach through
 * the static Instance. Awake sets defaults, runs SaveLoad and Translations initialisation, and
 * resets the tutorial and play counters. Start keeps the object across scene loads, applies the
 * mute flag to the global audio volume and builds the recorder's editor folder path.
 */
using UnityEngine;

public class Overlord : MonoBehaviour
{
    // RECURSES
    private static Overlord instance;
    // VARIABLES
    public TargetType target;
    public bool isDesktop;
    public int tutorialPhase;
    public bool inTutorial;
    public int currentLevel;
    public bool godMode;
    public bool showTutorial;
    public bool isMuted;
    public bool isCustomLevel;
    public int currentCustomLevel;
    public string customLevelPath; 
    public string customEditorPath;
    public bool forceLanguageGlobally = false;
    public SystemLanguage languageToTest;
    public bool hasCompletedThirdLevelFirstPhase; 
    public int levelBeingPlayed;
    public int numberOfTimesBeingPlayed;
    public bool inRecorder;
    public bool hasCustomScreen; 

    private void Awake ()
    {
        // The last instance to wake replaces the static reference.
        instance = this;
        currentLevel = 0;
        inRecorder = false;
        GetComponent<SaveLoad>().Initialize();
        Translations.Initialize();
        tutorialPhase = 1;
        inTutorial = true;
        levelBeingPlayed = 0;
        numberOfTimesBeingPlayed = 0;
    }
    private void Start ()
    {
        DontDestroyOnLoad(gameObject);
        // Runs in Start, after Awake has run SaveLoad's initialisation. Global volume is 0 when
        // muted and 1 otherwise.
        AudioListener.volume = isMuted ? 0 : 1;
        GetPathToEditorFolder();
    }
    private void GetPathToEditorFolder ()
	{
		// The path is only built here, from the personal documents folder plus fixed subfolders
		// ending in "editor"; no folder is created.
		string appdata = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "rebel rabbit");
		string newPath1 = System.IO.Path.Combine(appdata, "64.0");
		string path = System.IO.Path.Combine(newPath1, "editor");
		customEditorPath = path;
	}
    private void Update ()
    {

    }

    // GETS AND SETS
    public static Overlord Instance
    {
        get 
        { 
            return instance;
        }
    }

}
