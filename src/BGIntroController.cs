/*
 * Reveals four coloured movers on the intro background, one colour per call. Each Show method
 * enables that mover's sprite together with its wall sprite and plays the shared audio source.
 * Start and Update are empty, so every renderer keeps the state set in the scene until a Show
 * method runs.
 */
using UnityEngine;

public class BGIntroController : MonoBehaviour {
    public SpriteRenderer sprRendRedMover;
    public SpriteRenderer sprRendRedMoverWalls;
    public SpriteRenderer sprRendBlueMover;
    public SpriteRenderer sprRendBlueMoverWalls;
    public SpriteRenderer sprRendYellowMover;
    public SpriteRenderer sprRendYellowMoverWalls;
    public SpriteRenderer sprRendGreenMover; 
    public SpriteRenderer sprRendGreenMoverWalls;
    public AudioSource compAudio;
	
	void Start () {
	}
	
	void Update () {
	}

    void ShowRedMover () {
        // Renderers are only ever enabled here and never disabled, so calling a Show method again
        // changes nothing on screen and only replays the sound.
        sprRendRedMover.enabled = true;
        sprRendRedMoverWalls.enabled = true;
        // All four colours share one AudioSource, and Play restarts its clip, so two quick reveals
        // cut the first sound short instead of layering them.
        compAudio.Play();
    }

    void ShowBlueMover () {
        sprRendBlueMover.enabled = true;
        sprRendBlueMoverWalls.enabled = true;
        compAudio.Play();
    }

    void ShowYellowMover() {
        sprRendYellowMover.enabled = true;
        sprRendYellowMoverWalls.enabled = true;
        compAudio.Play();
    }

    void ShowGreenMover() {
        sprRendGreenMover.enabled = true;
        sprRendGreenMoverWalls.enabled = true;
        compAudio.Play();
    }
}
