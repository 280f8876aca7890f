// Stand-in for the Unity player (UnityEngine): Host is the stand-in's own player loop (not a Unity
// API), with Time, Input, Debug, Application, Screen, QualitySettings, Resources and Profiler as the
// game's scripts call them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>The host's part: scenes, frames, input, and what was heard and logged.</summary>
	public static class Host
	{
		internal class Pending
		{
			public readonly MonoBehaviour target;
			public readonly string method;
			public readonly float due;
			public Pending (MonoBehaviour target, string method, float due) { this.target = target; this.method = method; this.due = due; }
		}

		internal static readonly List<GameObject> all = new List<GameObject> ();
		internal static readonly List<Pending> invokes = new List<Pending> ();
		static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>> ();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action> ();
		static readonly List<KeyValuePair<string, Object>> resources = new List<KeyValuePair<string, Object>> ();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float> ();
		internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode> ();
		internal static HashSet<KeyCode> down = new HashSet<KeyCode> (), nextDown = new HashSet<KeyCode> ();
		internal static HashSet<string> buttons = new HashSet<string> (), nextButtons = new HashSet<string> ();
		internal static Vector2? click, nextClick;
		internal static string pendingScene;
		internal static AsyncOperation pendingAsync;
		static float fixedAcc;

		public static readonly List<string> Heard = new List<string> ();
		public static readonly List<string> Logged = new List<string> ();
		public static bool QuitRequested { get; internal set; }

		/// <summary>An empty world, time 0, input clear, scenes forgotten.</summary>
		public static void Reset ()
		{
			all.Clear (); invokes.Clear (); destroys.Clear (); scenes.Clear (); resources.Clear ();
			axes.Clear (); held.Clear (); down.Clear (); nextDown.Clear (); buttons.Clear (); nextButtons.Clear ();
			click = nextClick = null;
			pendingScene = null; pendingAsync = null; fixedAcc = 0;
			Heard.Clear (); Logged.Clear ();
			QuitRequested = false;
			Time.Reset ();
			Application.loadedLevelName = "";
			Application.dataPath = System.IO.Path.Combine (Environment.CurrentDirectory, "Data");
			Application.persistentDataPath = System.IO.Path.Combine (Environment.CurrentDirectory, "save");
			QualitySettings.level = QualitySettings.names.Length - 1;
			Screen.SetResolution (1280, 720, false);
			Physics2D.Reset ();
		}

		public static void AddScene (string name, Action build) { scenes[name] = build; }

		/// <summary>An asset GameObject: not in any scene, not updated, not found.</summary>
		public static GameObject Prefab (string name) { return new GameObject (name) { isPrefab = true }; }
		/// <summary>Assets of different types may share a path, as in a Resources folder.</summary>
		public static void AddResource (string path, Object asset) { resources.Add (new KeyValuePair<string, Object> (path, asset)); }
		internal static T Resource<T> (string path) where T : Object { return resources.Where (r => r.Key == path).Select (r => r.Value).OfType<T> ().FirstOrDefault (); }

		public static void SetAxis (string name, float value) { axes[name] = value; }
		public static void SetKey (KeyCode key, bool held)
		{
			if (held && Host.held.Add (key)) nextDown.Add (key);
			if (!held) Host.held.Remove (key);
		}
		public static void PressButton (string name) { nextButtons.Add (name); }
		public static void Click (Vector2 screenPoint) { nextClick = screenPoint; }

		internal static IEnumerable<GameObject> LiveObjects () { return all.Where (g => g.InScene).ToArray (); }
		internal static IEnumerable<T> Live<T> () where T : Object
		{
			foreach (GameObject g in LiveObjects ()) {
				if (g is T t) yield return t;
				foreach (Component c in g.components.ToArray ())
					if (c is T ct && !c.destroyed) yield return ct;
			}
		}
		static MonoBehaviour[] Scripts () { return Live<MonoBehaviour> ().ToArray (); }
		static bool Runs (MonoBehaviour mb) { return !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy; }

		/// <summary>Frames until the seconds pass or Quit is asked.</summary>
		public static void Run (float seconds, float deltaTime = 1f / 60f)
		{
			for (float t = 0; t < seconds - 1e-6f && !QuitRequested; t += deltaTime) Frame (deltaTime);
		}

		/// <summary>One frame of the player loop.</summary>
		public static void Frame (float deltaTime = 1f / 60f)
		{
			down = nextDown; nextDown = new HashSet<KeyCode> ();
			buttons = nextButtons; nextButtons = new HashSet<string> ();
			click = nextClick; nextClick = null;
			if (pendingScene != null) LoadScene ();

			Time.BeginFrame (deltaTime);
			foreach (AudioSource a in Live<AudioSource> ()) if (!a.woken) a.Wake ();
			foreach (MonoBehaviour mb in Scripts ())
				if (Runs (mb) && !mb.started) {
					if (!mb.awoken) Awake (mb);
					mb.started = true;
					Call (mb, "Start", null);
				}

			fixedAcc += Time.deltaTime;
			while (Time.timeScale > 0 && fixedAcc >= Time.fixedDeltaTime - 1e-5f) {
				fixedAcc -= Time.fixedDeltaTime;
				Time.inFixedStep = true;
				foreach (MonoBehaviour mb in Scripts ()) if (Runs (mb) && mb.started) Call (mb, "FixedUpdate", null);
				Physics2D.Step ();
				Time.inFixedStep = false;
			}

			foreach (MonoBehaviour mb in Scripts ()) if (Runs (mb) && mb.started) Call (mb, "Update", null);
			foreach (Pending p in invokes.Where (p => p.due <= Time.time + 1e-5f).ToArray ()) {
				invokes.Remove (p);
				if (p.target) Call (p.target, p.method, null);
			}
			foreach (MonoBehaviour mb in Scripts ()) if (Runs (mb) && mb.started) Call (mb, "LateUpdate", null);
			foreach (MonoBehaviour mb in Scripts ()) if (Runs (mb) && mb.started) Call (mb, "OnGUI", null);

			foreach (var d in destroys.Where (d => d.Value <= Time.time + 1e-5f).ToArray ()) {
				destroys.Remove (d);
				DestroyNow (d.Key);
			}
		}

		static void LoadScene ()
		{
			string name = pendingScene;
			pendingScene = null;
			foreach (GameObject g in LiveObjects ())
				if (g.transform.parent == null && !g.dontDestroy) DestroyNow (g);
			Application.loadedLevelName = name;
			scenes[name] ();
			if (pendingAsync != null) { pendingAsync.isDone = true; pendingAsync.progress = 1f; pendingAsync = null; }
		}

		internal static void Destroy (Object obj, float t)
		{
			if (obj) destroys.Add (new KeyValuePair<Object, float> (obj, Time.time + t));
		}
		internal static void DestroyNow (Object obj)
		{
			if (!obj) return;
			if (obj is GameObject g) {
				foreach (Transform child in g.transform) DestroyNow (child.gameObject);
				foreach (Component c in g.components) c.destroyed = true;
				g.transform.parent?.children.Remove (g.transform);
				all.Remove (g);
			} else if (obj is Component c) {
				if (c is Transform) return;
				c.gameObject.components.Remove (c);
				if (c is Behaviour b) b.enabled = false;
			}
			obj.destroyed = true;
			invokes.RemoveAll (p => p.target == null);
		}

		internal static void Awake (Component c)
		{
			if (c is MonoBehaviour mb && !mb.awoken) {
				mb.awoken = true;
				Call (mb, "Awake", null);
			}
		}

		static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]> ();
		/// <summary>Calls a message by name at any access level; false when the script has none.</summary>
		internal static bool Call (MonoBehaviour mb, string name, object arg)
		{
			var key = (mb.GetType (), name);
			if (!methods.TryGetValue (key, out MethodInfo[] found)) {
				var list = new List<MethodInfo> ();
				for (Type t = mb.GetType (); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					list.AddRange (t.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where (m => m.Name == name && m.GetParameters ().Length <= 1));
				methods[key] = found = list.ToArray ();
			}
			if (found.Length == 0) return false;
			MethodInfo m = found.FirstOrDefault (x => x.GetParameters ().Length == (arg == null ? 0 : 1)) ?? found[0];
			try {
				m.Invoke (mb, m.GetParameters ().Length == 0 ? null : new[] { arg });
			} catch (TargetInvocationException e) {
				// As in Unity, a script's exception is logged and the player goes on.
				Debug.LogError (e.InnerException.GetType ().Name + ": " + e.InnerException.Message);
			}
			return true;
		}

		/// <summary>Instantiate: copies a GameObject with its children and components.</summary>
		internal static Object Clone (Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object> ();
			GameObject copy = CopyTree (src, null, map);
			copy.name = src.name + "(Clone)";
			copy.transform.position = position ?? src.transform.position;
			copy.transform.rotation = rotation ?? src.transform.rotation;
			foreach (var pair in map.ToArray ())
				if (pair.Key is Component c && !(c is Transform))
					Serializer.Copy (c, pair.Value, o => map.TryGetValue ((Object)o, out Object m) ? m : o);
			foreach (Component c in copy.GetComponentsInChildren<Component> (true))
				if (c.gameObject.activeInHierarchy) Awake (c);
			foreach (AudioSource a in copy.GetComponentsInChildren<AudioSource> ()) a.Wake ();
			return map[original];
		}
		static GameObject CopyTree (GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var copy = new GameObject (src.name) { tag = src.tag, layer = src.layer };
			copy.SetActive (src.activeSelf);
			copy.transform.SetParent (parent, false);
			copy.transform.localPosition = src.transform.localPosition;
			copy.transform.localRotation = src.transform.localRotation;
			copy.transform.localScale = src.transform.localScale;
			map[src] = copy;
			map[src.transform] = copy.transform;
			foreach (Component c in src.components.ToArray ())
				if (!(c is Transform)) {
					var n = (Component)Activator.CreateInstance (c.GetType (), true);
					n.go = copy;
					copy.components.Add (n);
					map[c] = n;
				}
			foreach (Transform child in src.transform) CopyTree (child.gameObject, copy.transform, map);
			return copy;
		}
	}

	/// <summary>Frame time, scaled by timeScale.</summary>
	public static class Time
	{
		static float _delta;
		internal static bool inFixedStep;
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : _delta; } }
		public static float time { get; private set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		internal static void Reset () { _delta = time = 0; timeScale = 1; fixedDeltaTime = 0.02f; inFixedStep = false; }
		internal static void BeginFrame (float dt)
		{
			_delta = dt * timeScale;
			time += _delta;
		}
	}

	/// <summary>Input as the host sets it.</summary>
	public static class Input
	{
		/// <summary>
		/// Returns the set value at once, or 0 for a name never set; Unity's GetAxis smooths
		/// keyboard input over time and throws for an axis that is not set up.
		/// </summary>
		public static float GetAxis (string axisName) { return Host.axes.TryGetValue (axisName, out float v) ? v : 0f; }
		public static bool GetKey (KeyCode key) { return Host.held.Contains (key); }
		public static bool GetKeyDown (KeyCode key) { return Host.down.Contains (key); }
		/// <summary>
		/// An unknown button name gives false here; Unity throws for a button that is not set up.
		/// </summary>
		public static bool GetButtonDown (string buttonName) { return Host.buttons.Contains (buttonName); }
		/// <summary>
		/// True only on the frame a key went down; Unity's anyKey stays true while any key is held.
		/// </summary>
		public static bool anyKey { get { return Host.down.Count > 0; } }
	}

	/// <summary>
	/// Only a few keys, numbered from 0; Unity's KeyCode has many more members and other values,
	/// Space being 32 there.
	/// </summary>
	public enum KeyCode
	{
		None, Space,
		A, B, C, T, X,
		UpArrow, DownArrow, RightArrow, LeftArrow, Home,
		KeypadPlus, KeypadMinus
	}

	/// <summary>Logging: every line goes to Host.Logged and the console.</summary>
	public static class Debug
	{
		static void Write (string kind, object message)
		{
			string line = kind + (message ?? "Null");
			Host.Logged.Add (line);
			Console.WriteLine (line);
		}
		public static void Log (object message) { Write ("", message); }
		public static void LogWarning (object message) { Write ("Warning: ", message); }
		public static void LogError (object message) { Write ("Error: ", message); }
		/// <summary>
		/// Draws nothing, as does DrawRay below; Unity draws these lines in the Scene view.
		/// </summary>
		public static void DrawLine (Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f) { }
		public static void DrawRay (Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0f) { }
	}

	/// <summary>A level load in progress.</summary>
	public class AsyncOperation
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
	}

	/// <summary>Level loading, quitting and the data folders.</summary>
	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";
		public static string dataPath { get; set; } = System.IO.Path.Combine (Environment.CurrentDirectory, "Data");
		public static string persistentDataPath { get; set; } = System.IO.Path.Combine (Environment.CurrentDirectory, "save");
		/// <summary>
		/// Only sets QuitRequested and leaves stopping to the caller's loop; Unity closes the
		/// player.
		/// </summary>
		public static void Quit () { Host.QuitRequested = true; }
		public static void LoadLevel (string name) { Host.pendingScene = name; }
		/// <summary>Progress climbs a step a frame and holds at 0.9 until activation is allowed.</summary>
		public static AsyncOperation LoadLevelAsync (string name)
		{
			var op = new AsyncOperation ();
			var loader = new GameObject ("AsyncLoader").AddComponent<AsyncLoader> ();
			loader.op = op;
			loader.level = name;
			Object.DontDestroyOnLoad (loader);
			return op;
		}
		class AsyncLoader : MonoBehaviour
		{
			internal AsyncOperation op;
			internal string level;
			void Update ()
			{
				op.progress = Mathf.Min (0.9f, op.progress + 0.1f);
				if (op.progress >= 0.9f && op.allowSceneActivation && Host.pendingScene == null) {
					Host.pendingScene = level;
					Host.pendingAsync = op;
					Destroy (gameObject);
				}
			}
		}
	}

	/// <summary>The screen's size in pixels.</summary>
	public static class Screen
	{
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;
		/// <summary>
		/// fullscreen is ignored here; Unity switches full-screen mode with it.
		/// </summary>
		public static void SetResolution (int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
	}

	/// <summary>The quality levels of a new Unity project.</summary>
	public static class QualitySettings
	{
		public static string[] names { get; } = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		internal static int level = 5;
		public static int GetQualityLevel () { return level; }
		public static void SetQualityLevel (int index, bool applyExpensiveChanges = true) { level = index; }
	}

	/// <summary>Assets the host registered by path.</summary>
	public static class Resources
	{
		public static T Load<T> (string path) where T : Object { return Host.Resource<T> (path); }
	}

	/// <summary>Memory figures from the runtime.</summary>
	public static class Profiler
	{
		public static long GetTotalAllocatedMemory () { return GC.GetTotalMemory (false); }
		/// <summary>
		/// Reports the process's working set, not the memory Unity has reserved.
		/// </summary>
		public static long GetTotalReservedMemory () { return Environment.WorkingSet; }
	}
}
