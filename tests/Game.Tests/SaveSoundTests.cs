/*
 * Checks the SaveLoad singleton against PlayerPrefs across Restart. The tests cover a fresh
 * install's defaults, values written by Save_Data and read back, spending refused when the balance
 * falls short, and the sound manager's sources following the saved options. After each Restart the
 * tests read SaveLoad.instance again, so the values checked come from the reload.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs 23 and 24: progress saved across restarts, and sound following the options.</summary>
public class SaveSoundTests : GameTest
{
	[Fact]
	public void A_fresh_install_starts_from_the_defaults_and_saves_them()
	{
		SaveLoad s = SaveLoad.instance;
		// The save key reads 1 straight after start, so the defaults are written at once.
		Assert.Equal(1, PlayerPrefs.GetInt("save"));
		Assert.Equal((1, 0, 5, 0, 0, 0), (s.level, s.level_value, s.paddle, s.paddlebuy, s.Load_Gold(), s.Load_Ruby()));
		Assert.Equal((1, 1, 1, 1, 1, 3), (s.option_sound, s.option_effect, s.option_vibration, s.option_push, s.option_control, s.option_speed));
		Assert.Equal((1, 0, 0L, "000"), (s.firsthelp, s.review, s.userId, s.nickname));
		Assert.Equal(new[] { 1, 0, 0 }, s.chr_buy.Take(3));
		Assert.Equal(new[] { 1, 0 }, s.pet_buy.Take(2));
		// The first five characters start with positive health and the sixth with none. The lives
		// clock is stamped with the current time, within 5 seconds.
		Assert.All(s.chr_hp.Take(5), hp => Assert.True(hp > 0));
		Assert.Equal(0, s.chr_hp[5]);
		Assert.Equal(new[] { 2, 3, 4, 5 }, s.menuitem_buy);
		Assert.True((DateTime.Now - s.timepaddelTime).TotalSeconds < 5);
	}

	[Fact]
	public void Progress_survives_a_restart()
	{
		SaveLoad s = SaveLoad.instance;
		// The clock is set 1234 seconds in the past, so the restored time differs from any fresh
		// stamp, and equality checks it exactly.
		DateTime clock = DateTime.Now.AddSeconds(-1234);
		s.Save_Gold(9001); s.Save_Ruby(77); s.paddle = 3; s.paddlebuy = 4; s.level = 21; s.level_value = 345;
		s.option_sound = 0; s.option_effect = 0; s.option_push = 0;
		s.chr_buy[3] = 1; s.chr_level[3] = 4; s.pet_buy[2] = 1; s.pet_level[2] = 6; s.selectchr = 3; s.selectpet = 2;
		s.userId = 123456789012L; s.nickname = "Kim"; s.timepaddelTime = clock;
		s.Save_Data();
		Restart();

		s = SaveLoad.instance;
		Assert.Equal((9001, 77, 3, 4, 21, 345), (s.Load_Gold(), s.Load_Ruby(), s.paddle, s.paddlebuy, s.level, s.level_value));
		Assert.Equal((0, 0, 0), (s.option_sound, s.option_effect, s.option_push));
		Assert.Equal((1, 4, 1, 6), (s.chr_buy[3], s.chr_level[3], s.pet_buy[2], s.pet_level[2]));
		// The loaded selection is also copied into BaseGame.select_chr and select_pet.
		Assert.Equal((3, 2), (BaseGame.select_chr, BaseGame.select_pet));
		Assert.Equal((123456789012L, "Kim"), (s.userId, s.nickname));
		Assert.Equal(clock, s.timepaddelTime);
	}

	[Fact]
	public void Spending_refuses_what_the_balance_cannot_cover_and_changes_nothing()
	{
		SaveLoad s = SaveLoad.instance;
		s.Save_Gold(100); s.Save_Ruby(5); s.paddle = 2; s.paddlebuy = 1;
		Assert.False(s.Use_Gold(101));
		Assert.False(s.Use_Ruby(6));
		// Three lives are refused even though the regular 2 and the bought 1 add up to 3. The
		// counts stay unchanged.
		Assert.False(s.Use_Paddle(3));
		Assert.Equal((100, 5, 2, 1), (s.Load_Gold(), s.Load_Ruby(), s.paddle, s.paddlebuy));

		Assert.True(s.Use_Gold(100));
		Assert.True(s.Use_Ruby(5));
		Assert.True(s.Use_Paddle(2));	// bought lives cannot cover 2: the regular ones pay
		Assert.True(s.Use_Paddle(1));
		Assert.Equal((0, 0, 0, 0), (s.Load_Gold(), s.Load_Ruby(), s.paddle, s.paddlebuy));
		Restart();
		Assert.Equal((0, 0, 0), (SaveLoad.instance.Load_Gold(), SaveLoad.instance.Load_Ruby(), SaveLoad.instance.Get_Paddle()));
	}

	[Fact]
	public void Music_and_effects_play_the_named_clips_and_follow_the_options()
	{
		SaveLoad.instance.userId = 5;
		SaveLoad.instance.Save_Data();
		// Boot brings the title up again with the saved options, and the title music plays at full
		// volume.
		Boot();
		AudioSource music = Find("music").GetComponent<AudioSource>(), music2 = Find("music2").GetComponent<AudioSource>();
		AudioSource oneshot = Find("oneshot").GetComponent<AudioSource>();
		Assert.Equal(("music_title", 1f), (music.clip.name, music.volume));
		BaseGame.sound.Play_OneShot(CM_SOUND.SOUND_COIN);
		Assert.Equal("sound_coin", oneshot.Played.Last().name);
		// A loop plays on the loop source until it is stopped.
		AudioSource loop = Find("loop").GetComponent<AudioSource>();
		BaseGame.sound.Play_Loop(CM_SOUND.SFX_BEAR2);
		Assert.Equal(("sfx_bear2", true, true), (loop.clip?.name, loop.loop, loop.isPlaying));
		BaseGame.sound.Stop_Loop();
		Assert.False(loop.isPlaying);

		// FadeBgm over 1 second raises the second music source: about half volume after 0.5 s and
		// full after 1.1 s, with the first source stopped.
		BaseGame.sound.FadeBgm(1, CM_SOUND.MUSIC_GAME);
		Scene.Run(0.5f);
		Assert.Equal(0.5f, music2.volume, 1);
		Scene.Run(0.6f);
		Assert.Equal(("music_game", 1f, false), (music2.clip.name, music2.volume, music.isPlaying));
		Assert.True(BaseGame.sound.Play_MusicIsPlaying(CM_SOUND.MUSIC_GAME));

		// Music and effects off in the saved options: the title music runs silent and no effect plays.
		SaveLoad.instance.option_sound = 0;
		SaveLoad.instance.option_effect = 0;
		SaveLoad.instance.Save_Data();
		Restart();
		Boot();
		music = Find("music").GetComponent<AudioSource>();
		// With music off, the title music still plays at volume 0. Effects, multi-sounds and loops
		// never reach their sources.
		Assert.Equal(("music_title", true, 0f), (music.clip.name, music.isPlaying, music.volume));
		BaseGame.sound.Play_OneShot(CM_SOUND.SOUND_COIN);
		BaseGame.sound.Play_MultySound(CM_SOUND.SOUND_COMBO);
		BaseGame.sound.Play_Loop(CM_SOUND.SFX_BEAR2);
		Assert.Empty(Find("oneshot").GetComponent<AudioSource>().Played);
		Assert.Empty(Find("loop").GetComponent<AudioSource>().Played);
		Assert.Empty(Find("Sound").GetComponent<AudioSource>().Played);
	}
}
