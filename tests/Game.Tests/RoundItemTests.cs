/*
 * Plays rounds through the RoundTests partial class, using its StartRound, Serve, Hit, Wave and
 * Col. An item is brought into play by creating it with Create_GameItem and then colliding its
 * collider with the paddle, a ball or a wall through Commands.Collide, so each effect runs without
 * real physics. The tests then step frames or seconds and check the board, BaseGame flags, sprite
 * animations and gamecontrol.elapsedTime. elapsedTime counts spent health: setting it close to
 * playtime puts the player near death, and hearts and revivals lower it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs 17 and 18: items and helpers in play; health, pause, revival and the end of a round.</summary>
public partial class RoundTests
{
	/// <summary>
	/// Active items on the board in child order; Drop takes the last of them as the item it has
	/// just created.
	/// </summary>
	static List<item_script> Items { get { return Find("00_board").GetComponentsInChildren<item_script>().Where(i => i.Get_Active()).ToList(); } }

	/// <summary>An item of the kind dropped at (x, 0), as a broken block drops it.</summary>
	static item_script Drop(ITEM_KIND kind, float x = 0)
	{
		BaseGame.boardcontrol.Create_GameItem(kind, new Vector3(x, 0, 0));
		return Items.Last();
	}

	/// <summary>
	/// Catching means colliding the item's collider with the paddle, mover_bar.
	/// </summary>
	static void Catch(ITEM_KIND kind) { Commands.Collide(Drop(kind).GetComponent<Collider>(), Col("mover_bar"), true); }

	/// <summary>
	/// Fakes a hit on a block's tile by the named collider.
	/// </summary>
	static void Trigger(PlayingTile t, string by) { Commands.Collide(t.Tile.GetComponent<Collider>(), Col(by), true); }

	/// <summary>
	/// A ball is lost by colliding it with the bottom wall; ball_1 is the default.
	/// </summary>
	static void LoseBall(int i = 1) { Commands.Collide(Col("ball_" + i), Col("wall_bottom"), true); }

	[Fact]
	public void Caught_items_do_what_the_board_says()
	{
		StartRound();
		Serve();
		// Picks a wave tile below y 300 whose board cell holds a preset item. The first index of
		// m_itemType is (x + 300) / 50, so x 0 gives 6; the second index is fixed at 6.
		PlayingTile preset = Wave.First(t => t.Tile.transform.position.y < 300 && BoardControl.m_itemType[(int)(t.Tile.transform.position.x + 300) / 50, 6] != 0);
		ITEM_KIND kind = (ITEM_KIND)BoardControl.m_itemType[(int)(preset.Tile.transform.position.x + 300) / 50, 6];
		Hit(preset);
		Assert.Equal(kind, Items.Last().itemtype);
		Commands.Collide(Items.Last().GetComponent<Collider>(), Col("wall_bottom"), true);
		Engine.Step();
		// Hitting that block drops its preset item; once the item falls onto the bottom wall, one
		// frame removes it.
		Assert.DoesNotContain(Items, i => i.itemtype == kind);

		Catch(ITEM_KIND.FIRE);
		Assert.Equal("ball2", Sprite("ball_1"));
		// Fire changes ball_1's sprite to ball2 and makes every wave tile a trigger, so a single
		// trigger contact breaks a two-hit block.
		Assert.All(Wave, t => Assert.True(t.Tile.GetComponent<Collider>().isTrigger));
		PlayingTile two = Wave.First(t => t.blockScript.MyType == BLOCK_KIND.TWOBLOCK);
		Trigger(two, "ball_1");
		Assert.False(two.blockScript.Get_Active());

		// The paddle gun fires a bullet on each shot event; a bullet breaks the block it meets and stops.
		Catch(ITEM_KIND.GUNE);
		// The gun makes the tiles solid colliders again.
		Assert.False(Wave.First().Tile.GetComponent<Collider>().isTrigger);
		tk2dAnimatedSprite gun = Find("0_mover_gune").GetComponent<tk2dAnimatedSprite>();
		Assert.True(gun.IsPlaying("paddle_gune_shot"));
		Engine.Step();
		// The shot frame fires one bullet from each barrel.
		List<bullet_script> fired = Find("bullets").GetComponentsInChildren<bullet_script>().Where(b => b.Get_Active()).ToList();
		Assert.Equal(2, fired.Count);
		bullet_script bullet = fired[0];
		float y = bullet.transform.position.y;
		Engine.Step();
		// A bullet climbs 18 units per frame.
		Assert.Equal(y + 18, bullet.transform.position.y);
		PlayingTile target = Wave.First(t => t.blockScript.MyType == BLOCK_KIND.RED);
		int score = BaseGame.playscore;
		Commands.Collide(target.Tile.GetComponent<Collider>(), bullet.GetComponent<Collider>(), true);
		Assert.False(target.blockScript.Get_Active());
		Assert.True(BaseGame.playscore > score);
		Assert.False(bullet.Get_Active());
		// The gun sprite hides again without further input; StepUntil waits for that.
		Assert.True(Scene.StepUntil(() => !gun.GetComponent<Renderer>().enabled));

		// The magnet pulls a falling coin to the paddle; it lasts 7 seconds.
		Catch(ITEM_KIND.MAGNETIC);
		Assert.True(Col("mover_magnetcollider").enabled);
		item_script coin = Drop(ITEM_KIND.COIN, 200);
		Commands.Collide(coin.GetComponent<Collider>(), Col("mover_magnetcollider"), true);
		Scene.Run(1);
		// A coin dropped at x 200 ends within 1 unit of the paddle one second after it touches the
		// magnet collider.
		Assert.True(Vector3.Distance(coin.transform.position, bar_script.obj_player.position) < 1);
		Commands.Collide(coin.GetComponent<Collider>(), Col("mover_bar"), true);
		// Catching it gives 1 gold.
		Assert.Equal(1, BaseGame.playgold);
		Scene.Run(6.5f);
		// After 6.5 more seconds the magnet collider is off.
		Assert.False(Col("mover_magnetcollider").enabled);

		Catch(ITEM_KIND.MULTY);
		Assert.Equal(3, BaseGame.boardcontrol.ball_currentcount);
		Catch(ITEM_KIND.MULTY);
		Assert.Equal(5, BaseGame.boardcontrol.ballList.Count(b => b.Get_Active()));
		Catch(ITEM_KIND.MULTY);
		// Multi-ball: one catch brings the count to 3, a second shows 5 active balls, and a third
		// leaves it at 5.
		Assert.Equal(5, BaseGame.boardcontrol.ball_currentcount);

		tk2dAnimatedSprite head = Find("mover_bar").GetComponent<tk2dAnimatedSprite>();
		Catch(ITEM_KIND.LARGE);
		// LARGE and SMALL switch the head animation of character 1.
		Assert.True(head.IsPlaying("chr1_head_large_0"));
		Catch(ITEM_KIND.SMALL);
		Assert.True(head.IsPlaying("chr1_head_small_0"));
		Catch(ITEM_KIND.HAMMER);
		// The hammer makes the glass effect fully opaque.
		Assert.Equal(1, Find("03_game_effect_glass").GetComponent<tk2dSprite>().color.a);
		float top = Wave.Max(t => t.Tile.transform.position.y);
		Catch(ITEM_KIND.SPEED);
		// SPEED leaves the highest tile where it was.
		Assert.Equal(top, Wave.Max(t => t.Tile.transform.position.y));

		BaseGame.gamecontrol.elapsedTime = 40;
		Catch(ITEM_KIND.HEART_SMALL);
		Catch(ITEM_KIND.HEART_BIG);
		// With 40 s of health spent, a small heart and a big heart together bring it to 20.
		Assert.Equal(20, BaseGame.gamecontrol.elapsedTime, 0);
		Catch(ITEM_KIND.COIN_DIA);
		// Gold goes from 1 to 51, so a coin diamond is worth 50.
		Assert.Equal(51, BaseGame.playgold);

		// The shield: the worm jumps up, and once its shield clip ends the wall holds for 10 seconds.
		Catch(ITEM_KIND.SHILD);
		// After 0.7 s the jump and the shield clip are done and the wall is up.
		Scene.Run(0.7f);
		Assert.True(BaseGame.inShildTime);
		Assert.True(Col("wall_shild").enabled);
		Scene.Run(10);
		Assert.False(BaseGame.inShildTime);
		Assert.False(Col("wall_shild").enabled);
		Assert.DoesNotContain(Engine.Log, l => l.StartsWith("Error"));
	}

	[Fact]
	public void The_bear_swings_eight_times_breaking_the_blocks_its_collider_meets()
	{
		// shopitem_buy[1] starts at 2; starting a round takes one, leaving 1, and sets useShild.
		SaveLoad.instance.shopitem_buy[1] = 2;
		StartRound();
		Assert.Equal(1, SaveLoad.instance.shopitem_buy[1]);
		Assert.True(BaseGame.useShild);
		Serve();
		// Seed 2 draws the zig-zag swing: it starts on the lowest of the four rows (y 290), at its right end.
		UnityEngine.Random.Source = new System.Random(2);
		Click("20_item_button");
		// The item button spends the remaining one.
		Assert.Equal(0, SaveLoad.instance.shopitem_buy[1]);
		tk2dAnimatedSprite bear = Find("01_gune_animation").GetComponent<tk2dAnimatedSprite>();
		Transform collider = Find("02_gune_collider").transform;
		Vector3 rest = collider.position;
		int before = Wave.Count;
		// Each swing waits for gune_effect_3 with the collider at rest, then for the collider to
		// move; it lands on exactly one tile's position, and that tile is triggered.
		for (int swing = 0; swing < 8; swing++)
		{
			Assert.True(Scene.StepUntil(() => bear.IsPlaying("gune_effect_3") && collider.position == rest));
			Assert.True(Scene.StepUntil(() => collider.position != rest));
			Vector3 at = Find("02_gune_collider").transform.position;
			if (swing == 0) Assert.Equal(new Vector2(300, 290), (Vector2)at);
			PlayingTile hit = Wave.Single(t => t.Tile.transform.position == at);
			Trigger(hit, "02_gune_collider");
			Assert.False(hit.blockScript.Get_Active() && hit.blockScript.MyType != BLOCK_KIND.ONEBLOCK);
			Engine.Step();
		}
		Assert.True(Scene.StepUntil(() => !bear.IsPlaying("gune_effect_3")));
		Assert.Equal(GUNE_STATE.NULL, bear.GetComponent<gune_script>().Get_State());
		// Once the clip stops the state is NULL, and the wave has shrunk by 5 to 8 blocks.
		Assert.InRange(Wave.Count, before - 8, before - 5);
		Click("20_item_button");
		// With no items left, pressing the button again does not start the bear.
		Assert.Equal(GUNE_STATE.NULL, bear.GetComponent<gune_script>().Get_State());
	}

	[Fact]
	public void Eight_letters_run_the_bonus_event_to_its_end_and_give_back_the_saved_health()
	{
		StartRound();
		Serve();
		// The event runs twice, so it must be able to start again after it ends.
		for (int round = 0; round < 2; round++)
		{
			ITEM_KIND[] letters = { ITEM_KIND.BONUS_1, ITEM_KIND.BONUS_2, ITEM_KIND.BONUS_3, ITEM_KIND.BONUS_4, ITEM_KIND.BONUS_5, ITEM_KIND.BONUS_6, ITEM_KIND.BONUS_7, ITEM_KIND.BONUS_8 };
			int score = BaseGame.playscore;
			// Seven letters, each followed by 1.1 s, leave the alphabet sprite opaque without
			// starting the event.
			foreach (ITEM_KIND letter in letters.Take(7)) { Catch(letter); Scene.Run(1.1f); }
			Assert.Equal(1, Find("07_alphabet").GetComponent<tk2dSprite>().color.a);
			Assert.False(BaseGame.boardcontrol.bisBonusEvent);
			// Spent health is set to 30 before the eighth letter, so it can be checked to be back
			// at 30 when the event ends.
			BaseGame.gamecontrol.elapsedTime = 30;
			Catch(ITEM_KIND.BONUS_8);
			// The eighth letter adds 8 * 40 = 320 points.
			Assert.Equal(score + 8 * 40, BaseGame.playscore);
			Assert.True(BaseGame.boardcontrol.bisBonusEvent);
			Assert.Equal(BONUS_EFFECT.START, BaseGame.boardcontrol.Get_State());

			// Show time in and out, then three bombs from the paddle break the whole wave.
			Assert.True(Scene.StepUntil(() => BaseGame.boardcontrol.Get_State() == BONUS_EFFECT.BOMB));
			Assert.Equal(0, Find("07_alphabet").GetComponent<tk2dSprite>().color.a);
			Assert.True(Scene.StepUntil(() => BaseGame.boardcontrol.bisBonusStage));
			Assert.Equal(39, Wave.Count);
			// The bonus stage holds 39 tiles, and spent health stays at 30.
			Assert.Equal(30, BaseGame.gamecontrol.elapsedTime, 1);

			// The wave panel's end starts the bear's fever; the next clear ends the event.
			Assert.True(Scene.StepUntil(() => BaseGame.boardcontrol.Get_State() == BONUS_EFFECT.ANI3));
			// Every tile is hit to clear the bonus wave.
			foreach (PlayingTile t in Wave) Hit(t);
			Assert.True(Scene.StepUntil(() => BaseGame.boardcontrol.Get_State() == BONUS_EFFECT.NULL));
			Assert.False(BaseGame.boardcontrol.bisBonusEvent);
			Assert.Equal(30, BaseGame.gamecontrol.elapsedTime, 0);
			// Spent health is back at 30, and the normal wave of 52 tiles returns.
			Assert.Equal(52, Wave.Count);
			// Waits for the new wave to stop before the next pass.
			SlideIn();
		}
	}

	/// <summary>
	/// Steps until tile_movestate is STOP. On each step, once the highest tile of the wave taken at
	/// the start is below line_speedstop, Commands.Collide is called for that tile and the line
	/// with false as its last argument.
	/// </summary>
	void SlideIn()
	{
		GameObject line = Find("line_speedstop");
		List<PlayingTile> next = Wave;
		Assert.True(Scene.StepUntil(() =>
		{
			PlayingTile top = next.OrderByDescending(t => t.Tile.transform.position.y).First();
			if (top.Tile.transform.position.y < line.transform.position.y) Commands.Collide(top.Tile.GetComponent<Collider>(), line.GetComponent<Collider>(), false);
			return BaseGame.boardcontrol.tile_movestate == TILE_SPEED_STATE.STOP;
		}));
	}

	[Fact]
	public void A_helper_from_the_item_panel_appears_and_each_helper_attacks_as_it_should()
	{
		ToItemPanel();
		SaveLoad.instance.Save_Gold(5000);
		Click("08_main_itembuy");
		Click("0_main_item_button");
		// Buying with 5000 gold sets helper_number from 1 to 4, which maps in order to CHICK,
		// MOLE, RABBIT and BIRD.
		PET_KIND bought = new[] { PET_KIND.CHICK, PET_KIND.MOLE, PET_KIND.RABBIT, PET_KIND.BIRD }[BaseGame.helper_number - 1];
		Click("11_main_start");
		Assert.True(Scene.StepUntil(() => BaseGame.game_state == GAME_STATE.SET_STAGE));
		Engine.Step();
		Assert.Equal(0, BaseGame.helper_number);
		// Entering the stage resets helper_number to 0 and creates the pet; its ready clip is
		// named from the enum value plus one.
		Assert.True(BaseGame.petscript.Get_Active());
		tk2dAnimatedSprite pet = Find("pet_animation").GetComponent<tk2dAnimatedSprite>();
		Assert.True(pet.IsPlaying("pet_" + ((int)bought + 1) + "_ready1"));
		Click("02_howto_close");
		Assert.True(Scene.StepUntil(() => BaseGame.game_state == GAME_STATE.GAME));

		foreach (PET_KIND kind in new[] { PET_KIND.CHICK, PET_KIND.RABBIT, PET_KIND.MOLE, PET_KIND.BIRD })
		{
			BaseGame.petscript.Set_PetCreate(kind);
			string clip = "pet_" + ((int)kind + 1) + "_action1";
			// After creation, 80 steps of 0.25 s (20 s) must pass without the action clip, which
			// must then start within 30 s.
			for (int i = 0; i < 80; i++) Engine.Step(0.25f);
			Assert.False(pet.IsPlaying(clip));
			Assert.True(Scene.StepUntil(() => pet.IsPlaying(clip), 30));
			int blocks = Wave.Count, balls = BaseGame.boardcontrol.ball_currentcount;
			// Each helper's attack is fed a tile that is not a two-hit block, so one trigger
			// removes it. CHICK bombs the lowest tile, RABBIT hits one within 25 units of its x,
			// BIRD waits for its effect, and MOLE first adds a ball.
			if (kind == PET_KIND.CHICK)
			{
				Assert.True(Scene.StepUntil(() => Col("pet_bombcollider").enabled));
				Trigger(BoardControl.PlayingTiles[Util_Game.Check_LowPos_TileIndex()], "pet_bombcollider");
			}
			else if (kind == PET_KIND.RABBIT)
			{
				Assert.True(Scene.StepUntil(() => Col("pet_linecollider").enabled));
				Trigger(Wave.First(t => Mathf.Abs(t.Tile.transform.position.x - pet.transform.position.x) < 25 && t.blockScript.MyType != BLOCK_KIND.TWOBLOCK), "pet_linecollider");
			}
			else if (kind == PET_KIND.BIRD)
			{
				Assert.True(Scene.StepUntil(() => Find("pet4_effect").GetComponent<Renderer>().enabled));
				Trigger(Wave.First(t => t.blockScript.MyType != BLOCK_KIND.TWOBLOCK), "pet_animation");
			}
			else
			{
				Assert.True(Scene.StepUntil(() => BaseGame.boardcontrol.ball_currentcount == balls + 1));
				Trigger(Wave.First(t => t.blockScript.MyType != BLOCK_KIND.TWOBLOCK), "pet_animation");
			}
			// Each attack removes exactly one block.
			Assert.Equal(blocks - 1, Wave.Count);
			BaseGame.boardcontrol.Set_BallAllRemove();
			// Removes all balls and adds one through ADDBALL_TYPE.ITEM before the next helper.
			BaseGame.boardcontrol.Add_MyBall(ADDBALL_TYPE.ITEM);
		}
	}

	[Fact]
	public void Pause_stops_the_clock_and_resume_counts_three_two_one()
	{
		StartRound();
		Serve();
		Scene.Run(1);
		Click("04_pause_button");
		Assert.True(BaseGame.isPause);
		Assert.Equal(0, Find("203_Pause_Panel(Clone)").transform.localPosition.x);
		float elapsed = BaseGame.gamecontrol.elapsedTime;
		Scene.Run(2);
		// While paused, 2 s pass with no change to spent health.
		Assert.Equal(elapsed, BaseGame.gamecontrol.elapsedTime);
		Click("01_pause_resume");
		Assert.Equal(1000, Find("203_Pause_Panel(Clone)").transform.localPosition.x);
		tk2dAnimatedSprite count = Find("continueEff").GetComponent<tk2dAnimatedSprite>();
		List<string> shown = new List<string>();
		int frames = 0;
		// The resume countdown runs with timeScale at 0; each new clip is recorded in order, with
		// a limit of 100 frames.
		while (Time.timeScale == 0 && frames++ < 100)
		{
			Engine.Step();
			string c = new[] { "continue_3", "continue_2", "continue_1" }.FirstOrDefault(count.IsPlaying);
			if (c != null && !shown.Contains(c)) shown.Add(c);
		}
		Assert.Equal(new[] { "continue_3", "continue_2", "continue_1" }, shown);
		// The countdown ends after exactly 90 frames.
		Assert.Equal(90, frames);
		Assert.Equal(elapsed, BaseGame.gamecontrol.elapsedTime);
		Scene.Run(1);
		// One second after resuming adds between 1.25 and 1.35 s of spent health.
		Assert.InRange(BaseGame.gamecontrol.elapsedTime - elapsed, 1.25f, 1.35f);
	}

	[Fact]
	public void Refusing_the_1up_ends_the_round_through_the_death_steps_to_the_result()
	{
		// One revival item; with 5 s of health left, losing the ball offers it.
		SaveLoad.instance.shopitem_buy[4] = 1;
		StartRound();
		Serve();
		BaseGame.gamecontrol.elapsedTime = BaseGame.playtime - 5;
		LoseBall();
		Assert.Equal(GAME_STATE.USE_REVIVAL_ITEM, BaseGame.game_state);
		Assert.Equal(0, Find("16_1up_popup_panel").transform.localPosition.x);
		Click("16_popup_no");
		Assert.Equal(GAME_STATE.GAMEEND, BaseGame.game_state);
		// No moves the game to GAMEEND and keeps the item count at 1.
		Assert.Equal(1, SaveLoad.instance.shopitem_buy[4]);
		Assert.Equal(0, Find("11_die_action").transform.position.x);
		Assert.True(Find("mover_bar").GetComponent<tk2dAnimatedSprite>().IsPlaying("chr1_head_die_0"));
		Assert.False(Find("04_pause_button").GetComponent<Renderer>().enabled);
		Scene.Run(1);
		Assert.Equal(BoardControl.endPosition, bar_script.obj_player.position);
		// After a second the paddle is at BoardControl.endPosition and the state is still GAMEEND;
		// the result follows later.
		Assert.Equal(GAME_STATE.GAMEEND, BaseGame.game_state);
		Assert.True(Scene.StepUntil(() => BaseGame.game_state == GAME_STATE.GAMERESULT));
		// The death scene's pet sprite ends at about local y -767.
		Assert.Equal(-767, Find("01_die_petsprite").transform.localPosition.y, 0);
		Assert.Equal(0, Find("205_Result_Panel(Clone)").transform.localPosition.x);
		Assert.Equal(0, Find("100_Top_Panel(Clone)").transform.localPosition.x);
	}

	[Fact]
	public void The_1up_revives_once_with_30_percent_of_the_health_gone()
	{
		// Two revival items; reviving uses one.
		SaveLoad.instance.shopitem_buy[4] = 2;
		StartRound();
		Serve();
		BaseGame.gamecontrol.elapsedTime = 85;
		LoseBall();
		Assert.Equal(GAME_STATE.USE_REVIVAL_ITEM, BaseGame.game_state);
		// With 85 s spent, losing the ball shows an empty health bar.
		Assert.Equal(0, Find("05_hp_progress").GetComponent<UISlider>().sliderValue);
		Click("16_popup_yes");
		Assert.Equal(GAME_STATE.GAME, BaseGame.game_state);
		// Yes sets spent health to 27, which is 30% of 90.
		Assert.Equal(27, BaseGame.gamecontrol.elapsedTime, 1);
		Assert.Equal(1, SaveLoad.instance.shopitem_buy[4]);
		Assert.Equal(1000, Find("16_1up_popup_panel").transform.localPosition.x);
		Assert.True(BaseGame.boardcontrol.ballList[0].Get_ActiveLink());
		Serve();
		BaseGame.gamecontrol.elapsedTime = 85;
		LoseBall();
		// A second loss goes straight to GAMEEND even though one item is left.
		Assert.Equal(GAME_STATE.GAMEEND, BaseGame.game_state);
	}

	[Fact]
	public void The_cat_revives_when_the_clock_runs_out_while_it_has_lives()
	{
		// Character 4 has a playtime of 140 s.
		SaveLoad.instance.selectchr = BaseGame.select_chr = 4;
		StartRound();
		Serve();
		Assert.Equal(140, BaseGame.playtime);
		BaseGame.gamecontrol.elapsedTime = 139.9f;
		Scene.Run(0.2f);
		Assert.Equal(GAME_STATE.GAME, BaseGame.game_state);
		// Running out with 0.1 s left revives the cat at 120 s spent, leaving 20 s, and its
		// revival count drops to 0.
		Assert.Equal(120, BaseGame.gamecontrol.elapsedTime, 0);
		Assert.Equal("0", Text("RevivalCount"));
		Assert.True(BaseGame.boardcontrol.ballList[0].Get_ActiveLink());
		Serve();
		BaseGame.gamecontrol.elapsedTime = 139.9f;
		Scene.Run(0.2f);
		// With no revivals left, the next timeout ends the round.
		Assert.Equal(GAME_STATE.GAMEEND, BaseGame.game_state);
	}
}
