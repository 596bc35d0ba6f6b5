// Stand-in for Unity's engine services (UnityEngine is the host and is not on this machine): rendering state,
// audio and animation state, cameras and raycasts, resources, prefs, application, log and the immediate GUI.
// Nothing is drawn or heard: each keeps the state the scripts set and read, and prints what it plays.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureOffset;
		public int renderQueue = 2000;

		public Material() { }

		public Material(Material source)
		{
			name = source.name;
			color = source.color;
			mainTexture = source.mainTexture;
			mainTextureOffset = source.mainTextureOffset;
			renderQueue = source.renderQueue;
		}

		public void SetColor(string propertyName, Color value) => color = value;

		public void SetTextureOffset(string propertyName, Vector2 offset) => mainTextureOffset = offset;
	}

	public class Renderer : Component
	{
		bool own;
		public bool enabled = true;
		public Material sharedMaterial;

		/// <summary>The renderer's own copy of its shared material, made on first use.</summary>
		public Material material
		{
			get
			{
				if (!own && sharedMaterial != null) sharedMaterial = new Material(sharedMaterial);
				own = true;
				return sharedMaterial;
			}
			set
			{
				sharedMaterial = value;
				own = true;
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		byte[] data = Array.Empty<byte>();

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		/// <summary>Keeps the file's bytes; a PNG's size is read from its header.</summary>
		public bool LoadImage(byte[] bytes)
		{
			data = bytes;
			bool png = bytes.Length >= 24 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G';
			if (png)
			{
				width = bytes[16] << 24 | bytes[17] << 16 | bytes[18] << 8 | bytes[19];
				height = bytes[20] << 24 | bytes[21] << 16 | bytes[22] << 8 | bytes[23];
			}
			return png;
		}

		public byte[] EncodeToPNG() => data;
	}

	public class TextAsset : Object
	{
		public TextAsset(string text) => this.text = text;

		public string text { get; }
	}

	public enum AudioType { MPEG, WAV }

	public class AudioClip : Object
	{
		public float length = 1f;
		internal byte[] data;

		public override string ToString() => name + " (" + (data == null ? length.ToString(CultureInfo.InvariantCulture) + " s" : data.Length + " bytes") + ")";
	}

	public class AudioSource : Behaviour
	{
		float until;
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;

		public bool isPlaying => Time.time < until;

		public void Play() => Start(clip, loop);

		public void PlayOneShot(AudioClip oneShot) => Start(oneShot, false);

		public void Stop() => until = 0;

		void Start(AudioClip played, bool looped)
		{
			if (played == null) return;
			Debug.Log("[audio] " + name + " plays " + played);
			until = Math.Max(until, looped ? float.PositiveInfinity : Time.time + played.length);
		}
	}

	public class AnimationClip : Object { }

	public class AnimationState
	{
		public static implicit operator bool(AnimationState s) => s != null;
	}

	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public AnimationClip clip;

		public AnimationState this[string name] => states.GetValueOrDefault(name);

		public void AddClip(AnimationClip clip, string newName) => states[newName] = new AnimationState();

		public bool Play() => Play(clip?.name);

		public bool Play(string animation)
		{
			if (animation == null) return false;
			Debug.Log("[animation] " + name + " plays " + animation);
			return true;
		}
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }

		public void Play(bool withChildren) => isPlaying = true;

		public void Stop(bool withChildren) => isPlaying = false;
	}

	/// <summary>Screen points are world x and y: a ray goes from the camera straight ahead through them.</summary>
	public class Camera : Behaviour
	{
		public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.gameObject.tag == "MainCamera");

		public Ray ScreenPointToRay(Vector3 position) => new Ray(new Vector3(position.x, position.y, transform.position.z), Vector3.forward);
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	public class BoxCollider : Collider { }

	public class Collider2D : Collider { }

	public static class Physics
	{
		/// <summary>Hits the nearest enabled box collider, on a layer in the mask, whose face holds the ray's point.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = -1)
		{
			hitInfo = new RaycastHit
			{
				collider = Object.FindObjectsOfType<Collider>()
					.Where(c => c.enabled && (layerMask & 1 << c.gameObject.layer) != 0)
					.Where(c => Inside(ray.origin, c.transform.position + c.center, c.size))
					.Where(c => Math.Abs(c.transform.position.z + c.center.z - ray.origin.z) <= maxDistance)
					.OrderBy(c => Math.Abs(c.transform.position.z + c.center.z - ray.origin.z))
					.FirstOrDefault(),
			};
			return hitInfo.collider != null;
		}

		static bool Inside(Vector3 p, Vector3 center, Vector3 size) =>
			Math.Abs(p.x - center.x) <= size.x / 2 && Math.Abs(p.y - center.y) <= size.y / 2;
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object[]> loaded = new Dictionary<string, Object[]>();

		/// <summary>The images under Assets/Resources/path, named by file name, in name order; each loaded once.</summary>
		public static Object[] LoadAll(string path) => (Object[])(loaded.TryGetValue(path, out var assets) ? assets : loaded[path] =
			Directory.GetFiles(Path.Combine("Assets", "Resources", path)).Where(f => !f.EndsWith(".meta")).OrderBy(f => f, StringComparer.Ordinal)
				.Select(f =>
				{
					var t = new Texture2D(2, 2) { name = Path.GetFileNameWithoutExtension(f) };
					t.LoadImage(File.ReadAllBytes(f));
					return (Object)t;
				}).ToArray()).Clone();
	}

	/// <summary>Prefs kept in a file (PlayerPrefs.txt in the working folder unless the host names another).</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> prefs;
		static string path = "PlayerPrefs.txt";

		/// <summary>The prefs file; naming another one reads it anew on next use, as a new launch would.</summary>
		public static string file
		{
			get => path;
			set
			{
				path = value;
				prefs = null;
			}
		}

		static Dictionary<string, object> Prefs => prefs ??= File.Exists(path)
			? File.ReadAllLines(path).Select(l => l.Split('\t')).ToDictionary(p => p[0],
				p => p[1] == "i" ? int.Parse(p[2]) : (object)float.Parse(p[2], CultureInfo.InvariantCulture))
			: new Dictionary<string, object>();

		public static bool HasKey(string key) => Prefs.ContainsKey(key);
		public static int GetInt(string key) => Prefs.GetValueOrDefault(key) is int i ? i : 0;
		public static float GetFloat(string key) => Prefs.GetValueOrDefault(key) is float f ? f : 0f;
		public static void SetInt(string key, int value) => Prefs[key] = value;
		public static void SetFloat(string key, float value) => Prefs[key] = value;

		public static void Save() => File.WriteAllLines(path, Prefs.Select(p => p.Key + "\t" + (p.Value is int ? "i" : "f") + "\t" +
			Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
	}

	public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;

		public static void OpenURL(string url) => Debug.Log("[open url] " + url);
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
		public static void LogError(object message) => Console.WriteLine("Error: " + message);
		public static void LogException(Exception e) => Console.WriteLine(e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n')[0].Trim());
	}

	public class GUISkin : Object { }

	/// <summary>A button is true once, in the frame the host pressed its label.</summary>
	public static class GUILayout
	{
		internal static string pressed;

		public static bool Button(string text) => text == pressed;

		public static void SimulatePress(string text) => pressed = text;
	}
}
