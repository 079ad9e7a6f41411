/*
 * Keeps the camera at a fixed offset from m_racer; it aims at the racer once in Start, and
 * LateUpdate then moves it after the runners' Update without turning it.
 */
using UnityEngine;

public class RunCamera : MonoBehaviour {
	public GameObject m_racer;
	public Vector3 m_distance;
	Vector3 m_lookAt;
	// Use this for initialization
	void Start () {
		transform.position = m_racer.transform.position - m_distance;
		m_lookAt = m_racer.transform.position - transform.position;
		m_lookAt.Normalize ();
		transform.LookAt (m_lookAt+transform.position);
	}

	void LateUpdate()
	{
		transform.position = m_racer.transform.position-m_distance;
	}

}
