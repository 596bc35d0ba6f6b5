using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A run of a scene through the example's host, with its own prefs file and its printout kept.</summary>
public abstract class Session : IDisposable
{
	static readonly TextWriter console = Console.Out;
	protected readonly StringWriter output = new StringWriter();
	protected Host host;

	protected Session()
	{
		var root = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(root, "Slots.slnx"))) root = Path.GetDirectoryName(root);
		Directory.SetCurrentDirectory(root);
		Console.SetOut(output);
		PlayerPrefs.file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
	}

	protected void Start(string scene, string server = "http://127.0.0.1:1")
	{
		host = new Host(scene, server);
	}

	/// <summary>Runs the commands and returns what they printed.</summary>
	protected string Run(params string[] commands)
	{
		int from = output.GetStringBuilder().Length;
		foreach (var c in commands) host.Run(c);
		return output.ToString().Substring(from);
	}

	/// <summary>What `show` prints after NAME's colon.</summary>
	protected string Shown(string name) =>
		host.Show().Where(l => l.StartsWith(name + ": ")).Select(l => l.Substring(name.Length + 2)).FirstOrDefault();

	protected static T Field<T>(object o, string name) =>
		(T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);

	public virtual void Dispose()
	{
		host?.Quit();
		PlayerLoop.Unload();
		Console.SetOut(console);
	}
}
