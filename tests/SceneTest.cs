using System;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: each test starts from an empty world (Host.Reset, a fixed random seed, its own
/// data and save folders, removed after it) and builds the smallest scene its job needs with these helpers.
/// </summary>
public abstract class SceneTest : IDisposable
{
	readonly string temp = Path.Combine (Path.GetTempPath (), "scenetest" + Guid.NewGuid ().ToString ("N"));

	protected SceneTest ()
	{
		Host.Reset ();
		UnityEngine.Random.InitState (1);
		Application.dataPath = Path.Combine (temp, "Data");
		Application.persistentDataPath = Path.Combine (temp, "save");
	}

	public void Dispose ()
	{
		if (Directory.Exists (temp)) Directory.Delete (temp, true);
	}

	/// <summary>A new object at (x, y), under parent when given.</summary>
	protected static GameObject Make (string name, float x = 0, float y = 0, Transform parent = null)
	{
		var go = new GameObject (name);
		go.transform.position = new Vector3 (x, y, 0);
		if (parent != null) go.transform.parent = parent;
		return go;
	}

	/// <summary>Adds a component and sets its inspector values, as a scene file would.</summary>
	protected static T Add<T> (GameObject go, Action<T> set = null) where T : Component
	{
		T c = go.AddComponent<T> ();
		set?.Invoke (c);
		return c;
	}

	/// <summary>A blank clip of the given length.</summary>
	protected static AudioClip Clip (string name, float seconds = 1f)
	{
		return AudioClip.Create (name, (int)(seconds * 1000), 1, 1000, false);
	}

	/// <summary>A blank sprite of size w x h world units.</summary>
	protected static Sprite Blank (float w = 1f, float h = 1f)
	{
		return Sprite.Create (new Texture2D ((int)(w * 100), (int)(h * 100)), new Rect (0, 0, w * 100, h * 100), new Vector2 (0.5f, 0.5f), 100f);
	}
}
