using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the game as the host does, against the server stand-in serving a data folder of the test's own:
/// the shipped guest world with the test's files laid over it.
/// </summary>
public static class Play
{
	static GameServer.Server _server;

	/// <summary>Port of Resources/Config.xml.</summary>
	public const int Port = 47598;

	/// <summary>Serves the shipped data with the given (path, json) files laid over it.</summary>
	public static void Serve(params (string path, string text)[] files)
	{
		string folder = Path.Combine(Path.GetTempPath(), "gamedata-" + Guid.NewGuid().ToString("N"));
		string shipped = Path.Combine(AppContext.BaseDirectory, "data");
		foreach (string file in Directory.GetFiles(shipped, "*", SearchOption.AllDirectories))
		{
			string target = Path.Combine(folder, Path.GetRelativePath(shipped, file));
			Directory.CreateDirectory(Path.GetDirectoryName(target));
			File.Copy(file, target);
		}
		foreach ((string path, string text) in files)
		{
			string target = Path.Combine(folder, path);
			Directory.CreateDirectory(Path.GetDirectoryName(target));
			File.WriteAllText(target, text);
		}
		_server?.Stop();
		_server = new GameServer.Server();
		_server.Start(Port, folder);
	}

	/// <summary>What the game, its stand-ins and the server print while ACT runs (the server prints each request).</summary>
	public static string Printed(Action act)
	{
		StringWriter log = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(log);
		try { act(); }
		finally { Console.SetOut(console); }
		return log.ToString();
	}

	/// <summary>The shipped data folder's file at PATH (e.g. connect.json), for a test to serve changed.</summary>
	public static string Shipped(string path) => File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", path));

	/// <summary>The server goes down (the network is lost) until the next Serve.</summary>
	public static void StopServer() => _server?.Stop();

	/// <summary>A fresh engine with the terms accepted before, then Title, run until the login settles.</summary>
	public static void StartGame(float seconds = 20f)
	{
		DropSingletons();
		EngineLoop.Reset();
		Debug.unityLogger.logEnabled = false;
		Option.SetOption(Option.OptionType.ServicesPolicy, "1");
		Host.Start();
		EngineLoop.RunSeconds(seconds);
	}

	/// <summary>Drops the game's singletons (Global with its GameData, managers), as a new run of the program starts without them.</summary>
	public static void DropSingletons()
	{
		foreach (Type type in typeof(Global).Assembly.GetTypes())
			if (!type.ContainsGenericParameters)
				foreach (System.Reflection.FieldInfo field in type.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
					if (field.FieldType == type && !field.IsInitOnly && !field.IsLiteral) field.SetValue(null, null);
	}

	/// <summary>A tap on the active button whose path ends with NAME, then SECONDS of frames.</summary>
	public static void Click(string name, float seconds = 1f)
	{
		Assert.True(Host.Click(name), name);
		EngineLoop.RunSeconds(seconds);
	}

	/// <summary>Text of the last active label whose path ends with the given path.</summary>
	public static string Label(string path)
	{
		string text = null;
		foreach (GameObject g in EngineLoop.AllObjects())
		{
			UILabel l = g.GetComponent<UILabel>();
			if (l != null && g.activeInHierarchy && PathOf(g.transform).EndsWith("/" + path)) text = l.text;
		}
		return text;
	}

	public static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }
}
