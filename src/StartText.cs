/*
 * Runs the start countdown on a Text label and publishes its stage through STATE, which runners,
 * hurdles and the tap buttons read.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartText : MonoBehaviour {

	public AudioSource[] m_audio;
	public enum INITIAL_STATE
	{
		STAND = -1,
		ON_YOUR_MARK = 0,
		GET_SET = 1,
		GO = 2,
	}

	public string[] m_showText;
	public Text m_text;
	bool m_started = false;
	float m_time=4;
	float m_targetTime=4;

	INITIAL_STATE m_state = INITIAL_STATE.STAND;
	int m_audioId=-1;
	// Use this for initialization
	void Start () {
		m_text = GetComponent<Text> ();
	}

	void OnEnable()
	{
		// Integer Range excludes 8, so the countdown lasts 4 to 7 seconds.
		m_time = Random.Range(4,8);
		m_targetTime = m_time;
		m_audioId = -1;
	}

	// Update is called once per frame
	void Update () {
		// Unscaled time keeps the countdown independent of Time.timeScale; with m_targetTime 6,
		// "On Your Mark" shows from 6 to 3, "Get Set" from 3 to 0, "GO" until -0.5, then the
		// object deactivates itself.
		m_time -= Time.unscaledDeltaTime;
		if (m_time < -0.5f)
		{
			m_time = 4;	
			m_started = false;
			gameObject.SetActive(false);
		}
		else if( m_time<0)
		{
			m_state = INITIAL_STATE.GO;
			m_text.text = "GO";
			// m_audioId makes each stage's clip, indexed by the state value, play once on entering
			// that stage, and StartGame fires only once.
			if((int)m_state>m_audioId)
				m_audio[(int)m_state].Play();
			m_audioId = (int)m_state;
			if(!m_started)
			{
				GameManager.m_manager.StartGame();
				m_started = true;
			}
		}
		else if(m_time<m_targetTime/2)
		{
			m_text.text = "Get Set";
			m_state = INITIAL_STATE.GET_SET;
			if((int)m_state>m_audioId)
				m_audio[(int)m_state].Play();
			m_audioId = (int)m_state;
		}
		else if( m_time<m_targetTime )
		{
			m_text.text = "On Your Mark";

			m_state = INITIAL_STATE.ON_YOUR_MARK;
			if((int)m_state>m_audioId)
				m_audio[(int)m_state].Play();
			m_audioId = (int)m_state;

		}
	}
	public INITIAL_STATE STATE
	{
		get{return m_state;}
		set{m_state = value;}
	}
}
