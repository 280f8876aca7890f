// Stand-in for Unity's 2D physics (UnityEngine): box colliders, raycasts, kinematic moves and
// trigger messages, plainly, written from how the game's scripts call them. No gravity, no collisions.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>A 2D collider; only boxes exist here.</summary>
	public class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }
		public Vector2 offset { get; set; }
		internal virtual Vector2[] Corners () { return new Vector2[0]; }
		internal override void OnEnabledChanged () { }
	}

	/// <summary>A box collider, oriented and scaled by its transform.</summary>
	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;
		internal override Vector2[] Corners ()
		{
			Vector2 h = size / 2f;
			return new[] { new Vector2 (-h.x, -h.y), new Vector2 (h.x, -h.y), new Vector2 (h.x, h.y), new Vector2 (-h.x, h.y) }
				.Select (p => (Vector2)transform.TransformPoint (p + offset)).ToArray ();
		}
	}

	/// <summary>A raycast's result; false when nothing was hit.</summary>
	public struct RaycastHit2D
	{
		public Vector2 point { get; set; }
		public Vector2 normal { get; set; }
		public float distance { get; set; }
		public Collider2D collider { get; set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public static implicit operator bool (RaycastHit2D hit) { return hit.collider != null; }
	}

	/// <summary>A body moved by MovePosition/MoveRotation at the fixed step; velocity is what it moved.</summary>
	public class Rigidbody2D : Component
	{
		internal Vector2? nextPosition;
		internal float? nextRotation;
		public Vector2 velocity { get; set; }
		public bool isKinematic { get; set; }
		public Vector2 position { get { return transform.position; } set { transform.position = new Vector3 (value.x, value.y, transform.position.z); } }
		public float rotation { get { return transform.eulerAngles.z; } set { transform.eulerAngles = new Vector3 (0, 0, value); } }
		public void MovePosition (Vector2 position) { nextPosition = position; }
		public void MoveRotation (float angle) { nextRotation = angle; }
	}

	/// <summary>A joint's motor settings.</summary>
	public struct JointMotor2D
	{
		public float motorSpeed { get; set; }
	}

	/// <summary>A hinge joint: holds its values only.</summary>
	public class HingeJoint2D : Behaviour
	{
		public JointMotor2D motor { get; set; }
	}

	/// <summary>Raycasts against box colliders, body moves and trigger messages at each fixed step.</summary>
	public static class Physics2D
	{
		static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)> ();
		internal static void Reset () { touching.Clear (); }

		static IEnumerable<BoxCollider2D> Boxes () { return Host.Live<BoxCollider2D> ().Where (c => c.enabled && c.gameObject.activeInHierarchy); }

		public static RaycastHit2D Raycast (Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			var best = new RaycastHit2D ();
			Vector2 dir = direction.normalized;
			if (dir == Vector2.zero) return best;
			// A ray whose origin lies inside a box hits that box's far edge here, while Unity by
			// default (queriesStartInColliders) reports such a hit at the origin with distance 0.
			foreach (BoxCollider2D box in Boxes ()) {
				if ((layerMask & (1 << box.gameObject.layer)) == 0) continue;
				Vector2[] c = box.Corners ();
				for (int i = 0; i < 4; i++) {
					Vector2 a = c[i], b = c[(i + 1) % 4];
					Vector2 e = b - a;
					float den = Cross (dir, e);
					if (Mathf.Abs (den) < 1e-9f) continue;
					float t = Cross (a - origin, e) / den;
					float u = Cross (a - origin, dir) / den;
					if (t < 0 || t > distance || u < 0 || u > 1) continue;
					if (best && t >= best.distance) continue;
					Vector2 n = new Vector2 (e.y, -e.x).normalized;
					if (Vector2.Dot (n, (a + b) / 2f - (Vector2)Center (c)) < 0) n = -n;
					best = new RaycastHit2D { point = origin + dir * t, normal = n, distance = t, collider = box };
				}
			}
			return best;
		}
		static float Cross (Vector2 a, Vector2 b) { return a.x * b.y - a.y * b.x; }
		static Vector2 Center (Vector2[] c) { return (c[0] + c[2]) / 2f; }

		/// <summary>One fixed step: apply moves, then send trigger enter and exit.</summary>
		internal static void Step ()
		{
			foreach (Rigidbody2D rb in Host.Live<Rigidbody2D> ().ToArray ()) {
				Vector2 before = rb.position;
				if (rb.nextRotation.HasValue) rb.rotation = rb.nextRotation.Value;
				if (rb.nextPosition.HasValue) rb.position = rb.nextPosition.Value;
				rb.velocity = (rb.position - before) / Time.fixedDeltaTime;
				rb.nextPosition = null;
				rb.nextRotation = null;
			}
			Collider2D[] cols = Boxes ().ToArray ();
			var now = new HashSet<(Collider2D, Collider2D)> ();
			for (int i = 0; i < cols.Length; i++)
				for (int j = i + 1; j < cols.Length; j++) {
					Collider2D a = cols[i], b = cols[j];
					if (!a.isTrigger && !b.isTrigger) continue;
					if (a.gameObject == b.gameObject) continue;
					if (a.GetComponent<Rigidbody2D> () == null && b.GetComponent<Rigidbody2D> () == null) continue;
					if (Overlap (a.Corners (), b.Corners ()) && Overlap (b.Corners (), a.Corners ())) now.Add ((a, b));
				}
			// Only enter and exit messages are sent, while Unity also sends OnTriggerStay2D on
			// each step that a pair keeps touching.
			foreach (var p in now.Where (p => !touching.Contains (p)).ToArray ()) Send (p, "OnTriggerEnter2D");
			foreach (var p in touching.Where (p => !now.Contains (p)).ToArray ()) Send (p, "OnTriggerExit2D");
			touching.Clear ();
			touching.UnionWith (now);
		}
		static void Send ((Collider2D a, Collider2D b) p, string message)
		{
			foreach (MonoBehaviour mb in p.a.GetComponents<MonoBehaviour> ()) Host.Call (mb, message, p.b);
			foreach (MonoBehaviour mb in p.b.GetComponents<MonoBehaviour> ()) Host.Call (mb, message, p.a);
		}
		/// <summary>Separating-axis test along the edges of the first box.</summary>
		static bool Overlap (Vector2[] a, Vector2[] b)
		{
			for (int i = 0; i < 4; i++) {
				Vector2 e = a[(i + 1) % 4] - a[i];
				Vector2 n = new Vector2 (-e.y, e.x);
				float aMin = a.Min (p => Vector2.Dot (p, n)), aMax = a.Max (p => Vector2.Dot (p, n));
				float bMin = b.Min (p => Vector2.Dot (p, n)), bMax = b.Max (p => Vector2.Dot (p, n));
				if (aMax < bMin || bMax < aMin) return false;
			}
			return true;
		}
	}
}
