/*
 * Turns player input into shots and, in recorder mode, into a level timeline. Each frame it reads
 * the touch d-pad, or on desktop the keyboard, gamepad buttons and axes. It maps presses to one of
 * eight directions and calls Shoot on the active screen controller's player, adding sound, plus
 * d-pad punches and Android vibration on touch devices. When Game_C reports rotated walls only
 * diagonals fire, each from two presses close in time; without Game_C shooting is never blocked.
 * Recorder actions append hand-built JSON text to autolevel.json in Overlord's customEditorPath.
 * Start must run before the first shot, since it picks the screen controller.
 */
using System.IO;
using System.Globalization;
using UnityEngine;
using Controller;
using DG.Tweening;

namespace Controller
{
	public class Input_C : MonoBehaviour
{
	// RECURSOS
	private static Input_C instance;
	/// <summary>
	/// Picked by scene name in Start. In scenes other than the three named there it stays
	/// unassigned, and Shoot calls through it.
	/// </summary>
	private Screen_C screen_controller;
	// VARIAVEIS
	public GameObject dpadRight;
	/// <summary>
	/// These three and dpadRight are public, but Start replaces them with the scene objects found
	/// by name, so values set in the inspector are overwritten.
	/// </summary>
	public GameObject dpadLeft;
	public GameObject dpadUp;
	public GameObject dpadDown;
	/// <summary>
	/// One tween per button, so a punch on one button never cancels another's; AnimateFeedback
	/// writes the new tween back through its ref parameter.
	/// </summary>
	private Tweener dpadRightTween;
	private Tweener dpadLeftTween;
	private Tweener dpadUpTween;
	private Tweener dpadDownTween;
	/// <summary>
	/// Filled in Start by GetJoystickKeys for the running platform, replacing any inspector values.
	/// </summary>
	public KeyCode joystickKeyLeft;
	public KeyCode joystickKeyUp;
	public KeyCode joystickKeyRight;
	public KeyCode joystickKeyDown;
	/// <summary>
	/// Incremented before it is written, so from its default of 0 the first new pattern gets the
	/// key "1".
	/// </summary>
	public int currentPatternRecorded;
	/// <summary>
	/// Speed written into each recorded enemy entry. StartNewPatternInAutoLevel also back-dates its
	/// timestamp by 20 divided by this value, which is 0.4 s at 50.
	/// </summary>
	private float velocidadAutolevel = 50f;
	void Awake()
	{
		// The last instance to wake becomes the one returned by Instance.
		instance = this;
	}

	void Start ()
	{
		Get_Screen_Controller_Instance();
		GetJoystickKeys();
		dpadRight = GameObject.Find("dpad Right");
		dpadLeft = GameObject.Find("dpad Left");
		dpadUp = GameObject.Find("dpad Up");
		dpadDown = GameObject.Find("dpad Down");
	}

	void GetJoystickKeys ()
	{
		// macOS players get gamepad buttons 16 to 19 for the four directions; every other platform
		// uses buttons 0 to 3.
		if (Application.platform == RuntimePlatform.OSXPlayer)
		{
			joystickKeyLeft = KeyCode.Joystick1Button18; 
			joystickKeyUp = KeyCode.Joystick1Button19; 
			joystickKeyRight = KeyCode.Joystick1Button17;
			joystickKeyDown = KeyCode.Joystick1Button16;
		}
		else 
		{
			joystickKeyLeft = KeyCode.Joystick1Button2; 
			joystickKeyUp = KeyCode.Joystick1Button3; 
			joystickKeyRight = KeyCode.Joystick1Button1;
			joystickKeyDown = KeyCode.Joystick1Button0;
		}
	}
	
	void Update ()
	{
		Check_For_Input();
	}

	void Check_For_Input ()
	{
		// Touch devices read only the on-screen pad. Desktop reads the keyboard, the gamepad buttons
		// and the axes; the recorder takes its patterns and toggles from the keyboard, and only the
		// stick records bad guys into the level file.
		if (!Overlord.Instance.isDesktop)
		{
			CheckForDPadInput();
		}
		else 
		{
			Check_For_Keyboard_Input();
			CheckForJoystickInput();
			CheckForAxisInput();
		}
	}

	void Check_For_Keyboard_Input ()
	{
		// With no Game_C the checks below pass, so the keyboard always fires outside the game
		// screen.
		if (Game_C.Instance == null || Game_C.Instance.canShoot)
		{
			if (Game_C.Instance == null || !Game_C.Instance.areWallsRotated)
			{
				// Arrow keys and IJKL also fire straight shots, but the diagonal branch below
				// reads only WASD.
				if (InputTracker.Has_Pressed_Key(KeyCode.A) || InputTracker.Has_Pressed_Key(KeyCode.LeftArrow) || InputTracker.Has_Pressed_Key(KeyCode.J))
				{
					Shoot(Enums.Direction.Left);
				}
				if (InputTracker.Has_Pressed_Key(KeyCode.W) || InputTracker.Has_Pressed_Key(KeyCode.UpArrow) || InputTracker.Has_Pressed_Key(KeyCode.I))
				{
					Shoot(Enums.Direction.Up);
				}
				if (InputTracker.Has_Pressed_Key(KeyCode.S) || InputTracker.Has_Pressed_Key(KeyCode.DownArrow) || InputTracker.Has_Pressed_Key(KeyCode.K))
				{
					Shoot(Enums.Direction.Down);
				}
				if (InputTracker.Has_Pressed_Key(KeyCode.D) || InputTracker.Has_Pressed_Key(KeyCode.RightArrow) || InputTracker.Has_Pressed_Key(KeyCode.L))
				{
					Shoot(Enums.Direction.Right);
				}
			}
			else if (Game_C.Instance != null && Game_C.Instance.areWallsRotated)
			{
				// Two keys count as a diagonal only if both land within 0.12 s. The else-if chain
				// fires at most one diagonal per frame, in the order LeftUp, DownLeft, RightDown,
				// UpRight.
				if (InputTracker.Has_Pressed_Both_Keys(KeyCode.A, KeyCode.W, 0.12f))
				{
					Shoot(Enums.Direction.LeftUp);
				}
				else if (InputTracker.Has_Pressed_Both_Keys(KeyCode.A, KeyCode.S, 0.12f))
				{
					Shoot(Enums.Direction.DownLeft);
				}
				else if (InputTracker.Has_Pressed_Both_Keys(KeyCode.S, KeyCode.D, 0.12f))
				{
					Shoot(Enums.Direction.RightDown);
				}
				else if (InputTracker.Has_Pressed_Both_Keys(KeyCode.D, KeyCode.W, 0.12f))
				{
					Shoot(Enums.Direction.UpRight);
				}
			}
			// Recorder hotkeys sit inside the canShoot check, so they respond only while shooting
			// is allowed.
			if (Overlord.Instance.inRecorder)
			{
				if (InputTracker.Has_Pressed_Key(KeyCode.Escape))
				{
					// The recording file is emptied before leaving for the menu.
					ResetFiles();
					Game_C.Instance.ReturnToMenuScreen();
				}
				if (InputTracker.Has_Pressed_Key(KeyCode.Space))
				{
					StartNewPatternInAutoLevel();
				}
				if (InputTracker.Has_Pressed_Key(KeyCode.Alpha1))
				{
					ToggleBlinkingLayer();
				}
				if (InputTracker.Has_Pressed_Key(KeyCode.Alpha2))
				{
					ToggleSplitBackground();
				}
				if (InputTracker.Has_Pressed_Key(KeyCode.Alpha3))
				{
					ToggleWallRotation();
				}
				if (InputTracker.Has_Pressed_Key(KeyCode.Alpha4))
				{
					ToggleWhiteArea();
				}
			}
		}
	}
	void CheckForDPadInput()
	{
		if (Game_C.Instance == null || Game_C.Instance.canShoot)
		{
			foreach (Touch touch in Input.touches)
			{
				// Only the Began phase counts, so a finger held on a button fires once.
				if (touch.phase == TouchPhase.Began)
				{
					GameObject G = InputTracker.Get_Object_At_Screen_Position(touch.position, "dpad");

					if (G != null)
					{
						if (Game_C.Instance == null || !Game_C.Instance.areWallsRotated)
						{
							// Tags are lowercased before matching, so "W" and "w" act the same.
							switch (G.tag.ToLower())
							{
							case "w" :
								Shoot(Enums.Direction.Up);
								break;
							case "a" :
								Shoot(Enums.Direction.Left);
								break;
							case "s" :
								Shoot(Enums.Direction.Down);
								break;
							case "d" :
								Shoot(Enums.Direction.Right);
								break;
							}
						}
						else if (Game_C.Instance.areWallsRotated)
						{
							// The tap is recorded first so the pair checks can see it. Touch uses
							// a wider 0.2 s window than keys, and the four checks are separate ifs
							// rather than a chain.
							InputTracker.RegisterButtonTapped(G.tag);
							if (InputTracker.HasPressedBothButtons("a", "w", 0.2f))
							{
								Shoot(Enums.Direction.LeftUp);
							}
							if (InputTracker.HasPressedBothButtons("w", "d", 0.2f))
							{
								Shoot(Enums.Direction.UpRight);
							}
							if (InputTracker.HasPressedBothButtons("d", "s", 0.2f))
							{
								Shoot(Enums.Direction.RightDown);
							}
							if (InputTracker.HasPressedBothButtons("s", "a", 0.2f))
							{
								Shoot(Enums.Direction.DownLeft);
							}
						}
					}
				}
			}
		}
	}
	// FUNCOES

	private void Shoot (Enums.Direction dir)
	{
		// Sound plays and the player fires on every platform; the punch and vibration below happen
		// on touch devices only. A diagonal punches both of its neighbouring buttons.
		SFX_C.Instance.Play_Shot_Sound();
		screen_controller.Get_Player_Object().Shoot(dir);
		if (!Overlord.Instance.isDesktop)
		{
			switch (dir)
			{
			case Enums.Direction.Left :
				AnimateFeedback(dpadLeft.transform, ref dpadLeftTween);
				break;
			case Enums.Direction.Up :
				AnimateFeedback(dpadUp.transform, ref dpadUpTween);
				break;
			case Enums.Direction.Right :
				AnimateFeedback(dpadRight.transform, ref dpadRightTween);
				break;
			case Enums.Direction.Down :
				AnimateFeedback(dpadDown.transform, ref dpadDownTween);
				break;
			case Enums.Direction.LeftUp :
				AnimateFeedback(dpadLeft.transform, ref dpadLeftTween, dpadUp.transform, ref dpadUpTween);
				break;
			case Enums.Direction.UpRight :
				AnimateFeedback(dpadUp.transform, ref dpadUpTween, dpadRight.transform, ref dpadRightTween);
				break;
			case Enums.Direction.RightDown :
				AnimateFeedback(dpadRight.transform, ref dpadRightTween, dpadDown.transform, ref dpadDownTween);
				break;
			case Enums.Direction.DownLeft :
				AnimateFeedback(dpadDown.transform, ref dpadDownTween, dpadLeft.transform, ref dpadLeftTween);
				break;
			}

			if (Application.platform == RuntimePlatform.Android)
			{
				Vibration.Vibrate(45);
			}
		}
	}

	private void AnimateFeedback (Transform dpadTransf, ref Tweener dpadTween)
	{
		// An unfinished punch is killed and the scale is reset to 1, so the new punch starts from
		// rest size instead of from a mid-punch scale.
		if (dpadTween != null && dpadTween.IsActive())
		{
			dpadTween.Kill();
			dpadTransf.localScale = Vector3.one;
		}
		// DOTween punch: the scale is pushed by one unit on each axis and brought back over 0.2 s,
		// with one vibration and low elasticity.
		dpadTween = dpadTransf.DOPunchScale(Vector3.one * 1f, 0.2f, 1, 0.1f);
	}
	/// <summary>
	/// Does the same reset-and-punch as the single-button overload, once for each of the two
	/// buttons, independently.
	/// </summary>
	private void AnimateFeedback (Transform dpadTransf1, ref Tweener dpadTween1, Transform dpadTransf2, ref Tweener dpadTween2)
	{
		if (dpadTween1 != null && dpadTween1.IsActive())
		{
			dpadTween1.Kill();
			dpadTransf1.localScale = Vector3.one;
		}
		dpadTween1 = dpadTransf1.DOPunchScale(Vector3.one * 1f, 0.2f, 1, 0.1f);
		if (dpadTween2 != null && dpadTween2.IsActive())
		{
			dpadTween2.Kill();
			dpadTransf2.localScale = Vector3.one;
		}

		dpadTween2 = dpadTransf2.DOPunchScale(Vector3.one * 1f, 0.2f, 1, 0.1f);
	}
	void Get_Screen_Controller_Instance ()
	{
		// Scene names map to controllers. All three share the Screen_C type, so Shoot can ask any
		// of them for the player.
		if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Game Screen")
		{
			screen_controller = Game_C.Instance; 
		}
		else if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Menu Screen")
		{
			screen_controller = Menu_C.Instance; 
		}
		else if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Custom Levels Screen")
		{
			screen_controller = CustomScreen.Instance; 
		}
	}
	void CheckForAxisInput()
	{
		if (Game_C.Instance == null || Game_C.Instance.canShoot)
		{
			if (Game_C.Instance == null || !Game_C.Instance.areWallsRotated)
			{
				// Each axis check is a separate if, so more than one straight shot can fire in a
				// single frame. Every shot is also passed to AddToLevelFile.
				if (InputTracker.CheckForLeftAxisButton())
				{
					Shoot(Enums.Direction.Left);
					AddToLevelFile(Enums.Direction.Left);
				}
				if (InputTracker.CheckForRightAxisButton())
				{
					Shoot(Enums.Direction.Right);
					AddToLevelFile(Enums.Direction.Right);
				}
				if (InputTracker.CheckForUpAxisButton())
				{
					Shoot(Enums.Direction.Up);
					AddToLevelFile(Enums.Direction.Up);
				}
				if (InputTracker.CheckForDownAxisButton())
				{
					Shoot(Enums.Direction.Down);
					AddToLevelFile(Enums.Direction.Down);
				}
			}
			else if (Game_C.Instance != null && Game_C.Instance.areWallsRotated)
			{
				if (InputTracker.CheckForLeftUpAxis())
				{
					Shoot(Enums.Direction.LeftUp);
					AddToLevelFile(Enums.Direction.LeftUp);
				}
				if (InputTracker.CheckForUpRightAxis())
				{
					Shoot(Enums.Direction.UpRight);
					AddToLevelFile(Enums.Direction.UpRight);
				}
				if (InputTracker.CheckForRightDownAxis())
				{
					Shoot(Enums.Direction.RightDown);
					AddToLevelFile(Enums.Direction.RightDown);
				}
				if (InputTracker.CheckForDownLeftAxis())
				{
					Shoot(Enums.Direction.DownLeft);
					AddToLevelFile(Enums.Direction.DownLeft);
				}
			}
		}
	}
	void CheckForJoystickInput ()
	{
		if (Game_C.Instance == null || Game_C.Instance.canShoot)
		{
			if (Game_C.Instance == null || !Game_C.Instance.areWallsRotated)
			{
				if (InputTracker.Has_Pressed_Key(joystickKeyLeft))
				{
					Shoot(Enums.Direction.Left);
					AddToLevelFile(Enums.Direction.Left);
				}
				if (InputTracker.Has_Pressed_Key(joystickKeyUp))
				{
					Shoot(Enums.Direction.Up);
					AddToLevelFile(Enums.Direction.Up);
				}
				if (InputTracker.Has_Pressed_Key(joystickKeyDown))
				{
					Shoot(Enums.Direction.Down);
					AddToLevelFile(Enums.Direction.Down);
				}
				if (InputTracker.Has_Pressed_Key(joystickKeyRight))
				{
					Shoot(Enums.Direction.Right);
					AddToLevelFile(Enums.Direction.Right);
				}
			}
			else if (Game_C.Instance != null && Game_C.Instance.areWallsRotated)
			{
				// Gamepad diagonals use the same 0.12 s pair window and one-shot chain as the
				// keyboard, and each one is also recorded.
				if (InputTracker.Has_Pressed_Both_Keys(joystickKeyLeft, joystickKeyUp, 0.12f))
				{
					Shoot(Enums.Direction.LeftUp);
					AddToLevelFile(Enums.Direction.LeftUp);
				}
				else if (InputTracker.Has_Pressed_Both_Keys(joystickKeyLeft, joystickKeyDown, 0.12f))
				{
					Shoot(Enums.Direction.DownLeft);
					AddToLevelFile(Enums.Direction.DownLeft);
				}
				else if (InputTracker.Has_Pressed_Both_Keys(joystickKeyDown, joystickKeyRight, 0.12f))
				{
					Shoot(Enums.Direction.RightDown);
					AddToLevelFile(Enums.Direction.RightDown);
				}
				else if (InputTracker.Has_Pressed_Both_Keys(joystickKeyRight, joystickKeyUp, 0.12f))
				{
					Shoot(Enums.Direction.UpRight);
					AddToLevelFile(Enums.Direction.UpRight);
				}
			}
		}
	}
	// FUNCOES RECORDER

	public static Input_C Instance
	{
		get 
		{ 
			return instance;
		}
	}

	/// <summary>
	/// Closes the pattern being recorded and opens the next one. With songPosition at 12.50 and the
	/// counter moving to 3, it appends a marker [12.10, "none"], then "]," and then "3": and "[" on
	/// new lines, so later entries land in the new array.
	/// </summary>
	private void StartNewPatternInAutoLevel ()
	{
		string dataStr = string.Empty;
		string path = Overlord.Instance.customEditorPath;
		float spawnOffsetFactor = 20f;
		// Invariant culture keeps '.' as the decimal separator whatever the machine's locale, so
		// the numbers stay valid JSON; "0.00" rounds to hundredths.
		string spawnTime = (Game_C.Instance.songPosition - (spawnOffsetFactor / velocidadAutolevel)).ToString("0.00", CultureInfo.InvariantCulture);
		currentPatternRecorded ++;
		dataStr += "\n";
		dataStr += "\t\t";
		dataStr += "[" + spawnTime + ", \"none\"]";
		dataStr += "\n";
		dataStr += "\t";
		dataStr += "],";
		dataStr += "\n";
		dataStr += "\t";
		dataStr += "\"" + currentPatternRecorded + "\":";
		dataStr += "\n";
		dataStr += "\t";
		dataStr += "[";
		dataStr += "\n";
		// File.AppendAllText creates the file if it is missing, but the editor folder must already
		// exist.
		File.AppendAllText(path + "/autolevel.json", dataStr);
		// The background colour change marks the start of a new pattern while recording.
		Background_C.Instance.Change_Color();
	}
	private void AddToLevelFile (Enums.Direction dir)
	{
		// Outside the recorder, shots are never written.
		if (!Overlord.Instance.inRecorder)
		{
			return;
		}
		// Enemy events go to customEditorPath, beside the patterns and toggles.
		string path = Overlord.Instance.customEditorPath;
		float spawnOffsetFactor = 20f;
		// With no Game_C there is no song position, so nothing is written.
		if (Game_C.Instance != null)
		{
			// The time is back-dated by 20 / 50 = 0.4 s, using a literal 50 where the pattern
			// marker divides by velocidadAutolevel; both agree while that field is 50. At
			// songPosition 3.00 a Left shot appends a tab-indented line [2.60, "enemy", "L",50],
			// ending in a newline.
			string spawnTime = (Game_C.Instance.songPosition - (spawnOffsetFactor / 50)).ToString("0.00", CultureInfo.InvariantCulture);
			switch (dir)
			{
			case Enums.Direction.Left :
				File.AppendAllText(path + "/autolevel.json", "\t\t[" + spawnTime + ", \"enemy\", \"L\"," + velocidadAutolevel + "],\n");
				break;
			case Enums.Direction.Up :
				File.AppendAllText(path + "/autolevel.json", "\t\t[" + spawnTime + ", \"enemy\", \"U\"," + velocidadAutolevel + "],\n");
				break;
			case Enums.Direction.Down :
				File.AppendAllText(path + "/autolevel.json", "\t\t[" + spawnTime + ", \"enemy\", \"D\"," + velocidadAutolevel + "],\n");
				break;
			case Enums.Direction.Right :
				File.AppendAllText(path + "/autolevel.json", "\t\t[" + spawnTime + ", \"enemy\", \"R\"," + velocidadAutolevel + "],\n");
				break;
			case Enums.Direction.LeftUp :
				File.AppendAllText(path + "/autolevel.json", "\t\t[" + spawnTime + ", \"enemy\", \"LU\"," + velocidadAutolevel + "],\n");
				break;
			case Enums.Direction.UpRight :
				File.AppendAllText(path + "/autolevel.json", "\t\t[" + spawnTime + ", \"enemy\", \"UR\"," + velocidadAutolevel + "],\n");
				break;
			case Enums.Direction.RightDown :
				File.AppendAllText(path + "/autolevel.json", "\t\t[" + spawnTime + ", \"enemy\", \"RD\"," + velocidadAutolevel + "],\n");
				break;
			case Enums.Direction.DownLeft :
				File.AppendAllText(path + "/autolevel.json", "\t\t[" + spawnTime + ", \"enemy\", \"DL\"," + velocidadAutolevel + "],\n");
				break;
			}
		}
	}
	/// <summary>
	/// Truncates autolevel.json to empty, but only while recording.
	/// </summary>
	private void ResetFiles ()
	{
		if (!Overlord.Instance.inRecorder)
		{
			return;
		}
		string path = Overlord.Instance.customEditorPath;
		File.WriteAllText(path + "/autolevel.json", string.Empty);
	}
	private void ToggleBlinkingLayer ()
	{
		PatternSpawner spawner = Game_C.Instance.pattern_spawner;
		string path = Overlord.Instance.customEditorPath;
		string spawnTime = Game_C.Instance.songPosition.ToString("0.00", CultureInfo.InvariantCulture);
		string state = System.String.Empty;

		// The value written is the state after the toggle: 1 when the layer is currently off, 0
		// when it is on. The entry is stamped at the current song position with no back-dating,
		// and it is appended before the spawner is switched.
		int value = spawner.CheckIfBlinkingLayerIsActive() ? 0 : 1;

		state += "\t\t";
		state += "[";
		state += spawnTime;
		state += ", \"blinking\", ";
		state += System.String.Empty + value;
		state += "],";
		state += "\n";
		File.AppendAllText(path + "/autolevel.json", state);

		if (spawner.CheckIfBlinkingLayerIsActive())
		{
			spawner.DeactivateBlinkingLayer();
		}
		else
		{
			spawner.ActivateBlinkingLayer();
		}
	}
	private void ToggleSplitBackground ()
	{
		PatternSpawner spawner = Game_C.Instance.pattern_spawner;
		string path = Overlord.Instance.customEditorPath;
		string spawnTime = Game_C.Instance.songPosition.ToString("0.00", CultureInfo.InvariantCulture);
		string state = System.String.Empty;

		// Follows the same pattern as the blinking toggle, tagged "split".
		int value = spawner.CheckIfSplitBackgroundIsActive() ? 0 : 1;

		state += "\t\t";
		state += "[";
		state += spawnTime;
		state += ", \"split\", ";
		state += System.String.Empty + value;
		state += "],";
		state += "\n";
		File.AppendAllText(path + "/autolevel.json", state);
		
		if (spawner.CheckIfSplitBackgroundIsActive())
		{
			spawner.DeactivateSplitBackground();
		}
		else
		{
			spawner.ActivateSplitBackground();
		}
	}
	private void ToggleWallRotation ()
	{
		PatternSpawner spawner = Game_C.Instance.pattern_spawner;
		string path = Overlord.Instance.customEditorPath;
		string spawnTime = Game_C.Instance.songPosition.ToString("0.00", CultureInfo.InvariantCulture);
		string state = System.String.Empty;

		int value = spawner.CheckIfWallRotationIsActive() ? 0 : 1;

		state += "\t\t";
		state += "[";
		state += spawnTime;
		state += ", \"rotation\", ";
		state += System.String.Empty + value;
		// Rotation entries carry an extra trailing field fixed at 1.
		state += ", 1";
		state += "],";
		state += "\n";
		File.AppendAllText(path + "/autolevel.json", state);
		
		if (spawner.CheckIfWallRotationIsActive())
		{
			spawner.DeactivateWallRotation();
		}
		else
		{
			spawner.ActivateWallRotation();
		}
	}
	
	private void ToggleWhiteArea ()
	{
		PatternSpawner spawner = Game_C.Instance.pattern_spawner;
		string path = Overlord.Instance.customEditorPath;
		string spawnTime = Game_C.Instance.songPosition.ToString("0.00", CultureInfo.InvariantCulture);
		string state = System.String.Empty;

		// One toggle writes two entries with the same time and value, "whitearea" and
		// "whiteplayer".
		int value = spawner.CheckIfWhiteAreaIsActive() ? 0 : 1;

		state += "\t\t";
		state += "[";
		state += spawnTime;
		state += ", \"whitearea\", ";
		state += System.String.Empty + value;
		state += "],";
		state += "\n";
		state += "\t\t";
		state += "[";
		state += spawnTime;
		state += ", \"whiteplayer\", ";
		state += System.String.Empty + value;
		state += "],";
		state += "\n";
		File.AppendAllText(path + "/autolevel.json", state);
		
		if (spawner.CheckIfWhiteAreaIsActive())
		{
			spawner.DeactivateWhiteArea();
		}
		else
		{
			spawner.ActivateWhiteArea();
		}
	}
}
}
