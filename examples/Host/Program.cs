// The start: does Unity's part and no more. It loads the main scene (GameManager and the objects the
// scripts find before any prefab), steps frames, plays a first-run player who registers a nickname,
// taps the title and waits for the main menu and its rankings, printing what each screen shows.
using System;
using UnityEngine;

static class Program
{
	static int Main(string[] args)
	{
		string nickname = args.Length > 0 ? args[0] : "Player1";
		Scene.Load();
		Scene.Run(1.5f);
		Console.WriteLine("== Title\n" + Scene.Show(GameObject.FindWithTag("TITLE_PANEL")));

		GameObject input = GameObject.Find("idIputPanel");
		if (input != null)
		{
			Console.WriteLine("== First run: nickname " + nickname);
			Engine.Step();
			GameObject.Find("LABEL_TEST").GetComponent<UILabel>().text = nickname;
			Engine.Step();
			GameObject.Find("input_confirm").GetComponent<tk2dButton>().Click();
			if (!Scene.StepUntil(() => SaveLoad.instance.userId != 0))
			{
				Console.WriteLine("The rank server did not answer: " + Scene.Show(GameObject.Find("network_alert")));
				return 1;
			}
			Console.WriteLine("Registered as user " + SaveLoad.instance.userId);
		}
		else
			Console.WriteLine("== Saved progress: user " + SaveLoad.instance.userId + " " + SaveLoad.instance.nickname);

		GameObject.Find("00_title_back").GetComponent<tk2dButton>().Click();
		if (!Scene.StepUntil(() => BaseGame.rank_panel != null && BaseGame.rank_panel.isLoaded))
		{
			Console.WriteLine("The rankings did not load.");
			return 1;
		}
		Engine.Step();
		Console.WriteLine("== Top bar\n" + Scene.Show(GameObject.FindWithTag("ITEM_TABLE")));
		Console.WriteLine("== Main menu\n" + Scene.Show(GameObject.Find("002_Main_Panel(Clone)")));
		GameObject help = GameObject.FindWithTag("HELP_PANEL");
		if (help != null && help.transform.position.x < 500) Console.WriteLine("== Help\n" + Scene.Show(help));
		return 0;
	}
}
