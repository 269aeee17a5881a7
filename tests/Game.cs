// Drives the host's scenes with the host's commands, one test at a time (the engine stand-in is one
// static world).
using System;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Game
{
	static readonly StringWriter output = new StringWriter();
	static readonly Runner runner = new Runner(output);

	static Game()
	{
		// TrackReader reads Assets/Tracks under the working directory: the repository root.
		string dir = AppContext.BaseDirectory;
		while (!Directory.Exists(Path.Combine(dir, "Assets", "Tracks"))) dir = Path.GetDirectoryName(dir);
		Directory.SetCurrentDirectory(dir);
	}

	/// <summary>A fresh game with every scene registered; the scene loads on Load.</summary>
	public static void Reset() { Scenes.Reset(); }

	public static string Start(string scene, params string[] commands)
	{
		Reset();
		return Load(scene, commands);
	}

	public static string Load(string scene, params string[] commands)
	{
		Engine.Load(scene);
		return Run(commands);
	}

	/// <summary>Runs the commands and returns the last status line.</summary>
	public static string Run(params string[] commands)
	{
		output.GetStringBuilder().Clear();
		foreach (string c in commands) runner.Execute(c);
		return output.ToString().Split('\n').Select(l => l.Trim()).LastOrDefault(l => l.StartsWith("frame=")) ?? "";
	}

	public static GameObject Find(string name) { return GameObject.Find(name); }
	public static T Get<T>(string name) where T : class { return GameObject.Find(name).GetComponent<T>(); }
	public static GameObject Player { get { return GameObject.Find("Player"); } }
	public static int Blocks { get { return Player.GetComponent<Voxelize>().blockDictionary.Count; } }
	public static int Tagged(string tag) { return GameObject.FindGameObjectsWithTag(tag).Length; }
	public static int Named(string prefix) { return Engine.SceneObjects.Count(g => g.name.StartsWith(prefix)); }
	public static T[] All<T>() where T : class { return Engine.SceneObjects.Select(g => g.GetComponent<T>()).Where(c => c != null).ToArray(); }
	public static object Field(object target, string name)
	{
		return target.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(target);
	}
}
