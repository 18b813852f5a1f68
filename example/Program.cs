// The start: plays the engine's part for the scripts in src/. It builds the title and match scenes in
// code, as the scene files would, and plays one frame of 1/30 s for each typed line.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The scenes, and what the start reads off them.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Action names by the indexes of GearMain's switch.
	/// </summary>
	public static readonly string[] actionNames = { "turn left", "turn right", "slow", "fast", "reverse slow", "reverse fast", "rocket", "shield" };
	/// <summary>
	/// Green of the full gauge; Play reports a flash while the gauge's green is more than 0.05 away
	/// from this.
	/// </summary>
	public static readonly Color gaugeColor = new Color(0.2f, 0.8f, 0.2f);
	/// <summary>
	/// Button name to action for the scene built last; Main runs one on "click &lt;name&gt;" only
	/// while buttonPanel is active in the hierarchy.
	/// </summary>
	public static Dictionary<string, Action> buttons;
	public static GameObject buttonPanel;
	public static GameObject helpPanel;
	/// <summary>
	/// Indexed by player number; each match load makes a new array, which is how Play tells that a
	/// fresh deal needs printing.
	/// </summary>
	public static GearMain[] cursors;
	/// <summary>
	/// boards[p] holds player p's nine nodes by rows: index i is row i / 3, column i % 3.
	/// </summary>
	public static GearPath[][] boards;
	public static LevelRandomizer arenas;
	public static LevelTimer timer;
	public static ResultMultiplayer result;

	/// <summary>
	/// Must run before SceneManager.LoadScene, which throws for a name with no builder.
	/// </summary>
	public static void Register ()
	{
		SceneManager.Register("title", Title);
		SceneManager.Register("match", Match);
	}

	static GameObject Make (string name, GameObject parent = null, float x = 0f, float y = 0f)
	{
		var made = new GameObject(name);
		made.transform.parent = parent?.transform;
		made.transform.localPosition = new Vector3(x, y);
		return made;
	}

	static AudioClip Clip (string name) => new AudioClip { name = name };

	static void Title ()
	{
		var title = Make("title").AddComponent<TitleScreen>();
		title.audioSourceEffect = title.gameObject.AddComponent<AudioSource>();
		title.easterEggShake = title.gameObject.AddComponent<Animator>();
		title.clipButtonPress = Clip("click");
		title.clipEasterEgg = Clip("easter egg");
		helpPanel = Make("help");
		helpPanel.SetActive(false);
		// The title object stays active, so the title's buttons can be clicked at any time.
		buttonPanel = title.gameObject;
		buttons = new Dictionary<string, Action>
		{
			["play"] = () => title.GoToScene("match"),
			["help"] = () => title.ToggleObjectActivity(helpPanel),
			["logo"] = title.EasterEgg,
			["quit"] = title.ExitGame,
		};
	}

	public static void Match ()
	{
		// Templates sit under an inactive root, so nothing under it is active in the hierarchy:
		// the burst and rocket run no script and touch nothing until copied.
		var prefabs = Make("prefabs");
		prefabs.SetActive(false);
		var burst = Make("burst", prefabs);
		burst.AddComponent<ParticleSystem>();
		var rocket = Make("rocket", prefabs).AddComponent<Rocket>();
		rocket.moveSpeed = 6f;
		rocket.objectParticleDetonate = burst;
		rocket.gameObject.AddComponent<Collider2D>().radius = 0.1f;
		rocket.audioSourceEffect = rocket.gameObject.AddComponent<AudioSource>();
		rocket.clipDeflect = Clip("deflect");

		var vehicles = new PlayerVehicle[2];
		cursors = new GearMain[2];
		boards = new GearPath[2][];
		for (int p = 0; p < 2; p++)
		{
			// side is -1 for player 1 and +1 for player 2, so the tanks start at x = -4 and x = 4.
			int side = p * 2 - 1;
			var vehicle = Make("player " + (p + 1), null, 4 * side).AddComponent<PlayerVehicle>();
			vehicle.gameObject.tag = "player";
			// Player 1 turns -90°, showing heading 270, player 2 +90°; with these turns the tanks
			// face each other across x = 0.
			vehicle.transform.Rotate(Vector3.forward * 90 * side);
			vehicle.gameObject.AddComponent<Collider2D>();
			Make("body", vehicle.gameObject).AddComponent<SpriteRenderer>();
			vehicle.objectShield = Make("shield", vehicle.gameObject);
			vehicle.imageHitpointGauge = Make("gauge").AddComponent<Image>();
			vehicle.imageHitpointGauge.color = gaugeColor;
			vehicle.audioSourceEngineLoop = vehicle.gameObject.AddComponent<AudioSource>();
			vehicle.audioSourceEngineLoop.clip = Clip("engine");
			vehicle.audioSourceEffect = vehicle.gameObject.AddComponent<AudioSource>();
			vehicle.clipShoot = Clip("shoot");
			vehicle.objectRocketPrefab = rocket.gameObject;
			vehicles[p] = vehicle;

			var startup = Make("board " + (p + 1)).AddComponent<GearStartup>();
			// One sprite per action, named from actionNames in switch order, so a node's icon name
			// tells its action.
			startup.spriteGearFunction = actionNames.Select(name => new Sprite { name = name }).ToArray();
			var nodes = boards[p] = new GearPath[9];
			for (int i = 0; i < 9; i++)
			{
				// Nodes are 40 apart, rightward by column and downward by row: i = 5 becomes r2c3
				// at (80, -40).
				nodes[i] = Make($"r{i / 3 + 1}c{i % 3 + 1}", startup.gameObject, 40 * (i % 3), -40 * (i / 3)).AddComponent<GearPath>();
				nodes[i].imageFunctionIcon = nodes[i].gameObject.AddComponent<Image>();
				// Only left and up links are set here; the tests expect each node's right and down
				// links to be filled in once the scene runs.
				nodes[i].pathL = i % 3 > 0 ? nodes[i - 1] : null;
				nodes[i].pathU = i > 2 ? nodes[i - 3] : null;
			}
			startup.listPathWithRandomizedFunctions = nodes.ToList();
			// (40, -40) is the place of nodes[4], the middle node, where the cursor starts.
			cursors[p] = Make("cursor " + (p + 1), startup.gameObject, 40, -40).AddComponent<GearMain>();
			cursors[p].intPlayerNumber = p;
			cursors[p].playerVehicle = vehicle;
			cursors[p].pathCurrent = nodes[4];
		}

		arenas = Make("arenas").AddComponent<LevelRandomizer>();
		arenas.groupLevel = new List<GameObject> { Make("plain arena"), Make("spinning arena") };
		arenas.groupLevel[1].AddComponent<Spinner>();
		arenas.groupLevel.ForEach(arena => Make("wall", arena, 0, 3).AddComponent<Collider2D>().radius = 1f);

		timer = Make("timer").AddComponent<LevelTimer>();
		timer.textTimer = timer.gameObject.AddComponent<Text>();
		timer.objectEndTime = Make("end of time");
		for (int s = 0; s < 4; s++)
		{
			var spike = Make("spike", timer.objectEndTime).AddComponent<Spike>();
			spike.transform.Rotate(Vector3.forward * 90 * s);
			// Eight along the spike's own up after its turn: s = 0 gives (0, 8), s = 1 gives (-8,
			// 0), and so on round the middle.
			spike.transform.localPosition = spike.transform.up * 8;
			spike.objectParticleDetonate = burst;
			var collider = spike.gameObject.AddComponent<Collider2D>();
			collider.radius = 1f;
			collider.isTrigger = true;
		}

		result = Make("result").AddComponent<ResultMultiplayer>();
		result.arrayVehicle = vehicles;
		result.imageResultWindow = Make("result window").AddComponent<Image>();
		// The result window gates the restart and title clicks, so they work only while it is
		// active.
		buttonPanel = result.imageResultWindow.gameObject;
		result.textResultHeader = Make("header", buttonPanel).AddComponent<Text>();
		result.textResultScore = Make("score", buttonPanel).AddComponent<Text>();
		buttons = new Dictionary<string, Action> { ["restart"] = result.MatchRestart, ["title"] = result.MatchEnd };
	}
}

public static class Program
{
	/// <summary>
	/// The cursors array whose deal was last printed, compared by reference with Scenes.cursors.
	/// </summary>
	static GearMain[] dealShown;

	public static void Main ()
	{
		bool quit = false;
		Application.quitting += () => quit = true;
		Scenes.Register();
		// LoadScene only marks the scene; Play(1) runs the frame that builds it and prints the
		// first report.
		SceneManager.LoadScene("title");
		Play(1);
		for (string line; !quit && (line = Console.ReadLine()) != null; )
		{
			var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries).ToList();
			int frames = 1;
			// A last word *N plays N frames: "W Space *30" holds W and Space for 30. If N is no
			// number, TryParse sets frames to 0, and the word stays and fails as a key below.
			if (words.Count > 0 && words[^1][0] == '*' && int.TryParse(words[^1][1..], out frames))
			{
				words.RemoveAt(words.Count - 1);
			}
			// A click needs exactly two words and an active panel; otherwise "click" reaches the
			// key parse and is reported as unknown.
			if (words.Count == 2 && words[0] == "click" && Scenes.buttons.TryGetValue(words[1], out var press) && Scenes.buttonPanel.activeInHierarchy)
			{
				press();
				// Clearing the words plays the frames after a click with no key held.
				words.Clear();
			}
			// Enum.TryParse also accepts numbers, so IsDefined turns away ones outside the enum;
			// names must match case exactly.
			var keys = words.Select(word => Enum.TryParse(word, out KeyCode key) && Enum.IsDefined(key) ? key : (KeyCode?)null).ToList();
			if (keys.Contains(null))
			{
				Console.WriteLine("no such key or button: " + line);
			}
			else if (!quit)
			{
				Play(frames, keys.Select(key => key.Value).ToArray());
			}
		}
	}

	/// <summary>
	/// Plays the frames, and one more while a scene waits to load, then tells what is on screen.
	/// </summary>
	static void Play (int frames, params KeyCode[] keys)
	{
		for (int i = 0; i < frames; i++)
		{
			Engine.Frame(1 / 30f, keys);
		}
		// If a frame asked for a new scene, one more frame loads it, so the report describes the
		// new scene.
		if (Engine.Loading)
		{
			Engine.Frame(1 / 30f);
		}
		if (SceneManager.GetActiveScene().name == "title")
		{
			Console.WriteLine($"title: buttons {string.Join(", ", Scenes.buttons.Keys)}; help {(Scenes.helpPanel.activeSelf ? "shown" : "hidden")}");
			return;
		}
		// The deal prints once per match load: rows 0 to 2 are player 1's board, 3 to 5 player
		// 2's, three nodes each.
		for (int row = 0; row < 6 && dealShown != Scenes.cursors; row++)
		{
			Console.WriteLine((row % 3 == 0 ? $"P{row / 3 + 1} deal: " : "         ") + string.Join(" | ", Scenes.boards[row / 3].Skip(row % 3 * 3).Take(3).Select(node => node.imageFunctionIcon.sprite?.name ?? "none")));
		}
		dealShown = Scenes.cursors;
		var timer = Scenes.timer;
		// Red above 0.5 in the timer text is reported as a blink; the first active arena names the
		// arena in play.
		var status = $"time {timer.textTimer.text}{(timer.textTimer.color.r > 0.5f ? " (blink)" : "")}, {Scenes.arenas.groupLevel.First(arena => arena.activeSelf).name}"
			+ (timer.objectEndTime.activeSelf ? $", spikes {timer.objectEndTime.transform.GetComponentsInChildren<Spike>()[0].transform.localPosition.magnitude:F1} from the middle" : "")
			+ (Time.timeScale < 1 ? ", slow motion" : "");
		foreach (var cursor in Scenes.cursors)
		{
			var node = cursor.pathCurrent;
			var vehicle = cursor.playerVehicle;
			var gauge = vehicle.imageHitpointGauge;
			var place = vehicle.transform.position;
			// Distance between the cursor and its node, shown rounded when over 0.5, as while it
			// eases or shakes.
			float off = (cursor.transform.position - node.transform.position).magnitude;
			// An intFunction below zero marks the empty node; a body red below 1 is reported as
			// dark.
			status += $" | P{cursor.intPlayerNumber + 1} {node.gameObject.name} {(node.intFunction < 0 ? "none" : Scenes.actionNames[node.intFunction])}{(off > 0.5f ? $" ({off:F0} off)" : "")}"
				+ $", hp {vehicle.hitpointsCurrent}/{vehicle.hitpointsMaximum} gauge {gauge.fillAmount:F1}{(Mathf.Abs(gauge.color.g - Scenes.gaugeColor.g) > 0.05f ? " flash" : "")}"
				+ $"{(vehicle.GetComponentsInChildren<SpriteRenderer>()[0].color.r < 1 ? " dark" : "")}, at ({place.x:F1}, {place.y:F1}) heading {vehicle.transform.eulerAngles.z:F0}"
				+ $", shield {(vehicle.objectShield.activeSelf ? "up" : "down")}";
		}
		if (Scenes.result.imageResultWindow.gameObject.activeSelf)
		{
			status += $" | {Scenes.result.textResultHeader.text} {Scenes.result.textResultScore.text}";
		}
		Console.WriteLine(status);
	}
}
