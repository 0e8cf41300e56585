// Stand-in for iTween (the tweening library, one iTween component per running tween) and its
// iTweenExtensions add-on (GameObject.MoveTo/ScaleTo and the global EaseType/LoopType).
// Values move over their time on game time (Time.deltaTime), then the end value is set exactly and
// oncomplete is sent. Every ease type eases linearly here.
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Each launch adds one component that keeps the arguments with lowercased keys and waits out its
/// delay in Update. Begin then reads the start value from the transform or the fade renderer and
/// the end value from the arguments. Apply sets the value for the fraction of time passed each
/// frame.
/// </summary>
public class iTween : MonoBehaviour
{
	public enum EaseType { linear, spring, easeInQuad, easeInOutExpo, easeInOutBounce }
	public enum LoopType { none, loop, pingPong }

	Hashtable args;
	string type, method;
	float time, delay, elapsed;
	LoopType loopType;
	bool isLocal, running, done;
	Vector3 from, to;
	Vector3[] path;

	public static Hashtable Hash(params object[] args)
	{
		if (args.Length % 2 != 0)
		{
			Debug.LogError("Tween Error: Hash requires an even number of arguments!");
			return null;
		}
		Hashtable h = new Hashtable(args.Length / 2);
		for (int i = 0; i < args.Length; i += 2) h.Add(args[i], args[i + 1]);
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "move", "to"); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, "rotate", "to"); }
	public static void RotateAdd(GameObject target, Hashtable args) { Launch(target, args, "rotate", "add"); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, "scale", "to"); }
	public static void PunchScale(GameObject target, Vector3 amount, float time) { Launch(target, Hash("amount", amount, "time", time), "punch", "scale"); }

	// The fade overlay is an object with a renderer whose colour alpha is the fade amount.
	public static GameObject CameraFadeAdd()
	{
		if (GameObject.Find("iTween Camera Fade") != null) return null;
		GameObject fade = new GameObject("iTween Camera Fade");
		fade.AddComponent<MeshRenderer>().material.color = new Color(0, 0, 0, 0);
		return fade;
	}

	public static void CameraFadeTo(float amount, float time)
	{
		GameObject fade = GameObject.Find("iTween Camera Fade");
		if (fade != null) Launch(fade, Hash("amount", amount, "time", time), "color", "fade");
	}

	public static void Stop(GameObject target)
	{
		foreach (iTween t in target.GetComponents<iTween>()) t.Dispose();
	}

	static void Launch(GameObject target, Hashtable args, string type, string method)
	{
		Hashtable clean = new Hashtable();
		foreach (DictionaryEntry e in args) clean[((string)e.Key).ToLowerInvariant()] = e.Value;
		iTween t = target.AddComponent<iTween>();
		t.args = clean;
		t.type = type;
		t.method = method;
		// The keys read are time, delay, islocal, looptype, oncomplete and the keys of each kind;
		// iTween's speed, ignoretimescale, onstart and onupdate have no effect in this stub.
		t.time = clean.Contains("time") ? Convert.ToSingle(clean["time"]) : 1;
		t.delay = clean.Contains("delay") ? Convert.ToSingle(clean["delay"]) : 0;
		t.isLocal = clean.Contains("islocal") && (bool)clean["islocal"];
		object loop = clean["looptype"];
		t.loopType = loop is string s ? (LoopType)Enum.Parse(typeof(LoopType), s, true) : loop == null ? LoopType.none : (LoopType)loop;
	}

	void Update()
	{
		if (done) return;
		elapsed += Time.deltaTime;
		if (!running)
		{
			if (elapsed < delay) return;
			elapsed -= delay;
			if (!Begin()) return;
		}
		float t = time > 0 ? elapsed / time : 1;
		if (loopType == LoopType.none && t >= 1)
		{
			Apply(1);
			Complete();
			return;
		}
		// A looping tween never completes here, so oncomplete is never sent, unlike iTween, which
		// sends it at the end of each loop.
		if (loopType == LoopType.loop) t -= Mathf.Floor(t);
		else if (loopType == LoopType.pingPong) { t %= 2; if (t > 1) t = 2 - t; }
		Apply(t);
	}

	// Like iTween, a tween that starts replaces a running one of the same kind on the object,
	// unless that one was started with the same arguments, in which case the new one gives way.
	bool Begin()
	{
		foreach (iTween other in gameObject.GetComponents<iTween>())
		{
			if (other == this || !other.running || other.done || other.type != type) continue;
			if (Same(other.args, args)) { Dispose(); return false; }
			other.Dispose();
		}
		running = true;
		switch (type)
		{
			case "move":
				from = isLocal ? transform.localPosition : transform.position;
				if (args["path"] is Vector3[] p)
				{
					path = new Vector3[p.Length + 1];
					path[0] = from;
					p.CopyTo(path, 1);
					to = p[p.Length - 1];
				}
				else to = args["position"] is Vector3 pos ? pos : Axes(from);
				break;
			case "rotate":
				from = isLocal || method == "add" ? transform.localEulerAngles : transform.eulerAngles;
				to = method == "add" ? from + Axes(Vector3.zero) : Axes(from);
				break;
			case "scale":
				from = transform.localScale;
				to = args["scale"] is Vector3 sc ? sc : Axes(from);
				break;
			case "punch":
				from = transform.localScale;
				to = (Vector3)args["amount"];
				break;
			case "color":
				from = new Vector3(renderer.material.color.a, 0, 0);
				to = new Vector3(Convert.ToSingle(args["amount"]), 0, 0);
				break;
		}
		return true;
	}

	Vector3 Axes(Vector3 v)
	{
		if (args.Contains("x")) v.x = Convert.ToSingle(args["x"]);
		if (args.Contains("y")) v.y = Convert.ToSingle(args["y"]);
		if (args.Contains("z")) v.z = Convert.ToSingle(args["z"]);
		return v;
	}

	void Apply(float t)
	{
		switch (type)
		{
			case "move":
				Vector3 p = to;
				if (path != null && t < 1)
				{
					// Straight segments with equal time each, where iTween follows a curved spline
					// through the points.
					float s = t * (path.Length - 1);
					int i = (int)s;
					p = path[i] + (path[i + 1] - path[i]) * (s - i);
				}
				else if (path == null && t < 1) p = from + (to - from) * t;
				if (isLocal) transform.localPosition = p;
				else transform.position = p;
				break;
			case "rotate":
				Vector3 e = to;
				if (t < 1)
					e = method == "add" ? from + (to - from) * t
						: new Vector3(Angle(from.x, to.x, t), Angle(from.y, to.y, t), Angle(from.z, to.z, t));
				if (isLocal || method == "add") transform.localEulerAngles = e;
				else transform.eulerAngles = e;
				break;
			case "scale":
				transform.localScale = t < 1 ? from + (to - from) * t : to;
				break;
			case "punch":
				// One swell by the amount and back, ending on the starting scale.
				transform.localScale = t < 1 ? from + to * Mathf.Sin(t * Mathf.PI) : from;
				break;
			case "color":
				Color c = renderer.material.color;
				c.a = t < 1 ? from.x + (to.x - from.x) * t : to.x;
				renderer.material.color = c;
				break;
		}
	}

	// Turns the short way round, as iTween does for RotateTo.
	static float Angle(float a, float b, float t)
	{
		float d = (b - a) % 360;
		if (d > 180) d -= 360;
		if (d < -180) d += 360;
		return a + d * t;
	}

	void Complete()
	{
		done = true;
		running = false;
		string callback = args["oncomplete"] as string;
		if (!string.IsNullOrEmpty(callback))
		{
			GameObject target = args.Contains("oncompletetarget") ? (GameObject)args["oncompletetarget"] : gameObject;
			if (target != null) target.SendMessage(callback, args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
		}
		Destroy(this);
	}

	void Dispose()
	{
		done = true;
		running = false;
		Destroy(this);
	}

	static bool Same(Hashtable a, Hashtable b)
	{
		if (a.Count != b.Count) return false;
		foreach (DictionaryEntry e in a)
			if (!b.Contains(e.Key) || !Equals(e.Value, b[e.Key])) return false;
		return true;
	}
}

public enum EaseType { linear, easeInOutBounce }
public enum LoopType { none, loop, pingPong }

public static class iTweenExtensions
{
	public static void MoveTo(this GameObject go, Vector3 position, float time, float delay, EaseType easeType, LoopType loopType = LoopType.none)
	{
		iTween.MoveTo(go, iTween.Hash("position", position, "islocal", true, "time", time, "delay", delay, "easetype", easeType.ToString(), "looptype", loopType.ToString()));
	}

	public static void ScaleTo(this GameObject go, Vector3 scale, float time, float delay, EaseType easeType, LoopType loopType = LoopType.none)
	{
		iTween.ScaleTo(go, iTween.Hash("scale", scale, "time", time, "delay", delay, "easetype", easeType.ToString(), "looptype", loopType.ToString()));
	}
}
