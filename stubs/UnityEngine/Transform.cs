// Engine stand-in: Transform, the position, rotation and scale of an object in its parent's space.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public enum Space { World, Self }

	public sealed class Transform : Component {
		Transform parentT;
		internal List<Transform> children = new List<Transform>();
		Vector3 lpos = Vector3.zero, lscale = Vector3.one;
		Quaternion lrot = Quaternion.identity;

		public Transform parent {
			get { return parentT; }
			set {
				Vector3 p = position; Quaternion r = rotation; Vector3 s = lossyScale;
				if (parentT != null) parentT.children.Remove(this);
				parentT = value;
				if (value != null) value.children.Add(this);
				position = p; rotation = r;
				Vector3 ps = value != null ? value.lossyScale : Vector3.one;
				lscale = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
			}
		}
		public Transform root { get { return parentT == null ? this : parentT.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		/// <summary>
		/// Matches the name of a direct child only in this stub, whereas Unity's lookup also
		/// follows slash-separated paths to deeper children.
		/// </summary>
		public Transform FindChild(string name) { return children.FirstOrDefault(c => c.name == name); }
		internal IEnumerable<Transform> Tree() { yield return this; foreach (Transform c in children.ToArray()) foreach (Transform t in c.Tree()) yield return t; }

		public Vector3 localPosition { get { return lpos; } set { lpos = value; } }
		public Quaternion localRotation { get { return lrot; } set { lrot = value; } }
		public Vector3 localScale { get { return lscale; } set { lscale = value; } }
		public Vector3 localEulerAngles { get { return lrot.eulerAngles; } set { lrot = Quaternion.Euler(value); } }

		public Vector3 position {
			get { return parentT == null ? lpos : parentT.TransformPoint(lpos); }
			set { lpos = parentT == null ? value : parentT.InverseTransformPoint(value); }
		}
		public Quaternion rotation {
			get { return parentT == null ? lrot : parentT.rotation * lrot; }
			set { lrot = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		/// <summary>
		/// Multiplies the scales axis by axis in this stub, leaving out the parents' rotation that
		/// Unity's lossyScale takes into account.
		/// </summary>
		public Vector3 lossyScale { get { return parentT == null ? lscale : Mul(parentT.lossyScale, lscale); } }

		public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }
		public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value, Vector3.up); } }

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Mul(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p) {
			Vector3 v = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
			return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
		}

		public void Rotate(Vector3 eulerAngles) { Rotate(eulerAngles, Space.Self); }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }
		public void Rotate(Vector3 eulerAngles, Space relativeTo) {
			Quaternion q = Quaternion.Euler(eulerAngles);
			if (relativeTo == Space.Self) lrot = lrot * q; else rotation = q * rotation;
		}
		public void RotateAround(Vector3 point, Vector3 axis, float angle) {
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		static Vector3 Mul(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }
	}
}
