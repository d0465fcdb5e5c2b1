// Stand-in for the Unity engine (UnityEngine): objects, components, the scene, coroutines and the
// frame loop that the host drives with Engine.Frame. It renders nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		public static implicit operator bool(Object o) { return o != null && !o.destroyed; }

		/// <summary>
		/// Unlike Unity, which clones original, this stub casts it to GameObject and reruns the
		/// builder kept by BuildAsset, so anything but a prefab from Resources.Load throws, and
		/// rotation is ignored.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject go = ((GameObject)original).source();
			go.transform.localPosition = position;
			Engine.FlushAwake();
			return go;
		}

		/// <summary>
		/// Unity defers destruction to the end of the frame and also destroys a Component passed
		/// in. Here a GameObject and its children are marked destroyed at once, and any other
		/// object is ignored.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (obj is GameObject go)
			{
				go.transform.SetParent(null, false);
				go.DestroyTree();
			}
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal Func<GameObject> source;
		bool active = true;
		public Transform transform { get; }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public GameObject(string name = "New Game Object")
		{
			this.name = name;
			transform = AddComponent<RectTransform>();
			if (!Engine.buildingAsset)
			{
				Engine.objects.Add(this);
			}
		}

		public void SetActive(bool value) { active = value; }

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			c.name = name;
			components.Add(c);
			if (!Engine.buildingAsset && c is MonoBehaviour mb)
			{
				Engine.pendingAwake.Add(mb);
			}
			return c;
		}

		public T GetComponent<T>() where T : class
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public static GameObject Find(string name)
		{
			return Engine.objects.FirstOrDefault(o => !o.destroyed && o.name == name && o.activeInHierarchy);
		}

		// Calls the named method, public or not, on every MonoBehaviour of this object.
		public void SendMessage(string methodName)
		{
			bool bReceived = false;
			foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToList())
			{
				MethodInfo m = Engine.FindMethod(mb.GetType(), methodName);
				if (m != null)
				{
					bReceived = true;
					Engine.Call(mb, m);
				}
			}
			if (!bReceived)
			{
				Debug.Log("SendMessage " + methodName + " has no receiver on " + name);
			}
		}

		internal void DestroyTree()
		{
			destroyed = true;
			Engine.objects.Remove(this);
			foreach (Component c in components)
			{
				c.destroyed = true;
			}
			foreach (Transform child in transform.children.ToList())
			{
				child.gameObject.DestroyTree();
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
	}

	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		public Transform parent { get; private set; }
		public Vector3 localPosition;
		public Vector3 localEulerAngles;
		public Vector3 localScale = new Vector3(1f, 1f, 1f);
		public Quaternion localRotation
		{
			get { return Quaternion.Euler(localEulerAngles.x, localEulerAngles.y, localEulerAngles.z); }
			set { localEulerAngles = value.eulerAngles; }
		}
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		public Transform FindChild(string name)
		{
			return children.FirstOrDefault(t => t.gameObject.name == name);
		}

		/// <summary>
		/// worldPositionStays is ignored and localPosition never changes, whereas Unity adjusts it
		/// to keep the world position when the flag is true.
		/// </summary>
		public void SetParent(Transform newParent, bool worldPositionStays = true)
		{
			parent?.children.Remove(this);
			parent = newParent;
			newParent?.children.Add(this);
		}
	}

	public class RectTransform : Transform { }

	public class MonoBehaviour : Component
	{
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine co = new Coroutine { owner = this, routine = routine };
			Engine.Step(co);
			return co;
		}

		public void StopAllCoroutines()
		{
			Engine.coroutines.RemoveAll(co => co.owner == this);
		}

		public void Invoke(string methodName, float time)
		{
			Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, at = Time.time + time });
		}
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal float resumeAt;
		internal int resumeFrame;
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForEndOfFrame { }

	/// <summary>
	/// The host's side of the engine: it loads scenes (SceneManager), then calls Frame once a frame.
	/// A frame runs Awake, Start, Update, the coroutines and Invoke calls that are due, then a pending
	/// scene load.
	/// </summary>
	public static class Engine
	{
		internal class Invocation { internal MonoBehaviour owner; internal string method; internal float at; }

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<Action> later = new List<Action>();
		internal static bool buildingAsset;
		static int frameCount;

		public static IEnumerable<GameObject> Objects { get { return objects.Where(o => o.activeInHierarchy); } }

		public static T FindObjectOfType<T>() where T : class
		{
			return objects.Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
		}

		public static void Reset()
		{
			foreach (GameObject go in objects.ToList())
			{
				go.DestroyTree();
			}
			pendingAwake.Clear();
			coroutines.Clear();
			invokes.Clear();
			SceneManagement.SceneManager.pending = null;
		}

		public static void Frame(float deltaTime = 1f / 60f)
		{
			frameCount++;
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			FlushAwake();
			List<MonoBehaviour> live = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
			foreach (MonoBehaviour mb in live.Where(m => !m.started))
			{
				mb.started = true;
				CallByName(mb, "Start");
			}
			foreach (MonoBehaviour mb in live.Where(m => !m.destroyed))
			{
				CallByName(mb, "Update");
			}
			foreach (Coroutine co in coroutines.ToList())
			{
				if (frameCount >= co.resumeFrame && Time.time >= co.resumeAt)
				{
					coroutines.Remove(co);
					Step(co);
				}
			}
			foreach (Invocation inv in invokes.Where(i => Time.time >= i.at).ToList())
			{
				invokes.Remove(inv);
				if (!inv.owner.destroyed)
				{
					CallByName(inv.owner, inv.method);
				}
			}
			foreach (Action a in later.ToList())
			{
				later.Remove(a);
				a();
			}
			Input.mouseButtonDown = false;
			Input.mouseButtonUp = false;
			SceneManagement.SceneManager.LoadPending();
		}

		/// <summary>Runs an answer of a service at the end of the next frame.</summary>
		public static void Later(Action answer) { later.Add(answer); }

		internal static void FlushAwake()
		{
			while (pendingAwake.Count > 0)
			{
				MonoBehaviour mb = pendingAwake[0];
				pendingAwake.RemoveAt(0);
				CallByName(mb, "Awake");
			}
		}

		internal static void Step(Coroutine co)
		{
			if (co.owner.destroyed || !co.routine.MoveNext())
			{
				return;
			}
			object y = co.routine.Current;
			co.resumeFrame = frameCount + 1;
			// Any yield other than WaitForSeconds resumes on the next frame, WaitForEndOfFrame and
			// nested coroutines included. Unity resumes WaitForEndOfFrame within the same frame
			// and waits for a nested coroutine to finish.
			co.resumeAt = y is WaitForSeconds w ? Time.time + w.seconds : 0f;
			coroutines.Add(co);
		}

		internal static MethodInfo FindMethod(Type t, string name)
		{
			for (; t != null; t = t.BaseType)
			{
				MethodInfo m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (m != null)
				{
					return m;
				}
			}
			return null;
		}

		static void CallByName(MonoBehaviour mb, string name)
		{
			MethodInfo m = FindMethod(mb.GetType(), name);
			if (m != null)
			{
				Call(mb, m);
			}
		}

		/// <summary>
		/// Unity logs an exception thrown by Awake, Start, Update or a message, and goes on. Here
		/// it is rethrown, which ends Frame midway.
		/// </summary>
		internal static void Call(MonoBehaviour mb, MethodInfo m)
		{
			try
			{
				m.Invoke(mb, null);
			}
			catch (TargetInvocationException e)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}

		// Builds a prefab without putting it in the scene; Instantiate builds it again, live.
		internal static GameObject BuildAsset(Func<GameObject> build)
		{
			buildingAsset = true;
			try
			{
				GameObject go = build();
				go.source = build;
				return go;
			}
			finally
			{
				buildingAsset = false;
			}
		}
	}
}
