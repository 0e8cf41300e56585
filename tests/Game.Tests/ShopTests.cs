/*
 * Runs each shop from the main menu as a player would. Open taps a button and steps two frames,
 * Buy taps an item and then its yes button, and X reads a panel's local x (0 means shown, 1000
 * parked). Lotteries and hatches are steered by swapping UnityEngine.Random.Source for a Draws
 * queue. Dispose puts back an unseeded source so later tests get no leftover values. Balances are
 * checked through the SaveLoad singleton, and on-screen text through the named labels.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs 8 to 13: the shops (rubies, coins, lives, characters, pets) and the treasure boxes.</summary>
public class ShopTests : GameTest
{
	static SaveLoad Save { get { return SaveLoad.instance; } }

	/// <summary>Draws that UnityEngine.Random gives in order (then the low bound), for the shops' lotteries.</summary>
	sealed class Draws : System.Random
	{
		readonly Queue<int> mValues;
		public Draws(params int[] values) { mValues = new Queue<int>(values); }
		/// <summary>
		/// Only Next(min, max) is replaced. It returns the queued values in order whatever the
		/// range, then min once the queue is empty; Draws(3) gives 3 on the first call and min
		/// after that.
		/// </summary>
		public override int Next(int min, int max) { return mValues.Count > 0 ? mValues.Dequeue() : min; }
	}

	public override void Dispose()
	{
		UnityEngine.Random.Source = new System.Random();
		base.Dispose();
	}

	/// <summary>A tap on a main menu or top bar button: the next frame builds the panel, the one after sets it up.</summary>
	void Open(string button)
	{
		Click(button);
		Engine.Step();
		Engine.Step();
	}

	static float X(string name) { return Find(name).transform.localPosition.x; }

	static void Buy(string item, string yes)
	{
		Click(item);
		Click(yes);
	}

	[Fact]
	public void Rubies_go_through_the_store_and_are_credited_only_when_it_answers_paid()
	{
		ToMainMenu();
		Open("00_top_ruby_button");
		Click("02_ruby_item2");
		Assert.Equal("Buy 55 Rubies?", Text("05_popup_buytext"));
		// With the store not answering paid, yes closes the buttons popup and the next frame
		// reports failure. No rubies are credited, and both panels are parked within a second.
		Click("100_buyruby_panel_yes");
		Assert.Null(GameObject.Find("05_popup_buttons"));
		Engine.Step();
		Assert.Equal("Ruby Purchase Failed.", Text("03_popup_success_text"));
		Assert.Equal(0, Save.Load_Ruby());
		Assert.Equal(1000, X("100_buyruby_panel"));
		Scene.Run(1);
		Assert.Equal(1000, X("011_Popup_Panel(Clone)"));

		// With StorePaid set the store reports success, and each paid buy is then sent to the
		// server, which the StepUntil calls wait for.
		AndroidJavaObject.StorePaid = true;
		Buy("02_ruby_item1", "100_buyruby_panel_yes");
		Engine.Step();
		Assert.Equal("Ruby Purchase Complete.", Text("03_popup_success_text"));
		Assert.True(Scene.StepUntil(() => Server.BuyItems.Count == 1));
		Buy("02_ruby_item4", "100_buyruby_panel_yes");
		Engine.Step();
		Assert.True(Scene.StepUntil(() => Server.BuyItems.Count == 2));

		// Items 1 and 4 together credit 420 rubies and add 3 treasure maps with 10 points. They
		// reach the server as item ids 1000 and 1003 under the saved user id.
		Assert.Equal(420, Save.Load_Ruby());
		Assert.Equal("420", Text("01_top_ruby_text"));
		Assert.Equal((3, 10), (Save.treasure_count, Save.treasure_point));
		Assert.Equal(new[] { 1000, 1003 }, Server.BuyItems.Select(b => b.Item));
		Assert.All(Server.BuyItems, b => Assert.Equal(Save.userId, b.UserId));

		Click("03_ruby_close");
		Engine.Step();
		Engine.Step();
		Assert.Null(GameObject.FindWithTag("RUBY_PANEL"));
		Assert.NotNull(GameObject.Find("002_Main_Panel(Clone)"));
	}

	[Fact]
	public void Coins_cost_rubies_down_to_the_last_and_too_few_changes_nothing()
	{
		// The 65 rubies are exactly what items 2 and 1 cost together. After both, rubies are 0 and
		// gold is 55000 plus 10000.
		Save.Plus_Ruby(65);
		ToMainMenu();
		Open("01_top_gold_button");
		Click("02_gold_item2");
		Assert.Equal("Buy 55,000 Coins?", Text("06_popup_buytext"));
		Click("100_buygold_panel_yes");
		Assert.Equal("Coin Purchase Complete.", Text("03_popup_success_text"));
		Buy("02_gold_item1", "100_buygold_panel_yes");
		Assert.Equal((0, 65000), (Save.Load_Ruby(), Save.Load_Gold()));
		Assert.Equal(("0", "65,000"), (Text("01_top_ruby_text"), Text("01_top_gold_text")));
		Assert.Equal(20, Save.treasure_point);
		Scene.Run(1);

		// A third buy with no rubies shows the empty popup with the popup_2 sprite. Rubies, gold
		// and treasure points stay as they were.
		Buy("02_gold_item1", "100_buygold_panel_yes");
		Assert.Equal(0, X("011_Popup_Panel(Clone)"));
		Assert.Equal(0, X("02_popup_empty"));
		Assert.Equal("popup_2", Sprite("02_popup_emptytext"));
		Assert.Equal((0, 65000, 20), (Save.Load_Ruby(), Save.Load_Gold(), Save.treasure_point));
		Scene.Run(1);
		Click("02_popup_ok");
		Assert.Equal(1000, X("011_Popup_Panel(Clone)"));
	}

	[Fact]
	public void Lives_bought_with_rubies_go_to_the_bought_lives()
	{
		Save.Plus_Ruby(30);
		ToMainMenu();
		Open("10_main_paddlebutton");
		Assert.Equal(0, X("012_Pad_Panel(Clone)"));
		Click("02_pad_item2");
		Assert.Equal("Buy 55 Bricks?", Text("07_popup_buytext"));
		Click("100_buypad_panel_yes");
		Assert.Equal("Paddle Purchase Complete.", Text("03_popup_success_text"));
		Buy("02_pad_item1", "100_buypad_panel_yes");
		// Bought lives go to paddlebuy (55 plus 10 makes 65) while the regular 5 stay. 16 of the
		// 30 rubies are spent, and the 14 left are too few for item 3.
		Assert.Equal((65, 5, 14, 50), (Save.paddlebuy, Save.paddle, Save.Load_Ruby(), Save.treasure_point));

		Buy("02_pad_item3", "100_buypad_panel_yes");
		Assert.Equal(0, X("02_popup_empty"));
		Assert.Equal((65, 14), (Save.paddlebuy, Save.Load_Ruby()));

		Click("03_pad_close");
		Engine.Step();
		Engine.Step();
		Assert.Null(GameObject.Find("012_Pad_Panel(Clone)"));
		Assert.NotNull(GameObject.Find("002_Main_Panel(Clone)"));
	}

	[Fact]
	public void Characters_are_bought_selected_and_levelled_up()
	{
		Save.Plus_Ruby(20);
		Save.Plus_Gold(1000);
		ToMainMenu();
		Open("01_main_chr_select");
		Assert.Equal(0, X("004_Charcter_Panel(Clone)"));
		Assert.Equal("but_use", Sprite("0_chritem_state"));
		Assert.Equal(("buy_hero_1", "buy_hero_2"), (Sprite("0_chritem_img"), Sprite("1_chritem_img")));
		// Character 0 is in use from the start, and character 1 costs 20 rubies.
		Assert.Equal("20", Text("1_chr_item_price"));

		Click("1_chritem_state");
		Assert.Equal("Buy Peng?", Text("02_popup_chr_buytext"));
		Click("02_popup_chr_yes");
		Assert.Equal((1, 0), (Save.chr_buy[1], Save.Load_Ruby()));
		Assert.Equal(1000, X("30_chr_popup_panel"));
		Click("1_chritem_state");
		// A second tap on a bought character selects it, both in the save and in BaseGame, and the
		// old one's button turns to select.
		Assert.Equal((1, 1), (Save.selectchr, BaseGame.select_chr));
		Assert.Equal(("but_use", "but_select"), (Sprite("1_chritem_state"), Sprite("0_chritem_state")));

		Click("1_chritem_levelup");
		Assert.Equal(0, X("20_chr_levelup"));
		Assert.Equal(("96", "500"), (Text("06_chr_levelup_hp_new"), Text("11_chr_levelup_price")));
		// Each level-up costs 500 gold, and the first lifts health to 96. From 1000 gold two
		// level-ups reach level 3 and leave 0, so the third press is refused and the empty popup
		// shows the popup_3 sprite.
		Click("11_chr_levelup_button");
		Assert.Equal((2, 96, 500), (Save.chr_level[1], Save.chr_hp[1], Save.Load_Gold()));
		Assert.Equal("2", Text("1_chr_level_value"));
		Assert.Equal("but_use", Find("1_chritem_state").GetComponent<tk2dButton>().buttonUpSprite);
		Scene.Run(1);
		Assert.Equal(1000, X("30_chr_popup_panel"));

		Click("11_chr_levelup_button");
		Click("11_chr_levelup_button");
		Assert.Equal((3, 0), (Save.chr_level[1], Save.Load_Gold()));
		Scene.Run(1);
		Assert.Equal(0, X("02_popup_empty"));
		Assert.Equal("popup_3", Sprite("02_popup_emptytext"));

		Click("04_chr_close");
		Engine.Step();
		Engine.Step();
		Assert.NotNull(GameObject.Find("002_Main_Panel(Clone)"));
		Restart();
		// The selection and the level both survive the restart.
		Assert.Equal((1, 1, 3), (Save.selectchr, BaseGame.select_chr, Save.chr_level[1]));
	}

	[Fact]
	public void Level_unlocks_gold_prices_the_first_four_unlock_the_fifth_and_level_8_is_the_cap()
	{
		// Level 45 unlocks character 3's gold price of 10000. Character 4 asks 80 and cannot be
		// bought with no rubies.
		Save.level = 45;
		Save.chr_level[0] = 7;
		Save.Plus_Gold(18300);
		ToMainMenu();
		Open("01_main_chr_select");
		Assert.Equal(("10000", "80"), (Text("3_chr_item_price"), Text("4_chr_item_price")));
		Assert.Null(GameObject.Find("3_lock"));
		Buy("4_chritem_state", "02_popup_chr_yes");
		Assert.Equal("popup_2", Sprite("02_popup_emptytext"));
		Assert.Equal(0, Save.chr_buy[4]);
		Click("02_popup_ok");

		foreach (int i in new[] { 1, 2, 3 }) Buy(i + "_chritem_state", "02_popup_chr_yes");
		// Characters 1 to 3 cost 18000 of the 18300. Once all four are bought, character 4's lock
		// goes and its price reads 20000.
		Assert.Equal(300, Save.Load_Gold());
		Assert.Null(GameObject.Find("4_lock"));
		Assert.Equal("20000", Text("4_chr_item_price"));

		Click("0_chritem_levelup");
		Click("11_chr_levelup_button");
		// The last 300 gold take character 0 from 7 to 8, the cap. The button then shows the
		// finish sprite, a further press does nothing and opens no popup, and the level-up panel
		// no longer opens.
		Assert.Equal((8, 0), (Save.chr_level[0], Save.Load_Gold()));
		Assert.Equal("but_upgrade_finish", Sprite("11_chr_levelup_button"));
		Scene.Run(1);
		Click("11_chr_levelup_button");
		Assert.Equal(8, Save.chr_level[0]);
		Assert.Equal(1000, X("011_Popup_Panel(Clone)"));
		Click("12_chr_levelup_close");
		Click("0_chritem_levelup");
		Assert.Equal(1000, X("20_chr_levelup"));
	}

	/// <summary>The pet list's row for a pet, by its name.</summary>
	static Transform PetRow(string name)
	{
		Transform grid = Find("10_Pet_Grid").transform;
		for (int i = 0; i < grid.childCount; i++)
			if (grid.GetChild(i).Find("pet_name").GetComponent<tk2dTextMesh>().text == name) return grid.GetChild(i);
		return null;
	}

	/// <summary>An egg bought and hatched: the roll, then the egg's shake and break before the result shows.</summary>
	static void Hatch(int egg, params int[] draws)
	{
		UnityEngine.Random.Source = new Draws(draws);
		Click("20_pet_egg" + egg);
		// Three seconds cover the egg's animation before the result text is read.
		Scene.Run(3);
	}

	[Fact]
	public void Pets_hatch_from_eggs_are_selected_levelled_up_and_listed_in_the_book()
	{
		Save.Plus_Ruby(10);
		Save.Plus_Gold(1500);
		ToMainMenu();
		Open("07_main_pet_select");
		Assert.Equal(0, X("014_Pet_Panel(Clone)"));
		Assert.Equal(1, Find("10_Pet_Grid").transform.childCount);

		Click("05_pet_hatch");
		Assert.Equal(0, X("20_pet_hatch"));
		// Egg 3 takes all 10 rubies. With the draws 10 then 2, it hatches the pet at index 2 and
		// marks it both bought and in the shop.
		Hatch(3, 10, 2);
		Assert.Equal("Wild Undies Pet is hatched.", Text("06_pet_hatch_explain"));
		Assert.Equal((1, 1, 0), (Save.pet_buy[2], Save.pet_shop[2], Save.Load_Ruby()));
		Click("07_pet_hatch_use_confirm");
		// The use-confirm button selects the hatched pet.
		Assert.Equal((2, 2), (Save.selectpet, BaseGame.select_pet));
		Assert.Equal("but_use", PetRow("Wild Undies").Find("pet_state").GetComponent<UISprite>().spriteName);

		Click("04_pet_close");
		Assert.Equal((0, 1000), (X("10_pet_item"), X("20_pet_hatch")));
		// Tapping row 2's level-up through the command line opens the pet level-up panel. 500 gold
		// then takes the pet to level 2, and its row shows the new level.
		Assert.Null(Commands.Run("tap pet_levelup 2"));
		Assert.Equal(0, X("40_pet_levelup"));
		Assert.Equal("500", Text("11_pet_levelup_price"));
		Click("11_pet_levelup_button");
		Assert.Equal((2, 1000), (Save.pet_level[2], Save.Load_Gold()));
		Assert.Equal("2", PetRow("Wild Undies").Find("pet_level").GetComponent<tk2dTextMesh>().text);
		Scene.Run(1);
		Click("12_pet_levelup_close");

		// Tapping row 1's state selects pet 0, and the two rows swap their use and select sprites.
		Assert.Null(Commands.Run("tap pet_state 1"));
		Assert.Equal(0, Save.selectpet);
		Assert.Equal("but_use", PetRow("Emergency Empty Bottle").Find("pet_state").GetComponent<UISprite>().spriteName);
		Assert.Equal("but_select", PetRow("Wild Undies").Find("pet_state").GetComponent<UISprite>().spriteName);

		Click("06_pet_book");
		// The book replaces the pet panel, and closing the book brings the pet panel back.
		Assert.Equal((0, 1000), (X("015_Pet_Book_Panel(Clone)"), X("014_Pet_Panel(Clone)")));
		Click("03_pet_book_close");
		Assert.Equal((1000, 0), (X("015_Pet_Book_Panel(Clone)"), X("014_Pet_Panel(Clone)")));
		Click("04_pet_close");
		Engine.Step();
		Engine.Step();
		Assert.NotNull(GameObject.Find("002_Main_Panel(Clone)"));
	}

	[Fact]
	public void A_hatched_duplicate_levels_up_at_max_level_it_pays_coins_and_level_10_is_the_cap()
	{
		Save.Plus_Ruby(30);
		Save.Plus_Gold(4501);
		Save.pet_buy[2] = Save.pet_shop[2] = 1;
		Save.pet_level[2] = 9;
		ToMainMenu();
		Open("07_main_pet_select");
		Assert.Null(Commands.Run("tap pet_levelup 2"));
		Click("11_pet_levelup_button");
		// 4500 gold take pet 2 from 9 to 10, the cap, leaving 1. Further presses change nothing.
		Assert.Equal((10, 1), (Save.pet_level[2], Save.Load_Gold()));
		Assert.Equal("but_upgrade_finish", Sprite("11_pet_levelup_button"));
		Scene.Run(1);
		Click("11_pet_levelup_button");
		Assert.Equal((10, 1), (Save.pet_level[2], Save.Load_Gold()));
		Click("12_pet_levelup_close");

		Click("05_pet_hatch");
		Hatch(3, 10, 2);
		// Hatching a pet already at the cap pays 1000 coins instead. Egg 3 still costs 10 rubies.
		Assert.Equal("Received 1000 coins.", Text("06_pet_hatch_explain"));
		Assert.Equal((10, 1001, 20), (Save.pet_level[2], Save.Load_Gold(), Save.Load_Ruby()));
		Click("07_pet_hatch_confirm");

		Hatch(3, 10, 0);
		Assert.Equal("Your pet hatched and is leveled up.", Text("06_pet_hatch_explain"));
		// A duplicate below the cap levels up only on confirm, and the confirm also opens the
		// level-up panel for that pet.
		Assert.Equal(1, Save.pet_level[0]);
		Click("07_pet_hatch_confirm");
		Assert.Equal(2, Save.pet_level[0]);
		Assert.Equal(0, X("40_pet_levelup"));
		Assert.Equal("Emergency Empty Bottle", Text("04_pet_levelup_name"));
		Click("12_pet_levelup_close");

		Hatch(4, 10, 0);
		// Egg 4 costs more than the 10 rubies left, so the empty popup shows and nothing changes.
		Assert.Equal(0, X("02_popup_empty"));
		Assert.Equal((10, 2), (Save.Load_Ruby(), Save.pet_level[0]));

		// The use button after a coin reward keeps the selected pet.
		Hatch(3, 10, 2);
		Click("07_pet_hatch_use_confirm");
		// The coin reward raises gold to 2001, and the use button leaves pet 0 selected.
		Assert.Equal((2001, 0), (Save.Load_Gold(), Save.selectpet));
	}

	[Fact]
	public void With_no_pet_selected_the_pet_list_opens_and_a_tap_selects_one()
	{
		// With -1 no pet is selected, so the first row offers select, and tapping it selects pet
		// 0.
		Save.selectpet = -1;
		ToMainMenu();
		Open("07_main_pet_select");
		Assert.Equal("but_select", PetRow("Emergency Empty Bottle").Find("pet_state").GetComponent<UISprite>().spriteName);
		Assert.Null(Commands.Run("tap pet_state 1"));
		Assert.Equal((0, 0), (Save.selectpet, BaseGame.select_pet));
		Assert.Equal("but_use", PetRow("Emergency Empty Bottle").Find("pet_state").GetComponent<UISprite>().spriteName);
	}

	/// <summary>A map spent on the lottery (its five boxes drawn as rate, prize pairs), one box opened, its prize shown and confirmed.</summary>
	static string OpenBox(int box)
	{
		// Ten draws are queued before the lottery opens, two for each of the five boxes. With
		// them, box 1 yields 1000 coins and box 2 a Health Increase item.
		UnityEngine.Random.Source = new Draws(0, 1, 900, 5, 0, 0, 0, 2, 900, 10);
		Click("08_treasure_lottery");
		Assert.Equal((0, 1000), (X("03_treasure_lottery"), X("02_treasure_map")));
		Click(box + "_treasure_box_btn");
		Scene.Run(3);
		Assert.Equal(0, X("10_treasure_prize"));
		string prize = Find("03_tresaure_prize_item_name_ngui").GetComponent<UILabel>().text;
		Click("06_treasure_prize_ok");
		return prize;
	}

	[Fact]
	public void Treasure_maps_open_boxes_with_coin_and_item_prizes_and_none_opens_without_a_map()
	{
		Save.treasure_count = 2;
		Save.treasure_point = 40;
		ToMainMenu();
		Open("08_main_treasure");
		// Two maps and 40 of 100 points show as +2, 40/100 and a slider at 0.4.
		Assert.Equal(("+2", "40/100", 0.4f), (Text("08_treasure_map_count"), Text("06_treasure_map_point"), Find("07_treasure_progress").GetComponent<UISlider>().sliderValue));

		Assert.Equal("COIN +1000", OpenBox(1));
		Assert.Equal("Health Increase", Text("2_treasure_item_text"));
		// Each opened box spends one map and returns to the map view.
		Assert.Equal((1000, 1), (Save.Load_Gold(), Save.treasure_count));
		Assert.Equal((0, 1000), (X("02_treasure_map"), X("03_treasure_lottery")));
		Assert.Equal("+1", Text("08_treasure_map_count"));

		Assert.Equal("Health Increase", OpenBox(2));
		Assert.Equal((1000, 1, 0), (Save.Load_Gold(), Save.shopitem_buy[0], Save.treasure_count));
		Assert.Equal("0", Text("08_treasure_map_count"));
		// With no maps left, the lottery panel does not open.
		Click("08_treasure_lottery");
		Assert.Equal(1000, X("03_treasure_lottery"));

		Click("09_treasure_close");
		Engine.Step();
		Engine.Step();
		Assert.NotNull(GameObject.Find("002_Main_Panel(Clone)"));
	}

	[Fact]
	public void A_map_opens_one_box_and_taps_on_boxes_before_its_prize_shows_grant_nothing_more()
	{
		Save.treasure_count = 1;
		ToMainMenu();
		Open("08_main_treasure");
		UnityEngine.Random.Source = new Draws(0, 1, 900, 5, 0, 0, 0, 2, 900, 10);
		Click("08_treasure_lottery");
		// The taps on box 2 and on box 1 again, made before the prize shows, grant nothing. Only
		// box 1's 1000 coins arrive, and no item.
		Click("1_treasure_box_btn");
		Click("2_treasure_box_btn");
		Click("1_treasure_box_btn");
		Scene.Run(3);
		Assert.Equal("COIN +1000", Find("03_tresaure_prize_item_name_ngui").GetComponent<UILabel>().text);
		Assert.Equal((1000, 0), (Save.Load_Gold(), Save.shopitem_buy[0]));
	}

	[Fact]
	public void The_helper_box_draws_once_and_the_buy_button_then_takes_no_more_gold()
	{
		Save.Plus_Gold(5000);
		ToMainMenu();
		Open("20_main_start");
		Click("08_main_itembuy");
		Click("0_main_item_button");
		Assert.InRange(BaseGame.helper_number, 1, 4);
		Engine.Step();
		Click("btn_yes");
		Click("0_main_item_button");
		// The draw costs 2000 of the 5000, and the later press on the buy button takes no more.
		Assert.Equal(3000, Save.Load_Gold());
	}

	[Fact]
	public void With_no_lives_the_item_panel_start_opens_the_no_lives_panel_whose_ok_opens_the_pad_shop()
	{
		Save.paddle = 0;
		ToMainMenu();
		Open("20_main_start");
		Click("11_main_start");
		Assert.Equal(0, X("013_NoPaddle_Panel(Clone)"));
		Assert.Equal("bar_icon_1_on", Sprite("01_nopaddle_img"));
		Engine.Step();
		// The refill timer shows 14 or 15 minutes with seconds, and the loading panel stays
		// parked.
		Assert.Matches("^1[45]:[0-9]{2}$", Text("03_nopaddle_time"));
		Assert.Equal(1000, X("009_Loading_Panel(Clone)"));
		// A life refills while the panel is open, with no main menu to tell.
		Save.timepaddelTime = System.DateTime.Now.AddSeconds(-901);
		Engine.Step();
		// Moving the clock 901 seconds back is enough for exactly one life by the next frame.
		Assert.Equal(1, Save.paddle);

		// The no-lives panel's OK closes it, and two frames later the pad shop is open.
		Click("02_nopaddle_ok");
		Engine.Step();
		Engine.Step();
		Assert.Null(GameObject.FindWithTag("NO_PADDLE_PANEL"));
		Assert.Equal(0, X("012_Pad_Panel(Clone)"));
	}
}
