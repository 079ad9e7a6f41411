/*
 * The tests drive the race scene only through the example's Race and the game's public members,
 * reading sound lines from captured console output. xunit makes a new RaceTests for each test, so
 * the field initializer gives every test a freshly built scene at time 0, and the constructor runs
 * the loading frame. RunUntil and Watch advance frames until a condition holds, with a time cap
 * that each test asserts against. GameManager.m_manager is set by Awake, so it always points at
 * the most recently loaded scene's manager.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test for each part of play, through the race scene that the example builds and drives,
/// then the rules that play rests on. The stand-in holds one scene at a time, so all the tests are in
/// this one class, which xunit runs one test after another.
/// </summary>
public class RaceTests
{
	Race m_race = Race.Build();
	StringWriter m_output = new StringWriter();

	public RaceTests()
	{
		// AudioSource.Play writes "sound: name" to the console, so capturing it lets Sounds check
		// which cues played and in what order.
		Console.SetOut(m_output);
		// Debug.Log writes to the error stream, so discarding it keeps it out of the captured
		// sound lines.
		Console.SetError(TextWriter.Null);
		m_race.Frame();
	}

	/// <summary>
	/// Reads the runner's child Animator; a State never set reads as 0.
	/// </summary>
	static int State(Component runner) { return runner.GetComponentInChildren<Animator>().GetInteger("State"); }

	/// <summary>
	/// A loose Text that is not on any button lets a test hand OnTap or JumpSequence any string,
	/// shown or not.
	/// </summary>
	static Text Label(string text)
	{
		Text label = new GameObject(text).AddComponent<Text>();
		label.text = text;
		return label;
	}

	/// <summary>
	/// Turns "sound: GO cue" and "sound: correct" on two lines into "GO cue|correct".
	/// </summary>
	string Sounds() { return m_output.ToString().Replace("sound: ", "").Trim().Replace(Environment.NewLine, "|"); }

	bool RunUntil(Func<bool> done, float seconds = 40)
	{
		// At most seconds × 60 frames (2400 for the default 40); the final check also counts a
		// condition met on the last frame.
		for (int i = 0; i < seconds * 60 && !done(); i++)
			m_race.Frame();
		return done();
	}

	/// <summary>Runs frames until done, and returns each new value seen after a frame.</summary>
	List<T> Watch<T>(Func<T> value, Func<bool> done, float seconds)
	{
		List<T> seen = new List<T>();
		// The value is sampled before the first frame and after each frame; only a change from the
		// last entry is kept, so "2222, 2222, 3333" records as "2222, 3333".
		Assert.True(RunUntil(() => {
			if (seen.Count == 0 || !seen[seen.Count - 1].Equals(value()))
				seen.Add(value());
			return done();
		}, seconds));
		return seen;
	}

	static bool Started() { return GameManager.m_manager.STARTED; }

	void StartAfterGo()
	{
		// GO must come within 480 frames; a start refused (a non-null complaint) fails the test.
		Assert.True(RunUntil(Started, 8));
		Assert.Null(m_race.Do("start"));
	}

	List<string> SortedLabels() { return m_race.ShownLabels().Select(t => t.text).OrderBy(t => t).ToList(); }

	void TapInOrder()
	{
		foreach (string label in SortedLabels())
			Assert.Null(m_race.Do("tap " + label));
	}

	[Fact]
	public void Countdown_ShowsEachCallWithItsCue_StartsTheRaceAtGo_AndHidesHalfASecondLater()
	{
		Text text = m_race.m_countdown.GetComponent<Text>();
		Assert.Equal(new[] { "On Your Mark", "Get Set", "GO" }, Watch(() => text.text, Started, 8));
		float go = Time.time;
		// Time.time starts at 0 with each Build, so GO has to fall 4 to 7.05 s into the scene.
		Assert.InRange(go, 4, 7.05f);
		Assert.Equal("On Your Mark cue|Get Set cue|GO cue", Sounds());
		Assert.True(RunUntil(() => !text.gameObject.activeSelf, 1));
		// The countdown hides 27 to 33 frames after GO.
		Assert.InRange(Time.time - go, 0.45f, 0.55f);
	}

	[Fact]
	public void Marks_EveryRunnerIsInState2_Then3_UntilGo()
	{
		// One character per lane, player first: at GO the AI lanes show 4 while the player stays
		// at 3 until started.
		Assert.Equal(new[] { "2222", "3333", "3444" }, Watch(() => string.Concat(m_race.m_runners.Select(State)), Started, 8));
	}

	[Fact]
	public void StartAfterGo_SetsThePlayerRunning_AndShowsTheHurdleButtons()
	{
		BaseRun player = m_race.m_player;
		StartAfterGo();
		Assert.Equal(4, State(player));
		Assert.Equal(player.m_targetMoveSpeed, player.m_moveSpeed);
		Assert.Equal(3, m_race.ShownLabels().Count());
		m_race.Do("wait 1");
		Assert.InRange(player.transform.position.z, 4.5f, 5.5f);
	}

	[Fact]
	public void Boost_StartsAStandingPlayer_AndIsBiggerTheShorterTheGapBetweenTaps()
	{
		BaseRun player = m_race.m_player;
		Assert.True(RunUntil(Started, 8));
		// Both taps fall in the same frame, so the gap is zero.
		m_race.Do("boost1");
		m_race.Do("boost2");
		Assert.Equal(4, State(player));
		Assert.Equal(player.m_targetMoveSpeed, player.m_moveSpeed);
		m_race.Do("boost1");
		m_race.Do("wait 0.25");
		m_race.Do("boost2");
		// A 0.25 s gap gives a 0.75 boost and a 0.5 s gap gives 0.5; the second pair taps boost2
		// first, so either order counts.
		Assert.Equal(0.75f, player.m_boost, 3);
		m_race.Do("boost2");
		m_race.Do("wait 0.5");
		m_race.Do("boost1");
		Assert.Equal(0.5f, player.m_boost, 3);
	}

	[Fact]
	public void StartOrBoostBeforeGo_StartsTheRaceOver_AndARestartForgetsTheLastRace()
	{
		Assert.True(RunUntil(() => m_race.m_countdown.STATE == StartText.INITIAL_STATE.GET_SET, 4));
		// Start during Get Set is accepted but counts as a false start, so everything is put back
		// to its opening state.
		Assert.Null(m_race.Do("start"));
		m_race.Frame();
		Assert.False(Started());
		Assert.Equal(StartText.INITIAL_STATE.STAND, m_race.m_countdown.STATE);
		Assert.All(m_race.m_runners, r => Assert.Equal(0, State(r)));
		Assert.True(m_race.m_startButton.activeSelf);
		Assert.Empty(m_race.ShownLabels());
		float restart = Time.time;
		Assert.True(RunUntil(Started, 8));
		Assert.InRange(Time.time - restart, 4, 7.05f);

		// A rebuilt scene, so the following "wait 1" also runs its loading frame and a new
		// GameManager takes over m_manager.
		m_race = Race.Build();
		m_race.Do("wait 1");
		m_race.Do("boost1");
		m_race.Do("boost2");
		// A boost before GO also starts the countdown over.
		Assert.Equal(StartText.INITIAL_STATE.STAND, m_race.m_countdown.STATE);

		StartAfterGo();
		TapInOrder();
		Assert.True(RunUntil(() => m_race.m_results.activeSelf));
		GameManager.m_manager.FalseStart();
		Assert.Empty(GameManager.m_manager.m_timeList);
		Assert.False(m_race.m_results.activeSelf);
		StartAfterGo();
		Assert.Equal(3, m_race.ShownLabels().Count());
		m_race.Do("wait 1");
		// Tighter than the first run's range, since the runner was put back on its mark at z 0.
		Assert.InRange(m_race.m_player.transform.position.z, 4.9f, 5.1f);
		TapInOrder();
		// Buttons showing again at the next hurdle means the hurdles were reset too.
		Assert.True(RunUntil(() => m_race.ShownLabels().Any(), 5));
	}

	[Fact]
	public void TappingTheLabelsInOrder_PlaysTheCorrectSoundEachTime_AndClearsTheNextHurdle()
	{
		StartAfterGo();
		// The shown labels are always one of the two full sets.
		Assert.Contains(string.Concat(SortedLabels()), new[] { "ABC", "123" });
		TapInOrder();
		Assert.EndsWith("GO cue|correct|correct|correct", Sounds());
		Assert.Empty(m_race.ShownLabels());
		Assert.False(m_race.m_player.STUMBLE);
	}

	[Fact]
	public void TapButtonText_ChecksEachTapAgainstItsPositionAlone()
	{
		StartAfterGo();
		// The second label tapped first is wrong: fail sound, buttons hidden, stumble set.
		Assert.Null(m_race.Do("tap " + SortedLabels()[1]));
		Assert.EndsWith("GO cue|fail", Sounds());
		Assert.Empty(m_race.ShownLabels());
		Assert.True(m_race.m_player.STUMBLE);
		foreach (string tap in new[] { "A", "2", "C" })
			m_race.m_tapButtons.OnTap(Label(tap));
		Assert.EndsWith("fail|correct|correct|correct", Sounds());
		Assert.False(m_race.m_player.STUMBLE);
	}

	[Fact]
	public void AClearedHurdleGivesACleanJumpAndLastingSpeed_AnUnclearedOneAStumbleThatKnocksItFlat()
	{
		BaseRun player = m_race.m_player;
		StartAfterGo();
		TapInOrder();
		// State 9 appears while clearing the hurdle, before the next hurdle's buttons show.
		Assert.Contains(9, Watch(() => State(player), () => m_race.ShownLabels().Any(), 5));
		Assert.Equal(4, State(player));
		float z = player.transform.position.z;
		m_race.Do("wait 1");
		// More than the roughly 5 per second from the start, so the speed gained lasts.
		Assert.InRange(player.transform.position.z - z, 5.45f, 5.55f);

		// The player's second bar; its parent holds the Hurdle and its trigger box.
		Hurdle second = m_race.m_bars[1].transform.parent.GetComponent<Hurdle>();
		Assert.DoesNotContain(9, Watch(() => State(player), () => State(player) == 10, 5));
		Assert.Empty(m_race.ShownLabels());
		Assert.True(RunUntil(() => m_race.ShownLabels().Any(), 3));
		Assert.Equal(4, State(player));
		// The untapped hurdle is turned flat and its trigger box switched off.
		Assert.Equal(90, second.transform.eulerAngles.x);
		Assert.False(second.GetComponent<BoxCollider>().enabled);
	}

	[Fact]
	public void TypedSequence123_MakesThePlayerJumpAtOnce_AnyOtherIsDropped()
	{
		BaseRun player = m_race.m_player;
		StartAfterGo();
		foreach (string label in new[] { "3", "2", "1" })
			player.JumpSequence(Label(label));
		m_race.Frame();
		Assert.Equal(0, player.transform.position.y);
		foreach (string label in new[] { "1", "2", "3" })
			player.JumpSequence(Label(label));
		m_race.Frame();
		Assert.True(player.transform.position.y > 0);
	}

	[Fact]
	public void AIRunners_TakeDifferentProfiles_RunFromGo_AndClearEveryHurdle_AsDoesAnAutoStartPlayer()
	{
		m_race.m_player.m_autoStart = true;
		Assert.True(RunUntil(Started, 8));
		BaseRunAI[] ais = m_race.m_runners.Skip(1).Select(r => r.GetComponent<BaseRunAI>()).ToArray();
		Assert.Equal(3, ais.Select(a => a.m_id).Distinct().Count());
		foreach (BaseRunAI ai in ais)
		{
			BaseAIDATA data = ai.m_manager.GetAIData(ai.m_id);
			BaseRun run = ai.GetComponent<BaseRun>();
			Assert.Equal(data.m_jump, run.m_jumpSpeed);
			// Each AI speed lies between its profile's base speed and base × 1.0901.
			Assert.InRange(run.m_moveSpeed, data.m_baseSpeed, data.m_baseSpeed * 1.0901f);
		}
		m_race.Do("wait 1");
		Assert.All(m_race.m_runners, r => Assert.InRange(r.transform.position.z, 4, 6));
		Assert.True(RunUntil(() => m_race.m_results.activeSelf));
		Assert.All(ais, a => Assert.Equal(0, a.GetComponent<BaseRun>().m_totalHurdle));
		// Skip(7) leaves the AI lanes' bars; every one of their hurdles keeps its trigger on.
		Assert.All(m_race.m_bars.Skip(7), bar => Assert.True(bar.transform.parent.GetComponent<BoxCollider>().enabled));
	}

	[Fact]
	public void Finish_From103State5_At110TheTimeIsReported_FirstSlowsIn6_OthersIn7_AllStopBefore120()
	{
		BaseRun player = m_race.m_player;
		StartAfterGo();
		m_race.Do("wait 2");
		// Four fields from ConvertTime; after 2 s of running it reads about "0:00:02:000".
		string[] time = player.m_timeText.text.Split(':');
		Assert.Equal("0:00", time[0] + ":" + time[1]);
		Assert.InRange(int.Parse(time[2]) + int.Parse(time[3]) / 1000f, 1.95f, 2.05f);
		Assert.Equal("Distance  : " + (int)player.transform.position.z, player.m_text.text);

		Dictionary<string, float> firstAt = new Dictionary<string, float>();
		Assert.True(RunUntil(() => {
			foreach (BaseRun r in m_race.m_runners)
				firstAt.TryAdd(r.m_name + State(r), r.transform.position.z);
			return m_race.m_runners.All(r => State(r) == 8);
		}));
		string winner = GameManager.m_manager.m_timeList[0].m_name;
		foreach (BaseRun r in m_race.m_runners)
		{
			Assert.InRange(firstAt[r.m_name + 5], 103, 104);
			Assert.InRange(firstAt[r.m_name + (r.m_name == winner ? 6 : 7)], 110, 110.3f);
			Assert.False(firstAt.ContainsKey(r.m_name + (r.m_name == winner ? 7 : 6)));
			Assert.True(r.transform.position.z < 120);
		}
	}

	[Fact]
	public void Results_ListEveryRunnerInFinishingOrder_ThePlayerAsYou()
	{
		StartAfterGo();
		Assert.True(RunUntil(() => m_race.m_results.activeSelf));
		Result result = m_race.m_results.GetComponent<Result>();
		List<GameManager.TimeEntry> list = GameManager.m_manager.m_timeList;
		Assert.Equal(new[] { "Ada", "Ben", "Cleo", "You" }, result.m_names.Select(t => t.text).OrderBy(n => n));
		// The panel's times come out ascending; as strings this matches time order while the
		// minutes stay one digit.
		Assert.Equal(list.Select(e => e.m_time).OrderBy(t => t), result.m_times.Select(t => t.text));
		for (int i = 0; i < 4; i++)
			Assert.Equal(list[i].m_ai == null ? "You" : list[i].m_name, result.m_names[i].text);
	}

	[Fact]
	public void Camera_FollowsThePlayerAtAFixedOffset()
	{
		StartAfterGo();
		m_race.Do("wait 3");
		Transform camera = m_race.m_camera.transform;
		// Compared as two-decimal strings to avoid float noise; with the (0, −3, 6) offset, the
		// camera sits 3 above and 6 behind the player.
		Assert.Equal((m_race.m_player.transform.position - m_race.m_camera.m_distance).ToString(), camera.position.ToString());
		Assert.True(camera.position.z > 5);
	}

	[Fact]
	public void PracticeCharacter_HopsOnSpace_AndRunsAgainWhenGrounded()
	{
		Animator animator = m_race.m_practice.GetComponent<Animator>();
		m_race.Do("wait 0.5");
		m_race.Do("space");
		// The release is seen in the frame run by "space", so the hop has already begun.
		Assert.Equal(6, animator.GetInteger("State"));
		Assert.True(m_race.m_practice.transform.position.y > 0);
		Assert.True(RunUntil(() => animator.GetInteger("State") == 4, 2));
		Assert.Equal(0, m_race.m_practice.transform.position.y);
	}

	[Fact]
	public void ARunnerLaysTheBarItMeetsFlat_AndARestartPutsItBack()
	{
		Obstacle bar = m_race.m_bars[0];
		StartAfterGo();
		// The player's first bar is at z 10, so z past 11 means the runner has met it.
		Assert.True(RunUntil(() => m_race.m_player.transform.position.z > 11, 5));
		Assert.Equal(90, bar.transform.eulerAngles.x);
		Assert.Equal(-0.08f, bar.transform.localPosition.y);
		GameManager.m_manager.FalseStart();
		Assert.Equal(0, bar.transform.eulerAngles.x);
		// Back to the local height of 1 that Build gave it.
		Assert.Equal(1, bar.transform.localPosition.y);
	}

	[Fact]
	public void ConvertTime_WritesMinutes_AnAlwaysZeroField_PaddedSeconds_AndThreeDigitMilliseconds()
	{
		// These inputs are exact in float: 0.0078125 s is 7.8125 ms, written 007, so milliseconds
		// are cut, not rounded.
		Assert.Equal("1:00:07:007", BaseRun.ConvertTime(67.0078125f));
		Assert.Equal("0:00:03:062", BaseRun.ConvertTime(3.0625f));
		Assert.Equal("0:00:22:500", BaseRun.ConvertTime(22.5f));
	}

	[Fact]
	public void AIManager_HandsOutEachIdOnceBetweenShuffles()
	{
		AIManager manager = m_race.m_runners[1].GetComponent<BaseRunAI>().m_manager;
		manager.Shuffle();
		// After a shuffle, four calls hand out 0 to 3 once each, in some order.
		Assert.Equal(new[] { 0, 1, 2, 3 }, Enumerable.Range(0, 4).Select(i => manager.GenerateId()).OrderBy(i => i));
	}
}
