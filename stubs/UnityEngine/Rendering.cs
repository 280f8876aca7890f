// Stand-in for Unity's rendering, animation and effect components (UnityEngine): they hold their
// values plainly, written from how the game's scripts call them. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>An image asset with a size.</summary>
	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	/// <summary>A texture that can be resized.</summary>
	public class Texture2D : Texture
	{
		public Texture2D (int width, int height) { this.width = width; this.height = height; }
		public bool Resize (int width, int height) { this.width = width; this.height = height; return true; }
	}

	/// <summary>A region of a texture shown by a SpriteRenderer; its size is in world units.</summary>
	public class Sprite : Object
	{
		public Rect rect { get; private set; }
		public float pixelsPerUnit { get; private set; }
		public Vector2 size { get { return new Vector2 (rect.width / pixelsPerUnit, rect.height / pixelsPerUnit); } }
		public static Sprite Create (Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
		{
			return new Sprite { rect = rect, pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
		}
	}

	/// <summary>A material asset.</summary>
	public class Material : Object
	{
	}

	/// <summary>A font asset.</summary>
	public class Font : Object
	{
	}

	/// <summary>Draws something: sorting and an on/off switch.</summary>
	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public string sortingLayerName { get; set; } = "Default";
		public int sortingOrder { get; set; }
		public Material material { get; set; }
		public bool useLightProbes { get; set; }
		public Rendering.ReflectionProbeUsage reflectionProbeUsage { get; set; }
		public virtual Bounds bounds { get { return new Bounds (transform.position, Vector3.zero); } }
	}

	/// <summary>Draws a sprite; bounds from the sprite's size and the transform.</summary>
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public override Bounds bounds {
			get {
				Vector2 s = sprite != null ? sprite.size : Vector2.zero;
				Vector3 l = transform.lossyScale;
				return new Bounds (transform.position, new Vector3 (Mathf.Abs (s.x * l.x), Mathf.Abs (s.y * l.y), 0));
			}
		}
	}

	/// <summary>Draws a mesh; bounds estimated from a TextMesh on the object.</summary>
	public class MeshRenderer : Renderer
	{
		public override Bounds bounds {
			get {
				TextMesh tm = GetComponent<TextMesh> ();
				if (tm == null) return base.bounds;
				string[] lines = tm.text.Split ('\n');
				int longest = 0;
				foreach (string l in lines) longest = Mathf.Max (longest, l.Length);
				float unit = tm.characterSize * (tm.fontSize == 0 ? 13 : tm.fontSize) * 0.1f;
				Vector3 s = transform.lossyScale;
				return new Bounds (transform.position, new Vector3 (longest * unit * 0.6f * Mathf.Abs (s.x), lines.Length * unit * tm.lineSpacing * Mathf.Abs (s.y), 0));
			}
		}
	}

	public enum TextAnchor { UpperLeft }
	public enum TextAlignment { Left }
	public enum FontStyle { Normal }

	/// <summary>3D text in the world.</summary>
	public class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Font font { get; set; }
		public int fontSize { get; set; }
		public float characterSize { get; set; } = 1f;
		public float lineSpacing { get; set; } = 1f;
		public float offsetZ { get; set; }
		public float tabSize { get; set; } = 4f;
		public bool richText { get; set; } = true;
		public TextAnchor anchor { get; set; }
		public TextAlignment alignment { get; set; }
		public FontStyle fontStyle { get; set; }
		public Color color { get; set; } = Color.white;
	}

	/// <summary>An orthographic camera: screen points by projection onto Screen.</summary>
	public class Camera : Behaviour
	{
		public static Camera main { get { return GameObject.FindWithTag ("MainCamera")?.GetComponent<Camera> (); } }
		public float orthographicSize { get; set; } = 5f;
		public Color backgroundColor { get; set; } = new Color (0.19f, 0.3f, 0.47f, 0f);
		public float aspect { get { return (float)Screen.width / Screen.height; } }
		public Vector3 WorldToScreenPoint (Vector3 p)
		{
			Vector3 local = transform.InverseTransformPoint (p);
			float h = orthographicSize * 2f;
			return new Vector3 ((local.x / (h * aspect) + 0.5f) * Screen.width, (local.y / h + 0.5f) * Screen.height, local.z);
		}
	}

	/// <summary>A light: intensity and range.</summary>
	public class Light : Behaviour
	{
		public float intensity { get; set; } = 1f;
		public float range { get; set; } = 10f;
	}

	/// <summary>A lens flare: brightness.</summary>
	public class LensFlare : Behaviour
	{
		public float brightness { get; set; } = 1f;
	}

	/// <summary>An animator: parameters and the current state, moved by the host with Play.</summary>
	public class Animator : Behaviour
	{
		internal readonly Dictionary<string, object> parameters = new Dictionary<string, object> ();
		internal string state = "";
		public void SetTrigger (string name) { parameters[name] = true; }
		public void ResetTrigger (string name) { parameters[name] = false; }
		public bool GetTrigger (string name) { return parameters.TryGetValue (name, out object v) && v is bool b && b; }
		public void SetBool (string name, bool value) { parameters[name] = value; }
		public bool GetBool (string name) { return GetTrigger (name); }
		public void SetFloat (string name, float value) { parameters[name] = value; }
		public float GetFloat (string name) { return parameters.TryGetValue (name, out object v) && v is float f ? f : 0f; }
		public void Play (string stateName, int layer = -1, float normalizedTime = 0f) { state = stateName; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo (int layerIndex) { return new AnimatorStateInfo (state); }
	}

	/// <summary>The state an Animator is in.</summary>
	public struct AnimatorStateInfo
	{
		readonly string state;
		internal AnimatorStateInfo (string state) { this.state = state; }
		public bool IsName (string name) { return state == name || (state != null && state.EndsWith ("." + name)); }
	}

	/// <summary>A particle system: playing state and its start values.</summary>
	public class ParticleSystem : Component
	{
		float stopTime = -1f;
		bool playing;
		public float startRotation { get; set; }
		public float gravityModifier { get; set; }
		public float startSize { get; set; } = 1f;
		public Color startColor { get; set; } = Color.white;
		public float startLifetime { get; set; } = 5f;
		public bool isPlaying { get { return playing; } }
		public void Play (bool withChildren = true) { playing = true; }
		public void Stop (bool withChildren = true) { if (playing) stopTime = Time.time; playing = false; }
		public bool IsAlive (bool withChildren = true) { return playing || (stopTime >= 0 && Time.time < stopTime + startLifetime); }
	}

	/// <summary>The renderer of a particle system.</summary>
	public class ParticleSystemRenderer : Renderer { }

	/// <summary>Immediate-mode buttons: a Host.Click made before the frame hits the button under it.</summary>
	public static class GUI
	{
		/// <summary>GUI rectangles count y from the top of the screen, screen points from the bottom.</summary>
		public static bool Button (Rect position, string text)
		{
			return Host.click is Vector2 p && position.Contains (new Vector2 (p.x, Screen.height - p.y));
		}
		public static void Box (Rect position, string text) { }
	}

	/// <summary>Old screen text.</summary>
	public class GUIText : Behaviour
	{
	}
}

namespace UnityEngine.Rendering
{
	public enum ReflectionProbeUsage { Off }
}
