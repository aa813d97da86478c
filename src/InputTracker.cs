using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Edge-triggered input queries for Input_C: keys that went down this frame, two keys or two
/// touch-pad buttons pressed close together (the diagonals), objects under a touch, and the
/// gamepad stick pushed past half way.
/// </summary>
public static class InputTracker {

	// Last time (unscaled) each key was seen going down.
	static Dictionary<KeyCode, float> keyDownTimes = new Dictionary<KeyCode, float>();
	// Last time each touch-pad button (tag, lower case) was tapped; cleared once used in a pair.
	static Dictionary<string, float> buttonTapTimes = new Dictionary<string, float>();

	/// <summary>
	/// Samples of one stick axis: the value on the last sampled frame and the one before it.
	/// </summary>
	class AxisSample {
		public int frame = -1;
		public float current;
		public float previous;
	}
	static Dictionary<string, AxisSample> axes = new Dictionary<string, AxisSample>();

	/// <summary>
	/// True in the frame the key went down.
	/// </summary>
	public static bool Has_Pressed_Key (KeyCode key) {
		if(Input.GetKeyDown(key)) {
			keyDownTimes[key] = Time.unscaledTime;
			return true;
		}
		return false;
	}

	/// <summary>
	/// True in the frame one of the keys goes down while the other went down at most `seconds`
	/// before (or in the same frame).
	/// </summary>
	public static bool Has_Pressed_Both_Keys (KeyCode keyA, KeyCode keyB, float seconds) {
		bool downA = Has_Pressed_Key(keyA);
		bool downB = Has_Pressed_Key(keyB);
		if(!downA && !downB) {
			return false;
		}
		float timeA, timeB;
		if(!keyDownTimes.TryGetValue(keyA, out timeA) || !keyDownTimes.TryGetValue(keyB, out timeB)) {
			return false;
		}
		return Mathf.Abs(timeA - timeB) <= seconds;
	}

	/// <summary>
	/// The object with a 2D collider on the given layer under a screen position, or null.
	/// </summary>
	public static GameObject Get_Object_At_Screen_Position (Vector2 screenPosition, string layerName) {
		Vector3 worldPosition = Camera.main.ScreenToWorldPoint(new Vector3(screenPosition.x, screenPosition.y, 0f));
		Collider2D hit = Physics2D.OverlapPoint(new Vector2(worldPosition.x, worldPosition.y), LayerMask.GetMask(layerName));
		return hit != null ? hit.gameObject : null;
	}

	public static void RegisterButtonTapped (string tag) {
		buttonTapTimes[tag.ToLower()] = Time.unscaledTime;
	}

	/// <summary>
	/// True when both buttons were tapped at most `seconds` apart. Both taps are then cleared, so
	/// a pair counts once.
	/// </summary>
	public static bool HasPressedBothButtons (string buttonA, string buttonB, float seconds) {
		string a = buttonA.ToLower();
		string b = buttonB.ToLower();
		float timeA, timeB;
		if(!buttonTapTimes.TryGetValue(a, out timeA) || !buttonTapTimes.TryGetValue(b, out timeB)) {
			return false;
		}
		if(Mathf.Abs(timeA - timeB) > seconds) {
			return false;
		}
		buttonTapTimes.Remove(a);
		buttonTapTimes.Remove(b);
		return true;
	}

	// Stick axes: "Horizontal" is positive to the right, "Vertical" positive upwards.

	static AxisSample Sample (string axis) {
		AxisSample sample;
		if(!axes.TryGetValue(axis, out sample)) {
			sample = new AxisSample();
			axes[axis] = sample;
		}
		// Read once per frame, so every call in the same frame agrees.
		if(sample.frame != Time.frameCount) {
			float value = Input.GetAxisRaw(axis);
			sample.previous = sample.frame < 0 ? value : sample.current;
			sample.current = value;
			sample.frame = Time.frameCount;
		}
		return sample;
	}

	/// <summary>
	/// True in the frame the stick goes past half way in the given signs (0 = that axis is not
	/// looked at), and was not there on the frame before.
	/// </summary>
	static bool CheckAxes (int horizontalSign, int verticalSign) {
		AxisSample h = Sample("Horizontal");
		AxisSample v = Sample("Vertical");
		bool now = IsPushed(h.current, horizontalSign) && IsPushed(v.current, verticalSign);
		bool before = IsPushed(h.previous, horizontalSign) && IsPushed(v.previous, verticalSign);
		return now && !before;
	}

	static bool IsPushed (float value, int sign) {
		return sign == 0 || value * sign > 0.5f;
	}

	public static bool CheckForLeftAxisButton () { return CheckAxes(-1, 0); }
	public static bool CheckForRightAxisButton () { return CheckAxes(1, 0); }
	public static bool CheckForUpAxisButton () { return CheckAxes(0, 1); }
	public static bool CheckForDownAxisButton () { return CheckAxes(0, -1); }

	public static bool CheckForLeftUpAxis () { return CheckAxes(-1, 1); }
	public static bool CheckForUpRightAxis () { return CheckAxes(1, 1); }
	public static bool CheckForRightDownAxis () { return CheckAxes(1, -1); }
	public static bool CheckForDownLeftAxis () { return CheckAxes(-1, -1); }
}
