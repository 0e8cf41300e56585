// The host's part of Unity's scene data: the build's scenes (splash, logo, main scene) and every
// prefab that the scripts load (the menus' here, the popups' in MenuPrefabs, the shops' in
// ShopPrefabs, the round's in GamePrefabs), each made of only the components and named children
// that its scripts look up. No art: sprites and labels start blank.
using System;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Scene
{
	public static GameObject GameController;

	/// <summary>A named object at the origin of parent, with the given components.</summary>
	public static GameObject N(GameObject parent, string name, params Type[] types)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.localPosition = Vector3.zero;
		foreach (Type t in types) go.AddComponent(t);
		return go;
	}

	/// <summary>Named objects holding one component each.</summary>
	public static void Many(GameObject parent, Type type, params string[] names)
	{
		foreach (string name in names) N(parent, name, type);
	}

	/// <summary>A sprite with a tk2d button that sends message to target.</summary>
	public static tk2dButton Button(GameObject parent, string name, GameObject target, string message)
	{
		tk2dButton b = N(parent, name, typeof(tk2dSprite), typeof(tk2dButton)).GetComponent<tk2dButton>();
		b.targetObject = target;
		b.messageName = message;
		return b;
	}

	/// <summary>A prefab: built as data, handed to Resources under path.</summary>
	public static GameObject Prefab(string path, string tag, params Type[] types)
	{
		GameObject go = N(null, path.Substring(path.LastIndexOf('/') + 1), types);
		if (tag != null) go.tag = tag;
		Resources.Add(path, go);
		return go;
	}

	/// <summary>Resets the engine, hands it every prefab and the build's scenes, and loads the scene of that index (the main scene unless told).</summary>
	public static void Load(int level = 2)
	{
		Engine.Reset();
		Engine.BuildingPrefabs = true;
		TitlePanel();
		InputIdPanel();
		TopPanel();
		MainPanel();
		HelpPanel();
		MenuPrefabs.Build();
		GamePrefabs.All();
		Engine.BuildingPrefabs = false;
		Engine.Scenes = new Func<GameObject[]>[]
		{
			() => new[] { N(null, "splash", typeof(ralratia_splash_script)) },
			() => new[] { N(null, "logo", typeof(lormelin_slash_script)) },
			MainScene,
		};
		Engine.LoadScene(level);
	}

	/// <summary>The main scene's root objects: GameManager and the objects the scripts find before any prefab.</summary>
	static GameObject[] MainScene()
	{
		GameController = N(null, "GameController", typeof(GameManager));
		GameController.tag = "GameController";
		GameObject native = N(null, "nativeManager", typeof(_nativeManager));
		GameObject sound = N(null, "Sound", typeof(AudioSource), typeof(cm_sound));
		cm_sound cm = sound.GetComponent<cm_sound>();
		cm.audio_effect = new AudioSource[4];
		cm.audio_music = N(sound, "music", typeof(AudioSource)).GetComponent<AudioSource>();
		cm.audio_music2 = N(sound, "music2", typeof(AudioSource)).GetComponent<AudioSource>();
		cm.audio_loop = N(sound, "loop", typeof(AudioSource)).GetComponent<AudioSource>();
		cm.audio_oneshot = N(sound, "oneshot", typeof(AudioSource)).GetComponent<AudioSource>();
		return new[] { GameController, native, sound, NetworkAlert() };
	}

	static GameObject NetworkAlert()
	{
		GameObject alert = N(null, "network_alert", typeof(_networkConnect));
		_networkConnect nc = alert.GetComponent<_networkConnect>();
		nc.connectObj = N(alert, "connect_box");
		nc.connectObjBg = N(alert, "connect_bg");
		nc.loading = N(alert, "connect_loading");
		N(nc.connectObj, "connect_text", typeof(tk2dTextMesh));
		N(nc.connectObj, "connect_text2", typeof(tk2dTextMesh));
		nc.btnNo = Button(nc.connectObj, "connect_no", alert, "btnClickNo").gameObject;
		nc.btnYes = Button(nc.connectObj, "connect_yes", alert, "btnClickYes").gameObject;
		nc.connectObj.transform.localPosition = nc.connectObjBg.transform.localPosition = nc.loading.transform.localPosition = new Vector3(1000, 0, 0);
		return alert;
	}

	static void TitlePanel()
	{
		GameObject p = Prefab("prefabs/001_Title_Panel", "TITLE_PANEL", typeof(title_script));
		title_script t = p.GetComponent<title_script>();
		t.day_blackBg = N(p, "day_blackBg");
		t.lormelinLogo = N(p, "lormelinLogo");
		Many(p, typeof(tk2dSprite), "10_cloud", "11_cloud", "12_cloud", "13_cloud", "14_cloud");
		Button(p, "00_title_back", p, "Start_Login");
		N(p, "01_night_obj");
	}

	static void InputIdPanel()
	{
		GameObject p = Prefab("prefabs/00_inputId_Panel", "ID_INPUT_PANEL", typeof(gameIdInput));
		N(p, "LABEL_TEST", typeof(UILabel));
		Button(p, "input_confirm", p, "nameToshort");
	}

	static void TopPanel()
	{
		GameObject p = Prefab("prefabs/100_Top_Panel", "ITEM_TABLE", typeof(menu_top));
		Button(p, "00_top_ruby_button", null, "Set_Ruby");
		Button(p, "01_top_gold_button", null, "Set_Gold");
		Many(p, typeof(tk2dTextMesh), "01_top_gold_text", "01_top_ruby_text", "01_top_level_text", "01_top_level_value");
		N(p, "02_top_gauge", typeof(UISlider));
	}

	static void MainPanel()
	{
		GameObject p = Prefab("Prefabs/002_Main_Panel", "GAME_MAIN", typeof(menu_main));
		Many(p, typeof(tk2dTextMesh), "00_main_message_text", "11_main_paddletime_text", "08_main_treasure_point", "main_treasureCount",
			"11_main_item_text", "20_main_paddle_count");
		Many(p, typeof(tk2dSprite), "00_main_message_box", "01_main_chr_img", "07_main_pet_img", "0_main_paddle", "1_main_paddle",
			"2_main_paddle", "3_main_paddle", "4_main_paddle");
		N(p, "08_main_treasure_progress", typeof(UISlider));
		N(p, "09_main_login").transform.localPosition = new Vector3(1000, 0, 0);
		Button(p, "21_main_option", null, "Set_Option");
		Button(p, "08_main_treasure", null, "Set_Treasure");
		Button(p, "10_main_paddlebutton", null, "Show_Pad");
		Button(p, "22_main_invite", null, "Set_Invite");
		Button(p, "01_main_chr_select", null, "Set_Chracter");
		Button(p, "07_main_pet_select", null, "Set_Pet");
		Button(p, "20_main_start", null, "Set_GameItem");

		GameObject rank = N(p, "01_main_ranking", typeof(Rank_panel));
		Rank_panel rp = rank.GetComponent<Rank_panel>();
		p.GetComponent<menu_main>().rankPannel = rp;
		rp.loading = N(rank, "rank_loading");
		Button(rank, "01_main_ranking_level", rank, "setLevelRank");
		Button(rank, "01_main_ranking_total", rank, "setWorldRank");
		GameObject list = N(rank, "02_main_rank_list", typeof(UIDraggablePanel));
		N(list, "02_rank_grid");
		rp.rank_prefabs = RankRow(null, "rank_row");
		RankRow(rank, "myRanking");
	}

	/// <summary>One row of the ranking list; made once as the panel's row prefab and once as the player's own row.</summary>
	static GameObject RankRow(GameObject parent, string name)
	{
		GameObject row = N(parent, name, typeof(Rank_script));
		Rank_script r = row.GetComponent<Rank_script>();
		r.userrank = N(row, "rank", typeof(UISprite)).GetComponent<UISprite>();
		r.userchar = N(row, "char", typeof(UISprite)).GetComponent<UISprite>();
		r.userpet = N(row, "pet", typeof(UISprite)).GetComponent<UISprite>();
		r.userlevel = N(row, "level", typeof(UILabel)).GetComponent<UILabel>();
		r.username = N(row, "name", typeof(UILabel)).GetComponent<UILabel>();
		r.userscore = N(row, "score", typeof(UILabel)).GetComponent<UILabel>();
		r.userRanking = N(row, "ranking", typeof(UILabel)).GetComponent<UILabel>();
		r.textureImg = N(row, "flag", typeof(UITexture)).GetComponent<UITexture>();
		N(row, "background", typeof(UISprite));
		N(row, "star");
		return row;
	}

	static void HelpPanel()
	{
		GameObject p = Prefab("prefabs/010_Help_Panel", "HELP_PANEL", typeof(menu_help));
		p.transform.localPosition = new Vector3(1000, 0, 0);
		GameObject item = N(p, "00_item_help_panel"), start = N(p, "01_start_help_panel"), howto = N(p, "02_howto_help_panel");
		foreach (GameObject g in new[] { item, start, howto }) g.transform.localPosition = new Vector3(1000, 0, 0);
		N(item, "01_help_img", typeof(tk2dSprite));
		Button(item, "00_item_help_close", p, "Hide_Help");
		Many(start, typeof(tk2dSprite), "00_help_page", "10_help_point", "11_help_point", "12_help_point");
		Button(start, "01_help_arrawleft", p, "Set_LeftArraw");
		Button(start, "02_help_arrawright", p, "Set_RightArrow");
		Button(start, "03_help_skip", p, "Set_Skip");
		Button(howto, "02_howto_close", p, "Hide_Help");
	}

	/// <summary>Steps frames of 1/60 s for the given game time.</summary>
	public static void Run(float seconds)
	{
		for (float t = 0; t < seconds; t += 1 / 60f) Engine.Step();
	}

	/// <summary>Steps frames until done() holds or the time is up; sockets answer on their own threads.</summary>
	public static bool StepUntil(Func<bool> done, float seconds = 10)
	{
		DateTime end = DateTime.Now.AddSeconds(seconds);
		while (!done())
		{
			if (DateTime.Now > end) return false;
			Engine.Step();
			System.Threading.Thread.Sleep(1);
		}
		return true;
	}

	/// <summary>What the screen under root shows: texts, sprite names and slider values of its active objects, and the clips of its sounds.</summary>
	public static string Show(GameObject root)
	{
		StringBuilder sb = new StringBuilder();
		foreach (Transform t in root.GetComponentsInChildren<Transform>())
		{
			GameObject g = t.gameObject;
			if (!OnScreen(g)) continue;
			string v = g.GetComponent<tk2dTextMesh>()?.text ?? g.GetComponent<UILabel>()?.text ?? g.GetComponent<UISprite>()?.spriteName
				?? g.GetComponent<tk2dBaseSprite>()?.CurrentSpriteName ?? g.GetComponent<UISlider>()?.sliderValue.ToString("0.00") ?? Sound(g.GetComponent<AudioSource>());
			if (!string.IsNullOrEmpty(v) && (g.GetComponent<Renderer>() == null || g.GetComponent<Renderer>().enabled)) sb.AppendLine("  " + g.name + ": " + v.Replace("\0", "").Trim());
		}
		return sb.ToString();
	}

	/// <summary>Whether the object is on the screen: hidden panels sit at x = 1000.</summary>
	public static bool OnScreen(GameObject g)
	{
		return Math.Abs(g.transform.position.x) < 500;
	}

	/// <summary>The clip a sound source plays (with its volume), else the last one it played once.</summary>
	static string Sound(AudioSource a)
	{
		if (a == null) return null;
		if (a.isPlaying) return "playing " + a.clip.name + " at volume " + a.volume.ToString("0.00");
		return a.Played.Count > 0 ? "played " + a.Played.Last().name : null;
	}
}
