// Stand-in for Unity's Transform (UnityEngine): a position, rotation and scale under a parent,
// written from how the game's scripts call it.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Where an object stands, relative to its parent.</summary>
	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform> ();
		Transform _parent;
		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Transform parent {
			get { return _parent; }
			set { SetParent (value, true); }
		}
		public void SetParent (Transform value, bool worldPositionStays = true)
		{
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			_parent?.children.Remove (this);
			_parent = value;
			_parent?.children.Add (this);
			if (!worldPositionStays) return;
			position = pos;
			rotation = rot;
			Vector3 ps = _parent == null ? Vector3.one : _parent.lossyScale;
			localScale = new Vector3 (Div (scale.x, ps.x), Div (scale.y, ps.y), Div (scale.z, ps.z));
		}
		static float Div (float a, float b) { return b == 0 ? 0 : a / b; }

		public Transform root { get { return _parent == null ? this : _parent.root; } }
		/// <summary>
		/// An index out of range throws the List's ArgumentOutOfRangeException in this stub, unlike
		/// Unity, which throws a UnityException saying the child is out of bounds.
		/// </summary>
		public Transform GetChild (int i) { return children[i]; }
		public IEnumerator GetEnumerator () { return children.ToArray ().GetEnumerator (); }

		public Vector3 position {
			get { return _parent == null ? localPosition : _parent.TransformPoint (localPosition); }
			set { localPosition = _parent == null ? value : _parent.InverseTransformPoint (value); }
		}
		public Quaternion rotation {
			get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
			set { localRotation = _parent == null ? value : Quaternion.Inverse (_parent.rotation) * value; }
		}
		public Vector3 lossyScale {
			get { return _parent == null ? localScale : Vector3.Scale (_parent.lossyScale, localScale); }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler (value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler (value); } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint (Vector3 p)
		{
			Vector3 local = localPosition + localRotation * Vector3.Scale (localScale, p);
			return _parent == null ? local : _parent.TransformPoint (local);
		}
		public Vector3 InverseTransformPoint (Vector3 p)
		{
			if (_parent != null) p = _parent.InverseTransformPoint (p);
			Vector3 v = Quaternion.Inverse (localRotation) * (p - localPosition);
			return new Vector3 (Div (v.x, localScale.x), Div (v.y, localScale.y), Div (v.z, localScale.z));
		}
		public Vector3 InverseTransformDirection (Vector3 d) { return Quaternion.Inverse (rotation) * d; }
	}
}
