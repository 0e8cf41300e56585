// The player's input, typed on standard input one command a line: the host's part of Unity's input
// (taps, touches, the back key) and of its physics, which the engine stand-in does not simulate, so
// collisions come from hit and leave. The tests call the same code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Commands
{
	/// <summary>Runs one command; returns what it prints, or null.</summary>
	public static string Run(string line)
	{
		string[] w = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length < 2) return w.Length == 0 ? null : "Unknown command: " + line + "\n";
		string name = w[1], rest = w.Length > 2 ? w[2] : "";
		switch (w[0])
		{
			case "type":
				UILabel label = GameObject.Find(name)?.GetComponent<UILabel>();
				if (label == null) return "No input label " + name + " in the scene\n";
				label.text = rest;
				Engine.Step();
				return null;
			case "tap":
				GameObject button = rest.Length == 0 ? GameObject.Find(name) : OnScreen(name).ElementAtOrDefault(int.Parse(rest) - 1);
				if (button == null || !Scene.OnScreen(button) || !Tap(button)) return "No button " + name + " on the screen\n";
				Engine.Step();
				return null;
			case "touch":
				Touch(Enum.Parse<TouchPhase>(name, true), float.Parse(rest, CultureInfo.InvariantCulture));
				return null;
			case "key":
				Input.keys.Add(Enum.Parse<KeyCode>(name, true));
				Engine.Step();
				Input.keys.Clear();
				return null;
			case "hit":
			case "leave":
				Collider a = Colliders(name).FirstOrDefault();
				Collider b = a == null ? null : Colliders(rest).Where(c => c != a).OrderBy(c => Vector3.Distance(c.transform.position, a.transform.position)).FirstOrDefault();
				if (b == null) return "No " + (a == null ? name : rest) + " with a collider in the scene\n";
				Collide(a, b, w[0] == "hit");
				Engine.Step();
				return null;
			case "wait":
				Wait(float.Parse(name, CultureInfo.InvariantCulture));
				return null;
			case "show":
				GameObject shown = GameObject.Find(name);
				return shown == null ? name + " is not in the scene\n" : Scene.Show(shown);
			default:
				return "Unknown command: " + line + "\n";
		}
	}

	/// <summary>A tap on the object's tk2d button, else on its NGUI button; false when it has neither.</summary>
	public static bool Tap(GameObject go)
	{
		tk2dButton button = go.GetComponent<tk2dButton>();
		UIButtonMessage message = go.GetComponent<UIButtonMessage>();
		if (button != null) button.Click();
		else if (message != null) message.Click();
		else return false;
		return true;
	}

	/// <summary>The active objects of that name on the screen, from the top down.</summary>
	static IEnumerable<GameObject> OnScreen(string name)
	{
		return Object.FindObjectsOfType(typeof(Transform)).Select(t => ((Transform)t).gameObject).Where(g => g.name == name && Scene.OnScreen(g)).OrderByDescending(g => g.transform.position.y);
	}

	/// <summary>One frame with a finger on the screen at x.</summary>
	public static void Touch(TouchPhase phase, float x)
	{
		Input.touches.Add(new Touch { phase = phase, position = new Vector2(x, Screen.height / 2) });
		Engine.Step();
		Input.touches.Clear();
	}

	/// <summary>The active objects of that name whose collider is enabled.</summary>
	static IEnumerable<Collider> Colliders(string name)
	{
		return Object.FindObjectsOfType(typeof(Collider)).Cast<Collider>().Where(c => c.enabled && c.name == name);
	}

	/// <summary>
	/// A collision of a and b (enter, or exit), raised on both as physics would: the trigger messages
	/// where either collider is a trigger, else the collision messages, with one contact at a's position.
	/// </summary>
	public static void Collide(Collider a, Collider b, bool enter)
	{
		bool trigger = a.isTrigger || b.isTrigger;
		string message = (trigger ? "OnTrigger" : "OnCollision") + (enter ? "Enter" : "Exit");
		Vector3 point = a.transform.position;
		foreach ((Collider self, Collider other) in new[] { (a, b), (b, a) })
		{
			object arg = trigger ? other : new Collision { collider = other, contacts = new[] { new ContactPoint { point = point, thisCollider = self, otherCollider = other } } };
			self.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>Frames of 1/60 s for that game time, kept to real time so that the rank server's answers arrive meanwhile.</summary>
	public static void Wait(float seconds)
	{
		DateTime start = DateTime.Now;
		int frames = (int)Math.Round(seconds * 60);
		for (int i = 1; i <= frames; i++)
		{
			Engine.Step();
			TimeSpan ahead = start.AddSeconds(i / 60.0) - DateTime.Now;
			if (ahead > TimeSpan.Zero) Thread.Sleep(ahead);
		}
	}
}
