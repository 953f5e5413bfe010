// A plain stand-in for the Unity engine: objects, components, the hierarchy, messages and the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		public virtual string name { get; set; }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => o != null;
		public override bool Equals(object o) => o is Object other && this == other;
		public override int GetHashCode() => base.GetHashCode();

		public static T Instantiate<T>(T original) where T : Object
		{
			if (original is Material m)
			{
				return (T)(Object)new Material(m) { name = m.name + "(Clone)" };
			}
			GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject clone = Clone(source, null, map);
			clone.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				// Copies every instance field that Fields yields, private ones included, unlike
				// Unity, which copies only serialized fields and leaves the others as a new
				// instance has them.
				foreach (FieldInfo f in Engine.Fields(pair.Key.GetType()))
				{
					object v = f.GetValue(pair.Key);
					f.SetValue(pair.Value, v is Object o && map.ContainsKey(o) ? map[o] : v);
				}
			}
			clone.Activate();
			return (T)map[original];
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			T clone = Instantiate(original);
			Transform t = (clone as GameObject)?.transform ?? ((Component)(Object)clone).transform;
			t.position = position;
			t.rotation = rotation;
			return clone;
		}

		static GameObject Clone(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(source.name) { layer = source.layer, tag = source.tag, activeSelf = source.activeSelf };
			map[source] = go;
			go.transform.parent = parent;
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			map[source.transform] = go.transform;
			foreach (Component c in source.components.Skip(1))
			{
				Component copy = (Component)Activator.CreateInstance(c.GetType());
				copy.gameObject = go;
				go.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in source.transform.children)
			{
				Clone(child.gameObject, go.transform, map);
			}
			return go;
		}

		public static void Destroy(Object obj, float delay = 0)
		{
			Engine.destroys.Add((obj, Time.time + delay));
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		public int layer;
		public string tag = "Untagged";
		public bool activeSelf { get; internal set; } = true;
		public Transform transform => (Transform)components[0];

		public GameObject(string name = "New Game Object")
		{
			this.name = name;
			components.Add(new Transform { gameObject = this });
			Engine.objects.Add(this);
		}

		public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		/// <summary>
		/// Deactivating sends no OnDisable here, unlike Unity, which sends it to each enabled
		/// behaviour that goes inactive.
		/// </summary>
		public void SetActive(bool value)
		{
			foreach (Behaviour b in GetComponentsInChildren<Behaviour>())
			{
				b.enabledSent &= value;
			}
			activeSelf = value;
			Activate();
		}

		// Sends Awake and OnEnable to the behaviours that have just become active, as a scene load does.
		internal void Activate()
		{
			if (!activeInHierarchy)
			{
				return;
			}
			foreach (Component c in components.ToArray())
			{
				if (c is MonoBehaviour mb && !mb.enabledSent)
				{
					if (!mb.awake)
					{
						mb.awake = true;
						Engine.Send(mb, "Awake");
					}
					if (mb.enabled)
					{
						mb.enabledSent = true;
						Engine.Send(mb, "OnEnable");
					}
				}
			}
			foreach (Transform child in transform.children.ToArray())
			{
				child.gameObject.Activate();
			}
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes<RequireComponent>())
			{
				if (GetComponent(r.type) == null)
				{
					AddComponent(r.type);
				}
			}
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			Activate();
			return c;
		}

		public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		internal IEnumerable<T> GetComponentsInChildren<T>() => components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>()));
		public static GameObject FindWithTag(string tag) => Engine.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public T GetComponent<T>() => gameObject.GetComponent<T>();

		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				T c = t.GetComponent<T>();
				if (c != null)
				{
					return c;
				}
			}
			return default;
		}

		/// <summary>
		/// Searches inactive children too, unlike Unity's GetComponentInChildren(), which by
		/// default skips inactive objects.
		/// </summary>
		public T GetComponentInChildren<T>()
		{
			T c = GetComponent<T>();
			foreach (Transform child in transform.children)
			{
				if (c == null)
				{
					c = child.GetComponentInChildren<T>();
				}
			}
			return c;
		}
	}

	public class Transform : Component
	{
		internal List<Transform> children = new List<Transform>();
		Transform parentTransform;
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get => parentTransform;
			set
			{
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
			}
		}

		Vector3 parentScale => parent == null ? Vector3.one : parent.lossyScale;
		public Vector3 lossyScale => Vector3.Scale(parentScale, localScale);

		public Vector3 position
		{
			get => parent == null ? localPosition : parent.position + parent.rotation * Vector3.Scale(parent.lossyScale, localPosition);
			set
			{
				Vector3 p = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
				Vector3 s = parentScale;
				localPosition = new Vector3(p.x / s.x, p.y / s.y, p.z / s.z);
			}
		}

		public Quaternion rotation
		{
			get => parent == null ? localRotation : parent.rotation * localRotation;
			set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
		}

		public Vector3 forward => rotation * Vector3.forward;
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public Transform FindChild(string name) => children.FirstOrDefault(c => c.name == name);
		public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }

		// Keeps the world pose, as Unity does.
		public void SetParent(Transform newParent)
		{
			Vector3 p = position, s = lossyScale;
			Quaternion r = rotation;
			parent = newParent;
			position = p;
			rotation = r;
			Vector3 ps = parentScale;
			localScale = new Vector3(s.x / ps.x, s.y / ps.y, s.z / ps.z);
			gameObject.Activate();
		}
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		internal bool enabledSent;

		public bool enabled
		{
			get => isEnabled;
			// Setting false sends no OnDisable here, unlike Unity.
			set
			{
				isEnabled = value;
				if (!value)
				{
					enabledSent = false;
				}
				gameObject?.Activate();
			}
		}

		internal bool isActiveAndEnabled => isEnabled && !destroyed && gameObject.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awake, started;
		internal List<(IEnumerator routine, int frame, float until)> routines = new List<(IEnumerator, int, float)>();

		/// <summary>
		/// Returns null here, unlike Unity, which returns a Coroutine handle.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Engine.Resume(this, routine);
			return null;
		}
	}

	public class Coroutine { }

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class ScriptableObject : Object
	{
		/// <summary>
		/// Sends no Awake or OnEnable here, unlike Unity's CreateInstance.
		/// </summary>
		public static T CreateInstance<T>() where T : ScriptableObject => Activator.CreateInstance<T>();
	}

	public class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type type;
		public RequireComponent(Type type) { this.type = type; }
	}

	public static class Time
	{
		public static float time, deltaTime, timeScale = 1;
		public static int frameCount;
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine(message); }
	}

	public static class Application
	{
		public static event Action quitting;

		/// <summary>
		/// Here Quit only prints and raises quitting, and the process keeps running, unlike a built
		/// Unity player, which exits.
		/// </summary>
		public static void Quit()
		{
			Console.WriteLine("Application.Quit");
			quitting?.Invoke();
		}

		/// <summary>
		/// Prints the address instead of opening it as Unity does.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("Application.OpenURL " + url); }
	}

	/// <summary>
	/// Stand-in only: the host runs the frames with Step and empties the scene with Clear.
	/// </summary>
	public static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<(Object obj, float time)> destroys = new List<(Object, float)>();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		// The fields that a clone copies: the scripts' own and the engine components' settings.
		internal static IEnumerable<FieldInfo> Fields(Type type)
		{
			for (; type != typeof(Object); type = type.BaseType)
			{
				if (type == typeof(MonoBehaviour) || type == typeof(Component) || type == typeof(Transform) || type == typeof(GameObject))
				{
					continue;
				}
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.Name != "enabledSent")
					{
						yield return f;
					}
				}
			}
		}

		/// <summary>
		/// Throws away the method's return value, so an IEnumerator Start never runs its body here,
		/// while Unity runs it as a coroutine.
		/// </summary>
		internal static void Send(Component c, string message, params object[] args)
		{
			Type type = c.GetType();
			if (!methods.TryGetValue((type, message), out MethodInfo m))
			{
				m = methods[(type, message)] = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			}
			if (m == null || c.destroyed)
			{
				return;
			}
			try
			{
				m.Invoke(c, m.GetParameters().Length == 0 ? null : args);
			}
			catch (TargetInvocationException e)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}

		internal static void SendToObject(GameObject go, string message, params object[] args)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (c is MonoBehaviour)
				{
					Send(c, message, args);
				}
			}
		}

		// Every component of type T in the scene, as it stands now.
		internal static List<T> All<T>() => objects.ToArray().SelectMany(o => o.components).OfType<T>().ToList();
		static List<MonoBehaviour> Behaviours() => All<MonoBehaviour>().Where(b => b.isActiveAndEnabled).ToList();

		/// <summary>
		/// Any yielded value other than WaitForSeconds, nested enumerators included, is treated as
		/// a wait of one frame, while Unity waits for a yielded coroutine to finish.
		/// </summary>
		internal static void Resume(MonoBehaviour b, IEnumerator routine)
		{
			b.routines.Remove(b.routines.FirstOrDefault(r => r.routine == routine));
			if (routine.MoveNext())
			{
				b.routines.Add((routine, Time.frameCount, routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0));
			}
		}

		public static void Step(float deltaTime)
		{
			Time.frameCount++;
			Time.deltaTime = deltaTime * Time.timeScale;
			Time.time += Time.deltaTime;
			foreach (MonoBehaviour b in Behaviours().Where(b => !b.started))
			{
				b.started = true;
				Send(b, "Start");
			}
			// FixedUpdate is sent exactly once per frame whatever deltaTime is, while Unity runs
			// it on a fixed time step, zero or more times per frame.
			foreach (MonoBehaviour b in Behaviours())
			{
				Send(b, "FixedUpdate");
			}
			Physics.Step();
			foreach (MonoBehaviour b in Behaviours())
			{
				Send(b, "Update");
			}
			foreach (MonoBehaviour b in All<MonoBehaviour>().Where(b => !b.destroyed))
			{
				foreach (var r in b.routines.ToArray())
				{
					if (r.frame < Time.frameCount && Time.time >= r.until)
					{
						Resume(b, r.routine);
					}
				}
			}
			foreach (Animator a in All<Animator>().Where(a => a.isActiveAndEnabled))
			{
				foreach (MonoBehaviour b in a.gameObject.components.OfType<MonoBehaviour>().Where(b => b.isActiveAndEnabled).ToList())
				{
					Send(b, "OnAnimatorIK", 0);
				}
			}
			foreach (var d in destroys.ToArray())
			{
				if (Time.time >= d.time)
				{
					destroys.Remove(d);
					DestroyNow(d.obj);
				}
			}
			Input.EndFrame();
		}

		static void DestroyNow(Object obj)
		{
			if (obj.destroyed)
			{
				return;
			}
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToArray())
				{
					DestroyNow(child.gameObject);
				}
				go.transform.parent = null;
				foreach (Component c in go.components.ToArray())
				{
					DestroyNow(c);
				}
				objects.Remove(go);
			}
			else if (obj is MonoBehaviour b && b.awake)
			{
				// Sends OnDestroy with no OnDisable first, while Unity disables an enabled
				// behaviour before destroying it.
				Send(b, "OnDestroy");
			}
			obj.destroyed = true;
		}

		public static void Clear()
		{
			foreach (GameObject go in objects.ToArray())
			{
				DestroyNow(go);
			}
			destroys.Clear();
			Time.time = Time.deltaTime = 0;
			Time.timeScale = 1;
			Time.frameCount = 0;
			Input.EndFrame(true);
		}
	}
}
