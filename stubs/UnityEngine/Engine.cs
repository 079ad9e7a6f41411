// A stand-in for the Unity engine (Unity is not here): objects, components, the frame loop with
// Unity's messages, time, input, logging, the animator and sound. Host is the stand-in's own door
// for the program that does Unity's part: it builds a scene, runs its frames and releases keys.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class GameObject
	{
		public string name;
		public string tag = "Untagged";
		public Transform transform;
		internal List<Component> m_components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Host.s_objects.Add(this);
		}

		public bool activeSelf { get; private set; } = true;

		public bool activeInHierarchy
		{
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>Once the scene has loaded, activating calls Awake (the first time) and OnEnable at once.</summary>
		public void SetActive(bool value)
		{
			if (activeSelf == value)
				return;
			activeSelf = value;
			if (Host.s_loaded && (!value || activeInHierarchy))
				Host.Activate(this, value);
		}

		public T GetComponent<T>() { return m_components.OfType<T>().FirstOrDefault(); }

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			m_components.Add(component);
			return component;
		}
	}

	public class Component
	{
		internal bool m_awoken, m_live, m_begun;
		static Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();

		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

		/// <summary>The object itself first, then its children, depth first.</summary>
		public T GetComponentInChildren<T>()
		{
			T found = GetComponent<T>();
			foreach (Transform child in transform.m_children)
				if (found == null)
					found = child.GetComponentInChildren<T>();
			return found;
		}

		/// <summary>Calls the method of that name, private ones too, as Unity's messages do.</summary>
		internal void Send(string message, params object[] args)
		{
			MethodInfo method;
			if (!s_methods.TryGetValue((GetType(), message), out method))
				s_methods[(GetType(), message)] = method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method != null)
				method.Invoke(this, args);
		}
	}

	public class MonoBehaviour : Component { }

	/// <summary>A child's position follows its parent's position; rotations stay each object's own.</summary>
	public class Transform : Component
	{
		Transform m_parent;
		internal List<Transform> m_children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion rotation;

		public Transform parent
		{
			get { return m_parent; }
			set { m_parent = value; value.m_children.Add(this); }
		}

		public Vector3 position
		{
			get { return m_parent == null ? localPosition : m_parent.position + localPosition; }
			set { localPosition = m_parent == null ? value : value - m_parent.position; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation.eulerAngles = value; }
		}

		public Transform GetChild(int index) { return m_children[index]; }

		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }

		public void LookAt(Vector3 target)
		{
			Vector3 d = target - position;
			double toDegrees = 180 / Math.PI;
			rotation.eulerAngles = new Vector3((float)(-Math.Atan2(d.y, Math.Sqrt(d.x * d.x + d.z * d.z)) * toDegrees),
				(float)(Math.Atan2(d.x, d.z) * toDegrees), 0);
		}
	}

	public static class Host
	{
		internal static List<GameObject> s_objects = new List<GameObject>();
		internal static bool s_loaded;

		/// <summary>Drops the current scene; the objects made after this call are the new one.</summary>
		public static void NewScene()
		{
			s_objects.Clear();
			s_loaded = false;
			Time.time = 0;
		}

		/// <summary>
		/// Runs one frame. The first loads the scene: Awake then OnEnable on the components of active
		/// objects. Each frame then calls Start on the components not yet started, Update, LateUpdate.
		/// </summary>
		public static void Frame(float deltaTime)
		{
			Time.deltaTime = Time.unscaledDeltaTime = deltaTime;
			Time.time += deltaTime;
			if (!s_loaded)
			{
				s_loaded = true;
				foreach (GameObject root in s_objects.ToArray())
					if (root.transform.parent == null && root.activeSelf)
						Activate(root, true);
			}
			Component[] components = Components<Component>().ToArray();
			foreach (Component component in components)
				if (component.m_live && !component.m_begun)
				{
					component.m_begun = true;
					component.Send("Start");
				}
			foreach (string message in new[] { "Update", "LateUpdate" })
				foreach (Component component in components)
					if (component.m_live && component.m_begun)
						component.Send(message);
			Input.s_keysUp.Clear();
		}

		/// <summary>Releases a key: Input.GetKeyUp gives true for it during the next frame.</summary>
		public static void ReleaseKey(string name) { Input.s_keysUp.Add(name); }

		internal static IEnumerable<T> Components<T>() { return s_objects.SelectMany(o => o.m_components).OfType<T>(); }

		internal static void SendAll(GameObject target, string message, object arg)
		{
			foreach (Component component in target.m_components.ToArray())
				component.Send(message, arg);
		}

		internal static void Activate(GameObject target, bool on)
		{
			foreach (Component component in target.m_components.ToArray())
			{
				if (!on)
					component.m_live = false;
				else if (!component.m_live)
				{
					if (!component.m_awoken)
					{
						component.m_awoken = true;
						component.Send("Awake");
					}
					component.m_live = true;
					component.Send("OnEnable");
				}
			}
			foreach (Transform child in target.transform.m_children.ToArray())
				if (child.gameObject.activeSelf)
					Activate(child.gameObject, on);
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float time { get; internal set; }
	}

	public enum TouchPhase { Moved }

	public struct Touch
	{
		public TouchPhase phase;
		public Vector3 deltaPosition;
	}

	/// <summary>There is no screen, so there are no touches; keys are released by Host.ReleaseKey.</summary>
	public static class Input
	{
		internal static HashSet<string> s_keysUp = new HashSet<string>();

		public static int touchCount { get { return 0; } }
		public static Touch[] touches { get { return new Touch[0]; } }

		public static bool GetKeyUp(string name) { return s_keysUp.Contains(name); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
	}

	public class Animator : Component
	{
		Dictionary<string, int> m_parameters = new Dictionary<string, int>();
		public float speed = 1;

		public void SetInteger(string name, int value) { m_parameters[name] = value; }
		public int GetInteger(string name) { int value; m_parameters.TryGetValue(name, out value); return value; }
		public void SetBool(string name, bool value) { m_parameters[name] = value ? 1 : 0; }
	}

	/// <summary>There is no sound device: playing prints one line naming the object.</summary>
	public class AudioSource : Component
	{
		public void Play() { Console.WriteLine("sound: " + gameObject.name); }
	}
}
