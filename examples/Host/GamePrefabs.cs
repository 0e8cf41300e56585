// The prefabs a round passes through (Unity scene data, the host's part): the item panel before a
// round, the loading panel, the helper-box popup, the game panel with its board, paddle, balls,
// walls, helpers and HUD, the pause, tip, result and level-up panels, the ready/go sprites,
// GameControl and the effect manager, and the block, item, bullet and effect prefabs they load.
// Only the components and named children the scripts look up. Clip data is art: one library holds
// the clips the scripts play (one-shot clips complete, event frames carry the events they read).
using System;
using System.Collections.Generic;
using UnityEngine;
using static Scene;

public static class GamePrefabs
{
	/// <summary>
	/// x 1000 is past the 500 bound of Scene.OnScreen, so objects placed here are skipped by Show
	/// and cannot be tapped until a script moves them in.
	/// </summary>
	static readonly Vector3 Away = new Vector3(1000, 0, 0);
	/// <summary>
	/// The one clip library that every animated sprite and each pet's animation resource share; All
	/// sets it before any Ani call reads it.
	/// </summary>
	static tk2dSpriteAnimation sLib;

	/// <summary>Everything a round needs, the shop's popup and no-lives panels included.</summary>
	public static void All()
	{
		// The shop's prefabs are built first, ahead of the round's.
		ShopPrefabs.All();
		// This has to run before any Ani call, because Ani copies sLib into each animated sprite
		// and would otherwise hand it null.
		sLib = Clips();
		// The four pets' animation resources all point to this same library, so pet_1 through
		// pet_4 each find their clips in it.
		for (int i = 1; i <= 4; i++) Resources.Add("pet_resources/pet_" + i + "_animation", sLib);
		ItemPanel(); LoadingPanel(); RandomItemPopup(); GamePanel(); PausePanel(); TipPanel(); ResultPanel(); LevelupPanel();
		Ani(Prefab("prefabs/game_startani_ready", "GAME_START_ANI_READY"));
		Ani(Prefab("prefabs/game_startani_go", null));
		Prefab("prefabs/GameControl", null, typeof(GameControl));
		// The effect template is built with N rather than Prefab, so it has no parent and no
		// Resources entry; the manager reaches it only through Effect_Prefabs.
		Prefab("prefabs/GameEffect_Manager", null, typeof(effect_sprite)).GetComponent<effect_sprite>().Effect_Prefabs = Ani(N(null, "effect"));
	}

	static tk2dSpriteAnimation Clips()
	{
		List<tk2dSpriteAnimationClip> clips = new List<tk2dSpriteAnimationClip>();
		// once is the frame count of a clip that plays once (0 makes it loop), and events fill the
		// frames in order from the first.
		void Add(string name, int once = 0, params string[] events)
		{
			// The frame count is the largest of once, the number of events and 1. For example,
			// chr1_ready_1 with once 30 and two events gets 30 frames, while paddle_gune_shot with
			// once 0 and three events gets 3 looping frames.
			tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[Math.Max(once, Math.Max(events.Length, 1))];
			// Frames past the given events carry an empty event string, so only the named frames
			// raise anything.
			for (int i = 0; i < frames.Length; i++) frames[i] = new tk2dSpriteAnimationFrame { eventInfo = i < events.Length ? events[i] : "" };
			clips.Add(new tk2dSpriteAnimationClip { name = name, frames = frames, fps = 30,
				wrapMode = once > 0 ? tk2dSpriteAnimationClip.WrapMode.Once : tk2dSpriteAnimationClip.WrapMode.Loop });
		}
		// This makes 15 one-frame looping block clips, from block_01_00 to block_05_02.
		foreach (string s in new[] { "00", "01", "02" }) for (int k = 1; k <= 5; k++) Add("block_0" + k + "_" + s);
		for (int c = 1; c <= 5; c++)
		{
			// Four head sizes in two variants make 8 head clips per character, 40 across the five
			// characters.
			foreach (string h in new[] { "normal", "small", "large", "long" }) { Add("chr" + c + "_head_" + h + "_0"); Add("chr" + c + "_head_" + h + "_1"); }
			// The death clips are 6 frames long and play once.
			Add("chr" + c + "_head_die_0", 6); Add("chr" + c + "_head_die_1", 6);
			for (int b = 0; b < 3; b++) Add("chr" + c + "_body_" + b);
			// The ready clip is 30 frames at 30 fps and plays once; its second frame carries the
			// shadow event.
			Add("chr" + c + "_ready_1", 30, "", "shadow");
		}
		// Each of these effect clips plays once over 6 frames.
		foreach (string n in new[] { "readygo", "readygo2", "effect_bonus_top", "effect_bonus", "bonus_effect_3", "bonus_effect_1", "bonus_effect_2_1",
			"bonus_effect_2_2", "effect_block", "effect_block_gune", "effect_block_laser", "effect_pet1", "effect_pet3", "worm_move", "worm_shild" })
			Add(n, 6);
		foreach (string n in new[] { "continue_1", "continue_2", "continue_3", "gune_effect_1", "gune_effect_2", "bonus_effect_2_3", "game_warning_1", "worm_jump" })
			Add(n);
		// Both clips carry a hit event on their second frame, out of six.
		Add("gune_effect_3", 6, "", "hit"); Add("gune_effect_3_1", 6, "", "hit");
		// These are seven three-frame looping clips (paddle_gune_shot, paddle_gune_shot1 to 5,
		// paddle_gune_shot_loop) whose frames raise gune_shot, gune_shot and then gune_shot_end.
		foreach (string n in new[] { "", "1", "2", "3", "4", "5", "_loop" }) Add("paddle_gune_shot" + n, 0, "gune_shot", "gune_shot", "gune_shot_end");
		foreach (string n in new[] { "fire", "gune", "magnetic", "multy", "large", "small", "bonus5", "hammer", "coin", "heart_small", "heart_big",
			"bonus1", "bonus2", "bonus3", "bonus4", "speed", "bonus6", "bonus7", "bonus8", "coin3", "shild" })
			Add("item_" + n + "_00");
		Add("item_coin3_1"); Add("item_coin3_2");
		for (int i = 1; i <= 8; i++) Add("item_bonus" + i + "_01");
		// Each combo panel clip loops over two frames and raises combo_end on the second; the wave
		// panel clip below works the same way with wave_end.
		for (int i = 1; i <= 4; i++) Add("game_combo_panel" + i, 0, "", "combo_end");
		Add("game_wave_panel", 0, "", "wave_end");
		for (int p = 1; p <= 4; p++)
		{
			foreach (string s in new[] { "ready1", "idle", "move" }) Add("pet_" + p + "_" + s);
			Add("pet_" + p + "_ready2", 6);
			// Pet 2's first action raises drop_ball on its second frame; pets 1, 3 and 4 raise
			// fire there instead.
			Add("pet_" + p + "_action1", 6, "", p == 2 ? "drop_ball" : "fire");
			foreach (string s in new[] { "action2", "action3", "action4" }) Add("pet_" + p + "_" + s, 6);
		}
		return new tk2dSpriteAnimation { clips = clips.ToArray() };
	}

	/// <summary>An animated sprite playing from the clip library.</summary>
	static GameObject Ani(GameObject go)
	{
		go.AddComponent<tk2dAnimatedSprite>().anim = sLib;
		return go;
	}

	/// <summary>
	/// This overload makes the child object with the given components and then gives it the shared
	/// clip library.
	/// </summary>
	static GameObject Ani(GameObject parent, string name, params Type[] types) { return Ani(N(parent, name, types)); }

	/// <summary>
	/// The child is made off screen, at the Away position relative to its parent.
	/// </summary>
	static GameObject Hidden(GameObject parent, string name, params Type[] types)
	{
		GameObject go = N(parent, name, types);
		go.transform.localPosition = Away;
		return go;
	}

	/// <summary>
	/// This makes a child holding a single component of type T and returns that component.
	/// </summary>
	static T Get<T>(GameObject parent, string name) where T : Component { return N(parent, name, typeof(T)).GetComponent<T>(); }

	static void ItemPanel()
	{
		// The item panel starts off screen, and its buttons send their messages to the panel's own
		// menu_item.
		GameObject p = Prefab("prefabs/018_Item_Panel", null, typeof(menu_item));
		p.transform.localPosition = Away;
		// The skill boxes 0_main_skillbox to 3_main_skillbox send Shop_Skill1 to Shop_Skill4.
		for (int i = 0; i < 4; i++) Button(p, i + "_main_skillbox", p, "Shop_Skill" + (i + 1));
		Many(p, typeof(tk2dSprite), "0_main_skill_level", "2_main_skill_level", "3_main_skill_level", "0_main_item", "0_main_item_coin");
		Many(p, typeof(tk2dTextMesh), "0_main_item_level", "0_main_item_skill", "0_main_item_text", "0_main_item_price");
		Button(p, "0_main_item_button", p, "Set_UpgradeSkill");
		N(p, "0_main_select"); N(p, "20_main_select_icon");
		// The buy buttons 01_main_itembuy to 08_main_itembuy send Shop_Item1 to Shop_Item8.
		for (int i = 1; i <= 8; i++) Button(p, "0" + i + "_main_itembuy", p, "Shop_Item" + i);
		for (int i = 1; i <= 7; i++) N(p, "0" + i + "_main_itembuy_text", typeof(tk2dTextMesh));
		Button(p, "10_main_exit", p, "Set_Mainmenu");
		Button(p, "11_main_start", p, "Set_GameItem");
		// The buy popup and both of its sub-popups are each placed at Away relative to their
		// parent.
		GameObject popup = Hidden(p, "100_buyitem_panel");
		N(Hidden(popup, "18_popup_buy"), "18_popup_buytext", typeof(tk2dTextMesh));
		N(Hidden(popup, "18_popup_levelup"), "18_popup_leveluptext", typeof(tk2dTextMesh));
	}

	static void LoadingPanel()
	{
		GameObject p = Prefab("prefabs/009_Loading_Panel", null, typeof(menu_loading));
		p.transform.localPosition = Away;
		N(p, "01_loading_img", typeof(tk2dSprite));
		N(p, "02_loading_bar");
	}

	static void RandomItemPopup()
	{
		// The popup gets no tag and is not moved, so it sits at the origin.
		GameObject p = Prefab("prefabs/00_buyitem_random", null, typeof(popup_randomItem));
		N(p, "petImg_1", typeof(tk2dSprite));
		Many(p, typeof(tk2dTextMesh), "pet_text", "pet_name");
		Button(p, "btn_yes", p, "btn_yes");
	}

	static void GamePanel()
	{
		// The game panel is not moved to Away, so it is on screen once loaded.
		GameObject p = Prefab("prefabs/200_Game_Panel", "GAME_PANEL");

		// The board: a 650 x 1000 grid of 13 x 25 cells centred at y 50; tiles and items go under 00_board.
		GameObject board = N(p, "BoardControl", typeof(BoardControl));
		board.transform.localScale = new Vector3(650, 1000, 1);
		BoardControl bc = board.GetComponent<BoardControl>();
		// Tiles and items are placed under 00_board, not under BoardControl itself.
		bc.ParentGameObject = N(p, "00_board");
		// The block template has no parent, so it sits outside the panel and has no Resources
		// entry.
		GameObject block = Ani(N(null, "block", typeof(BoxCollider), typeof(block_script)));
		block.tag = "block_obj";
		// The box matches one grid cell: 650 / 13 = 50 wide and 1000 / 25 = 40 high.
		block.GetComponent<BoxCollider>().size = new Vector3(50, 40, 1);
		bc.Block_Prefabs = block;
		GameObject item = Ani(N(null, "item", typeof(BoxCollider), typeof(item_script)));
		// Because the item is a trigger, Commands.Collide sends OnTrigger messages rather than
		// OnCollision for any hit that involves it.
		item.GetComponent<Collider>().isTrigger = true;
		N(item, "item_effect", typeof(tk2dSprite));
		Ani(item, "item_ani_effect");
		bc.Item_Prefabs = item;
		for (int i = 1; i <= 5; i++)
		{
			// This makes five balls, ball_1 to ball_5, each with its own particle child assigned
			// to ball_script.
			GameObject ball = N(p, "ball_" + i, typeof(tk2dSprite), typeof(SphereCollider), typeof(Rigidbody), typeof(ball_script));
			ball.tag = "ball_obj";
			ball.GetComponent<ball_script>().particle = N(ball, "ball_particle", typeof(ParticleEmitter), typeof(MeshRenderer));
		}
		Many(p, typeof(BoxCollider), "wall_bottom", "wall_left", "wall_right");
		// The top wall sits at y 640; the other three walls stay at the panel's origin.
		N(p, "wall_top", typeof(BoxCollider)).transform.localPosition = new Vector3(0, 640, 0);
		N(p, "00_warning_wall", typeof(tk2dSprite), typeof(WarningWall));
		// The speed-stop line is a trigger at y 420, so a ball crossing it raises trigger
		// messages.
		GameObject line = N(p, "line_speedstop", typeof(BoxCollider), typeof(speed_line));
		line.transform.localPosition = new Vector3(0, 420, 0);
		line.GetComponent<Collider>().isTrigger = true;

		// The paddle with its body, trails, magnet, paddle gun and effects; the pet beside it.
		GameObject mover = N(p, "00_mover");
		// The paddle sits 400 below the mover's origin, and the pet sits at (60, -370), which is
		// 60 to the right of the paddle and 30 above it.
		GameObject bar = Ani(mover, "mover_bar", typeof(BoxCollider), typeof(bar_script));
		bar.transform.localPosition = new Vector3(0, -400, 0);
		N(mover, "mover_other");
		N(mover, "mover_pet", typeof(tk2dSprite), typeof(pet_moving_script)).transform.localPosition = new Vector3(60, -370, 0);
		Ani(bar, "mover_body");
		Many(bar, typeof(tk2dSprite), "mover_bar_effect0", "mover_bar_effect1");
		Many(bar, typeof(MeshRenderer), "mover_effect1", "mover_effect2");
		// The magnet area is a trigger, so it does not raise collision messages.
		N(bar, "mover_magnetcollider", typeof(BoxCollider)).GetComponent<Collider>().isTrigger = true;
		Ani(bar, "0_mover_gune"); Ani(bar, "1_mover_gune"); Ani(bar, "getCoinEff"); Ani(bar, "continueEff");
		N(bar, "RevivalCount", typeof(tk2dTextMesh));
		padgune_script gun = N(mover, "padgune", typeof(padgune_script)).GetComponent<padgune_script>();
		gun.bullet_parent = N(mover, "bullets");
		// The bullet template has no parent and is a tagged trigger; padgune_script puts new
		// bullets under the bullets object.
		gun.bullet_prefabs = N(null, "bullet", typeof(tk2dSprite), typeof(BoxCollider), typeof(bullet_script));
		gun.bullet_prefabs.tag = "bullet_obj";
		gun.bullet_prefabs.GetComponent<Collider>().isTrigger = true;

		// Commands.Touch feeds touches at half the screen height, and this object's touch_script
		// is what reads them.
		GameObject touch = N(p, "BaseTouch", typeof(touch_script));
		Many(touch, typeof(tk2dSprite), "01_touch_btn_img", "60_button_img", "61_touch_img");

		// HUD: wave, score, gold, health clock, warning, buttons, combo texts, the 1UP popup.
		Many(p, typeof(tk2dTextMesh), "00_wave_value", "03_score_value", "01_gold_value");
		// This makes ten combo texts, 10_combo_text to 19_combo_text.
		for (int i = 10; i <= 19; i++) N(p, i + "_combo_text", typeof(tk2dTextMesh));
		Many(p, typeof(tk2dSprite), "00_wave_img", "05_chr_life_level", "hp_background", "hp_foreground", "00_warning_back", "warning_effect",
			"02_warning_effect1", "10_showtime_effect", "03_game_effect_glass");
		N(p, "05_hp_progress", typeof(UISlider));
		N(p, "05_game_life_effect"); N(p, "12_game_item_btn");
		Ani(p, "01_warning_effect0");
		// The item button sends Set_ItemGune to the board object, while the pause button has a
		// null target.
		Button(p, "20_item_button", board, "Set_ItemGune");
		Button(p, "04_pause_button", null, "Set_Pause");
		// The 1UP popup starts at Away, so its yes and no buttons cannot be tapped until a script
		// moves it.
		GameObject oneUp = Hidden(p, "16_1up_popup_panel");
		Button(oneUp, "16_popup_yes", null, "Set_1UP_Yes");
		Button(oneUp, "16_popup_no", null, "Set_1UP_No");

		// The bear (gune), its hit collider, the bonus letters and the bonus event's effects.
		Ani(p, "01_gune_animation", typeof(gune_script));
		// The bear's hit area is a sphere trigger.
		N(p, "02_gune_collider", typeof(SphereCollider)).GetComponent<Collider>().isTrigger = true;
		// This makes eight bonus letters, 01_alphabet to 08_alphabet, each paired with an animated
		// effect.
		for (int i = 1; i <= 8; i++) { N(p, "0" + i + "_alphabet", typeof(tk2dSprite)); Ani(p, "0" + i + "_alphabet_effect"); }
		Ani(p, "20_bonus_effect"); Ani(p, "30_bonus_shoot_effect");

		// The intro paddle with its jump path and shadows, the death scene, the combo and wave panels.
		GameObject ready = Ani(p, "00_mover_ready", typeof(bar_ready_script));
		GameObject path = N(ready, "ready_jump_path");
		// The three jump points are at (-300, 0), (-200, 60) and (-100, 0), so x rises by 100 and
		// y alternates between 0 and 60.
		for (int i = 0; i < 3; i++) N(path, "jump" + i).transform.localPosition = new Vector3(100 * i - 300, 60 * (i % 2), 0);
		ready.GetComponent<bar_ready_script>().path_jump_parent = path;
		Many(N(p, "01_ready_shdow"), typeof(MeshRenderer), "ready_shadow_big", "ready_shadow_small");
		// The death scene starts at Away.
		N(Hidden(p, "11_die_action"), "01_die_petsprite", typeof(tk2dSprite));
		GameObject combo = N(p, "combo_panel", typeof(combopanel_script));
		Ani(combo, "00_combo_panel");
		for (int i = 0; i < 7; i++) N(combo, "01_combo_effect" + i, typeof(tk2dSprite));
		GameObject wave = N(p, "13_wave_bonus", typeof(wavebonus_script));
		Ani(wave, "00_wave_panel");
		Many(wave, typeof(tk2dSprite), "01_wave_bonus_score", "02_wave_bonus_icon");

		GameObject back = N(p, "00_game_background", typeof(background_script));
		for (int i = 1; i <= 5; i++) N(back, "05_background_layer" + i);
		// The four lights are named 05_background_light1 to 08_background_light4.
		for (int i = 1; i <= 4; i++) N(back, "0" + (i + 4) + "_background_light" + i, typeof(MeshRenderer));

		// The shield (the inchworm) and the helper pet with its weapons and their colliders.
		GameObject shield = N(p, "wall_shild", typeof(BoxCollider), typeof(shild_script));
		// The shield's back is a child that shild_script holds in its back field.
		shield.GetComponent<shild_script>().back = N(shield, "shild_back");
		Ani(p, "worm_ani");
		Ani(p, "pet_animation", typeof(SphereCollider), typeof(pet_script)).GetComponent<Collider>().isTrigger = true;
		Many(p, typeof(tk2dSprite), "pet_uisprite", "pet4_effect", "pet_afterimage");
		string[] weapons = { "pet_waponsprite", "pet_waponsprite1", "pet_waponsprite2" };
		for (int i = 0; i < 3; i++)
		{
			GameObject w = N(p, weapons[i], typeof(tk2dSprite));
			// This makes the triggers pet_bombcollider, pet_bombcollider1 and pet_bombcollider2,
			// and only the first weapon also gets pet_linecollider.
			N(w, "pet_bombcollider" + (i == 0 ? "" : "" + i), typeof(SphereCollider)).GetComponent<Collider>().isTrigger = true;
			if (i == 0) N(w, "pet_linecollider", typeof(SphereCollider)).GetComponent<Collider>().isTrigger = true;
		}

		// The next player to pass in the world ranking.
		nextTarget_script target = N(p, "nextTarget", typeof(nextTarget_script)).GetComponent<nextTarget_script>();
		// Each of these lines makes a named child and stores its UI component in the target
		// script's field.
		target.targetText = Get<UILabel>(p, "target_text");
		target.username = Get<UILabel>(p, "target_name");
		target.userscore = Get<UILabel>(p, "target_score");
		// With a MeshRenderer present, Scene.Show prints these labels only while that renderer is
		// enabled.
		foreach (UILabel l in new[] { target.targetText, target.username, target.userscore }) l.gameObject.AddComponent<MeshRenderer>();
		target.textureImg = Get<UITexture>(p, "target_flag");
		target.bkTextureImg = Get<UISprite>(p, "target_flag_back");
	}

	static void PausePanel()
	{
		// The pause panel is tagged and starts at Away, and its two buttons have null targets.
		GameObject p = Prefab("prefabs/203_Pause_Panel", "GAME_PAUSE_PANEL");
		p.transform.localPosition = Away;
		Button(p, "01_pause_resume", null, "Set_Continue");
		Button(p, "03_pause_exit", null, "Set_MainMenu");
	}

	static void TipPanel()
	{
		// The tip panel is tagged and starts at Away, and its close button sends Hide_Tip to the
		// panel's menu_tip.
		GameObject p = Prefab("prefabs/204_Tip_Panel", "GAME_TIP_PANEL", typeof(menu_tip));
		p.transform.localPosition = Away;
		N(p, "01_Tip_img", typeof(tk2dSprite));
		Button(p, "02_tip_close", p, "Hide_Tip");
	}

	/// <summary>The result panel: texts read in both views at its root, the simple and detail views' own under them.</summary>
	static void ResultPanel()
	{
		// The result panel is tagged and starts at Away, and every one of its buttons targets the
		// panel's game_result.
		GameObject p = Prefab("prefabs/205_Result_Panel", "GAME_RESULT_PANEL", typeof(game_result));
		p.transform.localPosition = Away;
		Many(p, typeof(tk2dTextMesh), "03_result_score", "05_result_best_score", "05_result_get_level_box_text", "05_result_get_level", "05_result_get_coin");
		N(p, "10_result_best_text", typeof(tk2dSprite));
		GameObject simple = N(p, "01_result_simple"), detail = N(p, "02_result_detail");
		N(simple, "10_result_chr", typeof(tk2dSprite));
		// The simple and detail views each hold the button that switches to the other view.
		Button(simple, "21_result_detail", p, "Show_Result_Detail");
		Many(detail, typeof(tk2dTextMesh), "05_result_get_playtime", "05_result_get_combo", "05_result_get_bonus_box_text");
		Button(detail, "22_result_simple", p, "Show_Result_Simple");
		Button(p, "20_result_confirm", p, "Set_MainMenu");
		Button(p, "23_result_end", p, "Set_ResultEnd");
	}

	static void LevelupPanel()
	{
		// The level-up panel is tagged and starts at Away, and its OK button sends Hide_LevelUp to
		// game_levelup.
		GameObject p = Prefab("prefabs/206_Levelup_Panel", "GAME_LEVELUP_PANEL", typeof(game_levelup));
		p.transform.localPosition = Away;
		Many(p, typeof(tk2dTextMesh), "01_levelup_value", "06_levelup_giftvalue");
		Ani(p, "02_levelup_animation");
		N(p, "05_levelup_effect");
		Button(p, "03_levelup_ok", p, "Hide_LevelUp");
	}
}
