// Stand-in for the part of the Unity player that runs the scripts (UnityEngine is the host and is not on this
// machine): the scene's objects, the message calls (Awake, OnEnable, Start, Update, LateUpdate, OnGUI, OnDisable),
// coroutines, Invoke, Destroy, time and the input of one frame. The host builds a scene, calls Play, then Frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		public const float frameStep = 0.02f;
		internal static readonly List<GameObject> scene = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<(float at, Object owner, Action action)> timers = new List<(float, Object, Action)>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static int frame;
		internal static int downloads;

		public static bool playing { get; private set; }

		/// <summary>Loads the built scene: Awake and OnEnable of every active script, in creation order.</summary>
		public static void Play()
		{
			playing = true;
			foreach (var b in Scripts(false)) Wake(b);
		}

		/// <summary>One frame: Start, Update, coroutines, Invoke and Destroy timers, tweens, LateUpdate, OnGUI.</summary>
		public static void Frame()
		{
			if (downloads > 0) Thread.Sleep((int)(frameStep * 1000)); // game time keeps pace with a download
			frame++;
			Time.deltaTime = frameStep * Time.timeScale;
			Time.time += Time.deltaTime;
			foreach (var b in Scripts(false).Where(b => !b.started))
			{
				b.started = true;
				Call(b, "Start", null);
			}
			foreach (var b in Scripts(true)) Call(b, "Update", null);
			foreach (var c in coroutines.ToList())
			{
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) c.done = true;
				if (!c.done && c.ready()) Step(c);
			}
			coroutines.RemoveAll(c => c.done);
			foreach (var t in timers.Where(t => t.at <= Time.time).ToList())
			{
				timers.Remove(t);
				if (t.owner is null || t.owner) t.action();
			}
			Go.Tick();
			foreach (var b in Scripts(true)) Call(b, "LateUpdate", null);
			foreach (var b in Scripts(true)) Call(b, "OnGUI", null);
			Input.EndFrame();
		}

		/// <summary>Quitting: OnDisable of every active script, then the prefs are written.</summary>
		public static void Quit()
		{
			foreach (var b in Scripts(false)) Call(b, "OnDisable", null);
			PlayerPrefs.Save();
			playing = false;
		}

		/// <summary>Ends the scene: its objects are destroyed (and so equal null), its timers and coroutines stop.</summary>
		public static void Unload()
		{
			foreach (var g in scene.ToList()) Kill(g);
			coroutines.Clear();
			timers.Clear();
			Go.Tick();
			playing = false;
			Time.time = 0;
			Time.timeScale = 1;
		}

		/// <summary>Takes an object out of the scene so that it serves only as a prefab to instantiate.</summary>
		public static GameObject Prefab(GameObject g)
		{
			foreach (var node in Tree(g, false)) scene.Remove(node);
			return g;
		}

		public static IEnumerable<GameObject> Objects => scene.Where(g => g.activeInHierarchy);

		static List<MonoBehaviour> Scripts(bool started) =>
			Objects.SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => !b.destroyed && (!started || b.started)).ToList();

		internal static IEnumerable<Component> Components(Type type) => Objects.SelectMany(g => g.components).Where(type.IsInstanceOfType);

		internal static IEnumerable<GameObject> Tree(GameObject g, bool activeOnly = true)
		{
			yield return g;
			foreach (Transform child in g.transform)
				if (!activeOnly || child.gameObject.active)
					foreach (var node in Tree(child.gameObject, activeOnly)) yield return node;
		}

		internal static void Wake(MonoBehaviour b)
		{
			if (!b.awoken)
			{
				b.awoken = true;
				Call(b, "Awake", null);
			}
			Call(b, "OnEnable", null);
		}

		internal static void Enable(GameObject g, bool on)
		{
			foreach (var b in Tree(g).SelectMany(n => n.components.OfType<MonoBehaviour>()).ToList())
				if (on) Wake(b);
				else Call(b, "OnDisable", null);
		}

		internal static void Kill(Object o)
		{
			if (o is GameObject g)
			{
				g.transform.parent = null;
				foreach (var node in Tree(g, false).ToList())
				{
					scene.Remove(node);
					node.destroyed = true;
					node.components.ForEach(c => c.destroyed = true);
				}
			}
			else if (o is Component c)
			{
				c.gameObject.components.Remove(c);
				c.destroyed = true;
			}
		}

		internal static MethodInfo Method(Type type, string name)
		{
			if (!methods.TryGetValue((type, name), out var m))
			{
				for (var t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
				methods[(type, name)] = m;
			}
			return m;
		}

		/// <summary>Calls a message method by name, as Unity does; a returned IEnumerator runs as a coroutine.</summary>
		internal static bool Call(MonoBehaviour b, string name, object arg)
		{
			var m = Method(b.GetType(), name);
			if (m == null) return false;
			try
			{
				var result = m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg });
				if (result is IEnumerator routine) Run(b, routine, name);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			return true;
		}

		internal static Coroutine Run(MonoBehaviour owner, IEnumerator routine, string name)
		{
			var c = new Coroutine { owner = owner, routine = routine, name = name };
			coroutines.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			try
			{
				if (!c.routine.MoveNext())
				{
					c.done = true;
					return;
				}
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				c.done = true;
				return;
			}
			int now = frame;
			float at = Time.time + ((c.routine.Current as WaitForSeconds)?.seconds ?? 0);
			c.ready = c.routine.Current switch
			{
				WaitForSeconds => () => Time.time >= at,
				WWW www => () => www.isDone,
				_ => () => frame > now,
			};
		}

		internal static void Stop(MonoBehaviour owner, string name)
		{
			foreach (var c in coroutines.Where(c => c.owner == owner && (name == null || c.name == name))) c.done = true;
		}

		internal static void Later(float seconds, Object owner, Action action) => timers.Add((Time.time + seconds, owner, action));
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float timeScale = 1f;
	}

	public enum KeyCode { B, C, I, O, R, X, Space, Alpha8, Alpha9 }

	/// <summary>Input of one frame, set by the host before it runs the frame.</summary>
	public static class Input
	{
		static bool mouseDown;
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; set; }

		public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;

		public static bool GetKeyDown(KeyCode key) => keys.Contains(key);

		public static void SimulateMouseDown(Vector3 position)
		{
			mousePosition = position;
			mouseDown = true;
		}

		public static void SimulateKeyDown(KeyCode key) => keys.Add(key);

		internal static void EndFrame()
		{
			mouseDown = false;
			keys.Clear();
			GUILayout.pressed = null;
		}
	}
}
