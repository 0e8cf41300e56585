/*
 * Drives the menu screens through the harness inherited from GameTest. Each test sets fields on
 * the SaveLoad singleton and reaches a screen with Restart, Boot or ToMainMenu. It then presses
 * named objects with Click and advances time with Engine.Step or Scene.Run. Finally it checks
 * sprite names, label texts, positions and saved values. Panels are checked as opened or closed by
 * a local x of 0 or 1000, or by whether a renderer is enabled. Values that must outlive Restart
 * are written with Save_Data first, and several tests re-read SaveLoad afterwards to prove what
 * was stored.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs 2, 4, 6, 7, 20, 21 and 22: splash scenes, main menu, options, help, review, fame and gift popups.</summary>
public class MenuTests : GameTest
{
	/// <summary>
	/// Local x of a found object, compared with 0 when a panel has been opened and 1000 when it has
	/// been closed.
	/// </summary>
	static float X(string name) { return Find(name).transform.localPosition.x; }

	/// <summary>
	/// Visibility check for labels, arrows and pictures: true when the object's Renderer is
	/// enabled.
	/// </summary>
	static bool Shown(string name) { return Find(name).GetComponent<Renderer>().enabled; }

	[Fact]
	public void Splash_scenes_lead_through_the_logo_to_the_title()
	{
		SaveLoad.instance.userId = 5;
		// Scene 0 is loaded and run for 1.4 s, and the splash must still be up with no level
		// loaded yet.
		Scene.Load(0);
		Scene.Run(1.4f);
		Assert.NotNull(GameObject.Find("splash"));
		Assert.Empty(Engine.LoadedLevels);
		// StepUntil advances frames until the splash is gone; wrapping it in Assert.True makes a
		// false return fail the test.
		Assert.True(Scene.StepUntil(() => GameObject.Find("splash") == null));
		Assert.NotNull(GameObject.Find("logo"));
		Engine.Step();
		// One frame after the logo appears, exactly two levels have been loaded, in this order:
		// the one numbered by GAME_STATE.TITLE, then level 2.
		Assert.Equal(new[] { (int)GAME_STATE.TITLE, 2 }, Engine.LoadedLevels);
		Assert.Null(GameObject.Find("logo"));
		// Boot completes start-up so that the title panel can be found by its tag.
		Boot();
		Assert.NotNull(GameObject.FindWithTag("TITLE_PANEL"));
	}

	[Fact]
	public void Main_menu_shows_the_saved_top_bar_lives_treasure_hero_and_pet()
	{
		SaveLoad s = SaveLoad.instance;
		s.Save_Gold(12345); s.Save_Ruby(7); s.level = 12; s.level_value = 100;
		s.treasure_point = 40; s.treasure_count = 2; s.selectchr = 2; s.selectpet = 1; s.paddle = 6; s.paddlebuy = 1;
		s.Save_Data();
		Restart();
		ToMainMenu();

		// Gold is shown with a thousands separator, so 12345 becomes 12,345.
		Assert.Equal("12,345", Text("01_top_gold_text"));
		Assert.Equal("7", Text("01_top_ruby_text"));
		Assert.Equal("12", Text("01_top_level_text"));
		Assert.Equal("7%", Text("01_top_level_value"));			// 100 of (12 + 4)^2 * 5 = 1280
		// The gauge is the whole percent over 100, 7 / 100 = 0.07, not the exact 100 / 1280 =
		// 0.078; the precision of 3 decimals would tell them apart.
		Assert.Equal(0.07f, Find("02_top_gauge").GetComponent<UISlider>().sliderValue, 3);
		Assert.Equal("40/100", Text("08_main_treasure_point"));
		// The progress bar is the fraction of 100 treasure points, 40 / 100 = 0.4.
		Assert.Equal(0.4f, Find("08_main_treasure_progress").GetComponent<UISlider>().sliderValue, 3);
		Assert.Equal("+2", Text("main_treasureCount"));
		// Sprite names are one above the saved indexes: selectchr 2 shows hero_3 and selectpet 1
		// shows pet_2.
		Assert.Equal("hero_3", Sprite("01_main_chr_img"));
		Assert.Equal("pet_2", Sprite("07_main_pet_img"));
		// With paddle 6 and paddlebuy 1, all five life icons use bar_icon_3_on and the extra
		// counter reads +2.
		for (int i = 0; i < 5; i++) Assert.Equal("bar_icon_3_on", Sprite(i + "_main_paddle"));
		Assert.Equal("+2", Text("20_main_paddle_count"));
		// With six lives the refill countdown is hidden.
		Assert.False(Shown("11_main_paddletime_text"));
		// The item label counts down in days, hours, minutes and seconds, with the day digit from
		// 0 to 6.
		Assert.Matches(@"^[0-6]D \d\d:\d\d:\d\d$", Text("11_main_item_text"));

		// No pet chosen and no stored treasure: the pet picture is hidden and the count is blank.
		SaveLoad.instance.selectpet = -1;
		SaveLoad.instance.treasure_count = 0;
		SaveLoad.instance.Save_Data();
		// Restart after Save_Data rebuilds the menu from the stored values, not from the fields
		// just set.
		Restart();
		ToMainMenu();
		Assert.False(Shown("07_main_pet_img"));
		// A zero count leaves the label empty instead of showing +0.
		Assert.Equal("", Text("main_treasureCount"));
	}

	[Fact]
	public void On_the_main_menu_lives_refill_one_per_900_s_up_to_five()
	{
		SaveLoad.instance.paddle = 2;
		// A refill clock 2000 s in the past holds two whole 900 s periods, so 2 lives become 4,
		// and 2000 - 1800 = 200 s of the third have run.
		SaveLoad.instance.timepaddelTime = DateTime.Now.AddSeconds(-2000);
		ToMainMenu();

		Assert.Equal(4, SaveLoad.instance.paddle);
		Assert.Matches("^11:(39|40)$", Text("11_main_paddletime_text"));	// 200 s of the next 900 have run
		Assert.True(Shown("11_main_paddletime_text"));
		// Exactly four of the five icons use the filled sprite, one for each life.
		Assert.Equal(4, Enumerable.Range(0, 5).Count(i => Sprite(i + "_main_paddle") == "bar_icon_1_on"));
		Scene.Run(1);
		// After one more second the countdown drops by one; both patterns allow a second of spread
		// because DateTime.Now moves while the test runs.
		Assert.Matches("^11:(38|39)$", Text("11_main_paddletime_text"));

		SaveLoad.instance.timepaddelTime = DateTime.Now.AddSeconds(-2000);
		// A second 2000 s rewind would give two more refills, but one frame stops the count at
		// five and hides the timer.
		Engine.Step();
		Assert.Equal(5, SaveLoad.instance.paddle);
		Assert.False(Shown("11_main_paddletime_text"));
		Assert.All(Enumerable.Range(0, 5), i => Assert.Equal("bar_icon_1_on", Sprite(i + "_main_paddle")));
		Assert.DoesNotContain(Engine.Log, l => l.StartsWith("Error"));
		Restart();
		// The value of five is still there after Restart, so the refilled count was saved.
		Assert.Equal(5, SaveLoad.instance.paddle);
	}

	[Fact]
	public void Options_toggle_and_save_music_effects_and_push_turn_how_to_pages_and_close()
	{
		ToMainMenu();
		// The oneshot source records every clip it plays, so the test can check which effect
		// sounds fired.
		AudioSource oneshot = Find("oneshot").GetComponent<AudioSource>();
		Click("21_main_option");
		GameObject panel = Find("Option_Panel");
		// The option panel is created under the object tagged GAME_MAIN, at z -25.
		Assert.Equal("GAME_MAIN", panel.transform.parent.tag);
		Assert.Equal(-25, panel.transform.localPosition.z);
		foreach (string b in new[] { "03_option_music", "04_option_effect", "07_option_control" }) Assert.Equal("but_on", Sprite(b));

		Click("03_option_music");
		Assert.Equal("but_off", Sprite("03_option_music"));
		// Turning music off sets the music source's volume to 0.
		Assert.Equal(0, Find("music").GetComponent<AudioSource>().volume);
		Click("07_option_control");
		Assert.Equal("but_off", Sprite("07_option_control"));
		// The push toggle plays sound_itemselect while effects are still on.
		Assert.Equal("sound_itemselect", oneshot.Played.Last().name);
		Click("04_option_effect");
		Assert.Equal("but_off", Sprite("04_option_effect"));
		// Effects are now off; the played count is kept so that the final check shows the how-to
		// and exit presses add no sound.
		int played = oneshot.Played.Count;

		Click("05_option_howto");
		Assert.Equal(0, X("option_howto"));
		// The next button switches between two pages, reading but_back on page 2 and but_next on
		// page 1.
		Click("howToNextBtn");
		Assert.Equal("help_page_2", Sprite("howToImg"));
		Assert.Equal("but_back", Sprite("howToNextBtn"));
		Click("howToNextBtn");
		Assert.Equal("help_page_1", Sprite("howToImg"));
		Assert.Equal("but_next", Sprite("howToNextBtn"));
		Click("howToClose");
		Assert.Equal(1000, X("option_howto"));
		Click("30_option_exit");
		// Exit needs one frame before the option panel is destroyed; the main panel clone stays.
		Engine.Step();
		Assert.Null(GameObject.Find("Option_Panel"));
		Assert.NotNull(GameObject.Find("002_Main_Panel(Clone)"));
		Assert.Equal(played, oneshot.Played.Count);

		Restart();
		// After Restart all three options read 0, so the off states were saved.
		Assert.Equal((0, 0, 0), (SaveLoad.instance.option_sound, SaveLoad.instance.option_effect, SaveLoad.instance.option_push));
		ToMainMenu();
		Click("21_main_option");
		Assert.Equal("but_off", Sprite("03_option_music"));
		Click("03_option_music");
		Assert.Equal(1, SaveLoad.instance.option_sound);
		// Turning music back on stores 1 and restores volume 1.
		Assert.Equal(1, Find("music").GetComponent<AudioSource>().volume);
	}

	[Fact]
	public void Help_pages_turn_within_three_skip_closes_and_item_help_shows_its_picture()
	{
		// With firsthelp 0 the main menu opens the start help and sets firsthelp to 1.
		SaveLoad.instance.firsthelp = 0;
		ToMainMenu();
		Assert.Equal(1, SaveLoad.instance.firsthelp);
		GameObject help = GameObject.FindWithTag("HELP_PANEL");
		Assert.Equal(0, help.transform.localPosition.x);
		Assert.Equal(0, X("01_start_help_panel"));
		Assert.Equal("help_page_1", Sprite("00_help_page"));
		// The current page's dot uses page_control_2 and the others use page_control_1; the left
		// arrow is hidden on the first page.
		Assert.Equal("page_control_2", Sprite("10_help_point"));
		Assert.False(Shown("01_help_arrawleft"));

		// Two presses reach page 3; the third press leaves it there, and the right arrow hides on
		// that last page.
		for (int i = 0; i < 3; i++) Click("02_help_arrawright");
		Assert.Equal("help_page_3", Sprite("00_help_page"));
		Assert.Equal(new[] { "page_control_1", "page_control_1", "page_control_2" }, new[] { "10", "11", "12" }.Select(n => Sprite(n + "_help_point")));
		Assert.False(Shown("02_help_arrawright"));
		Click("01_help_arrawleft");
		Assert.Equal("help_page_2", Sprite("00_help_page"));
		Assert.True(Shown("01_help_arrawleft") && Shown("02_help_arrawright"));
		Click("03_help_skip");
		Assert.Equal(1000, help.transform.localPosition.x);
		// Skip moves both the help root and the start panel to x 1000.
		Assert.Equal(1000, X("01_start_help_panel"));

		// Show_ItemHelp takes the item number as a string and shows the loading picture with that
		// number, loading_3 for "3".
		help.SendMessage("Show_ItemHelp", "3");
		Assert.Equal(0, help.transform.localPosition.x);
		Assert.Equal("loading_3", Sprite("01_help_img"));
		Click("00_item_help_close");
		Assert.Equal(1000, X("00_item_help_panel"));
		// Closing item help moves the item panel and the help root off to 1000.
		Assert.Equal(1000, help.transform.localPosition.x);

		// A player who has seen the pages does not get them again.
		Restart();
		ToMainMenu();
		Assert.Null(GameObject.FindWithTag("HELP_PANEL"));
	}

	/// <summary>
	/// Puts the player exactly at Check_MaxStetLv of the given level and runs game_result's
	/// Check_LevelUp on a throwaway object. It requires the level to rise by one and returns
	/// whether a review was requested. isReview is cleared first so the result reflects only this
	/// call.
	/// </summary>
	static bool LevelUp(int level, int review)
	{
		SaveLoad.instance.level = level;
		SaveLoad.instance.level_value = Util.Check_MaxStetLv(level);
		SaveLoad.instance.review = review;
		BaseGame.isReview = false;
		GameObject go = new GameObject("result");
		go.AddComponent<game_result>().SendMessage("Check_LevelUp");
		UnityEngine.Object.DestroyImmediate(go);
		Assert.Equal(level + 1, SaveLoad.instance.level);
		return BaseGame.isReview;
	}

	[Fact]
	public void Review_popup_after_a_level_up_to_3_10_or_15_gives_5_rubies_and_opens_the_store_once()
	{
		// A review is requested for a new level of 10, 15 or 3 while review is 0: 9, 14 and 2
		// request one, 3 to 4 does not, and review 1 blocks the request at level 3.
		Assert.True(LevelUp(9, 0));
		Assert.True(LevelUp(14, 0));
		Assert.False(LevelUp(3, 0));
		Assert.False(LevelUp(2, 1));
		Assert.True(LevelUp(2, 0));
		// With 10 rubies, the 5-ruby reward should show 15.
		SaveLoad.instance.Save_Ruby(10);
		ToMainMenu();

		Click("review_yes");
		Engine.Step();
		Assert.Null(GameObject.Find("reviewPanel"));
		// Yes closes the popup after a frame and opens the store page exactly once.
		Assert.Equal(new[] { "market://details?id=com.lormelin.brickfree" }, Engine.OpenedURLs);
		Assert.Equal("15", Text("01_top_ruby_text"));
		Restart();
		// After Restart both the 15 rubies and review 1 are stored.
		Assert.Equal((15, 1), (SaveLoad.instance.Load_Ruby(), SaveLoad.instance.review));

		// Declining closes the popup and gives nothing.
		SaveLoad.instance.review = 0;
		SaveLoad.instance.Save_Data();
		// isReview is set directly so that the main menu shows the popup again.
		BaseGame.isReview = true;
		ToMainMenu();
		Click("review_no");
		Engine.Step();
		Assert.Null(GameObject.Find("reviewPanel"));
		Assert.Empty(Engine.OpenedURLs);
		// No leaves rubies at 15 and review at 0.
		Assert.Equal((15, 0), (SaveLoad.instance.Load_Ruby(), SaveLoad.instance.review));
		Restart();
		ToMainMenu();
		// With review still 0, a restart and no level-up bring no popup.
		Assert.Null(GameObject.Find("reviewPanel"));
	}

	[Fact]
	public void Fame_panel_from_the_invite_button_shows_and_hides_its_event_and_closes()
	{
		ToMainMenu();
		// The invite button opens the fame panel after one frame; its event part stays absent
		// until fame_event_open and is removed again by fame_event_close.
		Click("22_main_invite");
		Engine.Step();
		Assert.NotNull(GameObject.Find("FAME_Panel"));
		Assert.Null(GameObject.Find("fame_event"));
		Click("fame_event_open");
		Assert.NotNull(GameObject.Find("fame_event"));
		Click("fame_event_close");
		Assert.Null(GameObject.Find("fame_event"));
		Click("fame_close");
		// Closing takes a frame to remove the fame panel, and the main panel clone remains.
		Engine.Step();
		Assert.Null(GameObject.Find("FAME_Panel"));
		Assert.NotNull(GameObject.Find("002_Main_Panel(Clone)"));
	}

	/// <summary>
	/// Asks GameManager.getGift for a gift and returns the popup named Cpi_Panel_ followed by the
	/// type.
	/// </summary>
	static GameObject Gift(string type, int count)
	{
		Scene.GameController.GetComponent<GameManager>().getGift(type, count);
		return Find("Cpi_Panel_" + type);
	}

	/// <summary>
	/// Presses the popup's yes button, steps a frame and requires the popup to be destroyed;
	/// Unity's overloaded == makes a destroyed object equal null.
	/// </summary>
	static void Accept(GameObject popup)
	{
		popup.transform.Find("popup_cpi_yes").GetComponent<tk2dButton>().Click();
		Engine.Step();
		Assert.True(popup == null);
	}

	[Fact]
	public void Gift_popups_show_and_credit_rubies_and_coins_and_nothing_for_another_type()
	{
		ToMainMenu();
		// All three popups are opened before any is accepted, so they exist together.
		GameObject ruby = Gift("ruby", 30), coin = Gift("coin", 500), other = Gift("heart", 3);
		Assert.StartsWith("30 무료 루비", ruby.transform.Find("popup_cpi_text").GetComponent<tk2dTextMesh>().text);
		Assert.StartsWith("500 무료 코인", coin.transform.Find("popup_cpi_text").GetComponent<tk2dTextMesh>().text);
		// For a type other than ruby or coin the popup text is empty.
		Assert.Equal("", other.transform.Find("popup_cpi_text").GetComponent<tk2dTextMesh>().text);
		Assert.Equal(-30, ruby.transform.localPosition.z);

		Accept(ruby);
		Accept(coin);
		Accept(other);
		Assert.Equal("30", Text("01_top_ruby_text"));
		Assert.Equal("500", Text("01_top_gold_text"));
		// Only the ruby and coin popups credit anything (30 and 500); the heart popup adds
		// nothing, and the last sound played is sound_itembuy.
		Assert.Equal("sound_itembuy", Find("oneshot").GetComponent<AudioSource>().Played.Last().name);
		Restart();
		// The credited amounts survive Restart.
		Assert.Equal((30, 500), (SaveLoad.instance.Load_Ruby(), SaveLoad.instance.Load_Gold()));
	}
}

/// <summary>Job 7, in play: the how-to help of a first round (rounds from GamePrefabs).</summary>
public class HowToHelpTests : GameTest
{
	/// <summary>
	/// Reaches play: it presses the main start button, steps two frames and presses the item
	/// panel's start. It then steps until the state is SET_STAGE or VIEW_STAGEINFO, and one frame
	/// more.
	/// </summary>
	void StartRound()
	{
		ToMainMenu();
		Click("20_main_start");
		Engine.Step(); Engine.Step();
		Click("11_main_start");
		Assert.True(Scene.StepUntil(() => BaseGame.game_state == GAME_STATE.SET_STAGE || BaseGame.game_state == GAME_STATE.VIEW_STAGEINFO));
		Engine.Step();
	}

	[Fact]
	public void The_first_round_shows_the_how_to_and_its_close_moves_on_to_the_stage_info_later_rounds_skip_it()
	{
		StartRound();
		// A first round stops in SET_STAGE, with the help root and the how-to panel both at x 0.
		Assert.Equal(GAME_STATE.SET_STAGE, BaseGame.game_state);
		Assert.Equal(0, GameObject.FindWithTag("HELP_PANEL").transform.localPosition.x);
		Assert.Equal(0, Find("02_howto_help_panel").transform.localPosition.x);
		Click("02_howto_close");
		// Closing the how-to moves the game on to VIEW_STAGEINFO and slides both panels to 1000.
		Assert.Equal(GAME_STATE.VIEW_STAGEINFO, BaseGame.game_state);
		Assert.Equal(1000, GameObject.FindWithTag("HELP_PANEL").transform.localPosition.x);
		Assert.Equal(1000, Find("02_howto_help_panel").transform.localPosition.x);

		Restart();
		StartRound();
		// After Restart the round goes straight to VIEW_STAGEINFO with the how-to off screen, so
		// having seen it was stored.
		Assert.Equal(GAME_STATE.VIEW_STAGEINFO, BaseGame.game_state);
		Assert.Equal(1000, Find("02_howto_help_panel").transform.localPosition.x);
	}
}
