// The shop screens' prefabs (Unity scene data, the host's part): only the components and named
// children that shop_ruby, shop_gold, shop_pad, shop_chr, shop_pet, menu_treasure, menu_popup and
// menu_nopaddle look up, with the buttons their handlers need. Hidden panels sit at x = 1000.
using UnityEngine;
using static Scene;

/// <summary>
/// Each method builds one panel prefab and the children its script looks up; most panel roots and
/// their hidden sub-panels are moved to Away so they start off-screen.
/// </summary>
public static class ShopPrefabs
{
	/// <summary>
	/// Every Hidden child and every moved panel root uses this one value, so changing it moves all
	/// of them together.
	/// </summary>
	static readonly Vector3 Away = new Vector3(1000, 0, 0);

	/// <summary>
	/// Builds the nine panels in this order; NoPaddlePanel is also public so it can be built
	/// without the rest.
	/// </summary>
	public static void All()
	{
		RubyPanel(); GoldPanel(); PopupPanel(); PadPanel(); NoPaddlePanel();
		CharacterPanel(); PetPanel(); PetBookPanel(); TreasurePanel();
	}

	/// <summary>
	/// The position is set after the child is made, so it replaces whatever local position the new
	/// child had.
	/// </summary>
	static GameObject Hidden(GameObject parent, string name, params System.Type[] types)
	{
		GameObject go = N(parent, name, types);
		go.transform.localPosition = Away;
		return go;
	}

	/// <summary>A confirm popup: its text and Yes/No buttons sending to panel (under a child named buttons if given).</summary>
	static GameObject Confirm(GameObject panel, string name, string text, string yes, string no, string buttons = null)
	{
		GameObject popup = Hidden(panel, name);
		N(popup, text, typeof(tk2dTextMesh));
		// With a buttons name the Yes/No buttons go under that extra child, and that child is
		// returned instead of the popup; without one they sit directly under the popup.
		GameObject holder = buttons == null ? popup : N(popup, buttons);
		// Button names come from the popup name, e.g. 100_buyruby_panel gives
		// 100_buyruby_panel_yes and 100_buyruby_panel_no.
		Button(holder, name + "_yes", panel, yes);
		Button(holder, name + "_no", panel, no);
		return holder;
	}

	static void RubyPanel()
	{
		// The second argument is the panel's tag, as for NO_PADDLE_PANEL below; panels with null
		// get no tag.
		GameObject p = Prefab("prefabs/005_Ruby_Panel", "RUBY_PANEL", typeof(shop_ruby));
		N(p, "loading_bar");
		// This close button has a null target and an empty message, unlike the pad and no-paddle
		// close buttons, which send a message to their panel.
		Button(p, "03_ruby_close", null, "");
		// Five buy buttons: i = 1 gives 02_ruby_item1 sending Set_BuyRuby1, up to 02_ruby_item5
		// and Set_BuyRuby5.
		for (int i = 1; i <= 5; i++) Button(p, "02_ruby_item" + i, p, "Set_BuyRuby" + i);
		// Because a buttons child is named, confirmWindow gets the 05_popup_buttons holder, not
		// the 100_buyruby_panel popup itself.
		p.GetComponent<shop_ruby>().confirmWindow = Confirm(p, "100_buyruby_panel", "05_popup_buytext", "Set_BuyRuby_Yes", "Set_BuyRuby_No", "05_popup_buttons");
	}

	static void GoldPanel()
	{
		GameObject p = Prefab("prefabs/006_Gold_Panel", null, typeof(shop_gold));
		Button(p, "03_gold_close", null, "");
		for (int i = 1; i <= 5; i++) Button(p, "02_gold_item" + i, p, "Set_BuGold" + i);
		// The returned holder is not kept here; the Yes/No buttons sit directly under the popup.
		Confirm(p, "100_buygold_panel", "06_popup_buytext", "Set_BuyGold_Yes", "Set_BuyGold_No");
	}

	static void PopupPanel()
	{
		GameObject p = Prefab("prefabs/011_Popup_Panel", "POPUP_INFO", typeof(menu_popup));
		// Unlike the ruby and gold panels, this root itself is moved off-screen as well as its
		// sub-panels.
		p.transform.localPosition = Away;
		// The success text is a child of the hidden success object, so it moves with it.
		N(Hidden(p, "03_popup_success"), "03_popup_success_text", typeof(tk2dTextMesh));
		GameObject empty = Hidden(p, "02_popup_empty");
		N(empty, "02_popup_emptytext", typeof(tk2dSprite));
		Button(empty, "02_popup_ok", p, "Set_Popup_Ok");
	}

	static void PadPanel()
	{
		GameObject p = Prefab("prefabs/012_Pad_Panel", null, typeof(shop_pad));
		p.transform.localPosition = Away;
		Button(p, "03_pad_close", p, "Hide_Pad");
		for (int i = 1; i <= 5; i++) Button(p, "02_pad_item" + i, p, "Set_BuPad" + i);
		Confirm(p, "100_buypad_panel", "07_popup_buytext", "Set_BuyPad_Yes", "Set_BuyPad_No");
	}

	/// <summary>The no-lives panel (tag NO_PADDLE_PANEL) that GameManager builds with the item panel.</summary>
	public static void NoPaddlePanel()
	{
		GameObject p = Prefab("prefabs/013_NoPaddle_Panel", "NO_PADDLE_PANEL", typeof(menu_nopaddle));
		p.transform.localPosition = Away;
		N(p, "01_nopaddle_img", typeof(tk2dSprite));
		N(p, "03_nopaddle_time", typeof(tk2dTextMesh));
		Button(p, "02_nopaddle_ok", p, "Set_NoPaddle_Ok");
		Button(p, "04_nopaddle_close", p, "Hide_NoPaddle");
	}

	static void CharacterPanel()
	{
		GameObject p = Prefab("prefabs/004_Charcter_Panel", null, typeof(shop_chr));
		p.transform.localPosition = Away;
		Button(p, "04_chr_close", null, "Set_Mainmenu");
		// Items are numbered 0 to 4 in object names but 1 to 5 in messages, so item 0 sends
		// Set_SelChr1.
		for (int i = 0; i < 5; i++)
		{
			GameObject item = N(p, i + "_chr_item");
			N(item, i + "_chr_buy_box", typeof(UISprite));
			Many(item, typeof(tk2dSprite), i + "_chritem_img", i + "_chritem_glade");
			N(item, i + "_chr_item_coin", typeof(MeshRenderer));
			Many(item, typeof(tk2dTextMesh), i + "_chr_level_value", i + "_chr_item_hp", i + "_chr_item_price", i + "_chr_item_exp");
			N(item, i + "_chr_level_foreground", typeof(tk2dClippedSprite));
			// For i = 2 this is 2_chritem_levelup sending Set_SelChr3_LevelUp to the panel.
			Button(item, i + "_chritem_levelup", p, "Set_SelChr" + (i + 1) + "_LevelUp");
			// The picture and the state button are sprites of one atlas: shop_chr takes the picture's id from the button.
			item.transform.Find(i + "_chritem_img").GetComponent<tk2dSprite>().collection =
				Button(item, i + "_chritem_state", p, "Set_SelChr" + (i + 1)).GetComponent<tk2dSprite>().collection = new tk2dSpriteCollectionData();
			// Item 0 gets no lock child; items 1 to 4 each get one.
			if (i > 0) N(item, i + "_lock");
		}
		// The level-up sub-panel uses the same Set_LevelUp and Hide_LevelUp messages as the pet
		// panel's, each sent to its own panel.
		GameObject up = Hidden(p, "20_chr_levelup");
		// The target sprite is nested under the lock child, not directly under the level-up panel.
		N(N(up, "chr_levelup_lock"), "chr_levelup_target", typeof(tk2dSprite));
		Many(up, typeof(tk2dSprite), "02_chr_levelup_character", "03_chr_levelup_grade", "02_chr_levelup_text");
		Many(up, typeof(tk2dTextMesh), "0_chr_levelup_value", "04_chr_levelup_name", "05_chr_levelup_hp_old", "06_chr_levelup_hp_new",
			"07_chr_levelup_skill_old", "08_chr_levelup_skill_new", "11_chr_levelup_price", "txt_1", "txt_2", "txt_3");
		N(up, "chr_levelup_foreground", typeof(tk2dClippedSprite));
		Button(up, "11_chr_levelup_button", p, "Set_LevelUp");
		Button(up, "12_chr_levelup_close", p, "Hide_LevelUp");
		// Only the popup holder is moved away; its level-up and buy children keep their own
		// positions inside it.
		GameObject popup = Hidden(p, "30_chr_popup_panel");
		N(popup, "02_popup_chr_levelup");
		GameObject buy = N(popup, "02_popup_chr_buy");
		N(buy, "02_popup_chr_buytext", typeof(tk2dTextMesh));
		Button(buy, "02_popup_chr_yes", p, "Set_BuyChar_Yes");
		Button(buy, "02_popup_chr_no", p, "Set_BuyChar_No");
	}

	static void PetPanel()
	{
		GameObject p = Prefab("prefabs/014_Pet_Panel", null, typeof(shop_pet));
		p.transform.localPosition = Away;
		// The row from PetRow has no parent here; shop_pet receives it only through pet_prefabs.
		p.GetComponent<shop_pet>().pet_prefabs = PetRow();
		Button(p, "04_pet_close", null, "Set_Mainmenu");
		Button(p, "06_pet_book", p, "Show_PetBook");
		// The hatch button sits inside a hidden holder, so it starts off-screen with it.
		Button(Hidden(p, "05_pet_hatch_btn"), "05_pet_hatch", p, "Show_PetHatch");
		N(Hidden(p, "10_pet_item"), "10_Pet_Grid");

		GameObject hatch = Hidden(p, "20_pet_hatch");
		// Four egg buttons: 20_pet_egg1 sends Set_PetHatch1, up to 20_pet_egg4 and Set_PetHatch4.
		for (int i = 1; i <= 4; i++) Button(hatch, "20_pet_egg" + i, p, "Set_PetHatch" + i);
		// The result panel is hidden inside the hidden hatch panel, so showing the hatch panel
		// alone leaves the result off-screen.
		GameObject result = Hidden(hatch, "30_pet_hatch_result");
		Many(result, typeof(tk2dSprite), "10_pet_egg", "10_pet_egg_particle", "02_pet_hatch_grade", "04_pet_hatch_item");
		Many(result, typeof(MeshRenderer), "01_pet_hatch_congraturation", "03_pet_hatch_name", "05_pet_hatch_effect");
		N(result, "06_pet_hatch_explain", typeof(tk2dTextMesh));
		Button(result, "07_pet_hatch_confirm", p, "Hide_PetHatchResult");
		Button(result, "07_pet_hatch_use_confirm", p, "Hide_PetHatchResult_Use");

		GameObject up = Hidden(p, "40_pet_levelup");
		Many(up, typeof(tk2dSprite), "02_pet_levelup_character", "03_pet_levelup_grade", "02_pet_levelup_text");
		Many(up, typeof(tk2dTextMesh), "0_pet_levelup_value", "04_pet_levelup_name", "05_pet_levelup_effect_old",
			"07_pet_levelup_skill_old", "08_pet_levelup_skill_new", "11_pet_levelup_price", "txt_1", "txt_2", "txt_3");
		// These two children get no component; only their objects are looked up.
		N(up, "06_pet_levelup_effect_new"); N(up, "01_pet_levelup_text2");
		N(up, "pet_levelup_foreground", typeof(tk2dClippedSprite));
		Button(up, "11_pet_levelup_button", p, "Set_LevelUp");
		Button(up, "12_pet_levelup_close", p, "Hide_LevelUp");

		GameObject popup = Hidden(p, "50_pet_popup_panel");
		N(popup, "02_popup_pet_levelup");
		GameObject buy = N(popup, "02_popup_pet_buy");
		N(buy, "02_popup_pet_buytext", typeof(tk2dTextMesh));
		Button(buy, "02_popup_pet_yes", p, "Set_BuyPet_Yes");
		Button(buy, "02_popup_pet_no", p, "Set_BuyPet_No");
	}

	/// <summary>One row of the pet list, the panel's row prefab (NGUI buttons).</summary>
	static GameObject PetRow()
	{
		// Built with a null parent rather than under the pet panel, so it exists apart from the
		// panel.
		GameObject row = N(null, "pet_row");
		// The picture carries UIButtonMessage and a BoxCollider, so it takes NGUI clicks; the
		// level-up entry adds UIButton, and the state entry has only UIButtonMessage.
		N(row, "pet_img", typeof(UISprite), typeof(UIButtonMessage), typeof(BoxCollider));
		N(row, "pet_name", typeof(tk2dTextMesh));
		// Three levels deep: the clipped foreground sits under pet_level_progress, which sits
		// under the pet_level text.
		N(N(N(row, "pet_level", typeof(tk2dTextMesh)), "pet_level_progress"), "pet_level_foreground", typeof(tk2dClippedSprite));
		N(row, "pet_levelup", typeof(UISprite), typeof(UIButtonMessage), typeof(UIButton));
		N(row, "pet_glade", typeof(tk2dSprite));
		GameObject state = N(row, "pet_state", typeof(UISprite), typeof(UIButtonMessage));
		N(state, "pet_item_ruby", typeof(MeshRenderer));
		N(state, "pet_item_price", typeof(tk2dTextMesh));
		Many(N(row, "pet_text1"), typeof(tk2dTextMesh), "pet_skill_exp1", "pet_skill_value1");
		N(N(row, "pet_text2"), "pet_skill_value2", typeof(tk2dTextMesh));
		N(row, "pet_buy_box", typeof(UISprite));
		return row;
	}

	static void PetBookPanel()
	{
		// No component type is given, so this panel has only its tag and children.
		GameObject p = Prefab("prefabs/015_Pet_Book_Panel", "PET_BOOK");
		p.transform.localPosition = Away;
		Hidden(p, "10_pet_book_list");
		Button(p, "03_pet_book_close", null, "Hide_PetBook");
	}

	static void TreasurePanel()
	{
		GameObject p = Prefab("prefabs/016_Treasure_Panel", null, typeof(menu_treasure));
		p.transform.localPosition = Away;
		Button(p, "09_treasure_close", null, "");
		GameObject map = Hidden(p, "02_treasure_map");
		Many(map, typeof(tk2dTextMesh), "06_treasure_map_point", "08_treasure_map_count");
		N(map, "07_treasure_progress", typeof(UISlider));
		Button(map, "08_treasure_lottery", p, "Set_Treasure_Lottery");
		GameObject guide = Hidden(p, "20_treasure_guide");
		N(guide, "05_treasure_progress", typeof(UISlider));
		N(guide, "06_treasure_point", typeof(tk2dTextMesh));
		GameObject lottery = Hidden(p, "03_treasure_lottery");
		// Five boxes, each with its children directly under the lottery object; j = 3 gives
		// 3_treasure_box_btn sending Set_Treasure_Box3.
		for (int j = 1; j <= 5; j++)
		{
			Button(lottery, j + "_treasure_box_btn", p, "Set_Treasure_Box" + j);
			N(lottery, j + "_treasure_item", typeof(tk2dSprite));
			Many(lottery, typeof(MeshRenderer), j + "_treasure_effect1", j + "_treasure_effect2");
			N(lottery, j + "_treasure_item_text", typeof(tk2dTextMesh));
		}
		GameObject prize = Hidden(p, "10_treasure_prize");
		N(prize, "05_tresaure_prize_effect", typeof(MeshRenderer));
		N(prize, "04_tresaure_prize_item", typeof(tk2dSprite));
		// The prize name is an NGUI UILabel, while the other texts in these panels are
		// tk2dTextMesh.
		N(prize, "03_tresaure_prize_item_name_ngui", typeof(UILabel));
		Button(prize, "06_treasure_prize_ok", p, "Treasure_Prize_Confirm");
	}
}
