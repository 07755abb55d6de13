// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour): only the members that src/ and the example call. Not Unity; see README.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string _name;

		public virtual string name { get { return _name; } set { _name = value; } }

		static bool IsNull(Object o) { return (object)o == null || o.destroyed; }

		// A destroyed object compares equal to null and is false, as in Unity.
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b) { return IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object other ? this == other : o == null && IsNull(this); }
		public override int GetHashCode() { return base.GetHashCode(); }
		/// <summary>
		/// Gives the name alone, whereas Unity appends the type in brackets.
		/// </summary>
		public override string ToString() { return name; }

		/// <summary>Takes effect at the end of the frame.</summary>
		public static void Destroy(Object obj) { if (obj) Engine.destroyQueue.Add(obj); }

		/// <summary>
		/// Keeps the whole root of a child object's hierarchy, whereas Unity only accepts root
		/// objects and warns otherwise.
		/// </summary>
		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject g = obj as GameObject ?? ((Component)obj).gameObject;
			g.transform.root.gameObject.kept = true;
		}

		public static Object Instantiate(Object original)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			GameObject copy = Engine.Clone(source);
			return original is Component c ? copy.GetComponent(c.GetType()) : copy;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object copy = Instantiate(original);
			Transform t = copy is GameObject g ? g.transform : ((Component)copy).transform;
			t.position = position;
			t.rotation = rotation;
			return copy;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool kept, asset;
		public int layer;
		public string tag = "Untagged";
		public bool activeSelf { get; private set; }

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			activeSelf = true;
			Attach(new Transform());
			Engine.scene.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public void SetActive(bool value) { activeSelf = value; }

		internal Component Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type) { return Attach((Component)Activator.CreateInstance(type, true)); }

		public T GetComponent<T>() { return components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault(); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
		public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }
		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

		public T[] GetComponentsInChildren<T>()
		{
			List<T> found = new List<T>(GetComponents<T>());
			foreach (Transform child in transform.children)
				if (child.gameObject.activeSelf) found.AddRange(child.gameObject.GetComponentsInChildren<T>());
			return found.ToArray();
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		/// <summary>Finds an active object in the scene by name; prefabs are never found.</summary>
		public static GameObject Find(string name)
		{
			// Matches the whole name only, whereas Unity also accepts a "/" path.
			return Engine.scene.FirstOrDefault(g => !g.destroyed && g.name == name && g.activeInHierarchy);
		}

		/// <summary>Calls the named method on every script of this object.</summary>
		public void SendMessage(string methodName, object value)
		{
			// Nothing happens when no script has the method, whereas Unity by default logs an
			// error that there is no receiver.
			foreach (MonoBehaviour b in GetComponents<MonoBehaviour>()) b.Call(methodName, value);
		}
	}

	public class Component : Object
	{
		internal bool started;
		public GameObject gameObject { get; internal set; }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }

		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public AudioSource audio { get { return gameObject.audio; } }
		public Collider collider { get { return gameObject.collider; } }

		internal virtual bool CanRun { get { return gameObject.activeInHierarchy; } }
		internal virtual void OnStart() { }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
		internal override bool CanRun { get { return enabled && base.CanRun; } }
	}

	public class MonoBehaviour : Behaviour
	{
		static readonly Dictionary<(Type, string), System.Reflection.MethodInfo> methods = new Dictionary<(Type, string), System.Reflection.MethodInfo>();

		internal override void OnStart() { Call("Start", null); }

		internal void Call(string method, object value)
		{
			System.Reflection.MethodInfo m = Find(GetType(), method);
			if (m == null) return;
			try
			{
				m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
			}
			catch (System.Reflection.TargetInvocationException e)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}

		static System.Reflection.MethodInfo Find(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out System.Reflection.MethodInfo found)) return found;
			for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
				found = t.GetMethod(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public
					| System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
			return methods[(type, name)] = found;
		}

		/// <summary>Runs the named IEnumerator method to its first yield, then once a frame after Update.</summary>
		public void StartCoroutine(string methodName)
		{
			// A name with no such method throws NullReferenceException here, whereas Unity logs
			// that the coroutine couldn't be started. This overload also returns nothing, unlike
			// Unity's.
			IEnumerator routine = (IEnumerator)Find(GetType(), methodName).Invoke(this, null);
			if (routine.MoveNext()) Engine.coroutines.Add((this, routine, Time.frameCount));
		}
	}
}
