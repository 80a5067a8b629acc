// The host's part, done in Unity by the engine and the editor's scenes: builds the scenes and
// prefabs that the scripts expect, turns typed commands into button presses and clicks, runs frames
// and prints the screen. The game's logic stays in src/.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
	/// <summary>
	/// Printed by Main whenever Command returns false.
	/// </summary>
	public const string Usage = "commands: easy | medium | hard | continue easy|medium|hard | clear | quit | click N | wait S | next | reward | menu";
	/// <summary>
	/// The order matters: Command turns a name's index here into the first, second or third level
	/// button.
	/// </summary>
	static readonly string[] levels = { "easy", "medium", "hard" };
	/// <summary>
	/// Command treats the first active panel in this order as the one shown, and Screen lists the
	/// active panels in this order.
	/// </summary>
	static readonly string[] panels = { "WinRound", "WonGame", "LoseGame", "AdsUI" };
	// The texts that sit on a panel show with it.
	static readonly Dictionary<string, string> panelTexts = new Dictionary<string, string>
	{
		{ "Points", "WinRound" }, { "Round", "WinRound" }, { "FinalScore", "WonGame" }, { "Bonus", "WonGame" }, { "BonusScore", "WonGame" }
	};
	/// <summary>
	/// Built once in each Start and handed to every MainMenu that Menu creates, so each menu load
	/// gets the same prefab object.
	/// </summary>
	static GameObject gameManagerPrefab;

	public static void Main()
	{
		Start();
		Console.WriteLine(Screen());
		string line;
		// Ends when input closes or when a command has set Application.quitting. An exception from
		// a command is printed and the loop goes on.
		while (!Application.quitting && (line = Console.ReadLine()) != null)
		{
			try
			{
				if (!Command(line)) Console.WriteLine(Usage);
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
			}
			if (!Application.quitting) Console.WriteLine(Screen());
		}
	}

	/// <summary>Registers the scene builders, makes the prefabs and loads the menu.</summary>
	public static void Start()
	{
		// Reset first, so a second Start (the tests call it again) discards every object,
		// including kept ones, before the prefab is rebuilt.
		Engine.Reset();
		gameManagerPrefab = GameManagerPrefab();
		Engine.scenes[0] = Menu;
		// Scene 0 is the menu, and scenes 1 to 3 are all built by the same Level builder.
		for (int i = 1; i <= 3; i++) Engine.scenes[i] = Level;
		// The menu scene is loaded within one frame, so its Awake and Start calls have run when
		// Start returns.
		Engine.Start(0);
	}

	static GameObject GameManagerPrefab()
	{
		// A prefab is not in Engine.objects, so its components get no messages and are not found
		// until the prefab is instantiated.
		GameObject prefab = Engine.Prefab("GameManager");
		GameManager manager = prefab.AddComponent<GameManager>();
		GridManager gridManager = prefab.AddComponent<GridManager>();
		Grid grid = prefab.AddComponent<Grid>();
		prefab.AddComponent<PlayerInformation>();
		prefab.AddComponent<AdsController>();
		// The tests see a new medium game get 100 seconds and a hard game 90, matching the second
		// and third entries. Easy's four parts are 2x2, 2x3, 3x4 and 4x4 cards.
		manager.levels = new List<LevelInformation>
		{
			Level(120, 3, 20, 100, 2, 2, 3, 2, 3, 3, 3, 4, 4, 4, 4, 4),
			Level(100, 3, 15, 150, 2, 3, 3, 3, 4, 4, 4, 4, 4, 4, 5, 5),
			Level(90, 2, 10, 200, 3, 4, 4, 4, 4, 4, 4, 5, 5, 5, 6, 5)
		};
		// Sixteen textures, named A to P. The largest board here, hard's last part of 5 by 6,
		// holds 30 cards.
		for (char c = 'A'; c <= 'P'; c++) grid.images.Add(new Texture { name = c.ToString() });
		grid.cardObject = Engine.Prefab("Card");
		grid.cardObject.AddComponent<Renderer>();
		grid.cardObject.AddComponent<TurnCard>();
		// The Renderer makes a card clickable. Physics.Hit accepts points within half the scale of
		// the position, so a scale of 2 gives a 2-by-2 square, narrower than Screen's card spacing
		// of 2.5 across and 3 down.
		grid.cardObject.transform.localScale = new Vector3(2, 2, 2);
		gridManager.matchPrefab = Engine.Prefab("Match").AddComponent<ParticleSystem>();
		gridManager.roundCompletePrefab = Engine.Prefab("RoundComplete").AddComponent<ParticleSystem>();
		return prefab;
	}

	// Parts given as rows, columns and preview time, five rounds each.
	static LevelInformation Level(int time, int removedPerRound, int swapTime, int pointsPerMinute, params int[] parts)
	{
		LevelInformation level = new LevelInformation { totalTimeDuration = time, timeRemovedPerLevel = removedPerRound, swapTime = swapTime, pointsPerMinute = pointsPerMinute, parts = new List<LevelInformation.LevelPartInformation>() };
		for (int i = 0; i < parts.Length; i += 3)
		{
			// Groups of three become parts, with swapToNext of 5, 10, 15 and 20 for parts 0 to 3.
			// Twelve numbers give four parts.
			level.parts.Add(new LevelInformation.LevelPartInformation { rows = parts[i], columns = parts[i + 1], previewTime = parts[i + 2], swapToNext = 5 * (i / 3 + 1) });
		}
		return level;
	}

	// An object with one component; the component's Text fields get Text objects named after them.
	static T Make<T>(string name, bool keep = false) where T : Component
	{
		GameObject g = new GameObject(name);
		if (keep) UnityEngine.Object.DontDestroyOnLoad(g);
		T component = g.AddComponent<T>();
		// Only public fields typed exactly as Text get a child. The recursion ends because Text
		// has no Text field.
		foreach (FieldInfo f in typeof(T).GetFields().Where(f => f.FieldType == typeof(Text)))
		{
			// The child's name drops the first three characters of the field name. Screen prints
			// these names, and panelTexts keys on them.
			f.SetValue(component, Make<Text>(f.Name.Substring(3), keep));
		}
		return component;
	}

	static List<AudioClip> Songs(string name)
	{
		return new List<AudioClip> { new AudioClip { name = name + " song 1" }, new AudioClip { name = name + " song 2" } };
	}

	static void Menu()
	{
		// Clicks pass a world x and y straight through as the screen point, so the camera's
		// position only sets the ray's z.
		Make<Camera>("Camera").transform.position = new Vector3(7, 9, -10);
		Make<MainMenu>("MainMenu").gameManager = gameManagerPrefab;
		GameObject music = new GameObject("MusicManager");
		music.AddComponent<AudioSource>();
		MusicManager songs = music.AddComponent<MusicManager>();
		songs.mainMenu = Songs("Menu");
		songs.easy = Songs("Easy");
		songs.medium = Songs("Medium");
		songs.hard = Songs("Hard");
	}

	static void Level()
	{
		Make<Camera>("Camera").transform.position = new Vector3(7, 9, -10);
		// WinGUI keeps itself across loads, and what it holds with it, as its children would be.
		if (WinGUI.Instance == null)
		{
			WinGUI win = Make<WinGUI>("WinGUI", true);
			win.rewardBtn = Make<Button>("Reward", true);
			// Taken from whatever AdsController is live at this point and kept on the WinGUI that
			// survives loads.
			win.ads = AdsController.Instance;
		}
		// LevelGUI shares WinGUI's reward button, which Command and Screen read through
		// WinGUI.Instance.
		Make<LevelGUI>("LevelGUI").rewardBtn = WinGUI.Instance.rewardBtn;
		foreach (string panel in panels)
		{
			// Each level load rebuilds the panels inactive. Panel ignores them until something
			// activates them by name.
			new GameObject(panel).SetActive(false);
		}
	}

	static GameObject Panel(string name)
	{
		// The first live, active object of that name, or null.
		return Engine.objects.FirstOrDefault(g => g.name == name && g.activeSelf);
	}

	/// <summary>Carries out one typed command; false, having changed nothing, when there is none such.</summary>
	public static bool Command(string line)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		string verb = words.Length > 0 ? words[0] : "";
		string arg = words.Length == 2 ? words[1] : null;
		MainMenu menu = UnityEngine.Object.FindObjectOfType<MainMenu>();
		bool playing = LevelGUI.Instance != null;
		GameObject shown = panels.Select(Panel).FirstOrDefault(p => p != null);
		// Rejects more than two words. An argument is required for continue, click and wait and
		// refused for the rest, so "click" alone or "easy 3" returns false.
		if (words.Length > 2 || (arg != null) != (verb == "continue" || verb == "click" || verb == "wait")) return false;
		// A MainMenu exists only in the menu scene, so level choice, clear and quit work only
		// there.
		if (menu != null && (levels.Contains(verb) || verb == "continue" && levels.Contains(arg)))
		{
			// "continue" sets the continue flag before pressing the level's button.
			if (verb == "continue") menu.SetContinue();
			// The level is taken from the argument for continue and from the verb otherwise.
			int level = Array.IndexOf(levels, arg ?? verb);
			if (level == 0) menu.LevelOne_OnClick();
			else if (level == 1) menu.LevelTwo_OnClick();
			else menu.LevelThree_OnClick();
		}
		else if (menu != null && verb == "clear") menu.ClearScore_OnClick();
		else if (menu != null && verb == "quit") menu.Exit_OnClick();
		else if (playing && verb == "click" && int.TryParse(arg, out int n) && n >= 0 && n < Grid.Instance.cards.Count && Grid.Instance.cards[n] != null)
		{
			// The click, then the time that a card takes to turn.
			Engine.Click(Grid.Instance.cards[n].transform.position);
			// 0.5 seconds at 0.02 per frame is 25 frames. Returning here skips the extra frame at
			// the end.
			Engine.Run(0.5f);
			return true;
		}
		else if (verb == "wait" && float.TryParse(arg, out float seconds) && seconds >= 0)
		{
			// For example, "wait 1" runs 50 frames, and "wait 0" runs none but is still accepted.
			Engine.Run(seconds);
			return true;
		}
		else if (shown != null && shown.name == "WinRound" && verb == "next")
		{
			// WinRound is hidden before the level continues.
			shown.SetActive(false);
			LevelGUI.Instance.ContinueLevel_OnClick();
		}
		else if (shown != null && (shown.name == "WinRound" || shown.name == "AdsUI") && verb == "reward" && WinGUI.Instance.rewardBtn.gameObject.activeSelf)
		{
			// AdsUI closes on reward, while WinRound stays up for "next".
			if (shown.name == "AdsUI") shown.SetActive(false);
			WinGUI.Instance.Reward_OnClick();
		}
		else if (playing && verb == "menu")
		{
			// The shown panel is hidden first. Its own main-menu handler runs before ExitLevel.
			if (shown != null) shown.SetActive(false);
			if (shown != null && shown.name == "WinRound") LevelGUI.Instance.MainMenu_OnClick();
			if (shown != null && shown.name == "WonGame") LevelGUI.Instance.MainMenuWR_OnClick();
			GameManager.Instance.ExitLevel_OnClick();
		}
		else return false;
		// One frame lets a requested scene load and Start and Update run before the screen is
		// printed.
		Engine.Frame();
		return true;
	}

	/// <summary>The panels shown, the texts, the song playing and the cards as the camera sees them.</summary>
	public static string Screen()
	{
		List<string> lines = new List<string>();
		Button reward = WinGUI.Instance != null ? WinGUI.Instance.rewardBtn : null;
		string shown = string.Join(" ", panels.Where(p => Panel(p) != null));
		// The reward note appears only when some panel is shown.
		lines.Add("panels: " + shown + (shown != "" && reward != null && reward.gameObject.activeSelf ? " (Reward button)" : ""));
		// Texts with no panelTexts entry always show. Texts named in panelTexts show only while
		// their panel is active.
		foreach (Text t in Engine.objects.Select(g => g.GetComponent<Text>()).Where(t => t != null && t.text != "" && (!panelTexts.TryGetValue(t.gameObject.name, out string panel) || Panel(panel) != null)))
		{
			lines.Add(t.gameObject.name + ": " + t.text);
		}
		AudioSource song = Engine.objects.Select(g => g.GetComponent<AudioSource>()).FirstOrDefault(s => s != null && s.isPlaying);
		lines.Add("song: " + (song != null ? song.clip.name : "none"));
		Grid grid = Grid.Instance;
		// Cards are listed only during a level, and destroyed ones are skipped.
		List<GameObject> cards = LevelGUI.Instance != null ? grid.cards.Where(c => c != null).ToList() : new List<GameObject>();
		string[,] places = new string[8, 8];
		foreach (GameObject card in cards)
		{
			TurnCard turn = card.GetComponent<TurnCard>();
			// A card counts as face up once its y rotation reaches 90 degrees.
			bool faceUp = card.transform.rotation.eulerAngles.y >= 90;
			// A matched card shows "*" and its name, a face-up card its name, and a face-down card
			// "#".
			string face = turn.isMatched ? "*" + turn.cardName : faceUp ? turn.cardName : "#";
			int row = Mathf.RoundToInt((grid.startYPos - card.transform.position.y) / 3);
			// The grid steps are 3 down and 2.5 across. A card at startX + 5 and startY − 3 lands
			// in row 1, column 2.
			int column = Mathf.RoundToInt((card.transform.position.x - grid.startXPos) / 2.5f);
			places[row, column] = (turn.cardIndex + ":" + face).PadRight(6);
		}
		for (int row = 0; row < 8; row++)
		{
			// Empty cells are six spaces only when there are cards, keeping columns aligned. Rows
			// with nothing in them are dropped.
			string text = string.Concat(Enumerable.Range(0, 8).Select(c => places[row, c] ?? (cards.Count > 0 ? "      " : "")));
			if (text.Trim() != "") lines.Add("  " + text.TrimEnd());
		}
		return string.Join(Environment.NewLine, lines);
	}
}
