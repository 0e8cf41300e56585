/*
 * Drives a round through the same inputs a player gives (button clicks, touches and engine
 * collisions), stepping the scene frame by frame between them. ToItemPanel fixes the random source
 * and reaches the item panel before a round. StartRound builds on it to reach live play with the
 * ball still on the paddle, and Serve then releases the ball. The tests read state back from the
 * static BaseGame fields, the SaveLoad singleton and the board control. A panel's local x of 0
 * counts as shown and 1000 as parked off screen.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs 14 to 16: the item panel, a round's start from the level data, and play.</summary>
public partial class RoundTests : GameTest
{
	protected static GameManager Manager { get { return Scene.GameController.GetComponent<GameManager>(); } }
	protected static Collider Col(string name) { return Find(name).GetComponent<Collider>(); }
	/// <summary>
	/// Rebuilt on each read from the active tiles of the current wave. A list kept from an earlier
	/// read still holds tiles that have since broken or that belong to a past wave.
	/// </summary>
	protected static List<PlayingTile> Wave
	{
		get { return BoardControl.PlayingTiles.Where(t => t.blockScript.Get_Active() && t.blockScript.Wave == BaseGame.playwavelevel).ToList(); }
	}
	/// <summary>Combo n (n of 2 or more) adds n * 20, and 5 more for the starting pet.</summary>
	protected static int Combos(int from, int to) { return Enumerable.Range(from, to - from + 1).Sum(n => n * 20 + 5); }
	/// <summary>A collision of the ball (or another body) with a block, as the engine raises it.</summary>
	protected static void Hit(PlayingTile t, string by = "ball_1") { Commands.Collide(t.Tile.GetComponent<Collider>(), Col(by), true); }

	protected void ToItemPanel()
	{
		// A fixed seed makes every later draw, such as the helper box, repeat from run to run.
		UnityEngine.Random.Source = new System.Random(7);
		Server.AddUser("Rival", score: 5000);
		ToMainMenu();
		Click("20_main_start");
		Engine.Step(); Engine.Step();
	}

	/// <summary>A first round from the main menu to play, the how-to help closed, the ball on the paddle.</summary>
	protected void StartRound()
	{
		ToItemPanel();
		Click("11_main_start");
		// The how-to help of a first round holds the game in SET_STAGE until it is closed.
		Assert.True(Scene.StepUntil(() => BaseGame.game_state == GAME_STATE.SET_STAGE));
		Engine.Step();
		Click("02_howto_close");
		// Waits past the ready/go display until play runs with the first ball held on the paddle.
		Assert.True(Scene.StepUntil(() => BaseGame.game_state == GAME_STATE.GAME && BaseGame.boardcontrol.ballList[0].Get_ActiveLink()));
		Scene.Run(0.8f);
	}

	protected static void Serve()
	{
		// Began and Ended at the same x leave the paddle where it is, so the release only serves
		// the ball.
		Commands.Touch(TouchPhase.Began, 300);
		Commands.Touch(TouchPhase.Ended, 300);
	}

	[Fact]
	public void Item_panel_upgrades_skills_to_their_caps_buys_items_and_the_helper_box()
	{
		ToItemPanel();
		SaveLoad save = SaveLoad.instance;
		save.Save_Gold(20000);
		Assert.Equal("Health Increase", Text("0_main_item_skill"));
		Assert.Equal("100", Text("0_main_item_price"));
		// The first health upgrade costs 100 of the 20000 and lifts the level from 1 to 2.
		Click("0_main_item_button");
		Assert.Equal(2, save.chr_skill1_level);
		Assert.Equal(19900, save.Load_Gold());
		Assert.Equal("Upgrade Complete.", Text("18_popup_leveluptext"));
		Assert.Equal("19,900", Text("01_top_gold_text"));
		// After a second the buy item panel sits parked at x 1000.
		Scene.Run(1);
		Assert.Equal(1000, Find("100_buyitem_panel").transform.localPosition.x);

		// Health stops at 20 and the hunter at 10: the button is then finished and does nothing.
		save.chr_skill1_level = 19;
		// From one below the cap, the first press in each pass reaches it. The second press is the
		// one that must cost nothing.
		save.chr_skill3_level = 9;
		foreach (string box in new[] { "0_main_skillbox", "2_main_skillbox" })
		{
			Click(box);
			Click("0_main_item_button");
			int gold = save.Load_Gold();
			Click("0_main_item_button");
			Assert.Equal(gold, save.Load_Gold());
			Assert.Equal("finished", Find("0_main_item_button").GetComponent<tk2dButton>().messageName);
			Scene.Run(1);
		}
		Assert.Equal(new[] { 20, 10 }, new[] { save.chr_skill1_level, save.chr_skill3_level });
		// The two final upgrades together cost 4600. That leaves 15300, the base for the item
		// purchases below.
		Assert.Equal(19900 - 1900 - 2700, save.Load_Gold());

		// Items 1 to 7 are each bought once. Each counter shows 1, and the seven together cost
		// 3700, leaving 11600.
		for (int i = 1; i <= 7; i++)
		{
			Click("0" + i + "_main_itembuy");
			Click("0_main_item_button");
			Assert.Equal("1", Text("0" + i + "_main_itembuy_text"));
			Scene.Run(1);
		}
		Assert.Equal(new[] { 1, 1, 1, 1, 1, 1, 1 }, save.shopitem_buy.Take(7));
		Assert.Equal(15300 - 3700, save.Load_Gold());

		Click("08_main_itembuy");
		Click("0_main_item_button");
		Engine.Step();
		// The helper box costs 2000 (11600 down to 9600). helper_number, from 1 to 4, indexes the
		// four names below and names the box's new sprite. Once drawn, the box button is disabled.
		Assert.InRange(BaseGame.helper_number, 1, 4);
		Assert.Equal(new[] { "Bomb Chick", "Fireball Mole", "Laser Bunny", "Attacking Firebird" }[BaseGame.helper_number - 1], Text("pet_name"));
		Assert.Equal("helper_" + BaseGame.helper_number, Sprite("08_main_itembuy"));
		Assert.False(Find("08_main_itembuy").GetComponent<tk2dButton>().enabled);
		Assert.Equal(9600, save.Load_Gold());
		Click("btn_yes");
		Engine.Step();
		// Confirming with btn_yes removes the draw's popup object.
		Assert.Null(GameObject.Find("buyitem_random"));

		// Short of gold: nothing is bought and the empty-gold popup opens.
		save.Save_Gold(200);
		Click("01_main_itembuy");
		Click("0_main_item_button");
		// Item 1 keeps its count of 1 and the gold stays at 200. The character level-up also shows
		// popup_3 when gold runs short.
		Assert.Equal(1, save.shopitem_buy[0]);
		Assert.Equal(200, save.Load_Gold());
		Assert.Equal(0, Find("02_popup_empty").transform.localPosition.x);
		Assert.Equal("popup_3", Sprite("02_popup_emptytext"));
	}

	[Fact]
	public void Start_spends_a_life_and_the_round_plays_the_loaded_level()
	{
		ToItemPanel();
		// A fresh save holds 5 lives. Pressing start takes one at once, before the round loads,
		// and shows the loading panel.
		Assert.Equal(5, SaveLoad.instance.Get_Paddle());
		Click("11_main_start");
		Assert.Equal(4, SaveLoad.instance.Get_Paddle());
		Assert.Equal(0, Find("009_Loading_Panel(Clone)").transform.localPosition.x);
		Assert.True(Scene.StepUntil(() => Manager.GetCurMainMode() == ChangeModeOption.MAIN_MODE.MODE_GAME));
		// Once the mode has switched, two more frames leave both the item and loading panels gone.
		Engine.Step();
		Engine.Step();
		Assert.Null(GameObject.Find("018_Item_Panel(Clone)"));
		Assert.Null(GameObject.Find("009_Loading_Panel(Clone)"));

		// A first round opens the how-to help; closing it shows ready/go, then play.
		Assert.Equal(GAME_STATE.SET_STAGE, BaseGame.game_state);
		Assert.Equal(0, Find("02_howto_help_panel").transform.localPosition.x);
		// firsthelp moves from its default of 1 to 2 once the help has shown.
		Assert.Equal(2, SaveLoad.instance.firsthelp);
		// The level file is named from the loaded map level. Its first 325 bytes form a 13-column
		// grid read row by row, where each nonzero byte is a block kind. Byte i sits at column i %
		// 13 and row i / 13, so byte 27 is column 1 of row 2.
		byte[] level = ((TextAsset)Resources.Load("game_data/level_1_" + BaseGame.loadmaplevel)).bytes;
		List<PlayingTile> tiles = Wave;
		// Every nonzero byte must match one active tile of the current wave, by kind and by
		// position compared in x and y only.
		Assert.Equal(level.Take(325).Count(b => b != 0), tiles.Count);
		for (int i = 0; i < 325; i++)
			if (level[i] != 0)
				Assert.Contains(tiles, t => (int)t.blockScript.MyType == level[i] && (Vector2)t.Tile.transform.position == (Vector2)GridPositions.GetVector(i % 13, i / 13));
		Click("02_howto_close");
		Assert.Equal(GAME_STATE.VIEW_STAGEINFO, BaseGame.game_state);
		// 2.2 seconds after the help closes, the ready/go display still holds the game in
		// VIEW_STAGEINFO.
		Scene.Run(2.2f);
		Assert.Equal(GAME_STATE.VIEW_STAGEINFO, BaseGame.game_state);
		Assert.True(Scene.StepUntil(() => BaseGame.game_state == GAME_STATE.GAME));
		Assert.True(BaseGame.sound.Play_MusicIsPlaying(CM_SOUND.MUSIC_GAME));
		Assert.True(Find("04_pause_button").GetComponent<Renderer>().enabled);
		Assert.True(Scene.StepUntil(() => BaseGame.boardcontrol.ballList[0].Get_ActiveLink()));
		// Any engine log line that starts with Error fails the test, so faults raised while
		// loading are caught.
		Assert.DoesNotContain(Engine.Log, l => l.StartsWith("Error"));
	}

	[Fact]
	public void With_no_lives_the_no_paddle_panel_opens_and_no_round_starts()
	{
		ToItemPanel();
		SaveLoad.instance.Set_Paddle(0, false);
		Click("11_main_start");
		// After 1.5 seconds the no-paddle panel is shown, while the loading panel never leaves x
		// 1000.
		Scene.Run(1.5f);
		Assert.Equal(0, Find("013_NoPaddle_Panel(Clone)").transform.localPosition.x);
		Assert.Equal("bar_icon_1_on", Sprite("01_nopaddle_img"));
		Assert.Equal(ChangeModeOption.MAIN_MODE.MODE_TITLE, Manager.GetCurMainMode());
		Assert.Equal(0, SaveLoad.instance.Get_Paddle());
		Assert.Equal(1000, Find("009_Loading_Panel(Clone)").transform.localPosition.x);
	}

	[Fact]
	public void Every_level_name_the_game_asks_for_loads_blocks_a_wave_can_clear()
	{
		// Level names are asked of Util.Get_levelName against a bare board control, whose bonus
		// and previous-level fields are set below.
		BaseGame.boardcontrol = new GameObject("board").AddComponent<BoardControl>();
		List<string> names = new List<string>();
		// Waves 1 to 3 ask for 20 names each and waves 4 to 12 for 10 each: 60 plus 90 makes 150.
		for (BaseGame.playwavelevel = 1; BaseGame.playwavelevel <= 12; BaseGame.playwavelevel++)
			for (int n = 1; n <= (BaseGame.playwavelevel <= 3 ? 20 : 10); n++) names.Add(Util.Get_levelName(n));
		BaseGame.boardcontrol.bisBonusStage = true;
		// Twenty bonus-stage names follow, with prev_loadlevel reset to -1 before each one. The
		// 170 names hold only 150 distinct ones.
		for (int n = 1; n <= 20; n++) { BaseGame.boardcontrol.prev_loadlevel = -1; names.Add(Util.Get_levelName(n)); }
		Assert.Equal(150 + 20, names.Count);
		Assert.Equal(150, names.Distinct().Count());
		foreach (string name in names)
		{
			Util_Game.Load_FileData(name);
			// Each file is 650 bytes, twice the 325-byte grid. It must hold at least one block
			// kind after BLUE up to TWOBLOCK in enum order, and only item kinds below MAX.
			Assert.Equal(650, ((TextAsset)Resources.Load("game_data/" + name)).bytes.Length);
			Assert.Contains(BoardControl.m_blockType.Cast<int>(), k => k > (int)BLOCK_KIND.BLUE && k <= (int)BLOCK_KIND.TWOBLOCK);
			Assert.All(BoardControl.m_itemType.Cast<int>(), k => Assert.InRange(k, 0, (int)ITEM_KIND.MAX - 1));
		}
	}

	[Fact]
	public void The_touch_moves_the_paddle_within_bounds_and_release_serves_and_starts_the_clock()
	{
		StartRound();
		Transform bar = bar_script.obj_player;
		Commands.Touch(TouchPhase.Began, 300);
		Commands.Touch(TouchPhase.Moved, 400);
		// From a press at 300, a move to 400 puts the paddle at x 100 (to one decimal). A move to
		// 1000 stops at the right bound of 270.
		Assert.Equal(100, bar.position.x, 1);
		Commands.Touch(TouchPhase.Moved, 1000);
		Assert.Equal(270, bar.position.x);
		// Before the serve, isplay_time stays false and the clock does not run.
		float idle = BaseGame.gamecontrol.elapsedTime;
		Scene.Run(1);
		Assert.False(BaseGame.isplay_time);
		Assert.Equal(idle, BaseGame.gamecontrol.elapsedTime);
		Commands.Touch(TouchPhase.Ended, 1000);
		ball_script ball = BaseGame.boardcontrol.ballList[0];
		// Release unlinks the ball from the paddle and gives it a nonzero velocity. From then on
		// the clock runs: one second of scene time must add 1.3 to elapsedTime, to one decimal.
		Assert.False(ball.Get_ActiveLink());
		Assert.NotEqual(Vector3.zero, ball.Get_Velocity());
		Scene.Run(1);
		Assert.Equal(idle + 1.3f, BaseGame.gamecontrol.elapsedTime, 1);
		// A ball between its lowest and top speed (430 to 450 here) keeps its speed.
		Rigidbody body = ball.GetComponent<Rigidbody>();
		body.velocity = body.velocity.normalized * 440;
		Engine.Step();
		Assert.Equal(440, body.velocity.magnitude, 1);

		// The buttons (option_control 0): a press right of centre moves right until released.
		SaveLoad.instance.option_control = 0;
		Find("BaseTouch").SendMessage("Init_Touch");
		Commands.Touch(TouchPhase.Began, 100);
		Scene.Run(0.5f);
		Commands.Touch(TouchPhase.Ended, 100);
		float x = bar.position.x;
		// Held for 0.5 seconds at x 100, the paddle moves from 270 toward lower x in steps of 6.
		// That is 29 to 33 steps (174 to 198 units), always a whole number of steps, and after
		// release it stays put.
		Assert.InRange(270 - x, 6 * 29, 6 * 33);
		Assert.Equal(0, (270 - x) % 6, 2);
		Scene.Run(0.5f);
		Assert.Equal(x, bar.position.x);

		// In the bonus event a release serves nothing, but the paddle stops all the same.
		foreach (ITEM_KIND letter in new[] { ITEM_KIND.BONUS_1, ITEM_KIND.BONUS_2, ITEM_KIND.BONUS_3, ITEM_KIND.BONUS_4, ITEM_KIND.BONUS_5, ITEM_KIND.BONUS_6, ITEM_KIND.BONUS_7, ITEM_KIND.BONUS_8 }) { Catch(letter); Scene.Run(1.1f); }
		Assert.True(BaseGame.boardcontrol.bisBonusEvent);
		Commands.Touch(TouchPhase.Began, 100);
		Scene.Run(0.5f);
		Commands.Touch(TouchPhase.Ended, 100);
		x = bar.position.x;
		Scene.Run(0.5f);
		Assert.Equal(x, bar.position.x);
	}

	[Fact]
	public void Blocks_break_for_their_score_and_a_chain_adds_combo_bonuses_and_the_combo_panel()
	{
		StartRound();
		Serve();
		// A red block scores 40 and breaks on one hit.
		PlayingTile red = Wave.First(t => t.blockScript.MyType == BLOCK_KIND.RED);
		Hit(red);
		Assert.False(red.blockScript.Get_Active());
		Assert.Equal(40, BaseGame.playscore);
		// 1.1 seconds without a break ends the chain, so the next break starts fresh.
		Scene.Run(1.1f);

		PlayingTile two = Wave.First(t => t.blockScript.MyType == BLOCK_KIND.TWOBLOCK);
		// A TWOBLOCK's first hit turns it into a ONEBLOCK that stays active and scores nothing.
		// The second hit breaks it for 60, taking the score from 40 to 100.
		Hit(two);
		Assert.True(two.blockScript.Get_Active());
		Assert.Equal(BLOCK_KIND.ONEBLOCK, two.blockScript.MyType);
		Assert.Equal(40, BaseGame.playscore);
		Hit(two);
		Assert.False(two.blockScript.Get_Active());
		Assert.Equal(100, BaseGame.playscore);
		Scene.Run(1.1f);

		// Ten breaks in a row: combo n adds n * 20 and shows "+ n*20"; the tenth shows the combo panel.
		List<PlayingTile> ones = Wave.Where(t => t.blockScript.MyType == BLOCK_KIND.ONEBLOCK).Take(10).ToList();
		tk2dAnimatedSprite panel = Find("00_combo_panel").GetComponent<tk2dAnimatedSprite>();
		// One frame between hits keeps the chain alive. Worked: ten ONEBLOCKs give 600 and combos
		// 2 to 10 add 1125, so the score is 1825. The counter reads 9 for ten breaks, and the text
		// shows only the tenth's 10 * 20, without the pet's 5.
		foreach (PlayingTile t in ones) { Hit(t); Engine.Step(); }
		Assert.Equal(100 + 10 * 60 + Combos(2, 10), BaseGame.playscore);
		Assert.Equal(9, BaseGame.playcomboCount);
		Assert.Equal("+ 200", Text("18_combo_text"));
		Assert.True(panel.IsPlaying("game_combo_panel1"));
		Assert.True(panel.GetComponent<Renderer>().enabled);
		// Two frames later the combo panel is hidden again.
		Engine.Step(); Engine.Step();
		Assert.False(panel.GetComponent<Renderer>().enabled);

		// After a second without a break the chain is over.
		Scene.Run(1.1f);
		Hit(Wave.First(t => t.blockScript.MyType == BLOCK_KIND.RED));
		// The lone red break after the pause adds a plain 40 with no combo. Thirteen breaks are
		// counted so far: two reds, one TWOBLOCK and ten ONEBLOCKs.
		Assert.Equal(100 + 600 + Combos(2, 10) + 40, BaseGame.playscore);
		Assert.Equal(13, BaseGame.playblockbreak);
	}

	[Fact]
	public void Clearing_a_wave_pays_its_bonus_and_slides_the_next_wave_in()
	{
		StartRound();
		Serve();
		Scene.Run(12);
		List<PlayingTile> first = Wave;
		// Every tile but the first is broken, with a second hit for any still active, and a frame
		// between each so the chain never lapses. The wave level stays 1 until the last tile goes.
		foreach (PlayingTile t in first.Skip(1)) { Hit(t); if (t.blockScript.Get_Active()) Hit(t); Engine.Step(); }
		Assert.Equal(1, BaseGame.playwavelevel);
		float elapsed = BaseGame.gamecontrol.elapsedTime;
		Hit(first[0]);
		Assert.Equal(2, BaseGame.playwavelevel);
		Assert.Equal("2", Text("00_wave_value"));
		// Worked: 52 breaks at 40 each, 26 of them worth 20 more, then combos 2 to 52 (20 times
		// 1377 plus 51 times 5, or 27795) and a 10000 wave bonus. Together these make 40395.
		Assert.Equal(52 * 40 + 26 * 20 + Combos(2, 52) + 10000, BaseGame.playscore);
		// Clearing the wave also takes 10 off the clock.
		Assert.Equal(elapsed - 10, BaseGame.gamecontrol.elapsedTime, 2);
		tk2dAnimatedSprite panel = Find("00_wave_panel").GetComponent<tk2dAnimatedSprite>();
		Assert.True(panel.IsPlaying("game_wave_panel"));
		Assert.Equal("wave_2", Sprite("01_wave_bonus_score"));
		Engine.Step(); Engine.Step();
		Assert.False(panel.IsPlaying("game_wave_panel"));

		// The new wave starts above the board and moves down until its top row leaves the stop line.
		List<PlayingTile> next = Wave;
		Assert.Equal(52, next.Count);
		Assert.Equal(TILE_SPEED_STATE.FAST, BaseGame.boardcontrol.tile_movestate);
		GameObject line = Find("line_speedstop");
		// Each frame, once the highest tile of the new wave is below the stop line, a contact with
		// the line is raised. The loop runs until the board's move state turns STOP.
		Assert.True(Scene.StepUntil(() =>
		{
			PlayingTile top = next.OrderByDescending(t => t.Tile.transform.position.y).First();
			if (top.Tile.transform.position.y < line.transform.position.y) Commands.Collide(top.Tile.GetComponent<Collider>(), line.GetComponent<Collider>(), false);
			return BaseGame.boardcontrol.tile_movestate == TILE_SPEED_STATE.STOP;
		}));
		// The wave then rests with its top at y 400 to 420, and the ball speed lies between 8 and
		// 9.
		Assert.InRange(next.Max(t => t.Tile.transform.position.y), 400, 420);
		Assert.InRange(BaseGame.boardcontrol.m_ballSpeed, 8, 9);
	}

	[Fact]
	public void The_last_ball_lost_costs_health_and_serves_again()
	{
		StartRound();
		Serve();
		// ball_2 comes from Add_MyBall, and losing it leaves one ball and costs nothing. Losing
		// ball_1, the last ball, adds 10 to the clock, keeps the game running and puts a ball back
		// on the paddle.
		BaseGame.boardcontrol.Add_MyBall(ADDBALL_TYPE.ITEM);
		float elapsed = BaseGame.gamecontrol.elapsedTime;
		Commands.Collide(Col("ball_2"), Col("wall_bottom"), true);
		Assert.Equal(1, BaseGame.boardcontrol.ball_currentcount);
		Assert.Equal(elapsed, BaseGame.gamecontrol.elapsedTime);
		Commands.Collide(Col("ball_1"), Col("wall_bottom"), true);
		Assert.Equal(elapsed + 10, BaseGame.gamecontrol.elapsedTime, 2);
		Assert.Equal(GAME_STATE.GAME, BaseGame.game_state);
		Assert.True(BaseGame.boardcontrol.ballList[0].Get_ActiveLink());
		// The bottom warning shows at x 0 and is moved back to 1000 within 1.2 seconds.
		Assert.Equal(0, Find("00_warning_wall").transform.position.x);
		Scene.Run(1.2f);
		Assert.Equal(1000, Find("00_warning_wall").transform.position.x);
	}
}
