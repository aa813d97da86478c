/*
 * Localizes a UI Text on start: it resolves a language code, swaps in a Chinese font for "CN", and
 * fills the text from the translations. It then applies the platform font size, an optional
 * per-platform position and the TextDetails offset for that ID and language.
 * Translations.Initialize must have run first so that the language maps and the detail table
 * exist.
 */
using UnityEngine;
using UnityEngine.UI;

public class TranslatedText : MonoBehaviour {
	public string ID;
	public int fontSizeDesktop;
	public int fontSizeMobile;
	public bool variablePosition;
	public Vector2 posDesktop;
	public Vector2 posMobile;
	public bool forceLanguage;
	public SystemLanguage languageToTest;

	private Font chineseFont;
	private Font cyrilicFont;
	TextDetail td;

	private float offsetX;
	private float offsetY;

	// Use this for initialization
	void Start () {
		string lang = "EN";

		//Check if we're under Steam
		if(Overlord.Instance.target == TargetType.Steam && SteamManager.Initialized) {
			lang = Translations.GetCurrentLanguageCodeFromSteam();
		} else {
			SystemLanguage language;
			//If not under Steam or if we're testing an especific language
			if(Overlord.Instance.forceLanguageGlobally) {
				language = Overlord.Instance.languageToTest;
			} else {
				language = forceLanguage ? languageToTest : Application.systemLanguage;
			}

			lang = Translations.GetCurrentLanguageCodeFromSystem(language);
		}

		td = TextDetails.GetTextDetail (ID, lang);

		//Load Chinese font
		if(lang == "CN") {
			chineseFont = Resources.Load<Font>("Fonts/IndienovaBC");
			GetComponent<Text>().font = chineseFont;
		}

		//Get Text from JSON
		if(ID != string.Empty){
			GetComponent<Text>().text = Translations.GetTextByID(ID);
		}

		//Set font size depending on plattform
		GetComponent<Text>().fontSize = Overlord.Instance.isDesktop ? fontSizeDesktop : fontSizeMobile;

		// The table entry overrides the inspector sizes; for example, "best" in "POL" on mobile
		// gets size 42 whatever fontSizeMobile says.
		if (td != null) {
			GetComponent<Text> ().fontSize = Overlord.Instance.isDesktop ? td.fontSizeDesktop : td.fontSizeMobile;
			offsetX = td.offsetX;
			offsetY = td.offsetY;
		} else {
			offsetX = 0f;
			offsetY = 0f;
		}

		//Check if position differs
		if(variablePosition) {
			if(Overlord.Instance.isDesktop) {
				GetComponent<Text>().rectTransform.SetLocalPositionXY(posDesktop.x, posDesktop.y);
			} else {
				GetComponent<Text>().rectTransform.SetLocalPositionXY(posMobile.x, posMobile.y);
			}
		}

		// The offset is added after any absolute placement so that it is relative to it; when
		// variablePosition is off, it is added on top of the scene position.
		GetComponent<Text> ().rectTransform.localPosition += new Vector3 (offsetX, offsetY, 0f);
	}
}
