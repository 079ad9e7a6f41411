/*
 * Makes runners jump on entering its trigger and, during GO, lays itself flat at 90 degrees on x
 * with its collider off when the entering runner was stumbling.
 */
using UnityEngine;

public class Hurdle : MonoBehaviour {

	bool m_stumble = false;
	// Use this for initialization
	void Start () {
	
	}
	void OnTriggerEnter(Collider other)
	{
		BaseRun move = other.gameObject.GetComponent<BaseRun>();
		if(move!=null)
		{
			// Holds the stumble flag of the latest runner to enter, shared by every runner that
			// passes this hurdle.
			m_stumble = move.Jump();
		}
	}

	void OnTriggerExit(Collider other)
	{
		if(GameManager.m_manager.m_text.STATE!= StartText.INITIAL_STATE.GO)
			return;
		BaseRun move = other.gameObject.GetComponent<BaseRun>();
		if(move!=null && m_stumble)
		{
			GetComponent<BoxCollider>().enabled = false;
			Quaternion val = Quaternion.identity;
			val.eulerAngles = new Vector3(90,0,0);
			transform.rotation = val;
		}
	}

}
