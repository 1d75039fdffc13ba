// The start: does Unity's part and no more. Registers a builder for each scene name the game changes
// to, loads the first scene (Title, or the one an editor run names), runs frames, passes taps, presses,
// drags, text, submits and the app's pause, and shows the screen as text.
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

	/// <summary>Starts the game as Unity does: the first scene, Title (the editor plays the scene that is open).</summary>
	public static void Start(string scene = "Title")
	{
		RegisterScenes();
		EngineLoop.LoadScene(scene);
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

	/// <summary>A tap on the active button whose path ends with NAME (the newest when several match): a finger on it while it is clicked, as a phone has.</summary>
	public static bool Click(string name)
	{
		UIButton button = FindActive<UIButton>(name);
		if (button == null) return false;
		Finger(button.transform.position);
		button.gameObject.SendMessage("OnClick");
		Input.Touches.Clear();
		return true;
	}

	/// <summary>A tap on the active object whose path ends with NAME, as NGUI sends it to the object under the finger (on it while it is tapped, then lifted off it for a frame).</summary>
	public static bool Tap(string name)
	{
		Transform t = FindActive<Transform>(name);
		if (t == null) return false;
		Finger(t.position);
		t.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		t.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		t.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		// The finger lifts off it for a frame: what the tap hit is NGUI's last hit.
		UICamera.lastHit = new RaycastHit { collider = t.GetComponent<Collider>() };
		Input.Touches[0] = new Touch { position = t.position, phase = TouchPhase.Ended };
		EngineLoop.Step();
		Input.Touches.Clear();
		return true;
	}

	/// <summary>The object a press holds until Release.</summary>
	static GameObject _pressed;

	static void Finger(Vector3 position)
	{
		Input.Touches.Clear();
		Input.Touches.Add(new Touch { position = position });
	}

	/// <summary>A finger put down on the active object whose path ends with NAME and held: a touch at it and OnPress(true).</summary>
	public static bool Press(string name)
	{
		Transform t = FindActive<Transform>(name);
		if (t == null) return false;
		_pressed = t.gameObject;
		Finger(t.position);
		_pressed.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		return true;
	}

	/// <summary>Lifts the finger of a press: no touch, and OnPress(false) to the pressed object.</summary>
	public static void Release()
	{
		if (_pressed == null) return;
		Input.Touches.Clear();
		_pressed.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		_pressed = null;
	}

	/// <summary>A press on FROM whose finger moves to TO's position in ten steps of two frames, then lifts.</summary>
	public static bool Drag(string from, string to)
	{
		Transform target = FindActive<Transform>(to);
		if (target == null || !Press(from)) return false;
		Vector3 start = _pressed.transform.position;
		for (int i = 1; i <= 10; i++)
		{
			Finger(start + (target.position - start) * (i / 10f));
			EngineLoop.Step(2);
		}
		Release();
		return true;
	}

	/// <summary>The return key on the active UIInput whose path ends with NAME: its onSubmit runs.</summary>
	public static bool Submit(string name)
	{
		UIInput input = FindActive<UIInput>(name);
		if (input == null) return false;
		input.Submit();
		return true;
	}

	/// <summary>The app goes to the background and comes back: OnApplicationPause(true), then (false), to every active object.</summary>
	public static void Pause()
	{
		foreach (bool paused in new[] { true, false })
			foreach (GameObject g in EngineLoop.AllObjects().Where(g => g.activeInHierarchy))
				g.SendMessage("OnApplicationPause", paused, SendMessageOptions.DontRequireReceiver);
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
		Start(args.Length > 1 ? args[1] : "Title");
		EngineLoop.RunSeconds(10f);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] parts = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0) continue;
			// A press is held while show reads the screen; any other command lifts it first.
			if (parts[0] != "show") Release();
			switch (parts[0])
			{
				case "click":
					if (parts.Length < 2 || !Click(parts[1])) Console.WriteLine("no active button " + (parts.Length > 1 ? parts[1] : ""));
					EngineLoop.RunSeconds(0.5f);
					break;
				case "tap":
					if (parts.Length < 2 || !Tap(parts[1])) Console.WriteLine("no active object " + (parts.Length > 1 ? parts[1] : ""));
					EngineLoop.RunSeconds(0.5f);
					break;
				case "press":
					if (parts.Length < 2 || !Press(parts[1])) Console.WriteLine("no active object " + (parts.Length > 1 ? parts[1] : ""));
					EngineLoop.RunSeconds(1f);
					break;
				case "drag":
					if (parts.Length < 3 || !Drag(parts[1], parts[2])) Console.WriteLine("no active objects " + string.Join(" ", parts.Skip(1)));
					EngineLoop.RunSeconds(0.5f);
					break;
				case "type":
					if (parts.Length < 3 || !Type(parts[1], parts[2])) Console.WriteLine("no active input " + (parts.Length > 1 ? parts[1] : ""));
					EngineLoop.Step();
					break;
				case "submit":
					if (parts.Length < 2 || !Submit(parts[1])) Console.WriteLine("no active input " + (parts.Length > 1 ? parts[1] : ""));
					EngineLoop.RunSeconds(0.5f);
					break;
				case "pause":
					Pause();
					EngineLoop.RunSeconds(0.5f);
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
					Console.WriteLine("commands: click NAME, tap NAME, press NAME, drag NAME NAME, type NAME TEXT, submit NAME, pause, wait SECONDS, show, quit");
					break;
			}
		}
	}
}
