/*
 * When shown, fills each row from GameManager's time list, stopping at the shortest of the list
 * and the two text arrays; entries without an AI component are labelled "You".
 */
using UnityEngine;
using UnityEngine.UI;

public class Result : MonoBehaviour {

	public Text[] m_names;
	public Text[] m_times;

	// Use this for initialization
	void Start () {
	
	}
	void OnEnable()
	{
		for(int i=0;i<GameManager.m_manager.m_timeList.Count && ( i<m_names.Length && i<m_times.Length );i++)
		{
			if(GameManager.m_manager.m_timeList[i].m_ai!=null )
			{
				
				m_names[i].text = GameManager.m_manager.m_timeList[i].m_name;
			}
			else 
				m_names[i].text = "You";
				

			m_times[i].text = GameManager.m_manager.m_timeList[i].m_time;
		}
	}
	// Update is called once per frame
	void Update () {
	
	}
}
