// Stand-in for the Unity engine (UnityEngine): the objects, components and messages that the game
// scripts use, and Engine, a plain runtime that does the engine's part (frames, Start/Update/OnGUI,
// coroutines, trigger messages, Instantiate, scene reload). No drawing, sound or physics forces:
// renderers, audio sources and animators only keep their state.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		public static implicit operator bool(Object o) { return (object)o != null && !o.destroyed; }

		/// <summary>
		/// Only a GameObject may be passed, unlike Unity, which also clones a lone component; the
		/// copy is made at the root, with no parent.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var source = (GameObject)original;
			var map = new Dictionary<Object, Object>();
			GameObject copy = Copy(source, null, map);
			copy.name = source.name + "(Clone)";
			copy.transform.position = position;
			// References inside the copied tree point to the copies.
			foreach (Object o in map.Values)
			{
				for (Type t = o.GetType(); t != typeof(Object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (f.GetValue(o) is Object r && map.TryGetValue(r, out Object mapped))
							f.SetValue(o, mapped);
			}
			return copy;
		}

		static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(source.name) { tag = source.tag };
			go.SetActive(source.activeSelf);
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.localPosition = source.transform.localPosition;
			go.transform.eulerAngles = source.transform.eulerAngles;
			if (parent != null)
				go.transform.SetParent(parent, false);
			foreach (Component c in source.components.Where(c => !(c is Transform)))
			{
				// MemberwiseClone copies shallowly, so a list or array field of a cloned component
				// is the prefab's own object. Unity gives the clone its own copy of serialized
				// lists and arrays. Only direct Object fields are remapped below.
				var clone = (Component)c.MemberwiseClone();
				if (clone is MonoBehaviour mb)
					mb.started = false;
				map[c] = go.Attach(clone);
			}
			foreach (Transform child in source.transform)
				Copy(child.gameObject, go.transform, map);
			return go;
		}

		// The scripts destroy whole objects only.
		public static void DestroyImmediate(Object obj)
		{
			var go = (GameObject)obj;
			go.transform.SetParent(null, false);
			Engine.Remove(go);
		}
	}

	public sealed class GameObject : Object
	{
		public string tag = "Untagged";
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component>();
		bool active = true;

		public GameObject(string name)
		{
			this.name = name;
			transform = Attach(new Transform());
			Engine.objects.Add(this);
		}

		internal T Attach<T>(T c) where T : Component
		{
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		/// <summary>
		/// Only the flag changes; no OnEnable or OnDisable is sent, as Unity would.
		/// </summary>
		public void SetActive(bool value) { active = value; }

		public T GetComponent<T>() where T : class { return components.OfType<T>().FirstOrDefault(); }
		public T AddComponent<T>() where T : Component, new() { return Attach(new T()); }

		// Depth first, in hierarchy order, this object first.
		public T[] GetComponentsInChildren<T>() where T : class
		{
			return components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();
		}

		public T GetComponentInChildren<T>() where T : class { return GetComponentsInChildren<T>().FirstOrDefault(); }
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public Renderer renderer { get { return gameObject.GetComponent<Renderer>(); } }
		public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }

		public void SendMessage(string methodName)
		{
			foreach (MonoBehaviour mb in gameObject.components.OfType<MonoBehaviour>().ToList())
				Engine.Call(mb, methodName);
		}
	}

	public class Transform : Component, IEnumerable
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 eulerAngles;
		public Quaternion rotation;

		// Parents only translate: no rotation or scale.
		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		public Transform parent
		{
			get { return parentTransform; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			Vector3 world = position;
			if (parentTransform != null)
				parentTransform.children.Remove(this);
			parentTransform = newParent;
			if (newParent != null)
				newParent.children.Add(this);
			if (worldPositionStays)
				position = world;
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public Transform FindChild(string childName) { return children.Find(c => c.gameObject.name == childName); }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		// Runs the named IEnumerator method up to its first yield, as the engine does.
		public void StartCoroutine(string methodName)
		{
			Engine.Step(this, (IEnumerator)Engine.Call(this, methodName));
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Material
	{
		public Color color = new Color(1, 1, 1, 1);
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material shared;
		public Material material { get { return shared ?? (shared = new Material()); } }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public int sortingOrder;
		public Vector2 size = new Vector2(1, 1);
		public Bounds bounds { get { return new Bounds { size = size }; } }
	}

	public class Sprite : Object
	{
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { name = texture.name }; }
	}

	public class Texture2D : Object
	{
		public int width, height;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1, pitch = 1;
		public bool loop;
		float startedAt = float.NaN;

		// Every clip lasts one second; a looping one plays until stopped.
		public bool isPlaying { get { return !float.IsNaN(startedAt) && (loop || Time.time - startedAt < 1f); } }
		public void Play() { startedAt = Time.time; }
		public void Stop() { startedAt = float.NaN; }
	}

	public class Animator : Behaviour { }

	public class Rigidbody2D : Component
	{
		public float gravityScale;
	}

	public class Collider2D : Behaviour
	{
		public Vector2 size = new Vector2(1, 1), offset;

		internal Vector2 Min { get { Vector2 c = (Vector2)transform.position + offset; return new Vector2(c.x - size.x / 2, c.y - size.y / 2); } }
		internal Vector2 Max { get { Vector2 c = (Vector2)transform.position + offset; return new Vector2(c.x + size.x / 2, c.y + size.y / 2); } }

		public bool OverlapPoint(Vector2 point)
		{
			return point.x >= Min.x && point.x <= Max.x && point.y >= Min.y && point.y <= Max.y;
		}

		internal bool Overlaps(Collider2D other)
		{
			return Min.x < other.Max.x && other.Min.x < Max.x && Min.y < other.Max.y && other.Min.y < Max.y;
		}
	}

	public class BoxCollider2D : Collider2D { }

	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		public static Camera main
		{
			// The first active object holding a Camera, in creation order; Unity instead takes the
			// camera tagged MainCamera.
			get { return Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
		}

		// Screen pixels from the lower left corner to world units.
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			return transform.position + new Vector3((p.x / Screen.width * 2 - 1) * orthographicSize * aspect, (p.y / Screen.height * 2 - 1) * orthographicSize, 0);
		}
	}

	/// <summary>
	/// The engine's part: a frame, the objects of the scene, and the reload of the scene through the
	/// builder that the host registers.
	/// </summary>
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<(MonoBehaviour owner, IEnumerator routine, float resume, int frame)> routines = new List<(MonoBehaviour, IEnumerator, float, int)>();
		static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static Action builder;
		internal static bool reloadPending;

		public static IReadOnlyList<GameObject> Objects { get { return objects; } }

		// Destroys every object and builds the scene again with the given builder.
		public static void Load(Action sceneBuilder)
		{
			builder = sceneBuilder;
			foreach (GameObject go in objects.ToList())
				Remove(go);
			routines.Clear();
			touching.Clear();
			builder();
		}

		internal static void Remove(GameObject go)
		{
			foreach (Transform child in go.transform)
				Remove(child.gameObject);
			go.destroyed = true;
			go.components.ForEach(c => c.destroyed = true);
			objects.Remove(go);
		}

		static bool Live(MonoBehaviour mb) { return mb && mb.enabled && mb.gameObject.activeInHierarchy; }

		static List<MonoBehaviour> Behaviours()
		{
			return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
		}

		public static void Frame()
		{
			Time.frameCount++;
			Time.time += Time.smoothDeltaTime;
			foreach (MonoBehaviour mb in Behaviours())
				if (Live(mb) && !mb.started)
				{
					mb.started = true;
					Call(mb, "Start");
				}
			foreach (MonoBehaviour mb in Behaviours())
				if (Live(mb))
					Call(mb, "Update");
			foreach (var r in routines.ToList())
				if (r.frame < Time.frameCount && r.resume <= Time.time)
				{
					routines.Remove(r);
					if (Live(r.owner))
						Step(r.owner, r.routine);
				}
			// Triggers come after Update and coroutines here; in Unity the physics step that sends
			// them runs before Update.
			Triggers();
			foreach (MonoBehaviour mb in Behaviours())
				if (Live(mb))
					Call(mb, "OnGUI");
			Input.EndFrame();
			if (reloadPending)
			{
				reloadPending = false;
				Load(builder);
			}
		}

		// Sends OnTriggerEnter2D to both objects of each pair of box colliders that began to overlap.
		static void Triggers()
		{
			// Any two enabled box colliders count, unlike Unity, which needs a Rigidbody2D on one
			// side and isTrigger on at least one; so GUI buttons and the joystick take part too.
			List<BoxCollider2D> colliders = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<BoxCollider2D>()).Where(c => c.enabled).ToList();
			var now = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
					if (colliders[i].Overlaps(colliders[j]))
						now.Add((colliders[i], colliders[j]));
			foreach (var (a, b) in now.Where(p => !touching.Contains(p)).ToList())
			{
				foreach (MonoBehaviour mb in a.gameObject.components.OfType<MonoBehaviour>().ToList())
					if (Live(mb) && a)
						Call(mb, "OnTriggerEnter2D", b);
				foreach (MonoBehaviour mb in b.gameObject.components.OfType<MonoBehaviour>().ToList())
					if (Live(mb) && b)
						Call(mb, "OnTriggerEnter2D", a);
			}
			touching = now;
		}

		internal static void Step(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine.MoveNext())
				routines.Add((owner, routine, Time.time + (routine.Current is WaitForSeconds w ? w.seconds : 0), Time.frameCount));
		}

		// Finds a message by name, private ones too, as the engine does; an absent one is skipped.
		internal static object Call(MonoBehaviour target, string name, params object[] args)
		{
			var key = (target.GetType(), name);
			if (!methods.TryGetValue(key, out MethodInfo method))
				methods[key] = method = target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method == null)
				return null;
			try
			{
				return method.Invoke(target, method.GetParameters().Length == 0 ? null : args);
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}
	}
}
