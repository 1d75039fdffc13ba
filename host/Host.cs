// The start: does Unity's part and no more. Registers a builder for each scene name the game changes
// to, loads the first scene (Title), runs frames, passes taps and text, and shows the screen as text.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Host
{
	/// <summary>Every scene name the game's code changes to.</summary>
	public static readonly string[] SceneNames = { "Title", "Login", "Intro", "World", "OtherWorld", "Town", "Battle", "Shop",
		"ShopSpecial", "ShopAgit", "GuildAgit", "Gatcha", "DimensionTower", "DimensionCube", "DimensionEventCube",
		"DimensionFragment", "Simulator", "Test" };

	/// <summary>Registers a builder per scene: the scene's root (Resources/Scene/NAME.prefab when it exists) with its scene component.</summary>
	public static void RegisterScenes()
	{
		foreach (string name in SceneNames)
		{
			string sceneName = name;
			EngineLoop.RegisterScene(sceneName, () => BuildScene(sceneName));
		}
	}

	static void BuildScene(string name)
	{
		System.Type type = System.Type.GetType(name + "Scene, Assembly-CSharp");
		GameObject root = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Scene/" + name));
		root.name = "Root";
		if (type == null)
		{
			Console.WriteLine("scene " + name + ": its class is not in the build yet");
			return;
		}
		SceneBase scene = (SceneBase)root.AddComponent(type);
		scene._root = root;
	}

	/// <summary>Starts the game as Unity does: the first scene, Title.</summary>
	public static void Start()
	{
		RegisterScenes();
		EngineLoop.LoadScene("Title");
	}

	static string PathOf(Transform t)
	{
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}

	static T FindActive<T>(string name) where T : Component
	{
		return EngineLoop.AllObjects().Where(g => g.activeInHierarchy && g.GetComponent<T>() != null)
			.Select(g => g.GetComponent<T>())
			.LastOrDefault(c => PathOf(c.transform) == name || PathOf(c.transform).EndsWith("/" + name));
	}

	/// <summary>A tap on the active button whose path ends with NAME (the newest when several match).</summary>
	public static bool Click(string name)
	{
		UIButton button = FindActive<UIButton>(name);
		if (button == null) return false;
		button.gameObject.SendMessage("OnClick");
		return true;
	}

	/// <summary>Text typed into the active UIInput whose path ends with NAME.</summary>
	public static bool Type(string name, string text)
	{
		UIInput input = FindActive<UIInput>(name);
		if (input == null) return false;
		input.value = text;
		return true;
	}

	/// <summary>The scene, the open popups, and the path and text of every active label.</summary>
	public static string Show()
	{
		List<string> lines = new List<string> { "scene: " + EngineLoop.ActiveScene };
		GameObject[] live = EngineLoop.AllObjects().Where(g => g.activeInHierarchy).ToArray();
		foreach (GameObject g in live)
			if (g.GetComponent<PopupBase>() != null) lines.Add("popup: " + PathOf(g.transform));
		foreach (GameObject g in live)
		{
			UILabel label = g.GetComponent<UILabel>();
			if (label != null) lines.Add(PathOf(g.transform) + ": " + label.text);
			else if (g.GetComponent<UIButton>() != null) lines.Add(PathOf(g.transform) + " [button]");
		}
		return string.Join(Environment.NewLine, lines);
	}

	static void Main(string[] args)
	{
		if (args.Length > 0) Application.platform = Enum.Parse<RuntimePlatform>(args[0]);
		Start();
		EngineLoop.RunSeconds(10f);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] parts = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0) continue;
			switch (parts[0])
			{
				case "click":
					if (parts.Length < 2 || !Click(parts[1])) Console.WriteLine("no active button " + (parts.Length > 1 ? parts[1] : ""));
					EngineLoop.RunSeconds(2f);
					break;
				case "type":
					if (parts.Length < 3 || !Type(parts[1], parts[2])) Console.WriteLine("no active input " + (parts.Length > 1 ? parts[1] : ""));
					EngineLoop.Step();
					break;
				case "wait":
					EngineLoop.RunSeconds(parts.Length > 1 && float.TryParse(parts[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float s) ? s : 1f);
					break;
				case "show":
					Console.WriteLine(Show());
					break;
				case "quit":
					return;
				default:
					Console.WriteLine("commands: click NAME, type NAME TEXT, wait SECONDS, show, quit");
					break;
			}
		}
	}
}
