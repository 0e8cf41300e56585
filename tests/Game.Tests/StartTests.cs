/*
 * Each test boots the game, steps its frames until a condition holds, and checks scene objects,
 * the saved data and the test Server's records. The registration tests enter a nickname through
 * TypeNickname and wait for SaveLoad.instance.userId to become non-zero. The byte-level tests
 * build a raw reply with RegistReply and serve it from Answer's listener on the rank server's
 * address and port. The ranking tests count Server connections to see how many lines each step
 * opened.
 */
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>Jobs 1, 3 and 5: the start, the first-run registration and the rankings.</summary>
public class StartTests : GameTest
{
	[Fact]
	public void Start_shows_the_title_and_plays_its_music()
	{
		// A saved non-zero id is what lets Boot skip the nickname panel, as the later tests show.
		SaveLoad.instance.userId = 5;
		SaveLoad.instance.Save_Data();
		Boot();
		Assert.NotNull(GameObject.FindWithTag("TITLE_PANEL"));
		// Either background is accepted, because the test does not fix which one is shown.
		Assert.Contains(Sprite("00_title_back"), new[] { "title_day", "title_night" });
		Assert.True(Find("00_title_back").GetComponent<tk2dButton>().enabled);
		Assert.True(BaseGame.sound.Play_MusicIsPlaying(CM_SOUND.MUSIC_TITLE));
	}

	void TypeNickname(string nickname)
	{
		// The label text is set directly, and one frame passes before the confirm tap.
		Find("LABEL_TEST").GetComponent<UILabel>().text = nickname;
		Engine.Step();
		Click("input_confirm");
	}

	[Fact]
	public void First_run_registers_the_nickname_and_saves_the_server_id()
	{
		// With one user already present, the new registration must get id 2.
		Server.AddUser("Other");
		Boot();
		Assert.NotNull(GameObject.FindWithTag("ID_INPUT_PANEL"));
		// The country code must be known first, because it is stored as the new user's Country.
		Assert.True(Scene.StepUntil(() => SaveLoad.instance.countryCode != 0));
		TypeNickname("Kim");
		// While the request is pending, connect_box sits left of x = 1000, and it returns to 1000
		// on success.
		Assert.True(Find("connect_box").transform.localPosition.x < 1000);
		Assert.True(Scene.StepUntil(() => SaveLoad.instance.userId != 0));
		Engine.Step();

		Assert.Equal(2, SaveLoad.instance.userId);
		RankUser user = Server.FindUser(2);
		Assert.Equal("Kim", user.Nickname);
		Assert.Equal(SaveLoad.instance.countryCode, user.Country);
		Assert.Null(GameObject.FindWithTag("ID_INPUT_PANEL"));
		Assert.Equal(1000, Find("connect_box").transform.localPosition.x);

		// After a restart the id and nickname must still be loaded, and Boot must skip the panel.
		Restart();
		Assert.Equal(2, SaveLoad.instance.userId);
		Assert.Equal("Kim", SaveLoad.instance.nickname);
		Boot();
		Assert.Null(GameObject.FindWithTag("ID_INPUT_PANEL"));
	}

	[Fact]
	public void A_two_letter_nickname_sends_nothing()
	{
		Boot();
		TypeNickname("Ki");
		Scene.Run(0.5f);
		// "Ki" only changes the button's message and opens no connection.
		Assert.Equal("nameToshort", Find("input_confirm").GetComponent<tk2dButton>().messageName);
		Assert.Equal(0, Server.ConnectionCount);
		Assert.Equal(0, SaveLoad.instance.userId);
	}

	[Fact]
	public void With_no_server_the_alert_offers_a_retry_that_registers()
	{
		Boot();
		TypeNickname("Lee");
		// 31 s of game time passes the connect wait, so the failure alert shows.
		Scene.Run(31);
		Assert.Equal("Connect Failed!!", Text("connect_text"));
		Assert.Equal("Try again?", Text("connect_text2"));
		Assert.Equal(0, SaveLoad.instance.userId);

		Assert.True(Server.IsRunning);
		Click("connect_yes");
		Assert.True(Scene.StepUntil(() => SaveLoad.instance.userId != 0));
		Assert.Equal("Lee", Server.FindUser(SaveLoad.instance.userId).Nickname);
	}

	[Fact]
	public void A_second_confirm_tap_while_registering_sends_nothing_more()
	{
		Server.AddUser("Other");
		Boot();
		TypeNickname("Kim");
		Engine.Step();
		// The second tap comes once the line is open, and exactly two users afterwards means only
		// one registration arrived.
		Assert.True(Scene.StepUntil(() => EventObj.Instance.IsConnected()));
		Click("input_confirm");
		Assert.True(Scene.StepUntil(() => SaveLoad.instance.userId != 0));
		Scene.Run(0.5f);
		Assert.Equal(2, Server.Users.Count);
	}

	/// <summary>The server's answer to a registration: yes, and the new id.</summary>
	static byte[] RegistReply(long id)
	{
		MemoryStream m = new MemoryStream();
		BinaryWriter w = new BinaryWriter(m);
		// The header is four ints: 12, which matches the body's 4 + 8 bytes, then the magic, the
		// reply code and 0. That makes 16 header bytes and 28 in all.
		w.Write(12); w.Write(RankServer.Magic); w.Write(RankServer.RegistUser + RankServer.ReplyOffset); w.Write(0);
		// The id is written as an 8-byte long.
		w.Write(1); w.Write(id);
		return m.ToArray();
	}

	/// <summary>A server in the rank server's place that takes one request and answers it in these pieces, 0.1 s apart;
	/// then it holds the line until the game closes it, or closes it itself.</summary>
	static void Answer(bool hold, params byte[][] pieces)
	{
		TcpListener listener = new TcpListener(RankServer.Address, RankServer.DefaultPort);
		listener.Start();
		new Thread(() =>
		{
			using TcpClient client = listener.AcceptTcpClient();
			// Only the first connection is served.
			listener.Stop();
			NetworkStream stream = client.GetStream();
			byte[] request = new byte[128];
			// The request's content is not checked, only that some of it arrived.
			stream.ReadAtLeast(request, 1);
			foreach (byte[] piece in pieces) { Thread.Sleep(100); stream.Write(piece); }
			// Without hold, the using block closes the client right after the last piece.
			try { while (hold && stream.Read(request) > 0) { } } catch (IOException) { }
		}) { IsBackground = true }.Start();
	}

	[Fact]
	public void A_server_id_past_32_bits_is_saved_whole()
	{
		// 5000000000 is above int.MaxValue, 2147483647.
		Answer(true, RegistReply(5000000000));
		Boot();
		TypeNickname("Kim");
		Assert.True(Scene.StepUntil(() => SaveLoad.instance.userId != 0));
		Assert.Equal(5000000000, SaveLoad.instance.userId);
	}

	[Fact]
	public void A_reply_whose_header_comes_in_two_pieces_is_read()
	{
		byte[] reply = RegistReply(7);
		// Splitting at byte 10 cuts inside the 16-byte header.
		Answer(true, reply[..10], reply[10..]);
		Boot();
		TypeNickname("Kim");
		Assert.True(Scene.StepUntil(() => SaveLoad.instance.userId == 7));
	}

	[Fact]
	public void A_close_in_the_middle_of_a_reply_is_reported()
	{
		// 20 bytes are the header plus the yes, with the id cut off.
		Answer(false, RegistReply(7)[..20]);
		Boot();
		TypeNickname("Kim");
		Assert.True(Scene.StepUntil(() => EventObj.Instance.IsConnected()));
		Assert.True(Scene.StepUntil(() => !EventObj.Instance.IsConnected()));
	}

	[Fact]
	public void Main_menu_shows_level_then_world_rankings_from_the_server()
	{
		// Users u0 to u3 get scores 0, 100, 200 and 300 and levels 1 to 4.
		for (int i = 0; i < 4; i++) Server.AddUser("u" + i, score: 100 * i, level: 1 + i);
		ToMainMenu();

		// The panel shows the level list from its third record on.
		Assert.Equal(new[] { 4, 3, 2, 1 }, BaseGame.mLevelRankInfo.Take(4).Select(r => r.miLevel));
		// Names arrive padded with '\0', and the third record, level 2, belongs to u1.
		Assert.Equal("u1", Find("rankList0").GetComponent<Rank_script>().username.text.TrimEnd('\0'));
		Assert.Equal(3, GameObject.Find("02_rank_grid").transform.childCount);

		Click("01_main_ranking_total");
		Assert.True(Scene.StepUntil(() => BaseGame.rank_panel.isLoaded));
		Engine.Step();
		Rank_script top = Find("rankList0").GetComponent<Rank_script>();
		Assert.Equal("u3", top.username.text.TrimEnd('\0'));
		Assert.Equal("300", top.userscore.text);
		Assert.Equal("ranking_text_1", top.userrank.spriteName);
		Assert.Equal(5, GameObject.Find("02_rank_grid").transform.childCount);
		Assert.Equal("Tester", Find("myRanking").GetComponent<Rank_script>().username.text);
		// The level and world loads opened two connections in all.
		Assert.Equal(2, Server.ConnectionCount);
	}

	[Fact]
	public void Rankings_load_again_after_the_server_closed_an_idle_line()
	{
		ToMainMenu();
		bool connected = false;
		EventObj.Instance.onConnect = () => connected = true;
		EventObj.Instance.Connect();
		Assert.True(Scene.StepUntil(() => connected));
		// Stopping the server drops the idle line, so the next ranking load must open a third
		// connection.
		Server.Stop();
		Assert.True(Scene.StepUntil(() => !EventObj.Instance.IsConnected()));
		Server.Start();

		Click("01_main_ranking_total");
		Assert.True(Scene.StepUntil(() => BaseGame.rank_panel.isLoaded));
		Assert.Equal(3, Server.ConnectionCount);
	}
}
