/*
 * Moves one runner down the track and steps its Animator integer "State" through the race:
 * countdown poses 2 and 3, running at 4, clear jump 9, stumbling jump 10, slowdown 5, finish 6 or
 * 7 and stopped 8. Each Update reads the countdown from GameManager's StartText, adds base speed,
 * boost and per-hurdle increments, moves the CharacterController and reports the time at
 * m_endMeter. The player drives it through boost taps and TapButtonText, hurdles call Jump, and
 * objects with BaseRunAI are held until GameManager reports STARTED.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class BaseRun : MonoBehaviour {
	Vector3 m_lastPosition = Vector3.zero;
	private Vector3 moveDirection = Vector3.zero;
	public float m_targetMoveSpeed = 5.0f;
	public float m_moveSpeed = 5.0f;
	public float m_jumpSpeed = 5.0f;

	List<GameObject> m_obstacles = new List<GameObject>();
	Vector3 m_start;

	bool m_isInAir = true;
	Animator animator;

	public Text m_text;
	public Text m_timeText;
	float m_time = 0;

	bool m_jump = false;

	public float m_incrementSpeedratio = 0.5f;

	float m_incrementSpeed = 0.0f;
	public float gravity = 9.8f;

	public TapButtonText m_buttonManager;

	int m_numHits = 0;

	public string m_name=string.Empty;

	public float m_finalMoveSpeed = 0.0f;

	

	public float m_boost = 0;

	bool m_booster = false;

	float m_timeStamp = 0;
	float m_boostTime = 0;

	public float m_targetBoost = 0.5f;

	public bool m_autoStart = false;
	bool m_stumble = false;

	public GameObject m_startButton;

	public int m_endMeter = 110;
	public int m_fulltrack = 120;

	bool m_timeReported = false;

	float m_timeOfLastFrame=-1;
	string m_jumpSequence = string.Empty;
	public int m_totalHurdle = 7;
	int m_hurdlesAtStart;
	// Use this for initialization
	void Awake () {
		m_start = transform.position;
		// Kept so Reset can restore the hurdle count after jumps have decremented it.
		m_hurdlesAtStart = m_totalHurdle;
		m_last = DateTime.Now;
		Reset ();
	}

	public void Reset()
	{
		if (animator == null) {
			animator = GetComponentInChildren<Animator> ();
		}
		transform.position = m_start;
		animator.SetInteger ("State", 0);
		m_time = 0;
		m_obstacles.Clear ();
		m_numHits = 0;
		m_boost = 0;
		m_booster = false;
		m_incrementSpeed = 0;
		m_stumble = false;
		m_jumpSequence = string.Empty;
		m_timeReported = false;
		m_totalHurdle = m_hurdlesAtStart;

		if( m_buttonManager!=null )
			m_buttonManager.DeactivateButtons ();

		if (m_startButton != null) {
			m_startButton.SetActive(true);
		}

		// Zero speed keeps the runner still until StartRace, a boost tap or the GO signal sets
		// m_moveSpeed.
		m_moveSpeed = 0;
	}

	Vector3 DragDelta()
	{
		

		// Returns the delta of the first touch that moved this frame, or zero when none did.
		for (int i = 0; i < Input.touchCount; i++) {
			if (Input.touches[i].phase.Equals(TouchPhase.Moved)) {
				return Input.touches[i].deltaPosition;
			}
		}
		return Vector3.zero;
	}

	void OnTriggerEnter(Collider other)
	{
		
		// Each obstacle object is counted once, however many times its trigger fires.
		if (other.gameObject.tag == "Obstacle" && !m_obstacles.Contains (other.gameObject)) {
			m_numHits++;
			m_obstacles.Add (other.gameObject);
		}
	}
	DateTime m_last;
	private float GetBoosterTime()
	{
		DateTime now = DateTime.Now;

		// Wall-clock seconds since the previous call, or since Awake on the first call.
		float diff = (float)(now - m_last).TotalSeconds;


		m_last = now;


		return diff;
	}

	public void JumpSequence(Text a_buttonText)
	{
        m_jumpSequence += a_buttonText.text;
        // Three taps form one attempt; exactly "abc" or "123" triggers a jump, and any other three
        // characters are discarded.
        if (m_jumpSequence.Length == 3)
        {
            if (m_jumpSequence.Equals("abc") || m_jumpSequence.Equals("123"))
                m_jump = true;
            m_jumpSequence = string.Empty;
        }
	}


	public void FirstBoostTap()
	{
		// The first call arms the booster; the next call turns the accumulated m_boostTime into
		// boost and starts the run.
		if (m_booster) {
			
			
			// m_boostTime grows by deltaTime each active Update; shorter waits give more: 0.25 s
			// with m_targetBoost 0.5 gives val 1.5 and m_boost 0.75, while a full second gives
			// zero.
			m_boostTime = Mathf.Clamp(m_boostTime,Time.deltaTime,1.0f);
			float val = m_boostTime*2.0f;
			val = 2-val;
			m_boost = m_targetBoost*(val);

			m_booster = false;
			if(m_moveSpeed == 0)
			{
				animator.SetInteger ("State", 4);
			}
			m_moveSpeed = m_targetMoveSpeed;
			m_boostTime = 0;
		}
		else
		{
			m_booster = true;
			m_timeStamp = Time.time;
		}
	}

	public void SecondBoostTap()
	{
		if (m_booster) {


			m_boostTime = Mathf.Clamp(m_boostTime,Time.deltaTime,1.0f);
			
			float val = m_boostTime*2.0f;
			val = 2-val;
			m_boost = m_targetBoost*(val);

			m_booster = false;
			if(m_moveSpeed == 0)
			{
				animator.SetInteger ("State", 4);
			}
			m_moveSpeed = m_targetMoveSpeed;
			m_boostTime = 0;
			// Unlike FirstBoostTap, this tap counts as a false start when the race has not
			// started.
			if(!GameManager.m_manager.STARTED)
			{
				GameManager.m_manager.FalseStart();
			}

		}
		else
		{
			m_booster = true;
			m_timeStamp = Time.time;
		}
	}

	/// <summary>
	/// Called by Hurdle on contact; the returned flag tells the hurdle whether the runner is still
	/// stumbling.
	/// </summary>
	public bool Jump()
	{
		m_jump = true;
		return m_stumble;
	}
	public void AvoidStumble()
	{
		m_stumble = false;
	}
	void AutoStart()
	{
		if (m_autoStart ) {
			StartRace();
		}
	}

	public void StartRace()
	{
		animator.SetInteger ("State", 4);
		m_moveSpeed = m_targetMoveSpeed;
		// Buttons come up only if the manager object is inactive and no time was reported; the
		// runner then stumbles at its next jump unless the tap pattern clears it.
		if (m_buttonManager != null && m_buttonManager.gameObject.activeSelf == false &&!m_timeReported)
		{
			m_buttonManager.ActivateButtons();
			m_stumble = true;
		}
		
	}

	protected void AnimSpeed()
	{
		if (m_boost > 0) {
			// Animation speeds up inversely to boost: m_targetBoost 0.5 with m_boost 0.75 gives 1
			// + 1/0.75, about 2.33.
			animator.speed = 1.0f + m_targetBoost*2/m_boost;
		}else
		{
			animator.speed = 1;
		}
	}
	// Update is called once per frame
	void Update () {
	
		CharacterController controller = GetComponent<CharacterController> ();

		// Past the full track length, or once stopped in state 8, the runner is held in place and
		// nothing else in Update runs.
		if(transform.position.z - m_start.z>=m_fulltrack || animator.GetInteger("State") ==8)
		{
			controller.Move(Vector3.zero);
			return;
		}

		int currentState = animator.GetInteger("State");
		if(GameManager.m_manager.m_text.STATE == StartText.INITIAL_STATE.ON_YOUR_MARK )
		{
			if( currentState!=4)
				animator.SetInteger("State",2);
		}

		if(GameManager.m_manager.m_text.STATE == StartText.INITIAL_STATE.GET_SET)
		{
			if(currentState!=4)
				animator.SetInteger("State",3);
		}

		if((GameManager.m_manager.m_text.STATE == StartText.INITIAL_STATE.GO))
		{
			if((GetComponent<BaseRunAI>()!=null || m_autoStart))

					if(animator.GetInteger("State") <4)
			{
				animator.SetInteger("State",4);
				if(m_autoStart)
				{
					m_moveSpeed = m_targetMoveSpeed;
				}
			}
		}

		// Any runner in state 4 before GameManager reports STARTED triggers a false start.
		if( !GameManager.m_manager.STARTED )
		{
			if( animator.GetInteger("State")==4)
			{ 
				GameManager.m_manager.FalseStart();
			}
		}



		if( GetComponent<BaseRunAI>()!=null)
			Debug.Log(m_name + " STate value"+animator.GetInteger("State"));

		if( GetComponent<BaseRunAI>()!=null && !GameManager.m_manager.STARTED)
			return;

		m_boostTime += Time.deltaTime;
	
		AnimSpeed ();
		float speed = (m_moveSpeed + m_boost + m_incrementSpeed );

		if (m_boost > 0.0f) {
			// Lerp with t of 1 returns 0, so a boost adds to speed for a single frame only.
			m_boost = Mathf.Lerp(m_boost,0,1);
		}

		// States 6 and 7 come from the finish report; speed eases toward zero by 1.2 times
		// deltaTime each frame, and the runner stops in state 8 below 1 unit per second or within
		// half a unit of the full track.
		if (currentState == 6 || currentState == 7) {
			m_finalMoveSpeed = Mathf.Lerp(m_finalMoveSpeed,0,(Time.deltaTime)*1.2f);
			speed = m_finalMoveSpeed;
			animator.speed = Mathf.Clamp01(speed);
			if(speed<1 || transform.position.z - m_start.z >= m_fulltrack-0.5f)
			{
				m_finalMoveSpeed = 0;
				speed = 0;
				animator.SetInteger("State",8);
				animator.speed = 1;
			}
		} 
		else {
			m_finalMoveSpeed = speed;
		}


		float moveJump = 0;
		// m_jump is consumed here; hurdles count down only during GO, a clear jump adds
		// m_incrementSpeedratio to speed until Reset, and a stumbling jump hides the tap buttons.
		if (m_jump) {
			m_jump = false;
			moveJump = m_jumpSpeed;
			if((GameManager.m_manager.m_text.STATE == StartText.INITIAL_STATE.GO))
				m_totalHurdle--;
			if(!m_stumble)
			{
				animator.SetInteger("State",9);
				m_incrementSpeed += m_incrementSpeedratio;
			}
			else
			{
				animator.SetInteger("State",10);
				if(m_buttonManager!=null)
				{
					m_buttonManager.DeactivateButtons();
				}
			}
		}



		if (controller.isGrounded) {
			// On landing, while hurdles remain, a player runner without BaseRunAI gets a fresh tap
			// pattern and is marked as stumbling until it is solved.
			if (m_isInAir)
			{
				if(m_totalHurdle>0)
				{
					if(m_buttonManager!=null && GetComponent<BaseRunAI>()==null)
					if((GameManager.m_manager.m_text.STATE == StartText.INITIAL_STATE.GO))
					{
						if(!m_timeReported)
						{
							m_buttonManager.ActivateButtons();
							m_stumble = true;
						}
					}
				}
				if(animator.GetInteger("State")==9||(animator.GetInteger("State")==10 && moveJump==0))
				animator.SetInteger("State",4);
					
			}

			m_isInAir = false;
			{
				// Direction and speed are set only on the ground, so in the air the last grounded
				// velocity carries on while gravity builds up in y.
				moveDirection = new Vector3(0, 0, 1);

				moveDirection = transform.TransformDirection(moveDirection);

				moveDirection *= speed;

				moveDirection.y = moveJump;

			}
			if( speed ==0 && moveJump==0)
			{
				animator.SetBool("Idling",true);
			}
			else
			{
				animator.SetBool("Idling",false);
			}

		} else {
			if( !m_isInAir && m_buttonManager!=null)
			{
				if(m_jump)
					m_buttonManager.DeactivateButtons();
			}
			m_isInAir = true;

		}
		

		moveDirection.y -= gravity * Time.deltaTime;

		if( GetComponent<BaseRunAI>()!=null)
			Debug.Log("Move Direction "+moveDirection);
		controller.Move(moveDirection * Time.deltaTime);



		if(currentState == 6 || currentState == 7)
			return;

		// Seven units before m_endMeter running becomes state 5; at m_endMeter the time is
		// reported and a non-negative report id n gives state n + 6, so ids 0 and 1 enter the
		// slowdown branch.
		if( (transform.position.z - m_start.z) >= m_endMeter-7 && animator.GetInteger("State")==4 )
		{
			animator.SetInteger("State",5);
		}
		if(transform.position.z - m_start.z >= m_endMeter && animator.GetInteger("State")== 5)
		{
			Debug.Log(m_name+" Animator State "+animator.GetInteger("State"));
			int reportId = GameManager.m_manager.ReportTime(GetComponent<BaseRunAI>(),m_name,m_time);

			if(m_buttonManager!=null)
			{
				m_buttonManager.DeactivateButtons();
			}
			m_timeReported = true;
			if(reportId >=0)
				animator.SetInteger("State",reportId+6);
		}

		if (m_text != null) {
			m_text.text = "Distance  : "+ (int)transform.position.z;
		}

		if(GameManager.m_manager.STARTED)
			m_time += Time.deltaTime;


		if (m_timeText != null) {
			m_timeText.text = ConvertTime(m_time);
		}
	}
	/// <summary>
	/// Builds four fields from seconds: 75.25 gives mins 1, secs (int)(15.25/60) = 0, seconds 15
	/// and mSec 250, so "1:00:15:250".
	/// </summary>
	public static string ConvertTime (float a_time)
	{
		int mins = (int)(a_time/60);
		int secs = (int)((a_time - mins*60)/60);
		int seconds = (int)((a_time - mins * 60)-(secs*60));
		int mSec = (int)((a_time-Mathf.Floor(a_time))*1000);
		string t_secsStr = string.Empty;
		if(secs>=10)
		{
			t_secsStr = secs.ToString();
		}
		else
		{
			t_secsStr = "0"+secs.ToString();
		}
		
		string t_secondsStr = string.Empty;
		
		if(seconds>=10)
		{
			t_secondsStr = seconds.ToString();
		}
		else
		{
			t_secondsStr = "0"+seconds.ToString();
		}
		
		string msec=string.Empty;
		
		if(mSec>=100)
		{
			msec = ""+mSec;
		}
		else if(mSec>=10)
		{
			msec = "0"+mSec;
		}
		else
		{
			msec = "00"+mSec;
		}
		return mins.ToString()+":"+t_secsStr+":"+t_secondsStr+":"+msec;
	}

	public bool STUMBLE
	{
		get{return m_stumble;}
	}
}
