using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Job 19: the round's result (score, best score, experience, level-up, rank server reports), the tip and the way back.</summary>
public class ResultTests : GameTest
{
	protected override void Prefabs() { GamePrefabs.All(); }

	static SaveLoad Save { get { return SaveLoad.instance; } }
	static GameManager Manager { get { return Scene.GameController.GetComponent<GameManager>(); } }
	static float X(string name) { return Find(name).transform.localPosition.x; }

	static void Touch(TouchPhase phase)
	{
		Input.touches.Add(new Touch { phase = phase, position = new Vector2(300, 300) });
		Engine.Step();
		Input.touches.Clear();
	}

	/// <summary>From the main menu through the item panel into play, the ball served.</summary>
	static void StartRound()
	{
		Click("20_main_start");
		Engine.Step(); Engine.Step();
		Click("11_main_start");
		bool okk = Scene.StepUntil(() => BaseGame.game_state == GAME_STATE.SET_STAGE);
		if (!okk) { System.Console.WriteLine("DBG " + BaseGame.game_state + " " + Manager.GetCurMainMode() + " " + Manager.GetCurSubMode() + " pad " + SaveLoad.instance.Get_Paddle()); foreach (var l in Engine.Log.Skip(Engine.Log.Count - 40)) System.Console.WriteLine(l); }
		Assert.True(okk);
		Engine.Step();
		if (X("02_howto_help_panel") == 0) Click("02_howto_close");
		Assert.True(Scene.StepUntil(() => BaseGame.game_state == GAME_STATE.GAME && BaseGame.boardcontrol.ballList[0].Get_ActiveLink()));
		Touch(TouchPhase.Began);
		Touch(TouchPhase.Ended);
	}

	/// <summary>The ball breaks n one-hit blocks in a row; then the paddle catches the coins they dropped.</summary>
	static void Break(int n)
	{
		Collider ball = Find("ball_1").GetComponent<Collider>();
		foreach (PlayingTile t in BoardControl.PlayingTiles.Where(t => t.blockScript.Get_Active() && t.blockScript.MyType == BLOCK_KIND.ONEBLOCK).Take(n).ToList())
		{
			t.Tile.SendMessage("OnCollisionEnter", new Collision { collider = ball });
			Engine.Step();
		}
		foreach (item_script coin in Find("00_board").GetComponentsInChildren<item_script>().Where(i => i.itemtype == ITEM_KIND.COIN || i.itemtype == ITEM_KIND.COIN_DIA))
			coin.SendMessage("OnTriggerEnter", Find("mover_bar").GetComponent<Collider>());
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
		StartRound();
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
		StartRound();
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
}
