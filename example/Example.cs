// The start. Unity is not here, so this program does its part: it builds the race scene from the
// game's classes (no art), runs its frames at 60 a second and turns each typed command into the
// tap or key a player would give, then prints the screen as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Race owns the whole scene and exposes three parts for a driver: Build wires every object and
/// component into one scene; Frame advances it by 1/60 s; Do turns one command into the call a UI
/// tap or key would make and returns a complaint string or null. Print writes a text snapshot:
/// shown buttons, non-empty visible Text labels, each runner's z, y and Animator State, the camera
/// and the practice character. Build must run before any Frame, and Main runs one Frame before the
/// first Print so that Awake, OnEnable and Start have already run.
/// </summary>
public class Race
{
	/// <summary>
	/// Lane 0's BaseRun; it alone gets the distance and time labels, the start button and the tap
	/// buttons.
	/// </summary>
	public BaseRun m_player;
	/// <summary>
	/// Lane order 0 to 3, so index 0 is the player.
	/// </summary>
	public List<BaseRun> m_runners = new List<BaseRun>();
	public StartText m_countdown;
	public TapButtonText m_tapButtons;
	public GameObject m_startButton;
	public GameObject m_results;
	public RunCamera m_camera;
	public ANimationSettings m_practice;
	/// <summary>
	/// Lane-major: each lane adds its seven bars in turn, so indexes 0 to 6 are the player's lane
	/// and 7 onward belong to the AI lanes.
	/// </summary>
	public List<Obstacle> m_bars = new List<Obstacle>();
	/// <summary>
	/// Every Text made through Label, plus the countdown's; Print lists them in this creation
	/// order.
	/// </summary>
	List<Text> m_texts = new List<Text>();

	/// <summary>Builds the scene; its first frame loads it.</summary>
	public static Race Build()
	{
		// Must come first: each GameObject constructor registers itself with the current scene,
		// and this also resets Time.time to 0.
		Host.NewScene();
		Race race = new Race();
		GameManager manager = Make("GameManager").AddComponent<GameManager>();
		AIManager aiManager = Make("AIManager").AddComponent<AIManager>();
		aiManager.m_aiDatas = new BaseAIDATA[] {
			new BaseAIDATA { m_jump = 5, m_baseSpeed = 4.8f, m_incrementRatio = 0.4f, m_targetBooster = 0.5f },
			new BaseAIDATA { m_jump = 5.5f, m_baseSpeed = 5, m_incrementRatio = 0.3f, m_targetBooster = 0.6f },
			new BaseAIDATA { m_jump = 4.5f, m_baseSpeed = 5.2f, m_incrementRatio = 0.2f, m_targetBooster = 0.4f },
			new BaseAIDATA { m_jump = 5.2f, m_baseSpeed = 4.6f, m_incrementRatio = 0.6f, m_targetBooster = 0.5f },
		};

		GameObject countdown = Make("Countdown");
		race.m_texts.Add(countdown.AddComponent<Text>());
		// The Text and StartText share one object, so the Text is what Print shows for the
		// countdown.
		race.m_countdown = manager.m_text = countdown.AddComponent<StartText>();
		race.m_countdown.m_audio = new[] { Sound("On Your Mark cue", countdown), Sound("Get Set cue", countdown), Sound("GO cue", countdown) };

		GameObject ui = Make("UI");
		Text distance = race.Label("Distance", ui), time = race.Label("Time", ui);
		race.m_startButton = Make("start", ui);
		foreach (GameObject button in new[] { race.m_startButton, Make("boost1", ui), Make("boost2", ui) })
			button.AddComponent<Button>();
		Button[] hurdleButtons = new Button[3];
		for (int i = 0; i < 3; i++)
		{
			GameObject button = Make("Hurdle button " + (i + 1), ui);
			hurdleButtons[i] = button.AddComponent<Button>();
			race.Label("label", button);
			// Deactivated before the scene loads, so this only clears activeSelf; the buttons get
			// no Awake or OnEnable until something activates them.
			button.SetActive(false);
		}
		GameObject tapObject = Make("TapButtonText", ui);
		race.m_tapButtons = tapObject.AddComponent<TapButtonText>();
		race.m_tapButtons.m_buttons = hurdleButtons;
		race.m_tapButtons.m_failSource = Sound("fail", tapObject);
		race.m_tapButtons.m_correctSource = Sound("correct", tapObject);
		tapObject.SetActive(false);

		string[] names = { "You", "Ada", "Ben", "Cleo" };
		for (int lane = 0; lane < 4; lane++)
		{
			// Lanes sit 2 apart on x; with radius 0.3 and boxes 1 wide, a runner overlaps only its
			// own lane's boxes (need |dx| < 0.5 + 0.3, but dx is at least 2).
			GameObject runner = Make(names[lane], null, new Vector3(lane * 2, 0, 0));
			CharacterController controller = runner.AddComponent<CharacterController>();
			controller.radius = 0.3f;
			controller.height = 1.8f;
			// The Animator is on a child, so State is read with GetComponentInChildren.
			Make("model", runner).AddComponent<Animator>();
			BaseRun run = runner.AddComponent<BaseRun>();
			run.m_name = names[lane];
			race.m_runners.Add(run);
			if (lane == 0)
			{
				race.m_player = run;
				run.m_text = distance;
				run.m_timeText = time;
				run.m_startButton = race.m_startButton;
				run.m_buttonManager = race.m_tapButtons;
				race.m_tapButtons.m_player = run;
			}
			else
				runner.AddComponent<BaseRunAI>().m_manager = aiManager;
			for (int h = 0; h < 7; h++)
			{
				// Seven hurdles from z = 10 to z = 10 + 6 × 85/6 = 95, about 14.17 apart.
				GameObject hurdle = Make("hurdle", null, new Vector3(lane * 2, 0, 10 + h * 85 / 6f));
				hurdle.AddComponent<Hurdle>();
				// Centred 1.5 before the hurdle: with the 0.3 radius, a runner on the ground in
				// this lane overlaps it from z = hurdle − 2.3 to hurdle − 0.7 (z 7.7 to 9.3 for
				// the first).
				Trigger(hurdle, new Vector3(0, 1, -1.5f), new Vector3(1, 2, 1));
				// Local offset, so the bar's world position is the hurdle's plus (0, 1, 0), e.g.
				// (0, 1, 10) for the player's first bar.
				GameObject bar = Make("bar", hurdle, new Vector3(0, 1, 0));
				bar.tag = "Obstacle";
				race.m_bars.Add(bar.AddComponent<Obstacle>());
				// Four tall, so a grounded runner (y 0) meets it at |1 − 0 − 0.9| < 2.9, as does
				// one still below y 3; in z it is met within 0.4 of the bar.
				Trigger(bar, Vector3.zero, new Vector3(1, 4, 0.2f));
			}
		}
		manager.m_runners = race.m_runners.ToArray();
		manager.m_aiManager = aiManager;
		manager.m_obstacles = race.m_bars.ToArray();

		race.m_results = Make("Results");
		Result result = race.m_results.AddComponent<Result>();
		result.m_names = new Text[4];
		result.m_times = new Text[4];
		for (int i = 0; i < 4; i++)
		{
			result.m_names[i] = race.Label("name " + (i + 1), race.m_results);
			result.m_times[i] = race.Label("time " + (i + 1), race.m_results);
		}
		race.m_results.SetActive(false);
		manager.m_resultPanel = race.m_results;

		race.m_camera = Make("Camera").AddComponent<RunCamera>();
		race.m_camera.m_racer = race.m_player.gameObject;
		race.m_camera.m_distance = new Vector3(0, -3, 6);

		// At x = −10 it is far from every lane's boxes, so its moves never raise trigger messages.
		GameObject practice = Make("Practice", null, new Vector3(-10, 0, 0));
		practice.AddComponent<CharacterController>();
		practice.AddComponent<Animator>();
		race.m_practice = practice.AddComponent<ANimationSettings>();
		return race;
	}

	static GameObject Make(string name, GameObject parent = null, Vector3 position = default)
	{
		GameObject made = new GameObject(name);
		if (parent != null)
			made.transform.parent = parent.transform;
		// Set after parenting, so position is relative to the parent.
		made.transform.localPosition = position;
		return made;
	}

	Text Label(string name, GameObject parent)
	{
		Text text = Make(name, parent).AddComponent<Text>();
		m_texts.Add(text);
		return text;
	}

	static AudioSource Sound(string name, GameObject parent) { return Make(name, parent).AddComponent<AudioSource>(); }

	static void Trigger(GameObject target, Vector3 center, Vector3 size)
	{
		BoxCollider box = target.AddComponent<BoxCollider>();
		box.center = center;
		box.size = size;
		// CharacterController.Move reports only boxes with isTrigger set.
		box.isTrigger = true;
	}

	public void Frame() { Host.Frame(1 / 60f); }

	/// <summary>The label Text of each hurdle button on screen.</summary>
	public IEnumerable<Text> ShownLabels()
	{
		// Follows m_buttons order; a button holds no Text itself, so the lookup finds its "label"
		// child.
		return m_tapButtons.m_buttons.Where(b => b.gameObject.activeInHierarchy).Select(b => b.GetComponentInChildren<Text>());
	}

	/// <summary>Does what one typed command says; returns why it could not, or null.</summary>
	public string Do(string command)
	{
		// At most two parts, so "tap  A" gives the argument "A" after Trim; an empty command
		// reaches the default complaint.
		string[] words = command.Trim().Split(' ', 2);
		string argument = words.Length > 1 ? words[1].Trim() : string.Empty;
		float seconds;
		switch (words[0])
		{
			case "wait":
				// Invariant culture, so "0.25" parses the same in every locale.
				if (!float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
					return "wait needs a number of seconds";
				// Rounded to whole frames: "wait 1" runs 60 frames and "wait 0.25" runs 15;
				// negative values run none.
				for (int i = 0; i < Math.Round(seconds * 60); i++)
					Frame();
				return null;
			case "start":
				if (!m_startButton.activeInHierarchy)
					return "the start button isn't shown";
				m_player.StartRace();
				m_startButton.SetActive(false);
				return null;
			case "boost1":
				m_player.FirstBoostTap();
				return null;
			case "boost2":
				m_player.SecondBoostTap();
				return null;
			case "tap":
			case "seq":
				// An exact match with a visible button's label is required, so both tap and seq
				// refuse labels that are not on screen.
				Text label = ShownLabels().FirstOrDefault(t => t.text == argument);
				if (label == null)
					return "no hurdle button reading '" + argument + "' is shown";
				if (words[0] == "tap")
					m_tapButtons.OnTap(label);
				else
					m_player.JumpSequence(label);
				return null;
			case "space":
				// Released keys are cleared at the end of every Frame, so a frame must run now for
				// GetKeyUp to see it.
				Host.ReleaseKey("space");
				Frame();
				return null;
		}
		return "unknown command: " + command.Trim();
	}

	public void Print()
	{
		// The boost buttons are always listed; start is added first only while shown.
		List<string> buttons = new List<string> { "boost1", "boost2" };
		if (m_startButton.activeInHierarchy)
			buttons.Insert(0, "start");
		buttons.AddRange(ShownLabels().Select(t => "tap " + t.text));
		Console.WriteLine("-- time " + Time.time.ToString("F2", CultureInfo.InvariantCulture) + "   buttons: " + string.Join(", ", buttons));
		// Skips hidden and empty labels, so hurdle button labels appear only while their buttons
		// are visible.
		foreach (Text text in m_texts.Where(t => t.gameObject.activeInHierarchy && t.text.Length > 0))
			Console.WriteLine("   " + text.gameObject.name + ": " + text.text);
		foreach (BaseRun runner in m_runners)
			Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "   {0,-5} z {1,7:F2}  y {2:F2}  State {3}", runner.m_name,
				runner.transform.position.z, runner.transform.position.y, runner.GetComponentInChildren<Animator>().GetInteger("State")));
		Console.WriteLine("   camera at " + m_camera.transform.position);
		Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "   practice y {0:F3}  State {1}",
			m_practice.transform.position.y, m_practice.GetComponent<Animator>().GetInteger("State")));
	}

	static void Main()
	{
		Race race = Build();
		Console.WriteLine("110 m hurdles. Commands: wait S, start, boost1, boost2, tap X, seq X, space.");
		race.Frame();
		race.Print();
		string line;
		// Runs until input ends, printing after each non-blank command even when Do complains.
		while ((line = Console.ReadLine()) != null)
		{
			if (line.Trim().Length == 0)
				continue;
			string complaint = race.Do(line);
			if (complaint != null)
				Console.WriteLine(complaint);
			race.Print();
		}
	}
}
