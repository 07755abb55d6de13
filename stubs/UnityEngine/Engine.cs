// The host's controls for the engine stand-in: scenes by build index, resources, frames, input
// keys and a reset between tests. Not part of Unity; see README.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public const float FixedDeltaTime = .02f;
		/// <summary>A builder per build index: 0 the menu, N level N.</summary>
		public static readonly Dictionary<int, Action> Scenes = new Dictionary<int, Action>();
		/// <summary>What Resources.Load(path) returns.</summary>
		public static readonly Dictionary<string, Object> Resources = new Dictionary<string, Object>();
		public static readonly List<string> Log = new List<string>();
		public static bool QuitRequested;

		internal static readonly List<GameObject> scene = new List<GameObject>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly List<(MonoBehaviour owner, IEnumerator routine, int frame)> coroutines = new List<(MonoBehaviour, IEnumerator, int)>();
		internal static readonly List<(int index, AsyncOperation operation)> loads = new List<(int, AsyncOperation)>();
		static float _fixedTime;

		internal static List<T> Live<T>()
		{
			return scene.Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.components)
				.Where(c => !c.destroyed && c.CanRun).OfType<T>().ToList();
		}

		/// <summary>The enabled components of type T on active objects of the scene.</summary>
		public static List<T> FindObjectsOfType<T>() { return Live<T>(); }

		/// <summary>Makes a host-built object a prefab asset: never updated or found, kept across loads.</summary>
		public static GameObject Asset(GameObject prefab)
		{
			prefab.asset = true;
			scene.Remove(prefab);
			foreach (Transform child in prefab.transform.children) Asset(child.gameObject);
			return prefab;
		}

		/// <summary>The key reads as pressed during the next frame only.</summary>
		public static void PressKey(KeyCode key) { Input.keysDown.Add(key); }
		public static void ReleaseMouseButton(int button) { Input.mouseUp.Add(button); }

		internal static void Print(string message)
		{
			Console.WriteLine(message);
			Log.Add(message);
		}

		/// <summary>Start, fixed steps, Update, coroutines, destroys, then scene loads.</summary>
		public static void Frame(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Time.frameCount++;
			for (List<Component> fresh; (fresh = Live<Component>().Where(c => !c.started).ToList()).Count > 0;)
				foreach (Component c in fresh) { c.started = true; c.OnStart(); }
			for (_fixedTime += deltaTime; _fixedTime >= FixedDeltaTime - 1e-5f; _fixedTime -= FixedDeltaTime)
			{
				Call("FixedUpdate");
				Physics.Step(FixedDeltaTime);
			}
			Call("Update");
			foreach ((MonoBehaviour owner, IEnumerator routine, int frame) c in coroutines.ToList())
			{
				if (!c.owner || !c.owner.gameObject.activeInHierarchy) coroutines.Remove(c);
				else if (c.frame == Time.frameCount || c.routine.Current is AsyncOperation op && !op.isDone) continue;
				else if (!c.routine.MoveNext()) coroutines.Remove(c);
			}
			while (destroyQueue.Count > 0)
			{
				List<Object> doomed = destroyQueue.ToList();
				destroyQueue.Clear();
				foreach (Object o in doomed)
				{
					if (o is GameObject g) DestroyTree(g);
					else o.destroyed = true;
				}
			}
			List<(int index, AsyncOperation operation)> pending = loads.ToList();
			loads.Clear();
			foreach ((int index, AsyncOperation operation) in pending)
			{
				if (operation == null)
					foreach (GameObject g in scene.Where(g => g.transform.parent == null && !g.kept).ToList()) DestroyTree(g);
				Scenes[index]();
				if (operation != null) operation.isDone = true;
			}
			Input.keysDown.Clear();
			Input.mouseUp.Clear();
		}

		static void Call(string message)
		{
			foreach (MonoBehaviour b in Live<MonoBehaviour>().Where(b => b.started))
				if (!b.destroyed && b.CanRun) b.Call(message, null);
		}

		static void DestroyTree(GameObject g)
		{
			g.destroyed = true;
			foreach (Component c in g.components) c.destroyed = true;
			scene.Remove(g);
			foreach (Transform child in g.transform.children.ToList()) DestroyTree(child.gameObject);
			g.transform.SetParent(null);
		}

		/// <summary>Clears everything between tests: objects, scenes, resources, input, saves, time.</summary>
		public static void Reset()
		{
			foreach (GameObject g in scene.ToList()) DestroyTree(g);
			destroyQueue.Clear();
			coroutines.Clear();
			loads.Clear();
			Scenes.Clear();
			Resources.Clear();
			Log.Clear();
			QuitRequested = false;
			_fixedTime = 0;
			Time.time = 0;
			Time.frameCount = 0;
			PlayerPrefs.ints.Clear();
			Input.acceleration = Input.mousePosition = Vector3.zero;
			Input.touches = new Touch[0];
			Input.keysDown.Clear();
			Input.mouseUp.Clear();
			Application.platform = RuntimePlatform.IPhonePlayer;
			Application.isEditor = false;
			Screen.width = 480;
			Screen.height = 320;
			// A fixed seed makes Random give the same sequence after every reset. Unity seeds it
			// differently on each run.
			Random.generator = new System.Random(0);
			Physics.Reset();
		}

		/// <summary>Copies an object with its children and components, as Instantiate does.</summary>
		internal static GameObject Clone(GameObject source)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CloneTree(source, null, map);
			copy.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
			return copy;
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject g = new GameObject(source.name) { layer = source.layer, tag = source.tag };
			g.SetActive(source.activeSelf);
			g.transform.SetParent(parent);
			g.transform.localPosition = source.transform.localPosition;
			g.transform.localRotation = source.transform.localRotation;
			g.transform.localScale = source.transform.localScale;
			map[source] = g;
			map[source.transform] = g.transform;
			foreach (Component c in source.components.Skip(1).Where(c => !c.destroyed))
				map[c] = g.Attach((Component)Activator.CreateInstance(c.GetType(), true));
			foreach (Transform child in source.transform.children) CloneTree(child.gameObject, g.transform, map);
			return g;
		}

		// Public fields are copied, as Unity copies serialized fields; references into the copied
		// object point at the copies, and private fields keep their initial values.
		static void CopyFields(Component source, Component copy, Dictionary<Object, Object> map)
		{
			// Fields marked SerializeField are not copied here when they are private, unlike
			// Unity, which copies them into the clone.
			for (Type t = source.GetType(); t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly) f.SetValue(copy, Map(f.GetValue(source), map));
		}

		static object Map(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o) return map.TryGetValue(o, out Object m) ? m : o;
			// Only generic lists get a new copy here. Arrays and instances of Serializable classes
			// come out as the same instance, shared between source and copy. Unity gives the clone
			// its own copies of these.
			if (value is IList list && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(Map(item, map));
				return copy;
			}
			return value;
		}
	}
}
