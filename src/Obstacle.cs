using UnityEngine;

public class Obstacle : MonoBehaviour {

	Vector3 m_localPos;
	// Use this for initialization
	void Start () {
		m_localPos = transform.localPosition;
	}

	/// <summary>
	/// Restores the local position captured in Start and the upright rotation.
	/// </summary>
	public void Reset()
	{
		transform.localPosition = m_localPos;
		transform.eulerAngles = new Vector3(0,0,0);
	}

	/// <summary>
	/// Any trigger lays the obstacle flat and drops it to y = -0.08.
	/// </summary>
	void OnTriggerEnter(Collider other)
	{
		transform.eulerAngles = new Vector3(90,0,0);
		Vector3 pos = transform.localPosition;
		pos.y = -0.08f;
		transform.localPosition = pos;
	}
	// Update is called once per frame
	void Update () {
	
	}
}
