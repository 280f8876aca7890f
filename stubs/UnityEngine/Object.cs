// Stand-in for Unity's object model (UnityEngine): Object, GameObject, Component, Behaviour and
// MonoBehaviour, written from how the game's scripts call them. The player loop lives in Host.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>Base of everything the engine owns: a name, an id, and null after Destroy.</summary>
	public class Object
	{
		static int nextId;
		internal readonly int id = ++nextId;
		internal bool destroyed;
		string _name = "";

		public virtual string name { get { return _name; } set { _name = value; } }
		public int GetInstanceID () { return id; }
		public override string ToString () { return name + " (" + GetType ().Name + ")"; }
		public override bool Equals (object o) { return o is Object other ? this == other : o == null && destroyed; }
		public override int GetHashCode () { return id; }

		static bool IsNull (Object o) { return ReferenceEquals (o, null) || o.destroyed; }
		public static bool operator == (Object a, Object b)
		{
			bool an = IsNull (a), bn = IsNull (b);
			return an || bn ? an && bn : ReferenceEquals (a, b);
		}
		public static bool operator != (Object a, Object b) { return !(a == b); }
		public static implicit operator bool (Object o) { return !IsNull (o); }

		public static void Destroy (Object obj, float t = 0f) { Host.Destroy (obj, t); }
		public static void DontDestroyOnLoad (Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			// This marks the root of obj's hierarchy even when obj sits under a parent; Unity
			// keeps only root objects or components on them, and for a child it logs a warning and
			// keeps nothing.
			if (go != null) go.transform.root.gameObject.dontDestroy = true;
		}

		public static T Instantiate<T> (T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Host.Clone (original, position, rotation);
		}
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation)
		{
			return Host.Clone (original, position, rotation);
		}

		public static T FindObjectOfType<T> () where T : Object { return Host.Live<T> ().FirstOrDefault (); }
		public static T[] FindObjectsOfType<T> () where T : Object { return Host.Live<T> ().ToArray (); }
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	/// <summary>An object in a scene (or a prefab asset) holding a Transform and components.</summary>
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component> ();
		internal bool isPrefab, dontDestroy;
		bool active = true;
		/// <summary>
		/// Any string is accepted as a tag here; Unity throws when the tag is not defined in the
		/// project's tag list, and where Unity's FindWithTag and FindGameObjectsWithTag also throw
		/// for such a tag, this stub's versions below just find nothing.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public Transform transform { get; }

		public GameObject (string name, params Type[] types)
		{
			this.name = name;
			transform = new Transform ();
			transform.go = this;
			components.Add (transform);
			Host.all.Add (this);
			foreach (Type t in types) AddComponent (t);
		}

		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		/// <summary>
		/// Only the flag changes. Unlike Unity, activating or deactivating sends no OnEnable,
		/// OnDisable or Awake to the components.
		/// </summary>
		public void SetActive (bool value) { active = value; }
		/// <summary>True for an object of a loaded scene (not a prefab asset, not destroyed).</summary>
		internal bool InScene { get { return !destroyed && !transform.root.gameObject.isPrefab; } }

		public T AddComponent<T> () where T : Component { return (T)AddComponent (typeof(T)); }
		public Component AddComponent (Type type)
		{
			var c = (Component)Activator.CreateInstance (type, true);
			c.go = this;
			Serializer.FillDefaults (c);
			components.Add (c);
			if (InScene && activeInHierarchy) Host.Awake (c);
			return c;
		}

		public T GetComponent<T> () { return components.OfType<T> ().FirstOrDefault (); }
		public T[] GetComponents<T> () { return components.OfType<T> ().ToArray (); }
		public T GetComponentInChildren<T> (bool includeInactive = false) { return GetComponentsInChildren<T> (includeInactive).FirstOrDefault (); }
		public T[] GetComponentsInChildren<T> (bool includeInactive = false)
		{
			var list = new List<T> ();
			Collect (transform, includeInactive, list);
			return list.ToArray ();
		}
		static void Collect<T> (Transform t, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !t.gameObject.activeInHierarchy) return;
			list.AddRange (t.gameObject.components.OfType<T> ());
			foreach (Transform c in t) Collect (c, includeInactive, list);
		}

		public void SendMessage (string methodName, SendMessageOptions options) { SendMessage (methodName, null, options); }
		public void SendMessage (string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			foreach (var mb in components.OfType<MonoBehaviour> ().ToArray ())
				received |= Host.Call (mb, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError ("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject FindWithTag (string tag) { return Host.LiveObjects ().FirstOrDefault (g => g.tag == tag && g.activeInHierarchy); }
		public static GameObject[] FindGameObjectsWithTag (string tag) { return Host.LiveObjects ().Where (g => g.tag == tag && g.activeInHierarchy).ToArray (); }
		public static GameObject Find (string name) { return Host.LiveObjects ().FirstOrDefault (g => g.name == name && g.activeInHierarchy); }
	}

	/// <summary>A part of a GameObject.</summary>
	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public T GetComponent<T> () { return go.GetComponent<T> (); }
		public T[] GetComponents<T> () { return go.GetComponents<T> (); }
		public T GetComponentInChildren<T> (bool includeInactive = false) { return go.GetComponentInChildren<T> (includeInactive); }
		public T[] GetComponentsInChildren<T> (bool includeInactive = false) { return go.GetComponentsInChildren<T> (includeInactive); }
		public void SendMessage (string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			go.SendMessage (methodName, value, options);
		}
	}

	/// <summary>A component that can be turned on and off.</summary>
	public class Behaviour : Component
	{
		bool _enabled = true;
		public bool enabled {
			get { return _enabled; }
			set { if (_enabled != value) { _enabled = value; OnEnabledChanged (); } }
		}
		public bool isActiveAndEnabled { get { return _enabled && go.activeInHierarchy; } }
		internal virtual void OnEnabledChanged () { }
	}

	/// <summary>The base of the game's scripts; its messages are found by name (see Host).</summary>
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		public void Invoke (string methodName, float time) { Host.invokes.Add (new Host.Pending (this, methodName, Time.time + time)); }
	}

	[AttributeUsage (AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage (AttributeTargets.Field)] public class HideInInspector : Attribute { }
	/// <summary>
	/// The header text and the min and max given to these attributes are dropped; Unity's
	/// HeaderAttribute and RangeAttribute keep them in public fields.
	/// </summary>
	[AttributeUsage (AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute (string header) { } }
	[AttributeUsage (AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute (float min, float max) { } }
	[AttributeUsage (AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }

	/// <summary>What Unity's serializer does to a new or copied component.</summary>
	static class Serializer
	{
		static bool IsSerialized (FieldInfo f)
		{
			return !f.IsStatic && !f.IsLiteral && !f.IsInitOnly && !f.IsDefined (typeof(NonSerializedAttribute), false)
				&& (f.IsPublic || f.IsDefined (typeof(SerializeField), true));
		}
		static bool IsSerializableClass (Type t)
		{
			return t.IsClass && !t.IsAbstract && t != typeof(string) && !typeof(Object).IsAssignableFrom (t)
				&& t.IsDefined (typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly;
		}
		internal static IEnumerable<FieldInfo> Fields (Type t, bool all)
		{
			for (; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (var f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (all ? !f.IsLiteral : IsSerialized (f)) yield return f;
		}

		/// <summary>Null serialized fields get "", an empty array, or a new serializable instance.</summary>
		internal static void FillDefaults (object o, int depth = 0)
		{
			if (depth > 7) return;
			foreach (var f in Fields (o.GetType (), false)) {
				object v = f.GetValue (o);
				Type t = f.FieldType;
				if (v == null) {
					if (t == typeof(string)) v = "";
					else if (t.IsArray && t.GetArrayRank () == 1) v = Array.CreateInstance (t.GetElementType (), 0);
					else if (t.IsGenericType && t.GetGenericTypeDefinition () == typeof(List<>)) v = Activator.CreateInstance (t);
					else if (IsSerializableClass (t)) v = Activator.CreateInstance (t, true);
					else continue;
					f.SetValue (o, v);
				}
				if (IsSerializableClass (t)) FillDefaults (v, depth + 1);
				else if (v is Array a && IsSerializableClass (t.GetElementType ()))
					for (int i = 0; i < a.Length; i++) {
						if (a.GetValue (i) == null) a.SetValue (Activator.CreateInstance (t.GetElementType (), true), i);
						FillDefaults (a.GetValue (i), depth + 1);
					}
			}
		}

		/// <summary>Copies what a copy keeps: serialized fields for scripts, every field for the engine's own.</summary>
		internal static void Copy (object from, object to, Func<object, object> map)
		{
			bool all = from.GetType ().Assembly == typeof(Object).Assembly;
			foreach (var f in Fields (from.GetType (), all))
				f.SetValue (to, Value (f.GetValue (from), map, 0));
			if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
		}
		static object Value (object v, Func<object, object> map, int depth)
		{
			if (v == null || depth > 7) return v;
			if (v is Object) return map (v);
			if (v is Array a) {
				var copy = (Array)a.Clone ();
				for (int i = 0; i < a.Length; i++) copy.SetValue (Value (a.GetValue (i), map, depth + 1), i);
				return copy;
			}
			Type t = v.GetType ();
			if (v is IList list && t.IsGenericType) {
				var copy = (IList)Activator.CreateInstance (t);
				foreach (object e in list) copy.Add (Value (e, map, depth + 1));
				return copy;
			}
			if (IsSerializableClass (t)) {
				object copy = Activator.CreateInstance (t, true);
				foreach (var f in Fields (t, false)) f.SetValue (copy, Value (f.GetValue (v), map, depth + 1));
				return copy;
			}
			return v;
		}
	}
}
