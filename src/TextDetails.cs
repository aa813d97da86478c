/*
 * Holds a fixed table of per-language font sizes and position offsets for particular text IDs,
 * used to override a text's default look in languages whose strings need it. Initialize rebuilds
 * the list from scratch, and GetTextDetail looks entries up by ID and language code; any lookup
 * before Initialize reads a null list. The language codes match those produced by Translations,
 * such as "PRT" or "CN".
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One override entry. offsetX and offsetY are added to the text's local position after it has been
/// placed, in the same units as that position.
/// </summary>
public class TextDetail {
	public string id;
	public string langCode;
	public int fontSizeDesktop;
	public int fontSizeMobile;
	public float offsetX;
	public float offsetY;

	/// <summary>
	/// With this constructor, both offsets keep their default of zero.
	/// </summary>
	public TextDetail(string id, string langCode, int fontSizeDesktop, int fontSizeMobile) {
		this.id = id;
		this.langCode = langCode;
		this.fontSizeDesktop = fontSizeDesktop;
		this.fontSizeMobile = fontSizeMobile;
	}

	public TextDetail(string id, string langCode, int fontSizeDesktop, int fontSizeMobile, float offsetX, float offsetY) {
		this.id = id;
		this.langCode = langCode;
		this.fontSizeDesktop = fontSizeDesktop;
		this.fontSizeMobile = fontSizeMobile;
		this.offsetX = offsetX;
		this.offsetY = offsetY;
	}
}

public static class TextDetails {
	public static List<TextDetail> details;

	/// <summary>
	/// Assigning a new list drops any entries from an earlier call, so calling Initialize twice
	/// leaves one copy of each entry rather than two.
	/// </summary>
	public static void Initialize() {
		details = new List<TextDetail>();

		TextDetail level_clear = new TextDetail("level_cleared", "PRT", 48, 48);

		TextDetail lvlclear1 = new TextDetail("level_cleared", "IT", 48, 48);

		TextDetail lvlclear2 = new TextDetail("level_cleared", "RU", 48, 48);

		TextDetail lvlclear3 = new TextDetail("level_cleared", "POL", 48, 48);

		TextDetail lvlclear4 = new TextDetail("level_cleared", "ES", 48, 48);

		TextDetail lvlclear5 = new TextDetail("your_rank_is", "POL", 36, 36);

		TextDetail again1 = new TextDetail("again", "PRT", 42, 42);

		TextDetail again2 = new TextDetail("again", "ES", 42, 42);

		// Russian "again" keeps size 42 on both platforms and is shifted 5 units down.
		TextDetail again3 = new TextDetail("again", "RU", 42, 42, 0f, -5f);

		TextDetail again4 = new TextDetail("again", "GE", 42, 42);

		TextDetail menu1 = new TextDetail("menu", "GE", 48, 48);

		TextDetail clock1 = new TextDetail("now", "PRT", 42, 42, 0f, -5f);

		TextDetail clock2 = new TextDetail("best", "PRT", 42, 42, 0f, 1f);

		TextDetail clock3 = new TextDetail("now", "RU", 42, 42, 0f, 3f);
		TextDetail clock4 = new TextDetail("best", "RU", 42, 42, 0f, -3f);

		TextDetail clock5 = new TextDetail("best", "POL", 42, 42, 0f, -2f);

		TextDetail clock6 = new TextDetail("now", "GE", 42, 42, 0f, -4f);

		TextDetail clock7 = new TextDetail("best", "GE", 42, 42, 0f, 2f);
		TextDetail clock8 = new TextDetail("now", "CN", 36, 36);
		TextDetail clock9 = new TextDetail("best", "CN", 36, 36);
		TextDetail loadscreen1 = new TextDetail("custom", "PRT", 54, 54);
		TextDetail loadscreen2 = new TextDetail("custom", "FR", 54, 54);

		TextDetail loadscreen3 = new TextDetail("custom", "IT", 54, 54);

		TextDetail loadscreen4 = new TextDetail("custom", "POL", 48, 48);
		TextDetail loadscreen5 = new TextDetail("custom", "CN", 48, 48);
		TextDetail loadscreen6 = new TextDetail("endless", "RU", 54, 54);

		TextDetail loadscreen7 = new TextDetail("endless", "POL", 48, 48);
		TextDetail loadscreen8 = new TextDetail("endless", "CN", 48, 48);
		TextDetail loadscreen9 = new TextDetail("credits", "CN", 48, 48);

		// Spanish "custom" gets size 48, while the "custom" entries for PRT, FR and IT get 54.
		TextDetail title1 = new TextDetail("custom", "ES", 48, 48);

		TextDetail fullscreen1 = new TextDetail("fullscreen", "ES", 48, 48);

		TextDetail fullscreen2 = new TextDetail("fullscreen", "IT", 48, 48);

		TextDetail fullscreen3 = new TextDetail("fullscreen", "POL", 48, 48);

		TextDetail comingsoon1 = new TextDetail("comingsoon", "ES", 48, 48);

		TextDetail fullscreen4 = new TextDetail("fullscreen", "FR", 48, 48);
		TextDetail fullscreen5 = new TextDetail("fullscreen", "IT", 48, 48);

		details.Add(level_clear);
		details.Add(lvlclear1);
		details.Add(lvlclear2);
		details.Add(lvlclear3);
		details.Add(lvlclear4);
		details.Add(lvlclear5);
		details.Add(again1);
		details.Add(again2);
		details.Add(again3);
		details.Add(again4);
		details.Add(menu1);
		details.Add(clock1);
		details.Add(clock2);
		details.Add(clock3);
		details.Add(clock4);
		details.Add(clock5);
		details.Add(clock6);
		details.Add(clock7);
		details.Add(clock8);
		details.Add(clock9);
		details.Add(loadscreen1);
		details.Add(loadscreen2);
		details.Add(loadscreen3);
		details.Add(loadscreen4);
		details.Add(loadscreen5);
		details.Add(loadscreen6);
		details.Add(loadscreen7);
		details.Add(loadscreen8);
		details.Add(loadscreen9);
		details.Add(title1);
		details.Add(fullscreen1);
		details.Add(fullscreen2);
		details.Add(fullscreen3);
		details.Add(comingsoon1);
		details.Add(fullscreen4);
		details.Add(fullscreen5);
	}

	/// <summary>
	/// Does a linear scan with plain string equality; the first entry added for a matching ID and
	/// language wins. A null result means the text keeps its own sizes and gets no offset. For
	/// example, ("now", "CN") returns size 36 with zero offsets.
	/// </summary>
	public static TextDetail GetTextDetail(string id, string lang) {
		foreach(TextDetail detail in details) {
			if(detail.id == id && detail.langCode == lang) {
				return detail;
			}
		}

		return null;
	}
}
