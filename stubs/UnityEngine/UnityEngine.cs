// Stand-in for the Unity engine (UnityEngine.dll): an object tree with names, tags and active flags,
// components, messages, stepped frames, coroutines, Invoke, Time, PlayerPrefs in a file, Resources
// from what the host hands in and from the Resources/ folder, scene loads from the host's table.
// No renderer, no physics, no sound output: renderers, sounds and bodies keep what they were told so
// a run can read it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool mDestroyed;
		public virtual string name { get; set; }

		static bool IsNull(Object o) { return (object)o == null || o.mDestroyed; }
		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o is Object ob ? this == ob : (o == null && IsNull(this)); }
		public override int GetHashCode() { return base.GetHashCode(); }
		/// <summary>
		/// ToString gives only the object's name here, while Unity's adds the type in brackets
		/// after the name.
		/// </summary>
		public override string ToString() { return name; }

		public static Object Instantiate(Object original)
		{
			GameObject go = original as GameObject ?? ((Component)original).gameObject;
			GameObject copy = Engine.Clone(go);
			return original is GameObject ? copy : copy.GetComponent(original.GetType());
		}
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object o = Instantiate(original);
			Transform t = o is GameObject g ? g.transform : ((Component)o).transform;
			t.position = position;
			t.rotation = rotation;
			return o;
		}
		public static void Destroy(Object obj) { if (!IsNull(obj)) Engine.sDestroyQueue.Add(obj); }
		public static void Destroy(Object obj, float t) { Engine.sTimers.Add(new Engine.Timer { at = Time.time + t, run = () => Destroy(obj) }); }
		public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) Engine.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object obj) { (obj as GameObject ?? ((Component)obj).gameObject).mKeepOnLoad = true; }
		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static Object[] FindObjectsOfType(Type type)
		{
			return Engine.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.mComponents.Where(c => !c.mDestroyed && type.IsInstanceOfType(c))).ToArray();
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	public class GameObject : Object
	{
		[NonSerialized] internal List<Component> mComponents = new List<Component>();
		[NonSerialized] internal bool mActiveSelf = true, mInScene, mAwoken, mKeepOnLoad;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			// Objects made while Engine.BuildingPrefabs is true stay outside the scene and are not
			// woken, whereas in Unity a new GameObject always joins the active scene.
			mInScene = !Engine.BuildingPrefabs;
			AddComponent<Transform>();
			Engine.sObjects.Add(this);
		}

		public Transform transform { get { return (Transform)mComponents[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return mActiveSelf; } }
		public bool activeInHierarchy { get { return mActiveSelf && (transform.parent == null ? mInScene : transform.parent.gameObject.activeInHierarchy); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public void SetActive(bool value)
		{
			if (mActiveSelf == value) return;
			bool was = activeInHierarchy;
			mActiveSelf = value;
			if (!was && activeInHierarchy) Engine.Activate(this);
			else if (was && !activeInHierarchy) Engine.Deactivate(this);
		}

		public T GetComponent<T>() where T : class { return GetComponent(typeof(T)) as T; }
		public Component GetComponent(Type type) { return mComponents.FirstOrDefault(c => !c.mDestroyed && type.IsInstanceOfType(c)); }
		public T[] GetComponents<T>() where T : class { return mComponents.Where(c => !c.mDestroyed).OfType<T>().ToArray(); }
		public T GetComponentInChildren<T>() where T : class { return GetComponentsInChildren<T>().FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>() where T : class { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : class
		{
			List<T> list = new List<T>();
			foreach (GameObject go in transform.Walk())
				if (includeInactive || go.activeInHierarchy) list.AddRange(go.GetComponents<T>());
			return list.ToArray();
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.mGameObject = this;
			mComponents.Add(c);
			if (c is MonoBehaviour mb) Engine.sBehaviours.Add(mb);
			if (mAwoken || (mInScene && activeInHierarchy)) Engine.Wake(c);
			return c;
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			if (activeInHierarchy)
				foreach (Component c in mComponents.ToArray())
					if (!c.mDestroyed && c is MonoBehaviour mb) received |= Engine.Call(mb, methodName, value, true);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				// The leading slash is only trimmed, so the first part of "/a/b" may match any
				// active object in the scene named a, while in Unity a leading slash limits that
				// first name to root objects.
				string[] parts = name.TrimStart('/').Split('/');
				GameObject root = Find(parts[0]);
				Transform t = root == null ? null : root.transform.Find(string.Join("/", parts.Skip(1)));
				return t != null && t.gameObject.activeInHierarchy ? t.gameObject : null;
			}
			return Engine.SceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		/// <summary>
		/// An undefined tag simply gives null here, whereas Unity throws for a tag that is not in
		/// its tag list.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) { return Engine.SceneObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy); }
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject mGameObject;
		public GameObject gameObject { get { return mGameObject; } }
		public Transform transform { get { return mGameObject.transform; } }
		public override string name { get { return mGameObject.name; } set { mGameObject.name = value; } }
		public string tag { get { return mGameObject.tag; } set { mGameObject.tag = value; } }
		public Renderer renderer { get { return mGameObject.renderer; } }
		public Collider collider { get { return mGameObject.collider; } }
		public Rigidbody rigidbody { get { return mGameObject.rigidbody; } }
		public AudioSource audio { get { return mGameObject.audio; } }
		public T GetComponent<T>() where T : class { return mGameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return mGameObject.GetComponent(type); }
		public T GetComponentInChildren<T>() where T : class { return mGameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() where T : class { return mGameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : class { return mGameObject.GetComponentsInChildren<T>(includeInactive); }
		public void SendMessage(string methodName) { mGameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { mGameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { mGameObject.SendMessage(methodName, value, options); }
	}

	public class Behaviour : Component
	{
		bool mEnabled = true;
		public bool enabled
		{
			get { return mEnabled; }
			set
			{
				if (mEnabled == value) return;
				mEnabled = value;
				if (this is MonoBehaviour mb && mGameObject.activeInHierarchy && mb.mAwoken) Engine.Call(mb, value ? "OnEnable" : "OnDisable", null, false);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool mAwoken, mStarted;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine co = new Coroutine { routine = routine, owner = this };
			Engine.sCoroutines.Add(co);
			// The routine runs up to its first yield even on an inactive object, and Ready drops
			// it on the next Step; Unity instead refuses to start a coroutine on an inactive
			// object and logs an error.
			Engine.Resume(co);
			return co;
		}
		public void Invoke(string methodName, float time)
		{
			Engine.sTimers.Add(new Engine.Timer { at = Time.time + time, owner = this, run = () => Engine.Call(this, methodName, null, false) });
		}
	}

	public class Coroutine : YieldInstruction
	{
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal object waitFor;
	}
	public class YieldInstruction { }
	public class WaitForSeconds : YieldInstruction
	{
		internal float mSeconds;
		public WaitForSeconds(float seconds) { mSeconds = seconds; }
	}
	public class AsyncOperation : YieldInstruction
	{
		internal int level;
		public bool isDone { get; internal set; }
	}

	/// <summary>
	/// The host's side of the engine: steps frames, holds the scene, and records what has no screen here.
	/// </summary>
	public static class Engine
	{
		internal class Timer { public float at; public MonoBehaviour owner; public Action run; }

		internal static List<GameObject> sObjects = new List<GameObject>();
		internal static List<MonoBehaviour> sBehaviours = new List<MonoBehaviour>();
		internal static List<Coroutine> sCoroutines = new List<Coroutine>();
		internal static List<Timer> sTimers = new List<Timer>();
		internal static List<Object> sDestroyQueue = new List<Object>();
		static List<Action> sPosted = new List<Action>();

		/// <summary>While true, new GameObjects are prefab data: outside the scene, not woken.</summary>
		public static bool BuildingPrefabs;
		/// <summary>What the game logged, in order.</summary>
		public static List<string> Log = new List<string>();
		/// <summary>Scenes asked for by Application.LoadLevel/LoadLevelAsync.</summary>
		public static List<int> LoadedLevels = new List<int>();
		/// <summary>The build's scenes, handed in by the host: each builds its root objects as data.</summary>
		public static Func<GameObject[]>[] Scenes = new Func<GameObject[]>[0];
		internal static AsyncOperation sLevelLoad;
		/// <summary>URLs given to Application.OpenURL.</summary>
		public static List<string> OpenedURLs = new List<string>();
		public static int Vibrations;
		public static int FrameCount;
		/// <summary>Whether the game's log is written to the console as well.</summary>
		public static bool Echo = true;

		/// <summary>Queues an action to run on the main thread at the start of the next frame.</summary>
		public static void Post(Action action) { lock (sPosted) sPosted.Add(action); }

		/// <summary>Runs one frame of dt seconds (scaled by Time.timeScale).</summary>
		public static void Step(float dt = 1 / 60f)
		{
			FrameCount++;
			Time.unscaledDeltaTime = dt;
			Time.deltaTime = dt * Time.timeScale;
			Time.time += Time.deltaTime;
			Action[] posted;
			lock (sPosted) { posted = sPosted.ToArray(); sPosted.Clear(); }
			foreach (Action a in posted) a();

			MonoBehaviour[] list = sBehaviours.ToArray();
			foreach (MonoBehaviour mb in list)
				if (Live(mb) && !mb.mStarted) { mb.mStarted = true; Call(mb, "Start", null, false); }
			// FixedUpdate runs exactly once per Step, after Start and before Update, whatever dt
			// is; Unity runs it zero or more times per frame on a fixed timestep.
			foreach (MonoBehaviour mb in list) if (Live(mb) && mb.mStarted) Call(mb, "FixedUpdate", null, false);
			foreach (MonoBehaviour mb in list) if (Live(mb) && mb.mStarted) Call(mb, "Update", null, false);
			foreach (Timer t in sTimers.Where(t => t.at <= Time.time).ToArray())
			{
				sTimers.Remove(t);
				if (t.owner == null || !t.owner.mDestroyed) t.run();
			}
			foreach (Coroutine co in sCoroutines.ToArray()) if (sCoroutines.Contains(co) && Ready(co)) Resume(co);
			foreach (MonoBehaviour mb in list) if (Live(mb) && mb.mStarted) Call(mb, "LateUpdate", null, false);
			FlushDestroyed();
			// As in Unity, a scene asked for during the frame is loaded at its end.
			if (sLevelLoad != null && !sLevelLoad.isDone)
			{
				LoadScene(sLevelLoad.level);
				sLevelLoad.isDone = true;
			}
		}

		/// <summary>Loads the build's scene of that index: the objects of the scene before are destroyed (but those kept by DontDestroyOnLoad), the new scene's are woken.</summary>
		public static void LoadScene(int index)
		{
			if (index < 0 || index >= Scenes.Length)
			{
				Debug.LogError("Scene " + index + " couldn't be loaded because it has not been added to the build settings");
				return;
			}
			foreach (GameObject root in SceneObjects().Where(g => g.transform.parent == null && !g.mKeepOnLoad).ToList()) DestroyNow(root);
			BuildingPrefabs = true;
			GameObject[] roots = Scenes[index]();
			BuildingPrefabs = false;
			Load(roots);
		}

		/// <summary>Loads objects built as data into the scene, as a scene load does: each is woken.</summary>
		public static void Load(params GameObject[] roots)
		{
			foreach (GameObject root in roots)
			{
				foreach (GameObject g in root.transform.Walk()) g.mInScene = true;
				if (root.activeInHierarchy) Activate(root);
			}
		}

		/// <summary>Empties the scene and the engine's state, for a new run.</summary>
		public static void Reset()
		{
			sObjects.Clear(); sBehaviours.Clear(); sCoroutines.Clear(); sTimers.Clear(); sDestroyQueue.Clear();
			lock (sPosted) sPosted.Clear();
			Log.Clear(); LoadedLevels.Clear(); OpenedURLs.Clear(); Vibrations = 0; FrameCount = 0;
			Scenes = new Func<GameObject[]>[0]; sLevelLoad = null;
			Time.time = 0; Time.timeScale = 1; Time.deltaTime = 0;
			Resources.sAssets.Clear();
			Input.touches.Clear(); Input.keys.Clear();
			BuildingPrefabs = false;
			AndroidJavaObject.StorePaid = false;
		}

		internal static IEnumerable<GameObject> SceneObjects() { return sObjects.Where(g => g.mInScene && !g.mDestroyed); }

		static bool Live(MonoBehaviour mb) { return !mb.mDestroyed && mb.enabled && mb.mAwoken && mb.gameObject.activeInHierarchy; }

		static bool Ready(Coroutine co)
		{
			if (co.owner.mDestroyed || !co.owner.gameObject.activeInHierarchy) { sCoroutines.Remove(co); return false; }
			switch (co.waitFor)
			{
				case float at: return at <= Time.time;
				case AsyncOperation op: return op.isDone;
				// A yielded Coroutine lands here, so the caller resumes on the next Step without
				// waiting for it, whereas in Unity yielding a started coroutine waits until that
				// coroutine finishes.
				default: return true;
			}
		}

		internal static void Resume(Coroutine co)
		{
			bool more;
			try { more = co.routine.MoveNext(); }
			catch (Exception e) { sCoroutines.Remove(co); Debug.LogException(e); return; }
			if (!more) { sCoroutines.Remove(co); return; }
			object y = co.routine.Current;
			co.waitFor = y is WaitForSeconds w ? Time.time + w.mSeconds : y;
		}

		internal static MethodInfo Find(MonoBehaviour mb, string name, object value)
		{
			MethodInfo best = null;
			for (Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (value == null ? ps.Length == 0 : ps.Length == 1 && ps[0].ParameterType.IsInstanceOfType(value)) return m;
					if (best == null && ps.Length <= 1) best = m;
				}
			return best;
		}

		/// <summary>Calls a method by name the way SendMessage does; true when the object has one.</summary>
		internal static bool Call(MonoBehaviour mb, string name, object value, bool message)
		{
			MethodInfo m = Find(mb, name, value);
			if (m == null) return false;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
			{
				if (value == null && !message) return false;
				if (value != null && !ps[0].ParameterType.IsInstanceOfType(value))
				{
					Debug.LogError("Failed to call function " + name + " of class " + mb.GetType().Name + ": wrong argument type " + value.GetType().Name);
					return true;
				}
				args = new[] { value ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
			}
			object r;
			// As in Unity, an exception in a script is logged and the frame goes on.
			try { r = m.Invoke(mb, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return true; }
			if (r is IEnumerator routine) mb.StartCoroutine(routine);
			return true;
		}

		internal static void Wake(Component c)
		{
			if (!(c is MonoBehaviour mb) || mb.mAwoken) return;
			mb.mAwoken = true;
			Call(mb, "Awake", null, false);
			if (mb.enabled && !mb.mDestroyed) Call(mb, "OnEnable", null, false);
		}

		internal static void Activate(GameObject go)
		{
			foreach (GameObject g in go.transform.Walk().Where(g => g.activeInHierarchy).ToList())
			{
				bool first = !g.mAwoken;
				g.mAwoken = true;
				foreach (Component c in g.mComponents.ToArray())
					if (c is MonoBehaviour mb && !mb.mDestroyed)
					{
						if (!mb.mAwoken) Wake(mb);
						else if (mb.enabled) Call(mb, "OnEnable", null, false);
					}
			}
		}

		internal static void Deactivate(GameObject go)
		{
			foreach (GameObject g in go.transform.Walk())
				foreach (Component c in g.mComponents.ToArray())
					if (c is MonoBehaviour mb && mb.mAwoken && mb.enabled) Call(mb, "OnDisable", null, false);
		}

		internal static void FlushDestroyed()
		{
			while (sDestroyQueue.Count > 0)
			{
				Object[] q = sDestroyQueue.ToArray();
				sDestroyQueue.Clear();
				foreach (Object o in q) if (!o.mDestroyed) DestroyNow(o);
			}
		}

		internal static void DestroyNow(Object o)
		{
			if (o is GameObject go)
			{
				foreach (GameObject g in go.transform.Walk().Reverse().ToList())
				{
					foreach (Component c in g.mComponents.ToArray())
						if (c is MonoBehaviour mb && mb.mAwoken)
						{
							if (mb.enabled && g.activeInHierarchy) Call(mb, "OnDisable", null, false);
							Call(mb, "OnDestroy", null, false);
						}
					foreach (Component c in g.mComponents) c.mDestroyed = true;
					g.mDestroyed = true;
					sObjects.Remove(g);
				}
				go.transform.SetParentRaw(null);
				sBehaviours.RemoveAll(b => b.mDestroyed);
				sCoroutines.RemoveAll(c => c.owner.mDestroyed);
				sTimers.RemoveAll(t => t.owner != null && t.owner.mDestroyed);
			}
			else if (o is Component comp)
			{
				if (comp is MonoBehaviour mb && mb.mAwoken) Call(mb, "OnDestroy", null, false);
				comp.mDestroyed = true;
				comp.gameObject.mComponents.Remove(comp);
				sBehaviours.Remove(comp as MonoBehaviour);
			}
			else o.mDestroyed = true;
		}

		/// <summary>Copies a hierarchy as Instantiate does, then wakes it.</summary>
		internal static GameObject Clone(GameObject src)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			bool building = BuildingPrefabs;
			BuildingPrefabs = true;
			GameObject copy = CopyTree(src, null, map);
			BuildingPrefabs = building;
			copy.name = src.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> p in map)
				if (p.Key is Component c && !(c is Transform)) CopyFields(c, (Component)p.Value, map);
			foreach (GameObject g in copy.transform.Walk()) g.mInScene = !building;
			if (!building && copy.activeInHierarchy) Activate(copy);
			return copy;
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject g = new GameObject(src.name) { tag = src.tag, mActiveSelf = src.mActiveSelf };
			map[src] = g;
			Transform st = src.transform, t = g.transform;
			map[st] = t;
			t.mLocalPosition = st.mLocalPosition; t.mLocalRotation = st.mLocalRotation; t.mLocalScale = st.mLocalScale;
			if (parent != null) t.SetParentRaw(parent);
			foreach (Component c in src.mComponents.Skip(1))
			{
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.mGameObject = g;
				g.mComponents.Add(n);
				if (n is MonoBehaviour mb) sBehaviours.Add(mb);
				map[c] = n;
			}
			foreach (Transform child in st.mChildren.ToArray()) CopyTree(child.gameObject, t, map);
			return g;
		}

		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			bool engine = src.GetType().Assembly == typeof(Object).Assembly;
			for (Type t = src.GetType(); t != null && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					bool isEngineField = f.DeclaringType.Assembly == typeof(Object).Assembly;
					if (!isEngineField && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					if (!(engine || isEngineField) && !Serializable(f.FieldType)) continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), map));
				}
		}

		static bool Serializable(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsSerializable || (t.IsValueType && t.Assembly == typeof(Object).Assembly);
		}

		static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			switch (v)
			{
				case Object o: return map.TryGetValue(o, out Object m) ? m : o;
				case Array a:
					Array na = (Array)a.Clone();
					for (int i = 0; i < na.Length; i++) if (na.Rank == 1) na.SetValue(CopyValue(na.GetValue(i), map), i);
					return na;
				case IList l when v.GetType().IsGenericType:
					IList nl = (IList)Activator.CreateInstance(v.GetType());
					foreach (object e in l) nl.Add(CopyValue(e, map));
					return nl;
				// Instances of [Serializable] classes come back as the same reference, so the
				// original and the clone share them; Unity serializes such fields by value, so
				// each clone gets its own copy.
				default: return v;
			}
		}
	}

	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform mParent;
		[NonSerialized] internal List<Transform> mChildren = new List<Transform>();
		internal Vector3 mLocalPosition = Vector3.zero, mLocalScale = Vector3.one;
		internal Quaternion mLocalRotation = Quaternion.identity;

		public Transform parent
		{
			get { return mParent; }
			set
			{
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				SetParentRaw(value);
				position = p; rotation = r;
				Vector3 ps = mParent == null ? Vector3.one : mParent.lossyScale;
				mLocalScale = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
			}
		}
		static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

		internal void SetParentRaw(Transform value)
		{
			bool was = gameObject.activeInHierarchy;
			if (mParent != null) mParent.mChildren.Remove(this);
			mParent = value;
			if (value != null)
			{
				value.mChildren.Add(this);
				if (gameObject.mInScene != value.gameObject.mInScene)
					foreach (GameObject g in Walk()) g.mInScene = value.gameObject.mInScene;
			}
			if (!gameObject.mDestroyed && !Engine.BuildingPrefabs)
			{
				if (!was && gameObject.activeInHierarchy) Engine.Activate(gameObject);
				else if (was && !gameObject.activeInHierarchy) Engine.Deactivate(gameObject);
			}
		}

		public int childCount { get { return mChildren.Count; } }
		public Transform GetChild(int index) { return mChildren[index]; }
		public IEnumerator GetEnumerator() { return mChildren.ToList().GetEnumerator(); }

		internal IEnumerable<GameObject> Walk()
		{
			yield return gameObject;
			foreach (Transform c in mChildren.ToArray())
				foreach (GameObject g in c.Walk()) yield return g;
		}

		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				t = t.mChildren.FirstOrDefault(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}
		public Transform FindChild(string name) { return Find(name); }

		public Vector3 localPosition { get { return mLocalPosition; } set { mLocalPosition = value; } }
		public Vector3 localScale { get { return mLocalScale; } set { mLocalScale = value; } }
		public Quaternion localRotation { get { return mLocalRotation; } set { mLocalRotation = value; } }
		public Vector3 lossyScale { get { return mParent == null ? mLocalScale : Vector3.Scale(mParent.lossyScale, mLocalScale); } }
		public Quaternion rotation
		{
			get { return mParent == null ? mLocalRotation : mParent.rotation * mLocalRotation; }
			set { mLocalRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
		}
		public Vector3 position
		{
			get { return mParent == null ? mLocalPosition : mParent.TransformPoint(mLocalPosition); }
			set { mLocalPosition = mParent == null ? value : mParent.InverseTransformPoint(value); }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return mLocalRotation.eulerAngles; } set { mLocalRotation = Quaternion.Euler(value); } }

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 d = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
			return new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
		}
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public Vector3(float x, float y) : this(x, y, 0) { }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
		public static float Magnitude(Vector3 v) { return v.magnitude; }
		public static Vector3 Normalize(Vector3 v) { return v.normalized; }
		public void Normalize() { this = normalized; }
		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
		public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return a * d; }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 1e-10f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
		public override bool Equals(object o) { return o is Vector3 v && this == v; }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2; }
		public override string ToString() { return "(" + x.ToString("F1") + ", " + y.ToString("F1") + ", " + z.ToString("F1") + ")"; }
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }
		public static float Distance(Vector2 a, Vector2 b) { return (a - b).magnitude; }
		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
		public static bool operator ==(Vector2 a, Vector2 b) { return (a - b).magnitude < 1e-5f; }
		public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
		public override bool Equals(object o) { return o is Vector2 v && this == v; }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() << 2; }
		public override string ToString() { return "(" + x.ToString("F1") + ", " + y.ToString("F1") + ")"; }
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }
		/// <summary>Rotation by z degrees around z, then x around x, then y around y, as Unity composes Euler angles.</summary>
		public static Quaternion Euler(float ex, float ey, float ez)
		{
			return Axis(0, 1, 0, ey) * Axis(1, 0, 0, ex) * Axis(0, 0, 1, ez);
		}
		public static Quaternion Euler(Vector3 e) { return Euler(e.x, e.y, e.z); }
		static Quaternion Axis(float ax, float ay, float az, float deg)
		{
			double h = deg * Math.PI / 360, s = Math.Sin(h);
			return new Quaternion((float)(ax * s), (float)(ay * s), (float)(az * s), (float)Math.Cos(h));
		}
		public static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }
		public Vector3 eulerAngles
		{
			get
			{
				double sx = 2 * (w * x - y * z);
				float ex = (float)(Math.Asin(Math.Max(-1, Math.Min(1, sx))) * 180 / Math.PI);
				float ey = (float)(Math.Atan2(2 * (w * y + x * z), 1 - 2 * (x * x + y * y)) * 180 / Math.PI);
				float ez = (float)(Math.Atan2(2 * (w * z + x * y), 1 - 2 * (x * x + z * z)) * 180 / Math.PI);
				return new Vector3(Wrap(ex), Wrap(ey), Wrap(ez));
			}
		}
		static float Wrap(float a) { a %= 360; return a < 0 ? a + 360 : a; }
		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}
		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
			return new Vector3(r.x, r.y, r.z);
		}
		public static bool operator ==(Quaternion a, Quaternion b) { return Math.Abs(a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w) > 0.999999f; }
		public static bool operator !=(Quaternion a, Quaternion b) { return !(a == b); }
		public override bool Equals(object o) { return o is Quaternion q && this == q; }
		public override int GetHashCode() { return x.GetHashCode() ^ w.GetHashCode(); }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color(float r, float g, float b) : this(r, g, b, 1) { }
		public static Color white { get { return new Color(1, 1, 1, 1); } }
		public static Color black { get { return new Color(0, 0, 0, 1); } }
		/// <summary>
		/// Colours compare exactly here, while Unity's == allows a tiny tolerance; ToString also
		/// prints the raw floats, where Unity rounds each channel to three decimals.
		/// </summary>
		public static bool operator ==(Color x, Color y) { return x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a; }
		public static bool operator !=(Color x, Color y) { return !(x == y); }
		public override bool Equals(object o) { return o is Color c && this == c; }
		public override int GetHashCode() { return r.GetHashCode() ^ g.GetHashCode() ^ b.GetHashCode() ^ a.GetHashCode(); }
		public override string ToString() { return "RGBA(" + r + ", " + g + ", " + b + ", " + a + ")"; }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public static float Abs(float f) { return Math.Abs(f); }
		public static int Abs(int i) { return Math.Abs(i); }
		public static float Min(float a, float b) { return Math.Min(a, b); }
		public static int Min(int a, int b) { return Math.Min(a, b); }
		public static float Max(float a, float b) { return Math.Max(a, b); }
		public static int Max(int a, int b) { return Math.Max(a, b); }
		public static float Sign(float f) { return f >= 0 ? 1 : -1; }
		public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
		public static int Clamp(int v, int min, int max) { return v < min ? min : v > max ? max : v; }
		public static float Clamp01(float v) { return Clamp(v, 0, 1); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Floor(float f) { return (float)Math.Floor(f); }
	}

	public static class Random
	{
		/// <summary>The engine's generator; a test may give it a seed.</summary>
		public static System.Random Source = new System.Random();
		public static int Range(int min, int max) { return max <= min ? min : Source.Next(min, max); }
		/// <summary>
		/// NextDouble never reaches 1, so max itself is never returned, while Unity's float Range
		/// includes max.
		/// </summary>
		public static float Range(float min, float max) { return min + (float)Source.NextDouble() * (max - min); }
	}

	public static class Debug
	{
		static void Write(string kind, object message)
		{
			string line = kind + (message == null ? "Null" : message.ToString());
			lock (Engine.Log) Engine.Log.Add(line);
			if (Engine.Echo) Console.WriteLine(line);
		}
		public static void Log(object message) { Write("", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogException(Exception exception) { Write("Exception: ", exception); }
	}

	public static class Time
	{
		public static float deltaTime, time, unscaledDeltaTime;
		public static float timeScale = 1;
		/// <summary>
		/// This is the frame's deltaTime unsmoothed, whereas Unity smooths the value over recent
		/// frames.
		/// </summary>
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static int frameCount { get { return Engine.FrameCount; } }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch
	{
		public int fingerId;
		public Vector2 position, deltaPosition;
		public TouchPhase phase;
		public int tapCount;
	}
	public enum KeyCode { None, Escape, Home, Menu, Space, Return }

	public static class Input
	{
		/// <summary>The touches of this frame, set by the host.</summary>
		public static List<Touch> touches = new List<Touch>();
		/// <summary>The keys held this frame, set by the host.</summary>
		public static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android }

	public static class Application
	{
		/// <summary>The game was made for Android, so the stand-in is one.</summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		/// <summary>From the setting UNITY_PERSISTENT_DATA_PATH, else a folder in the user's profile.</summary>
		public static string persistentDataPath
		{
			get
			{
				string p = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")
					?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "brick_game");
				Directory.CreateDirectory(p);
				return p;
			}
		}
		/// <summary>
		/// Nothing shown reads this: Step runs whatever dt the host passes, while Unity paces its
		/// frames to this rate.
		/// </summary>
		public static int targetFrameRate;
		/// <summary>
		/// The call only logs and the program keeps running, whereas Unity closes the player.
		/// </summary>
		public static void Quit() { Debug.Log("Application.Quit"); }
		public static void OpenURL(string url) { Engine.OpenedURLs.Add(url); Debug.Log("Application.OpenURL " + url); }
		/// <summary>The scene of that index in the host's table is loaded at the end of the frame.</summary>
		public static void LoadLevel(int index) { LoadLevelAsync(index); }
		public static AsyncOperation LoadLevelAsync(int index)
		{
			Engine.LoadedLevels.Add(index);
			Debug.Log("Application.LoadLevel " + index);
			return Engine.sLevelLoad = new AsyncOperation { level = index };
		}
	}

	public static class Screen
	{
		/// <summary>A 16:9 portrait phone, as the game's layouts are made for.</summary>
		public static int width = 720, height = 1280;
	}

	public static class Handheld
	{
		public static void Vibrate() { Engine.Vibrations++; Debug.Log("Handheld.Vibrate"); }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> sValues;
		static string sFile;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

		static Dictionary<string, string> Values
		{
			get
			{
				string file = FilePath;
				if (sValues == null || sFile != file)
				{
					sFile = file;
					sValues = new Dictionary<string, string>();
					if (File.Exists(file))
						foreach (string line in File.ReadAllLines(file))
						{
							int i = line.IndexOf('\t');
							if (i > 0) sValues[Uri.UnescapeDataString(line.Substring(0, i))] = Uri.UnescapeDataString(line.Substring(i + 1));
						}
				}
				return sValues;
			}
		}
		/// <summary>Forgets what is in memory, as a restart of the program does; what was saved stays in the file.</summary>
		public static void Reload() { sValues = null; }

		public static void SetInt(string key, int value) { Values[key] = value.ToString(); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue; }
		public static void SetString(string key, string value) { Values[key] = value; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out string v) ? v : defaultValue; }
		public static void Save()
		{
			File.WriteAllLines(FilePath, Values.Select(p => Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value)));
		}
	}

	public static class Resources
	{
		internal static Dictionary<string, Object> sAssets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		/// <summary>The folder of data files; Resources/ beside the program by default.</summary>
		public static string DataFolder = Path.Combine(AppContext.BaseDirectory, "Resources");

		/// <summary>The host hands in a prefab or an asset under a path, as Unity's project folder would hold it.</summary>
		public static void Add(string path, Object asset)
		{
			if (asset is GameObject go) foreach (GameObject g in go.transform.Walk()) g.mInScene = false;
			sAssets[path] = asset;
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type type)
		{
			if (sAssets.TryGetValue(path, out Object o)) return type.IsInstanceOfType(o) ? o : null;
			string file = Path.GetFileName(path);
			string found = Directory.Exists(DataFolder) ? FindFile(DataFolder, path) : null;
			if (found != null && (type == typeof(Object) || type == typeof(TextAsset)))
				return sAssets[path] = new TextAsset { name = file, bytes = File.ReadAllBytes(found) };
			if (type == typeof(GameObject) || path.StartsWith("prefabs/", StringComparison.OrdinalIgnoreCase) || type == typeof(TextAsset)) return null;
			// Art is not part of this project: sounds, textures, flags and sprite data load as blank placeholders.
			if (type == typeof(Object)) type = path.StartsWith("sound/", StringComparison.OrdinalIgnoreCase) ? typeof(AudioClip) : typeof(Texture2D);
			// Any path that has no data file and is neither a prefab nor a text asset gives a
			// blank placeholder, so callers never see null here for these types; Unity returns
			// null for a path it can't find.
			Object art = type == typeof(Texture2D) ? new Texture2D(0, 0) : (Object)Activator.CreateInstance(type, true);
			art.name = file;
			return sAssets[path] = art;
		}

		static string FindFile(string folder, string path)
		{
			string cur = folder;
			string[] parts = path.Split('/');
			for (int i = 0; i < parts.Length; i++)
			{
				bool last = i == parts.Length - 1;
				string hit = last
					? Directory.GetFiles(cur).FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), parts[i], StringComparison.OrdinalIgnoreCase))
					: Directory.GetDirectories(cur).FirstOrDefault(d => string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase));
				if (hit == null) return null;
				cur = hit;
			}
			return cur;
		}

		/// <summary>
		/// The operation is finished at once and frees nothing, while Unity's runs over frames and
		/// unloads assets that nothing references.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
	}

	public class TextAsset : Object
	{
		public byte[] bytes;
		public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
	}

	public class Texture : Object { public int width, height; }
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Shader : Object
	{
		/// <summary>
		/// Every call returns a new shader of that name, while Unity returns null for a shader it
		/// can't find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;
		public Texture mainTexture;
		public Material(Shader shader) { this.shader = shader; name = shader == null ? "" : shader.name; }
		public Material(Material source) { shader = source.shader; color = source.color; mainTexture = source.mainTexture; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material mMaterial;
		/// <summary>
		/// With nothing assigned, the first read makes a blank material with no shader and a white
		/// colour; Unity instead gives the renderer its own copy of its shared material.
		/// </summary>
		public Material material { get { return mMaterial ?? (mMaterial = new Material((Shader)null)); } set { mMaterial = value; } }
	}
	public class MeshRenderer : Renderer { }

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		/// <summary>
		/// Only this collider's own object is searched, whereas Unity's attachedRigidbody also
		/// finds a Rigidbody on a parent.
		/// </summary>
		public Rigidbody attachedRigidbody { get { return GetComponent<Rigidbody>(); } }
	}
	public class SphereCollider : Collider { public float radius = 0.5f; public Vector3 center; }
	public class BoxCollider : Collider { public Vector3 size = Vector3.one, center; }

	public class Rigidbody : Component
	{
		/// <summary>Kept as told: physics is not simulated here.</summary>
		public Vector3 velocity;
		/// <summary>
		/// The whole force is added to velocity at once, ignoring mass and the time step, as
		/// Unity's ForceMode.VelocityChange would do; Unity's default mode, Force, scales the force
		/// by the fixed timestep and divides it by mass. For example, a force of (0, 0, 10) with an
		/// identity rotation raises velocity.z by 10 here.
		/// </summary>
		public void AddRelativeForce(Vector3 force) { velocity += transform.rotation * force; }
	}

	public struct ContactPoint
	{
		public Vector3 point, normal;
		public Collider thisCollider, otherCollider;
	}

	/// <summary>What OnCollisionEnter receives; the host makes one when it raises a collision.</summary>
	public class Collision
	{
		public Collider collider;
		public ContactPoint[] contacts = new ContactPoint[0];
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
		public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true;
		public float minSize, maxSize, minEmission, maxEmission;
	}

	public class AudioClip : Object { public float length; }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool loop;
		[NonSerialized] bool mPlaying;
		/// <summary>Every clip this source played, in order.</summary>
		[NonSerialized] public List<AudioClip> Played = new List<AudioClip>();
		/// <summary>
		/// No time passes for clips, so after Play the source stays playing until Stop or Pause,
		/// while in Unity isPlaying turns false when a clip that doesn't loop ends.
		/// </summary>
		public bool isPlaying { get { return mPlaying; } }
		public void Play() { mPlaying = clip != null; if (clip != null) Played.Add(clip); }
		public void Stop() { mPlaying = false; }
		public void Pause() { mPlaying = false; }
		public void PlayOneShot(AudioClip c) { if (c != null) Played.Add(c); }
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser { }
}
