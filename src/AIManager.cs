/*
 * Hands out opponent ids as a shuffled permutation of 0 to 3 and looks up tuning data by id;
 * Shuffle restarts the sequence, so each GenerateId call after it returns a different id.
 */
using UnityEngine;
using System.Collections.Generic;
public class AIManager : MonoBehaviour {

	public BaseAIDATA[] m_aiDatas; 
	int[] m_ids;
	// Use this for initialization
	void Awake () {
		m_ids = new int[4];
		for(int i=0;i<m_ids.Length;i++)
		{
			m_ids[i]=i;
		}
		Shuffle ();
	}
	List<int> m_currentIds = new List<int>();

	public void Shuffle()
	{
		m_registeredId = 0;
		for (int i=0;i<m_ids.Length;i++)
		{
			int temp = m_ids[i];
			// Fisher–Yates step: j is drawn from i up to the last index, so every ordering of the
			// four ids can come out.
			int j = Random.Range(i,m_ids.Length);
			m_ids[i] = m_ids[j];
			m_ids[j] = temp;
		}
	}

	public BaseAIDATA GetAIData(int a_id)
	{
		return m_aiDatas[a_id];
	}
	int m_registeredId = 0;
	public int GenerateId()
	{
		m_registeredId++;
		return m_ids[m_registeredId-1];
	}
	// Update is called once per frame
	void Update () {
	
	}
}
