using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Starts the race when the countdown reaches GO, starts it over on a false start, and collects
/// the finish times in finishing order for the results panel.
/// </summary>
public class GameManager : MonoBehaviour {

	public static GameManager m_manager;

	public class TimeEntry
	{
		public BaseRunAI m_ai;
		public string m_name;
		public string m_time;
	}

	public StartText m_text;
	public BaseRun[] m_runners;
	public AIManager m_aiManager;
	public Obstacle[] m_obstacles;
	public GameObject m_resultPanel;

	public List<TimeEntry> m_timeList = new List<TimeEntry>();
	bool m_started = false;

	void Awake () {
		m_manager = this;
	}

	public void StartGame()
	{
		m_started = true;
	}

	/// <summary>
	/// Stops the countdown and begins it anew (its OnEnable draws a new time), and puts every runner
	/// and hurdle bar back on its mark, with the finish times cleared and the results hidden. The AI
	/// ids are shuffled before the AI runners take new ones.
	/// </summary>
	public void FalseStart()
	{
		m_started = false;
		m_text.STATE = StartText.INITIAL_STATE.STAND;
		m_text.gameObject.SetActive(false);
		m_text.gameObject.SetActive(true);
		m_timeList.Clear();
		m_resultPanel.SetActive(false);
		m_aiManager.Shuffle();
		foreach (BaseRun runner in m_runners)
		{
			BaseRunAI ai = runner.GetComponent<BaseRunAI>();
			if (ai != null)
				ai.Reset();
			else
				runner.Reset();
		}
		foreach (Obstacle obstacle in m_obstacles)
			obstacle.Reset();
	}

	/// <summary>
	/// Returns 0 for the first runner to finish and 1 for each after. Once every runner has
	/// reported, the results panel is enabled.
	/// </summary>
	public int ReportTime(BaseRunAI a_ai, string a_name, float a_time)
	{
		TimeEntry entry = new TimeEntry();
		entry.m_ai = a_ai;
		entry.m_name = a_name;
		entry.m_time = BaseRun.ConvertTime(a_time);
		m_timeList.Add(entry);
		if (m_timeList.Count == m_runners.Length)
			m_resultPanel.SetActive(true);
		return m_timeList.Count == 1 ? 0 : 1;
	}

	public bool STARTED
	{
		get{return m_started;}
	}
}
