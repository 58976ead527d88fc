/*
 * Plays the game from typed commands, read from the file named by the first argument or else from
 * the console, one line at a time. Each command sets input state (pointer, button, tilt), sends a
 * message or clicks a button, and then steps the engine loop in fixed frames of 1/60 s. The
 * constructor builds the scene and steps one frame before any command runs. The pointer field
 * carries the last press position over to a later release. A bad command raises HostException,
 * which is caught per line so that the loop goes on.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part: runs the player loop a frame at a time from typed commands and prints what the
/// screen shows.
/// </summary>
public class Host
{
	public const float FrameTime = 1f / 60f;
	public TextWriter output;
	/// <summary>
	/// Last screen position set by Pointer; release and the second half of tap reuse it, so the
	/// button goes up where it went down.
	/// </summary>
	Vector3 pointer;

	public Host(TextWriter output)
	{
		this.output = output;
		Scene.Build();
		// One frame is stepped so the scene has run once before the first command or Show.
		Frames(1);
	}

	public static void Main(string[] args)
	{
		TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
		// The same seed each start, so a command file plays the same way every time.
		UnityEngine.Random.InitState(1);
		Host host = new Host(Console.Out);
		host.output.WriteLine("Commands: wait S | tap X Y | tap NAME | press, drag X Y or NAME | release | tilt X Y | send NAME METHOD [ARG] | pause [S] | resume | show | quit");
		host.Show();
		string line;
		// Stops on quit, when Run returns false after quit has already been sent, or at the end of
		// the input.
		while ((line = input.ReadLine()) != null)
		{
			if (!host.Run(line))
				return;
		}
		// The end of the commands leaves the game as quit does, so its prefs are written.
		EngineLoop.SendApplicationQuit();
	}

	public void Frames(int count)
	{
		for (int i = 0; i < count; i++)
			EngineLoop.Step(FrameTime);
	}

	/// <summary>
	/// Runs one command; false after quit.
	/// </summary>
	public bool Run(string line)
	{
		// Null separators split on any whitespace, and empty entries are dropped, so "tap   10
		// 20" gives three words.
		string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		// Blank lines and lines starting with # are skipped without being echoed.
		if (words.Length == 0 || words[0].StartsWith("#"))
			return true;
		output.WriteLine("> " + line.Trim());
		try
		{
			switch (words[0])
			{
				case "wait":
					// Seconds become whole frames, e.g. wait 0.5 gives 0.5 / (1/60) = 30 frames.
					Frames((int)Math.Round(Number(words, 1) / FrameTime));
					break;
				case "tap":
					// tap NAME on an object that has an OnClick clicks it directly. Otherwise it
					// is a press for one frame and a release for one frame at the same point, and
					// a name without an OnClick is looked up again by Pointer.
					if (words.Length == 2 && ClickButton(words[1]))
						break;
					Pointer(words, true);
					Frames(1);
					Input.SetMouse(pointer, false);
					Frames(1);
					break;
				case "press":
				case "drag":
					// press and drag are the same action: move the pointer with the button held. A
					// drag after a press moves the held pointer.
					Pointer(words, true);
					Frames(1);
					break;
				case "release":
					Input.SetMouse(pointer, false);
					Frames(1);
					break;
				case "tilt":
					// No frame is stepped here, so only later frames see the new tilt.
					Input.acceleration = new Vector3(Number(words, 1), Number(words, 2), 0);
					break;
				case "send":
					Send(words);
					break;
				case "pause":
					// With a seconds argument, pause sleeps in real time without stepping any
					// frames; only resume steps a frame.
					EngineLoop.SendApplicationPause(true);
					if (words.Length > 1)
						Thread.Sleep((int)(Number(words, 1) * 1000));
					break;
				case "resume":
					EngineLoop.SendApplicationPause(false);
					Frames(1);
					break;
				case "show":
					Show();
					break;
				case "quit":
					// Returning false ends Main without sending quit a second time.
					EngineLoop.SendApplicationQuit();
					return false;
				default:
					output.WriteLine("Unknown command '" + words[0] + "'.");
					break;
			}
		}
		catch (HostException e)
		{
			output.WriteLine(e.Message);
		}
		return true;
	}

	class HostException : Exception
	{
		public HostException(string message) : base(message) { }
	}

	static float Number(string[] words, int index)
	{
		float value;
		// The invariant culture makes "0.5" parse whatever the locale. A missing or bad argument
		// reports its index, e.g. "tilt 1" gives "'tilt' needs a number as argument 2."
		if (index >= words.Length || !float.TryParse(words[index], NumberStyles.Float, CultureInfo.InvariantCulture, out value))
			throw new HostException("'" + words[0] + "' needs a number as argument " + index + ".");
		return value;
	}

	/// <summary>
	/// Moves the pointer to a screen point or onto a named object and holds the button down.
	/// </summary>
	void Pointer(string[] words, bool down)
	{
		// With exactly one argument, it is always taken as a name, even when it looks like a
		// number. The object's world position is projected to the screen through the main camera.
		if (words.Length == 2)
			pointer = Camera.main.WorldToScreenPoint(Find(words[1]).transform.position);
		else
			pointer = new Vector3(Number(words, 1), Number(words, 2), 0);
		// WorldToScreenPoint puts the camera distance in z, so z is cleared.
		pointer.z = 0;
		Input.SetMouse(pointer, down);
	}

	/// <summary>
	/// A tap on an active button does what its click does, while the event system is on.
	/// </summary>
	bool ClickButton(string name)
	{
		// The checks run in order: has an OnClick, is active in the hierarchy, the event listener
		// is on, the Button is interactable. Only a missing object or OnClick returns false and
		// falls back to a pointer tap.
		GameObject target = FindOrNull(name);
		OnClick click = target == null ? null : target.GetComponent<OnClick>();
		if (click == null)
			return false;
		if (!target.activeInHierarchy)
			throw new HostException("'" + name + "' is not on the screen.");
		// The hint names the first active menu from ActiveMenuName, or "MENU" when none is active.
		if (!GUIController.Instance.eventlistener.activeSelf)
			throw new HostException("Input is off while a screen's animation plays; the animation ends with: send " + ActiveMenuName() + " EndAnim");
		if (!target.GetComponent<Button>().interactable)
			throw new HostException("'" + name + "' is not interactable now.");
		click.Click();
		Frames(1);
		return true;
	}

	void Send(string[] words)
	{
		if (words.Length < 3)
			throw new HostException("Use: send NAME METHOD [ARG]");
		GameObject target = Find(words[1]);
		if (!target.activeInHierarchy)
			throw new HostException("'" + words[1] + "' is not active.");
		// Three words send with no argument. From the fourth word on, only words[3] is used.
		if (words.Length == 3)
		{
			target.SendMessage(words[2]);
		}
		else
		{
			int number;
			float real;
			object arg = words[3];
			// The argument is tried as an int, then as a float, then as the name of an object, and
			// otherwise stays a string. E.g. "2" gives int 2, "0.5" gives float 0.5, "Cat" gives
			// that GameObject if one exists.
			if (int.TryParse(words[3], NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
				arg = number;
			else if (float.TryParse(words[3], NumberStyles.Float, CultureInfo.InvariantCulture, out real))
				arg = real;
			else if (FindOrNull(words[3]) != null)
				arg = FindOrNull(words[3]);
			target.SendMessage(words[2], arg);
		}
		Frames(1);
	}

	GameObject Find(string name)
	{
		GameObject found = FindOrNull(name);
		if (found == null)
			throw new HostException("No object is named '" + name + "'.");
		return found;
	}

	/// <summary>
	/// An active object of that name first, else one anywhere in the scene.
	/// </summary>
	static GameObject FindOrNull(string name)
	{
		// FindObjectsOfType returns only active objects. The fallback walks Scene.root, inactive
		// ones included, but the prefab holder is not under root, so prefabs are never found.
		Transform active = UnityEngine.Object.FindObjectsOfType<Transform>().FirstOrDefault(t => t.name == name);
		return active != null ? active.gameObject : FindIn(Scene.root.transform, name);
	}

	/// <summary>
	/// Depth-first, parent before children; the first match wins.
	/// </summary>
	static GameObject FindIn(Transform parent, string name)
	{
		if (parent.name == name)
			return parent.gameObject;
		foreach (Transform child in parent)
		{
			GameObject found = FindIn(child, name);
			if (found != null)
				return found;
		}
		return null;
	}

	string ActiveMenuName()
	{
		GUIController gui = GUIController.Instance;
		// Takes the first of these menus that is active in the hierarchy, in this order.
		MonoBehaviour[] menus = { gui.loseMenu, gui.winBadKarmaMenu, gui.complitedMenu, gui.shareMenu, gui.favoriteMenu };
		MonoBehaviour menu = menus.FirstOrDefault(m => m.gameObject.activeInHierarchy);
		return menu == null ? "MENU" : menu.name;
	}

	/// <summary>
	/// Prints the state, the level and its progress, the active menus and popups with their texts
	/// and buttons, and the zones on the screen.
	/// </summary>
	public void Show()
	{
		GameController game = GameController.Instance;
		PlayerInfo player = PlayerInfo.Instance;
		output.WriteLine("state: " + game.gameState + "  saved level: " + player.lvl.GetValue() + "  pets lost: " + player.currentFaforite.GetValue() + "  background: " + Camera.main.backgroundColor);
		Level level = game.currentLevel;
		// The level line and its zones are printed only while a level exists and its own object is
		// active.
		if (level != null && level.gameObject.activeSelf)
		{
			output.WriteLine("level: " + level.name + "  task: " + level.taskType + " " + level.limit + "  progress: " + level.progress.GetValue()
				+ "  first zone tapped: " + level.isFirstZoneTapped + "  fade: " + level.fadeWhiteFactor.ToString("0.00", CultureInfo.InvariantCulture));
			foreach (GameZone zone in UnityEngine.Object.FindObjectsOfType<GameZone>())
			{
				Vector3 screen = Camera.main.WorldToScreenPoint(zone.transform.position);
				// Screen coordinates are truncated to ints, and each zone's active texts are
				// appended with newlines shown as " / ".
				output.WriteLine("  zone " + zone.name + " (" + zone.GetType().Name + ", " + LayerMask.LayerToName(zone.gameObject.layer)
					+ ") at " + (int)screen.x + " " + (int)screen.y + "  radius " + zone.radius.ToString("0.#", CultureInfo.InvariantCulture)
					+ string.Concat(zone.GetComponentsInChildren<Text>(false).Select(t => "  \"" + t.text.Replace("\n", " / ") + "\"")));
			}
		}
		// Each active child of Canvas is printed as a screen, except the EventSystem node.
		foreach (Transform menu in Scene.root.transform.Find("Canvas"))
		{
			if (menu.gameObject.activeInHierarchy && menu.name != "EventSystem")
				output.WriteLine("screen " + menu.name + ":" + Describe(menu));
		}
	}

	static string Describe(Transform node)
	{
		StringBuilder text = new StringBuilder();
		// GetComponentsInChildren(false) includes the node itself and its active descendants.
		// Buttons are always listed, with ", off" when not interactable; other nodes are listed
		// only when they have non-empty text.
		foreach (Transform child in node.GetComponentsInChildren<Transform>(false))
		{
			Button button = child.GetComponent<Button>();
			Text label = child.GetComponent<Text>();
			string shown = label == null ? "" : label.text.Replace("\n", " / ");
			if (button != null)
				text.Append("\n  [" + child.name + (button.interactable ? "" : ", off") + "] " + shown);
			else if (shown.Length > 0)
				text.Append("\n  " + child.name + ": " + shown);
		}
		return text.ToString();
	}
}
