using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the game's tests: each test starts as a fresh install of the program (engine reset, the
/// game's static state back to its start values, PlayerPrefs in a new temporary folder), with the
/// main scene loaded and, where asked, the rank server stand-in on this machine.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "brick_test_" + Guid.NewGuid().ToString("N"));
	RankServer mServer;

	protected GameTest()
	{
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", SaveFolder);
		if (Environment.GetEnvironmentVariable("RANK_SERVER_HOST") == null) Environment.SetEnvironmentVariable("RANK_SERVER_HOST", "127.0.0.1");
		Restart();
	}

	/// <summary>The rank server stand-in, started on first use.</summary>
	protected RankServer Server
	{
		get
		{
			if (mServer == null) { mServer = new RankServer(); mServer.Start(); }
			return mServer;
		}
	}

	/// <summary>A restart of the program: what was saved to PlayerPrefs stays, everything else starts anew.</summary>
	protected void Restart()
	{
		Engine.Echo = false;
		foreach (Type t in typeof(GameManager).Assembly.GetTypes())
		{
			if (t.ContainsGenericParameters || t.IsEnum || t.IsInterface) continue;
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
			if (t.TypeInitializer == null) continue;
			// Reflection does not run a type initializer twice; a call from IL does.
			DynamicMethod cctor = new DynamicMethod("cctor", null, Type.EmptyTypes, t.Module, true);
			ILGenerator il = cctor.GetILGenerator();
			il.Emit(OpCodes.Call, t.TypeInitializer);
			il.Emit(OpCodes.Ret);
			cctor.Invoke(null, null);
		}
		PlayerPrefs.Reload();
		Scene.Load();
	}

	/// <summary>Boots to the title; a saved user id skips the nickname panel.</summary>
	protected void Boot()
	{
		Scene.Run(1.5f);
	}

	/// <summary>A registered player (id 1 on the server) tapping the title through to the main menu.</summary>
	protected void ToMainMenu()
	{
		SaveLoad.instance.userId = Server.AddUser("Tester");
		SaveLoad.instance.nickname = "Tester";
		SaveLoad.instance.Save_Data();
		Boot();
		Click("00_title_back");
		Assert.True(Scene.StepUntil(() => BaseGame.rank_panel != null && BaseGame.rank_panel.isLoaded));
	}

	protected static GameObject Find(string name)
	{
		GameObject go = GameObject.Find(name);
		Assert.True(go != null, name + " is not in the scene");
		return go;
	}

	/// <summary>A tap on a tk2d button, or on an NGUI button.</summary>
	protected static void Click(string name)
	{
		Assert.True(Commands.Tap(Find(name)), name + " has no button");
	}

	protected static string Text(string name)
	{
		GameObject go = Find(name);
		return go.GetComponent<tk2dTextMesh>()?.text ?? go.GetComponent<UILabel>().text;
	}

	protected static string Sprite(string name)
	{
		GameObject go = Find(name);
		return go.GetComponent<tk2dBaseSprite>()?.CurrentSpriteName ?? go.GetComponent<UISprite>().spriteName;
	}

	/// <summary>Every test also checks that no script threw: the engine logs exceptions and goes on, as Unity does.</summary>
	public virtual void Dispose()
	{
		string thrown;
		lock (Engine.Log) thrown = Engine.Log.Find(l => l.StartsWith("Exception: "));
		mServer?.Dispose();
		Engine.Reset();
		try { Directory.Delete(SaveFolder, true); } catch (IOException) { }
		Assert.Null(thrown);
	}
}
