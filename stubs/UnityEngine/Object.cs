// Engine stand-in: the base of every engine object. A destroyed object equals null, as in the engine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	/// <summary>
	/// Instantiate of a component clones its whole GameObject and returns the component at the same
	/// list index in the clone; DontDestroyOnLoad flags the root of the object's hierarchy to be
	/// kept.
	/// </summary>
	public class Object {
		string objectName;
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b) {
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object ob ? this == ob : o == null && IsNull(this); }
		public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static Object Instantiate(Object original) {
			if (original is Component c) {
				GameObject copy = Engine.Instantiate(c.gameObject);
				int index = c.gameObject.components.IndexOf(c);
				return copy.components[index];
			}
			return Engine.Instantiate((GameObject)original);
		}

		public static void Destroy(Object obj) { if (obj) Engine.destroyQueue.Add(obj); }
		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

		public static Object FindObjectOfType(Type type) {
			return Engine.LiveComponents().FirstOrDefault(type.IsInstanceOfType);
		}
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object[] FindObjectsOfType(Type type) {
			return Engine.LiveComponents().Where(type.IsInstanceOfType).ToArray<Object>();
		}

		public static void DontDestroyOnLoad(Object obj) {
			GameObject go = obj as GameObject ?? ((Component)obj).gameObject;
			go.transform.root.gameObject.keep = true;
		}
	}
}
