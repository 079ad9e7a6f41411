/*
 * Gives the runner on the same object an opponent id from AIManager and copies that id's tuning
 * onto its BaseRun, with base speed scaled by a random 1.00 to 1.09.
 */
using UnityEngine;

public class BaseRunAI : MonoBehaviour {

	public float m_jumpZ;

	public AIManager m_manager;
	public int m_id;
	bool m_boosted = false;
	// Use this for initialization
	void Start () {
		Reset ();
	}

	public void Reset()
	{
		m_id = m_manager.GenerateId ();
		m_boosted = false;
		BaseAIDATA data = m_manager.GetAIData (m_id);
		BaseRun move = GetComponent<BaseRun> ();
		// Must run before the assignments below, because BaseRun.Reset zeroes m_moveSpeed.
		move.Reset ();
		float val = Random.Range (0, 10);

		val /= 100;
		val ++;
		move.m_jumpSpeed = data.m_jump;
		move.m_moveSpeed = data.m_baseSpeed *val;
		move.m_incrementSpeedratio = data.m_incrementRatio;
		move.m_targetBoost = data.m_targetBooster;
	}
	
	// Update is called once per frame
	void Update () {
				
	}
}
