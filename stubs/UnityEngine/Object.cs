// Stand-in for Unity's object model (UnityEngine is the host and is not on this machine): objects,
// named hierarchies, components, behaviours and coroutines, with only the members that src/ calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's object model: a destroyed object compares equal to null, each GameObject
	/// joins PlayerLoop's scene and keeps its Transform first among its components, and cloning,
	/// activating or adding a script hands the affected scripts to PlayerLoop for Awake and
	/// OnEnable.
	/// </summary>
	public class Object
	{
		internal bool destroyed;

		public virtual string name { get; set; }

		public static implicit operator bool(Object o) => o is not null && !o.destroyed;

		/// <summary>As in Unity, a destroyed object equals null.</summary>
		public static bool operator ==(Object a, Object b) => a ? ReferenceEquals(a, b) : !b;

		public static bool operator !=(Object a, Object b) => !(a == b);

		public override bool Equals(object o) => ReferenceEquals(this, o);

		public override int GetHashCode() => base.GetHashCode();

		public override string ToString() => name;

		public static void Destroy(Object o, float t = 0f) => PlayerLoop.Later(t, null, () => PlayerLoop.Kill(o));

		/// <summary>
		/// Does nothing in this stub, unlike Unity, which keeps the object alive across scene
		/// loads; PlayerLoop.Unload here destroys it with the rest.
		/// </summary>
		public static void DontDestroyOnLoad(Object o) { }

		public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

		public static Object FindObjectOfType(Type type) => PlayerLoop.Components(type).FirstOrDefault();

		public static T[] FindObjectsOfType<T>() where T : Object => PlayerLoop.Components(typeof(T)).Cast<T>().ToArray();

		/// <summary>Clones a GameObject's hierarchy; the clone's references into it point to its own copies.</summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var map = new Dictionary<Object, Object>();
			// Only a GameObject can be cloned in this stub, and a component passed in throws
			// InvalidCastException, unlike Unity, which clones the component's object and returns
			// the copied component.
			var clone = Copy((GameObject)original, null, map);
			foreach (var c in map.Values.OfType<Component>())
				for (var t = c.GetType(); t != typeof(Object); t = t.BaseType)
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (f.GetValue(c) is Object o && map.TryGetValue(o, out var mine)) f.SetValue(c, mine);
						else if (f.GetValue(c) is Object[] a)
						{
							var b = (Object[])a.Clone();
							for (int i = 0; i < b.Length; i++)
								if (b[i] != null && map.TryGetValue(b[i], out var m)) b[i] = m;
							f.SetValue(c, b);
						}
					}
			clone.name = original.name + "(Clone)";
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			if (PlayerLoop.playing && clone.activeInHierarchy) PlayerLoop.Enable(clone, true);
			return clone;
		}

		static GameObject Copy(GameObject from, Transform parent, Dictionary<Object, Object> map)
		{
			var to = new GameObject(from.name) { layer = from.layer, tag = from.tag, active = from.active };
			map[from] = to;
			map[from.transform] = to.transform;
			to.transform.parent = parent;
			to.transform.localPosition = from.transform.localPosition;
			to.transform.rotation = from.transform.rotation;
			to.transform.localScale = from.transform.localScale;
			foreach (var c in from.components.Where(c => c is not Transform))
			{
				var copy = (Component)c.MemberwiseClone();
				copy.gameObject = to;
				if (copy is MonoBehaviour b) b.awoken = b.started = false;
				to.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in from.transform) Copy(child.gameObject, to.transform, map);
			return to;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;
		public int layer;
		public string tag = "Untagged";

		public GameObject(string name)
		{
			this.name = name;
			components.Add(new Transform { gameObject = this });
			PlayerLoop.scene.Add(this);
		}

		public Transform transform => (Transform)components[0];
		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public Renderer renderer => GetComponent<Renderer>();
		public Animation animation => GetComponent<Animation>();
		public Collider2D collider2D => GetComponent<Collider2D>();

		public void SetActive(bool value)
		{
			bool was = activeInHierarchy;
			active = value;
			if (PlayerLoop.playing && was != activeInHierarchy) PlayerLoop.Enable(this, value);
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

		public T[] GetComponentsInChildren<T>() => PlayerLoop.Tree(this).SelectMany(g => g.components.OfType<T>()).ToArray();

		public T AddComponent<T>() where T : Component, new()
		{
			var c = new T { gameObject = this };
			components.Add(c);
			if (PlayerLoop.playing && activeInHierarchy && c is MonoBehaviour b) PlayerLoop.Wake(b);
			return c;
		}

		/// <summary>Calls the named method, private ones too, of every script on this object.</summary>
		public void SendMessage(string methodName, object value = null)
		{
			bool received = false;
			foreach (var b in components.OfType<MonoBehaviour>().ToList())
				received |= PlayerLoop.Call(b, methodName, value);
			if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		/// <summary>
		/// Matches only a whole name in this stub, unlike Unity, which also takes a slash-separated
		/// path to a child.
		/// </summary>
		public static GameObject Find(string name) => PlayerLoop.scene.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public Transform transform => gameObject.transform;
		public Renderer renderer => gameObject.renderer;
		public AudioSource audio => GetComponent<AudioSource>();
		public Animation animation => gameObject.animation;
		public Collider2D collider2D => gameObject.collider2D;

		public T GetComponent<T>() => gameObject.GetComponent<T>();

		public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
	}

	public class Transform : Component, IEnumerable
	{
		Transform _parent;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get => _parent;
			set
			{
				_parent?.children.Remove(this);
				_parent = value;
				value?.children.Add(this);
			}
		}

		/// <summary>World position: the parents' positions added up (the scenes here neither rotate nor scale parents).</summary>
		public Vector3 position
		{
			get => parent == null ? localPosition : parent.position + localPosition;
			set => localPosition = parent == null ? value : value - parent.position;
		}

		public void Rotate(Vector3 eulerAngles) => rotation = Quaternion.Euler(rotation.eulerAngles + eulerAngles);

		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
	}

	public class Behaviour : Component
	{
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine) => PlayerLoop.Run(this, routine, null);

		public Coroutine StartCoroutine(string methodName) =>
			PlayerLoop.Run(this, (IEnumerator)PlayerLoop.Method(GetType(), methodName).Invoke(this, null), methodName);

		public void StopCoroutine(string methodName) => PlayerLoop.Stop(this, methodName);

		public void StopAllCoroutines() => PlayerLoop.Stop(this, null);

		public void Invoke(string methodName, float time) => PlayerLoop.Later(time, this, () => PlayerLoop.Call(this, methodName, null));
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string name;
		internal Func<bool> ready;
		internal bool done;
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public class RequireComponent : Attribute
	{
		/// <summary>
		/// The type is ignored in this stub, so AddComponent adds no required component, unlike
		/// Unity, which adds it.
		/// </summary>
		public RequireComponent(Type type) { }
	}
}
