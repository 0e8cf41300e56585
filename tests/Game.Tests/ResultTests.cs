using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Job 19: the round's result (score, best score, experience, level-up, rank server reports), the tip and the way back.</summary>
public class ResultTests : GameTest
{
	static SaveLoad Save { get { return SaveLoad.instance; } }
	static GameManager Manager { get { return Scene.GameController.GetComponent<GameManager>(); } }
	static float X(string name) { return Find(name).transform.localPosition.x; }

	/// <summary>From the main menu through the item panel (and the how-to help of a first round) into play, the ball served.</summary>
	static void StartRound(bool first)
	{
		Click("20_main_start");
		Engine.Step(); Engine.Step();
		Click("11_main_start");
		if (first)
		{
			Assert.True(Scene.StepUntil(() => BaseGame.game_state == GAME_STATE.SET_STAGE));
			Engine.Step();
			Click("02_howto_close");
		}
		Assert.True(Scene.StepUntil(() => BaseGame.game_state == GAME_STATE.GAME && BaseGame.boardcontrol.ballList[0].Get_ActiveLink()));
		Commands.Touch(TouchPhase.Began, 300);
		Commands.Touch(TouchPhase.Ended, 300);
	}

	/// <summary>The ball breaks n one-hit blocks in a row; then the paddle catches the coins they dropped.</summary>
	static void Break(int n)
	{
		Collider ball = Find("ball_1").GetComponent<Collider>();
		foreach (PlayingTile t in BoardControl.PlayingTiles.Where(t => t.blockScript.Get_Active() && t.blockScript.MyType == BLOCK_KIND.ONEBLOCK).Take(n).ToList())
		{
			Commands.Collide(t.Tile.GetComponent<Collider>(), ball, true);
			Engine.Step();
		}
		foreach (item_script coin in Find("00_board").GetComponentsInChildren<item_script>().Where(i => i.itemtype == ITEM_KIND.COIN || i.itemtype == ITEM_KIND.COIN_DIA))
			Commands.Collide(coin.GetComponent<Collider>(), Find("mover_bar").GetComponent<Collider>(), true);
	}

	[Fact]
	public void A_round_that_beats_the_best_levels_up_and_reports_then_one_that_does_neither()
	{
		UnityEngine.Random.Source = new System.Random(7);
		Server.AddUser("Ace", score: 90000);
		Server.AddUser("Rival", score: 1000);
		ToMainMenu();
		Save.level = 3;
		Save.level_value = 190;
		Save.chr_skill4_level[(int)CHR_KIND.PIG] = 2;
		Save.Save_Gold(1000);
		Save.Set_Paddle(2, false);

		// In play the next target is the lowest scorer above the player, then the next one up.
		StartRound(true);
		Assert.Equal(new[] { "Rival", "1,000" }, new[] { Text("target_name").TrimEnd((char)0), Text("target_score") });
		Break(12);
		Assert.Equal(new[] { 2315, 12, 52 }, new[] { BaseGame.playscore, BaseGame.playblockbreak, BaseGame.playgold });
		Engine.Step();
		Assert.Equal(new[] { "Ace", "90,000" }, new[] { Text("target_name").TrimEnd((char)0), Text("target_score") });

		// Time runs out: score plus the 2% level bonus, a new best, 13 experience reaching 196 at level 3,
		// the coins and the pig's 10 saved once, the level-up's 1500 gold and ruby, the lives refilled.
		Assert.True(Scene.StepUntil(() => BaseGame.game_state == GAME_STATE.GAMERESULT, 60));
		Assert.Equal(0, X("205_Result_Panel(Clone)"));
		Assert.Equal(new[] { "2361", "2361", "46(2%)", "13", "62" },
			new[] { "03_result_score", "05_result_best_score", "05_result_get_level_box_text", "05_result_get_level", "05_result_get_coin" }.Select(Text));
		Assert.True(Find("10_result_best_text").GetComponent<Renderer>().enabled);
		Assert.Equal(0, X("206_Levelup_Panel(Clone)"));
		Assert.Equal(new[] { "4", "+3%" }, new[] { Text("01_levelup_value"), Text("06_levelup_giftvalue") });
		Assert.Equal(new[] { 4, 0, 2361, 1000 + 62 + 1500, 1, BaseGame.paddle_Max },
			new[] { Save.level, Save.level_value, Save.score, Save.Load_Gold(), Save.Load_Ruby(), Save.Get_Paddle() });
		Assert.True(Scene.StepUntil(() => Server.FindUser(Save.userId).Level == 4 && Server.FindUser(Save.userId).Score == 2361));
		Click("03_levelup_ok");
		Assert.Equal(1000, X("206_Levelup_Panel(Clone)"));

		// The detail view and back show the same values and add no coins.
		Click("21_result_detail");
		Assert.Equal(new[] { "11", "1540", "2361", "62" }, new[] { "05_result_get_combo", "05_result_get_bonus_box_text", "03_result_score", "05_result_get_coin" }.Select(Text));
		Assert.Matches("^1:[0-5][0-9]$", Text("05_result_get_playtime"));
		Click("22_result_simple");
		Assert.Equal("62", Text("05_result_get_coin"));
		Assert.Equal(2562, Save.Load_Gold());

		// The tip, and its close back to the main menu with the new gold and level on the top bar.
		Click("23_result_end");
		Assert.Equal(0, X("204_Tip_Panel(Clone)"));
		Assert.StartsWith("game over_shop_", Sprite("01_Tip_img"));
		Click("02_tip_close");
		Assert.True(Scene.StepUntil(() => Manager.GetCurSubMode() == ChangeModeOption.SUB_MODE.SUBMODE_MAINMENU && GameObject.Find("205_Result_Panel(Clone)") == null));
		Scene.Run(0.5f);
		Assert.True(Scene.StepUntil(() => BaseGame.rank_panel.isLoaded));
		Assert.Equal(ChangeModeOption.MAIN_MODE.MODE_TITLE, Manager.GetCurMainMode());
		Assert.Equal(new[] { "2,562", "4", "0%" }, new[] { Text("01_top_gold_text"), Text("01_top_level_text"), Text("01_top_level_value") });
		Assert.Equal(4, Save.level);

		// A second round, left from the pause: one block, no new best, no level-up, the result's main-menu button.
		StartRound(false);
		Break(1);
		int score = BaseGame.playscore, gold = BaseGame.playgold;
		Click("04_pause_button");
		Click("03_pause_exit");
		Engine.Step();
		Assert.Equal(GAME_STATE.GAMERESULT, BaseGame.game_state);
		Assert.Equal((score + score * 3 / 100) + "", Text("03_result_score"));
		Assert.Equal(new[] { "2361", "2", (gold + 10) + "" }, new[] { Text("05_result_best_score"), Text("05_result_get_level"), Text("05_result_get_coin") });
		Assert.False(Find("10_result_best_text").GetComponent<Renderer>().enabled);
		Assert.Equal(1000, X("206_Levelup_Panel(Clone)"));
		Click("21_result_detail");
		Click("22_result_simple");
		Assert.Equal(new[] { 4, 2, 2361, 2562 + gold + 10 }, new[] { Save.level, Save.level_value, Save.score, Save.Load_Gold() });
		Click("20_result_confirm");
		Assert.True(Scene.StepUntil(() => Manager.GetCurSubMode() == ChangeModeOption.SUB_MODE.SUBMODE_MAINMENU && GameObject.Find("205_Result_Panel(Clone)") == null));
		Scene.Run(0.5f);
		Assert.True(Scene.StepUntil(() => BaseGame.rank_panel.isLoaded));
		Assert.Equal((2562 + gold + 10).ToString("#,#"), Text("01_top_gold_text"));
		Assert.Equal("4", Text("01_top_level_text"));
		Assert.Equal(new[] { 4, 2361 }, new[] { Server.FindUser(Save.userId).Level, Server.FindUser(Save.userId).Score });
		Assert.DoesNotContain(Engine.Log, l => l.StartsWith("Error"));
	}

	/// <summary>On the main menu, the result and level-up panels as GameManager builds them for a round.</summary>
	game_result ResultPanel()
	{
		ToMainMenu();
		GameObject result = (GameObject)Object.Instantiate(Resources.Load("prefabs/205_Result_Panel"));
		Object.Instantiate(Resources.Load("prefabs/206_Levelup_Panel"));
		Engine.Step();
		result.GetComponent<game_result>().Init();
		return result.GetComponent<game_result>();
	}

	/// <summary>The result of a round with this score and this many blocks broken, no coins.</summary>
	static void Show(game_result result, int score, int blocks)
	{
		BaseGame.playscore = score;
		BaseGame.playblockbreak = blocks;
		BaseGame.playgold = 0;
		result.SendMessage("Show_Result");
		Engine.Step();
	}

	[Fact]
	public void Experience_is_blocks_plus_one_doubled_by_one_2x_item_with_character_and_pet_bonuses_on_the_undoubled_value()
	{
		game_result result = ResultPanel();
		Save.level = 10;
		Save.chr_level[(int)CHR_KIND.DEER] = 4;
		// chr, skill 4 level, pet, pet level, 2x items, blocks -> experience (and 2x items left)
		foreach ((CHR_KIND chr, int skill4, SHOP_PET pet, int petLevel, int star, int blocks, int exp) c in new[] {
			(CHR_KIND.PIG, 2, SHOP_PET.PET_SPADE, 0, 0, 0, 1),
			(CHR_KIND.PIG, 2, SHOP_PET.PET_CAT, 3, 2, 49, 100),
			(CHR_KIND.DEER, 1, SHOP_PET.PET_CAT, 3, 1, 49, 100 + 10),
			(CHR_KIND.DOG, 1, SHOP_PET.PET_CAT, 3, 0, 49, 50),
			(CHR_KIND.DOG, 3, SHOP_PET.PET_CAT, 3, 0, 49, 50 + 3),
			(CHR_KIND.DOG, 3, SHOP_PET.PET_SPADE, 6, 1, 49, 100 + 3 + 5) })
		{
			BaseGame.select_chr = (int)c.chr;
			BaseGame.select_pet = (int)c.pet;
			Save.chr_skill4_level[(int)c.chr] = c.skill4;
			Save.pet_level[(int)c.pet] = c.petLevel;
			Save.shopitem_buy[(int)SHOP_ITEM.ITEM_STAR] = c.star;
			Save.level_value = 0;
			Show(result, 0, c.blocks);
			Assert.Equal(c.exp + "", Text("05_result_get_level"));
			Assert.Equal((c.exp, Math.Max(c.star - 1, 0)), (Save.level_value, Save.shopitem_buy[(int)SHOP_ITEM.ITEM_STAR]));
		}
		Assert.Equal(10, Save.level);
	}

	[Fact]
	public void The_best_score_is_kept_unless_score_plus_level_bonus_beats_it_and_only_a_new_best_is_reported()
	{
		game_result result = ResultPanel();
		long id = Save.userId;
		Save.level = 11;
		Save.level_value = 0;
		Save.pet_level[(int)SHOP_PET.PET_HAMSTER] = 1;
		BaseGame.select_pet = (int)SHOP_PET.PET_HAMSTER;

		// 1000 and 10% make 1100: equal to the best is not new; the hamster's 5% shows but is not saved.
		Save.score = 1100;
		Show(result, 1000, 0);
		Assert.Equal(new[] { "1150", "100(10%)", "1100" }, new[] { Text("03_result_score"), Text("05_result_get_level_box_text"), Text("05_result_best_score") });
		Assert.False(Find("10_result_best_text").GetComponent<Renderer>().enabled);
		Scene.Run(1);
		Assert.Equal(0, Server.FindUser(id).Score);

		Save.score = 1099;
		Show(result, 1000, 0);
		Assert.Equal(1100, Save.score);
		Assert.True(Find("10_result_best_text").GetComponent<Renderer>().enabled);
		Assert.True(Scene.StepUntil(() => Server.FindUser(id).Score == 1100));

		// No score: no bonus, the best stays.
		Show(result, 0, 0);
		Assert.Equal(new[] { "0", "0(10%)", "1100" }, new[] { Text("03_result_score"), Text("05_result_get_level_box_text"), Text("05_result_best_score") });
		Assert.Equal(1100, Save.score);
	}

	[Fact]
	public void One_level_up_when_experience_reaches_the_levels_maximum_with_its_gift_lives_and_report()
	{
		game_result result = ResultPanel();
		long id = Save.userId;
		Save.Set_Paddle(1, false);
		int gold = Save.Load_Gold(), ruby = Save.Load_Ruby();

		// Level 1 needs 100: 99 is short, 100 levels up.
		Save.level_value = 98;
		Show(result, 0, 0);
		Assert.Equal((1, 99, gold, 1), (Save.level, Save.level_value, Save.Load_Gold(), Save.Get_Paddle()));
		Assert.Equal(1000, X("206_Levelup_Panel(Clone)"));
		Show(result, 0, 0);
		Assert.Equal((2, 0, gold + 1500, ruby + 1, BaseGame.paddle_Max), (Save.level, Save.level_value, Save.Load_Gold(), Save.Load_Ruby(), Save.Get_Paddle()));
		Assert.Equal(0, X("206_Levelup_Panel(Clone)"));
		Assert.Equal(new[] { "2", "+1%" }, new[] { Text("01_levelup_value"), Text("06_levelup_giftvalue") });
		Assert.True(Scene.StepUntil(() => Server.FindUser(id).Level == 2));
		Click("03_levelup_ok");
		Assert.Equal(1000, X("206_Levelup_Panel(Clone)"));

		// Experience for several levels still gives one, the surplus dropped; level 3 asks for a review.
		Assert.Equal(144, Util.Check_MaxStetLv(2));
		Show(result, 0, 399);
		Assert.Equal((3, 0, gold + 3000, ruby + 2), (Save.level, Save.level_value, Save.Load_Gold(), Save.Load_Ruby()));
		Assert.True(BaseGame.isReview);
		Assert.True(Scene.StepUntil(() => Server.FindUser(id).Level == 3));
	}

	[Fact]
	public void With_no_world_score_above_zero_the_next_target_stays_hidden_in_play()
	{
		ToMainMenu();
		StartRound(true);
		Break(2);
		Scene.Run(1);
		nextTarget_script target = Find("nextTarget").GetComponent<nextTarget_script>();
		Assert.False(target.username.GetComponent<Renderer>().enabled);
		Assert.False(target.textureImg.enabled);
	}
}
