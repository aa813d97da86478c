using UnityEngine;

/// <summary>
/// Direction conversions for the level files and the shooters, and shortcuts for setting single
/// position coordinates on a Transform (a RectTransform too) or a GameObject.
/// </summary>
public static class Helper {

	/// <summary>
	/// The level files' direction codes: L, U, R, D and the diagonals LU, UR, RD, DL.
	/// Anything else gives Direction.None.
	/// </summary>
	public static Enums.Direction String_To_Direction (string dir) {
		switch(dir) {
			case "L": return Enums.Direction.Left;
			case "U": return Enums.Direction.Up;
			case "R": return Enums.Direction.Right;
			case "D": return Enums.Direction.Down;
			case "LU": return Enums.Direction.LeftUp;
			case "UR": return Enums.Direction.UpRight;
			case "RD": return Enums.Direction.RightDown;
			case "DL": return Enums.Direction.DownLeft;
			default: return Enums.Direction.None;
		}
	}

	/// <summary>
	/// Degrees counter-clockwise from Right. None gives 0.
	/// </summary>
	public static float Direction_To_Angles (Enums.Direction dir) {
		switch(dir) {
			case Enums.Direction.UpRight: return 45f;
			case Enums.Direction.Up: return 90f;
			case Enums.Direction.LeftUp: return 135f;
			case Enums.Direction.Left: return 180f;
			case Enums.Direction.DownLeft: return 225f;
			case Enums.Direction.Down: return 270f;
			case Enums.Direction.RightDown: return 315f;
			default: return 0f;
		}
	}

	/// <summary>
	/// Turns the direction counter-clockwise by the given degrees (snapped to the nearest 45), so
	/// Left + 90 is Down. None stays None.
	/// </summary>
	public static Enums.Direction AddRotationToDirection (Enums.Direction dir, float degrees) {
		if(dir == Enums.Direction.None) {
			return dir;
		}
		int step = Mathf.RoundToInt((Direction_To_Angles(dir) + degrees) / 45f) % 8;
		if(step < 0) {
			step += 8;
		}
		switch(step) {
			case 0: return Enums.Direction.Right;
			case 1: return Enums.Direction.UpRight;
			case 2: return Enums.Direction.Up;
			case 3: return Enums.Direction.LeftUp;
			case 4: return Enums.Direction.Left;
			case 5: return Enums.Direction.DownLeft;
			case 6: return Enums.Direction.Down;
			default: return Enums.Direction.RightDown;
		}
	}

	/// <summary>
	/// Unit vector of the direction (diagonals normalised). None gives zero.
	/// </summary>
	public static Vector2 Direction_To_Vector2 (Enums.Direction dir) {
		switch(dir) {
			case Enums.Direction.Left: return Vector2.left;
			case Enums.Direction.Up: return Vector2.up;
			case Enums.Direction.Right: return Vector2.right;
			case Enums.Direction.Down: return Vector2.down;
			case Enums.Direction.LeftUp: return new Vector2(-1f, 1f).normalized;
			case Enums.Direction.UpRight: return new Vector2(1f, 1f).normalized;
			case Enums.Direction.RightDown: return new Vector2(1f, -1f).normalized;
			case Enums.Direction.DownLeft: return new Vector2(-1f, -1f).normalized;
			default: return Vector2.zero;
		}
	}

	// Transform (and RectTransform)

	public static void SetPositionX (this Transform t, float x) {
		Vector3 p = t.position; p.x = x; t.position = p;
	}

	public static void SetPositionY (this Transform t, float y) {
		Vector3 p = t.position; p.y = y; t.position = p;
	}

	public static void SetPositionZ (this Transform t, float z) {
		Vector3 p = t.position; p.z = z; t.position = p;
	}

	public static void SetPositionXY (this Transform t, float x, float y) {
		t.position = new Vector3(x, y, t.position.z);
	}

	public static void SetLocalPositionX (this Transform t, float x) {
		Vector3 p = t.localPosition; p.x = x; t.localPosition = p;
	}

	public static void SetLocalPositionY (this Transform t, float y) {
		Vector3 p = t.localPosition; p.y = y; t.localPosition = p;
	}

	public static void SetLocalPositionXY (this Transform t, float x, float y) {
		t.localPosition = new Vector3(x, y, t.localPosition.z);
	}

	public static Vector2 GetPositionXY (this Transform t) {
		return new Vector2(t.position.x, t.position.y);
	}

	/// <summary>
	/// Sets (does not add to) the z angle, so a reused object is never turned twice.
	/// </summary>
	public static void RotateZ (this Transform t, float angle) {
		Vector3 e = t.eulerAngles;
		t.eulerAngles = new Vector3(e.x, e.y, angle);
	}

	// GameObject: the same, on its transform

	public static void SetPositionZ (this GameObject go, float z) { go.transform.SetPositionZ(z); }
	public static void SetPositionXY (this GameObject go, float x, float y) { go.transform.SetPositionXY(x, y); }
	public static void SetLocalPositionX (this GameObject go, float x) { go.transform.SetLocalPositionX(x); }
	public static void SetLocalPositionY (this GameObject go, float y) { go.transform.SetLocalPositionY(y); }
	public static float GetPositionX (this GameObject go) { return go.transform.position.x; }
	public static float GetPositionY (this GameObject go) { return go.transform.position.y; }

	public static void HideSprite (this GameObject go) {
		go.GetComponent<SpriteRenderer>().enabled = false;
	}

	public static void ShowSprite (this GameObject go) {
		go.GetComponent<SpriteRenderer>().enabled = true;
	}
}
