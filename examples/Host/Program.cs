// The start: does Unity's part and no more. It loads the build's first scene (the splash, which leads
// through the logo to the main scene), steps frames until the title is shown and prints it, then
// reads the player's commands from standard input, one a line, until the input ends (Commands.cs).
using System;
using UnityEngine;

static class Program
{
	static int Main()
	{
		Scene.Load(0);
		if (!Scene.StepUntil(() => GameObject.FindWithTag("TITLE_PANEL") != null))
		{
			Console.WriteLine("The title did not load.");
			return 1;
		}
		Scene.Run(1.5f);
		Console.WriteLine("== Title\n" + Scene.Show(GameObject.FindWithTag("TITLE_PANEL")));

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (Console.IsInputRedirected) Console.WriteLine("> " + line);
			try { Console.Write(Commands.Run(line)); }
			catch (Exception e) when (e is FormatException || e is ArgumentException) { Console.WriteLine("Cannot read: " + line); }
		}
		return 0;
	}
}
