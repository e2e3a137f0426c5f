// Engine stand-in: GameObject, a named, tagged holder of components.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	/// <summary>
	/// Lookups search an ordered component list, skipping destroyed components; FindWithTag returns
	/// null for a tag matching no object, whereas Unity throws if the tag is undefined.
	/// </summary>
	public sealed class GameObject : Object {
		internal List<Component> components = new List<Component>();
		internal bool isPrefab, keep;
		public string tag = "Untagged";
		public Transform transform { get; private set; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) {
			this.name = name;
			Engine.all.Add(this);
			transform = (Transform)Attach(new Transform());
		}

		internal Component Attach(Component c) {
			c.go = this;
			components.Add(c);
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type) {
			Component c = Attach((Component)Activator.CreateInstance(type, true));
			Engine.Created(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
		public T[] GetComponents<T>() { return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray(); }
		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>() { return transform.Tree().SelectMany(t => t.gameObject.GetComponents<T>()).ToArray(); }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }

		public static GameObject Find(string name) { return Engine.LiveObjects().FirstOrDefault(g => g.name == name); }
		public static GameObject FindWithTag(string tag) { return Engine.LiveObjects().FirstOrDefault(g => g.tag == tag); }
		public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }
	}
}
