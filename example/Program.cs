// The host's part (Unity is not on this machine): builds a scene in code and runs the player loop from typed
// commands, one a line. Usage: dotnet run --project example -- slots3d|slots5 [SERVER_URL]
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public class Scene
{
	public string[] panels = new string[0];
	public Func<IEnumerable<string>> details = () => new string[0];
}

public class Host
{
	public const string defaultServer = "http://127.0.0.1:8642";
	public readonly Scene scene;

	public Host(string name, string server = defaultServer)
	{
		scene = name == "slots5" ? Slots5.Build() : name == "slots3d" ? Slots3d.Build(server) : throw new ArgumentException("no scene " + name);
		PlayerLoop.Play();
		PlayerLoop.Frame();
	}

	public static void Main(string[] args)
	{
		var host = new Host(args.Length > 0 ? args[0] : "slots3d", args.Length > 1 ? args[1] : defaultServer);
		string line;
		while ((line = Console.ReadLine()) != null && host.Run(line)) { }
		host.Quit();
	}

	/// <summary>Runs one command; false once it is quit. A mistyped argument prints why and the session goes on.</summary>
	public bool Run(string line)
	{
		try { return Command(line); }
		catch (Exception e) when (e is ArgumentException || e is FormatException)
		{
			Console.WriteLine(e.Message);
			return true;
		}
	}

	bool Command(string line)
	{
		var words = line.Trim().Split(' ', 2);
		string rest = words.Length > 1 ? words[1] : null;
		switch (words[0])
		{
			case "click":
				Input.SimulateMouseDown(PointOver(rest));
				Frames();
				break;
			case "hover":
				Input.mousePosition = PointOver(rest);
				Frames();
				break;
			case "key":
				Input.SimulateKeyDown(Enum.Parse<KeyCode>(rest));
				Frames();
				break;
			case "wait":
				Wait(float.Parse(rest, CultureInfo.InvariantCulture));
				break;
			case "send":
				var args = rest.Split(' ', 3);
				GameObject.Find(args[0]).SendMessage(args[1], args.Length > 2 ? args[2] : null);
				Frames();
				break;
			case "gui":
				GUILayout.SimulatePress(rest);
				Frames();
				break;
			case "goose":
				Goose(rest.Split(' '));
				break;
			case "show":
				foreach (var l in Show()) Console.WriteLine(l);
				break;
			case "quit":
				return false;
			case "":
				break;
			default:
				Console.WriteLine("unknown command: " + words[0]);
				break;
		}
		return true;
	}

	public void Quit()
	{
		PlayerLoop.Quit();
		PlayerLoop.Unload();
	}

	/// <summary>The frame of the input, and one more, so that the screen shows what the input changed.</summary>
	static void Frames()
	{
		PlayerLoop.Frame();
		PlayerLoop.Frame();
	}

	public static void Wait(float seconds)
	{
		for (float end = Time.time + seconds; Time.time < end;) PlayerLoop.Frame();
	}

	/// <summary>The screen point over NAME's collider, or over its place; empty space without a name.</summary>
	static Vector3 PointOver(string name)
	{
		if (name == null) return new Vector3(-1000, -1000, 0);
		var target = GameObject.Find(name);
		if (target == null) throw new ArgumentException("nothing named " + name + " on screen");
		var collider = target.GetComponent<Collider>();
		return target.transform.position + (collider != null ? collider.center : Vector3.zero);
	}

	/// <summary>Calls GooseWebservice as the build tools do; the callback's result is printed when it comes.</summary>
	void Goose(string[] args)
	{
		var method = typeof(GooseWebservice).GetMethod(args[0]);
		var parameters = method.GetParameters();
		var values = new object[parameters.Length];
		int strings = parameters.Count(p => p.ParameterType == typeof(string));
		for (int i = 0; i < strings; i++)
			values[i] = i < strings - 1 ? args[i + 1] : string.Join(" ", args.Skip(i + 1));
		bool answered = false;
		var callback = parameters.LastOrDefault()?.ParameterType;
		if (callback == typeof(GooseWebservice.Callback))
			values[strings] = new GooseWebservice.Callback(data => { answered = true; Console.WriteLine("callback: " + (data?.ToJson() ?? "null")); });
		else if (callback == typeof(GooseWebservice.APKCallback))
			values[strings] = new GooseWebservice.APKCallback(bytes => { answered = true; Console.WriteLine("callback: apk of " + bytes.Length + " bytes"); });
		else if (callback == typeof(GooseWebservice.TextureCallback))
			values[strings] = new GooseWebservice.TextureCallback((texture, label) =>
			{
				answered = true;
				Console.WriteLine("callback: " + label + " texture " + texture.width + "x" + texture.height + " of " + texture.EncodeToPNG().Length + " bytes");
			});
		var service = GooseWebservice.Instance;
		var result = method.Invoke(service, values);
		if (result != null) Console.WriteLine(result);
		float progress = -1;
		for (var end = DateTime.Now.AddSeconds(20); !answered && values.LastOrDefault() is Delegate && DateTime.Now < end;)
		{
			PlayerLoop.Frame();
			if (args[0] == "FetchAPK" && service.FetchAPKProgress() != progress)
				Console.WriteLine("progress: " + (progress = service.FetchAPKProgress()).ToString("0.00", CultureInfo.InvariantCulture));
		}
	}

	/// <summary>The screen: every visible text, the open panels, the camera, and what the scene's jobs change.</summary>
	public IEnumerable<string> Show()
	{
		foreach (var g in PlayerLoop.Objects)
		{
			bool visible = g.renderer == null || g.renderer.enabled;
			var text = g.GetComponent<TextMesh>()?.text ?? g.GetComponent<tk2dTextMesh>()?.text;
			if (visible && text != null) yield return g.name + ": " + text.Replace("\n", "\\n");
		}
		yield return "open: " + string.Join(", ", scene.panels.Where(p => GameObject.Find(p) != null));
		yield return "camera: " + Camera.main.transform.position;
		foreach (var d in scene.details()) yield return d;
	}

	/// <summary>Builder helpers, setting what Unity's Inspector would set.</summary>
	public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
	{
		var g = new GameObject(name);
		g.transform.parent = parent;
		g.transform.localPosition = new Vector3(x, y, z);
		return g;
	}

	public static T Add<T>(GameObject g, Action<T> set = null) where T : Component, new()
	{
		var c = g.AddComponent<T>();
		set?.Invoke(c);
		return c;
	}

	public static MeshRenderer Mesh(GameObject g, Material material) => Add<MeshRenderer>(g, r => r.sharedMaterial = material);

	public static BoxCollider Box(GameObject g, float width = 1, float height = 1) =>
		Add<BoxCollider>(g, c => c.size = new Vector3(width, height, 1));

	public static AudioClip Clip(string name) => new AudioClip { name = name };
}
