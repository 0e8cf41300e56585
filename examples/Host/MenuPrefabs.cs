/*
 * Builds the menu popups' prefabs (options with its how-to page, review, fame with its event page,
 * and the CPI gift popup) and registers each with Resources under its path through Scene.Prefab.
 * Scene.Load calls Build after the menu panels and before GamePrefabs.All, while
 * Engine.BuildingPrefabs is set. None of these prefabs gets a tag. Each button sends its message
 * to its panel's own object, except the option panel's exit button, whose target is null.
 */
using System;
using UnityEngine;

/// <summary>
/// The host's data for the menu popups beyond Scene.cs: options, review, fame/event and CPI gift panels,
/// each with only the components, named children and button messages their scripts look up.
/// </summary>
public static class MenuPrefabs
{
	public static void Build()
	{
		OptionPanel();
		GameObject review = Scene.Prefab("prefabs/00_Review_Panel", null, typeof(popup_review));
		Scene.Button(review, "review_yes", review, "btn_yes");
		Scene.Button(review, "review_no", review, "btn_no");

		GameObject fame = Scene.Prefab("prefabs/00_FAME_Panel", null, typeof(menu_fame));
		GameObject ev = Scene.N(fame, "fame_event");
		// The fame script gets its event page through this field rather than by name; the page
		// starts at the panel's origin, so it is on screen with the panel.
		fame.GetComponent<menu_fame>().eventPanel = ev;
		Scene.Button(ev, "fame_event_close", fame, "btn_closeEvent");
		Scene.Button(fame, "fame_event_open", fame, "btn_event");
		Scene.Button(fame, "fame_close", fame, "btn_close");

		GameObject cpi = Scene.Prefab("prefabs/00_Cpi_Panel", null, typeof(popup_cpi));
		Scene.N(cpi, "popup_cpi_text", typeof(tk2dTextMesh));
		Scene.Button(cpi, "popup_cpi_yes", cpi, "btn_yes");
	}

	static void OptionPanel()
	{
		GameObject p = Scene.Prefab("prefabs/007_Option_Panel", null, typeof(menu_option));
		Scene.Button(p, "03_option_music", p, "Set_Music");
		Scene.Button(p, "04_option_effect", p, "Set_Effect");
		Scene.Button(p, "07_option_control", p, "Set_Push_Notify");
		Scene.Button(p, "30_option_exit", null, "Set_OptionBack");
		Scene.Button(p, "05_option_howto", p, "viewHowTo");
		GameObject howTo = Scene.N(p, "option_howto");
		// The how-to page starts at x 1000, past Scene.OnScreen's 500 bound, so Show skips it and
		// tap refuses its buttons until a script moves it; it also sits 50 units nearer on z.
		howTo.transform.localPosition = new Vector3(1000, 0, -50);
		p.GetComponent<menu_option>().howTo = howTo;
		Scene.N(howTo, "howToImg", typeof(tk2dSprite));
		Scene.Button(howTo, "howToNextBtn", p, "nextHelp");
		Scene.Button(howTo, "howToClose", p, "closeHowto");
	}
}
