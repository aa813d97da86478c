/*
 * Turns text IDs into localized strings read from a JSON resource shaped as ID, then language
 * code. It maps either Steam language names or Unity system languages to codes such as "ES" or
 * "CN". Initialize must run before any lookup: it fills the detail table and builds only the map
 * for the current platform, leaving the other map null. Each string lookup loads and parses the
 * whole resource again, and unmapped languages fall back to "EN".
 */
using System.Collections.Generic;
using SimpleJSON;
using Steamworks;
using UnityEngine;

public static class Translations {
	private static Dictionary<SystemLanguage, string> languageHash;
	private static Dictionary<string, string> steamLanguageHash;

	//Path to the json that contains all the translations
	private static string pathToJSON = "translations";
	
	/// <summary>
	/// The choice between the two maps is made once here, so the Steam and Overlord state must be
	/// settled before this call.
	/// </summary>
	public static void Initialize()
	{
		TextDetails.Initialize ();

		if (Overlord.Instance.target == TargetType.Steam && SteamManager.Initialized) {
			steamLanguageHash = new Dictionary<string, string>();
			steamLanguageHash.Add("brazilian", "PRT");
			steamLanguageHash.Add("french", "FR");
			steamLanguageHash.Add("german", "GE");
			steamLanguageHash.Add("italian", "IT");
			steamLanguageHash.Add("polish", "POL");
			steamLanguageHash.Add("russian", "RU");
			steamLanguageHash.Add("spanish", "ES");
			steamLanguageHash.Add("schinese", "CN");
			steamLanguageHash.Add("english ", "EN");
		} else {
			languageHash = new Dictionary<SystemLanguage, string>();
			languageHash.Add(SystemLanguage.English, "EN");
			languageHash.Add(SystemLanguage.Spanish, "ES");
			languageHash.Add(SystemLanguage.Chinese, "CN");
			languageHash.Add(SystemLanguage.ChineseSimplified, "CN");
			languageHash.Add(SystemLanguage.ChineseTraditional, "CN");
			languageHash.Add(SystemLanguage.Portuguese, "PRT");
			languageHash.Add(SystemLanguage.French, "FR");
			languageHash.Add(SystemLanguage.German, "GE");
			languageHash.Add(SystemLanguage.Italian, "IT");
			languageHash.Add(SystemLanguage.Russian, "RU");
			languageHash.Add(SystemLanguage.Polish, "POL");
		}
	}

	/// <summary>
	/// Steam builds pass the Steam language name. Otherwise the system language, or the forced test
	/// language, goes to the SystemLanguage overload.
	/// </summary>
	public static string GetTextByID(string ID) {
		if (Overlord.Instance.target == TargetType.Steam && SteamManager.Initialized) {
			return GetTextByID (ID, SteamApps.GetCurrentGameLanguage ());
		}

		SystemLanguage language = Application.systemLanguage;

		if(Overlord.Instance.forceLanguageGlobally) {
			language = Overlord.Instance.languageToTest;
		}

		return GetTextByID(ID, language);
	}

	/// <summary>
	/// The Steam map is consulted only when SteamManager is initialized; any name the map lacks, or
	/// any call while Steam is not running, yields "EN".
	/// </summary>
	public static string GetTextByID(string ID, string lang) {
		TextAsset textJSON = Resources.Load<TextAsset>(pathToJSON);

		if(textJSON != null) {
			string translationDoc = textJSON.text;
			JSONNode jsonObject = JSON.Parse(translationDoc);

			//Determine language code
			string langCode = "EN";

			bool hasKeySteam = false;

			if(SteamManager.Initialized) {
				hasKeySteam = steamLanguageHash.TryGetValue(lang, out langCode);
			}

			//If lang code is not supported fallback to english
			if(!hasKeySteam) {
				langCode = "EN";
			}

			return jsonObject[ID][langCode].Value;

		} else {
			return string.Empty;
		}
	}

	//With SystemLanguage language code
	public static string GetTextByID(string ID, SystemLanguage lang) {
		TextAsset textJSON = Resources.Load<TextAsset>(pathToJSON);
		
		if(textJSON != null) {
			string translationDoc = textJSON.text;
			JSONNode jsonObject = JSON.Parse(translationDoc);
			
			//Determin language code
			string langCode;
			
			// Chinese, ChineseSimplified and ChineseTraditional all map to "CN"; a language such
			// as Japanese has no entry and becomes "EN".
			bool hasKey = languageHash.TryGetValue(lang, out langCode);
			
			//If lang code is not supported fallback to english
			if(!hasKey){
				langCode = "EN";
			}
			
			return jsonObject[ID][langCode].Value;
		}else{
			return string.Empty;
		}
	}

	/// <summary>
	/// Returns EN when not under Steam or when Steam reports a language not in the map.
	/// </summary>
	public static string GetCurrentLanguageCodeFromSteam() {
		string langCode = "EN";
		bool hasKey = false;

		if(Overlord.Instance.target == TargetType.Steam && SteamManager.Initialized) {
			hasKey = steamLanguageHash.TryGetValue(SteamApps.GetCurrentGameLanguage(), out langCode);
		} else {
			hasKey = false;
		}

		return (hasKey) ? langCode : "EN";
	}

	/// <summary>
	/// Reads only the system map, so it needs the non-Steam branch of Initialize to have run; an
	/// unmapped language gives "EN".
	/// </summary>
	public static string GetCurrentLanguageCodeFromSystem(SystemLanguage la) {
		string langCode = "EN";
		bool hasKey = false;

		hasKey = languageHash.TryGetValue(la, out langCode);

		return (hasKey) ? langCode : "EN";
	}

	private static string LanguageToKey () {
		string langKey = string.Empty;
		
		return (langKey);
	}

	/// <summary>
	/// Resolves the language the same way as GetTextByID but returns only the code; for example, it
	/// returns "EN" when the forced test language is unmapped.
	/// </summary>
	public static string GetCurrentLanguage() {
		string currentLang = "EN";

		//Check if we're under Steam
		if(Overlord.Instance.target == TargetType.Steam && SteamManager.Initialized) {
			bool hasLang = steamLanguageHash.TryGetValue(SteamApps.GetCurrentGameLanguage(), out currentLang);

			if(!hasLang) {
				currentLang = "EN";
			}
		} else {
			SystemLanguage language = Application.systemLanguage;

			//Force language test
			if(Overlord.Instance.forceLanguageGlobally) {
				language = Overlord.Instance.languageToTest;
			}

			bool hasLang = languageHash.TryGetValue(language, out currentLang);

			if(!hasLang) {
				currentLang = "EN";
			}
		}

		return currentLang;
	}
}
