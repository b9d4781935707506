using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// The Unity player's part: builds the first scene, then runs frames after each command read from
/// standard input.
/// </summary>
public static class Host
{
	/// <summary>
	/// Seconds of frames run after each command (unscaled, so a paused game still returns).
	/// </summary>
	public const float SECONDS_PER_COMMAND = 1f;

	/// <summary>
	/// When set (the console host sets it), frames keep pace with the clock, as in the player: the
	/// game's connection thread waits in real time and only then queues the server's messages.
	/// </summary>
	public static bool RealTime;

	/// <summary>
	/// Sets the engine's hooks to the host's scene and prefab lists.
	/// </summary>
	public static void Setup()
	{
		// The project's layers that the code also uses by number: 8 troops, 9 enemies.
		LayerMask.NameToLayer("PriraRio-Troops");
		LayerMask.NameToLayer("PriraRio-Enemies");
		Engine.SceneBuilder = Scenes.Build;
		Engine.PrefabProvider = Prefabs.Build;
	}

	/// <summary>
	/// Sets the hooks and loads the first scene (or the named one), as the player does at launch.
	/// </summary>
	public static void Start(string scene = Scenes.FIRST)
	{
		Setup();
		Application.LoadLevel(scene);
		Engine.Step();
	}

	/// <summary>
	/// Runs frames for that many seconds of unscaled time.
	/// </summary>
	public static void RunFrames(float seconds)
	{
		int frames = (int)Math.Ceiling(seconds / Engine.FrameTime);
		for (int i = 0; i < frames; i++)
			RunFrame();
	}

	static void RunFrame()
	{
		Engine.Step();
		if (RealTime)
			System.Threading.Thread.Sleep((int)(Engine.FrameTime * 1000));
	}

	/// <summary>
	/// The first active scene object of that name, or null.
	/// </summary>
	public static GameObject Find(string name)
	{
		return Engine.SceneObjects.FirstOrDefault(go => go != null && go.name == name && go.activeInHierarchy);
	}

	/// <summary>
	/// Frames run while a drag moves the pointer from its start to its end.
	/// </summary>
	public const int DRAG_FRAMES = 10;

	/// <summary>
	/// Where the object shows on screen, through the main camera (the screen's centre without one).
	/// </summary>
	public static Vector3 ScreenPoint(GameObject go)
	{
		Camera camera = Camera.main;
		if (camera == null)
			return new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
		Vector3 point = camera.WorldToScreenPoint(go.transform.position);
		point.z = 0;
		return point;
	}

	/// <summary>
	/// Taps the object as a touch would: the pointer is pressed and released at its screen point
	/// (OnMouseDown, OnMouseUp), and its tk2dButton fires, else its NGUI UIButton, else OnClick.
	/// </summary>
	public static bool Tap(string name)
	{
		GameObject go = Find(name);
		if (go == null)
			return false;

		Engine.PointerDown(go, ScreenPoint(go));
		Engine.PointerUp();
		tk2dButton tkButton = go.GetComponent<tk2dButton>();
		UIButton uiButton = go.GetComponent<UIButton>();
		if (tkButton != null)
			tkButton.Tap();
		else if (uiButton != null)
			uiButton.Tap();
		else
			go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		return true;
	}

	/// <summary>
	/// Presses the pointer on the object at its screen point, moves it over DRAG_FRAMES frames to
	/// the screen point of the target (found once the press has been handled, as targets may show
	/// only during a drag) and releases it there, or where it was pressed when there is no target.
	/// </summary>
	public static bool Drag(string name, string target)
	{
		GameObject go = Find(name);
		if (go == null)
			return false;

		Vector3 start = ScreenPoint(go);
		Engine.PointerDown(go, start);
		RunFrame();
		GameObject to = Find(target);
		Vector3 end = to == null ? start : ScreenPoint(to);
		for (int i = 1; i <= DRAG_FRAMES; i++)
		{
			Engine.PointerPosition = Vector3.Lerp(start, end, i / (float)DRAG_FRAMES);
			RunFrame();
		}
		Engine.PointerUp();
		return to != null;
	}

	/// <summary>
	/// Sends a message to the object, with an int, float or string argument when given.
	/// </summary>
	public static bool Send(string name, string method, string arg)
	{
		GameObject go = Find(name);
		if (go == null)
			return false;

		int i;
		float f;
		if (arg == null)
			go.SendMessage(method);
		else if (int.TryParse(arg, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
			go.SendMessage(method, i);
		else if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
			go.SendMessage(method, f);
		else
			go.SendMessage(method, arg);
		return true;
	}

	/// <summary>
	/// The scene's name, then each active object with the text of its label or text mesh, then the
	/// labels that OnGUI drew.
	/// </summary>
	public static void Show(TextWriter output)
	{
		output.WriteLine("scene " + Application.loadedLevelName);
		foreach (GameObject go in Engine.SceneObjects.ToList())
		{
			if (go == null || !go.activeInHierarchy)
				continue;

			string text = null;
			UILabel label = go.GetComponent<UILabel>();
			tk2dTextMesh mesh = go.GetComponent<tk2dTextMesh>();
			if (label != null)
				text = label.text;
			else if (mesh != null)
				text = mesh.text;

			output.WriteLine(text == null ? "  " + go.name : "  " + go.name + ": " + text);
		}
		foreach (string label in Engine.GuiLabels)
			output.WriteLine("  GUI: " + label);
	}

	/// <summary>
	/// Runs one command line and then the frames after it. Returns false on quit.
	/// </summary>
	public static bool Execute(string line, TextWriter output)
	{
		// Words are split at spaces; a name with spaces is given in quotes.
		string[] words = Regex.Matches(line, "\"([^\"]*)\"|(\\S+)").Cast<Match>()
			.Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value).ToArray();
		if (words.Length == 0)
			return true;

		string command = words[0].ToLowerInvariant();
		if (command == "quit")
			return false;

		try
		{
			if (command == "tap" && words.Length >= 2)
			{
				if (!Tap(words[1]))
					output.WriteLine("no active object " + words[1]);
			}
			else if (command == "send" && words.Length >= 3)
			{
				if (!Send(words[1], words[2], words.Length >= 4 ? string.Join(" ", words.Skip(3)) : null))
					output.WriteLine("no active object " + words[1]);
			}
			else if (command == "drag" && words.Length >= 3)
			{
				if (Find(words[1]) == null)
					output.WriteLine("no active object " + words[1]);
				else if (!Drag(words[1], words[2]))
					output.WriteLine("no active object " + words[2]);
			}
			else if (command == "type" && words.Length >= 2)
			{
				Engine.TypeText(string.Join(" ", words.Skip(1)));
			}
			else if (command == "gui" && words.Length >= 2)
			{
				Engine.PressGuiButton(string.Join(" ", words.Skip(1)));
			}
			else if (command == "key" && words.Length >= 2 && words[1].ToLowerInvariant() == "escape")
			{
				Engine.PressKey(KeyCode.Escape);
			}
			else if (command == "wait" && words.Length >= 2)
			{
				RunFrames(float.Parse(words[1], CultureInfo.InvariantCulture));
				return true;
			}
			else if (command == "show")
			{
				Show(output);
				return true;
			}
			else
			{
				output.WriteLine("unknown command: " + line.Trim());
				return true;
			}
		}
		catch (Exception e)
		{
			output.WriteLine(command + " failed: " + e);
		}

		RunFrames(SECONDS_PER_COMMAND);
		return true;
	}

	static int Main(string[] args)
	{
		// The game's log goes to standard error, the answers to the commands to standard output.
		TextWriter output = Console.Out;
		Console.SetOut(Console.Error);

		RealTime = true;
		Start(args.Length > 0 ? args[0] : Scenes.FIRST);
		RunFrames(SECONDS_PER_COMMAND);

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (!Execute(line, output))
				break;
		}
		output.Flush();
		// The game's connection thread would keep the process alive.
		Environment.Exit(0);
		return 0;
	}
}
