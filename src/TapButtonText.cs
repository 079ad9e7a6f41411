/*
 * Shows three tap buttons labelled A, B, C or 1, 2, 3 in a shuffled layout and checks that the
 * player taps them in order; three correct taps clear the player's stumble through AvoidStumble,
 * while a wrong tap plays the fail sound and hides the buttons. BaseRun shows and hides them
 * around jumps.
 */
using UnityEngine;
using UnityEngine.UI;
public class TapButtonText : MonoBehaviour {

	public Button[] m_buttons;
	public BaseRun m_player;

	string m_output = string.Empty;

	public AudioSource m_failSource;
	public AudioSource m_correctSource;
	// Use this for initialization
	void Start () {
		ActivateButtons ();
	}
	string[] GetButtonText(int a_char)
	{
		string[] output = new string[3];
		if(a_char==1)
		{
			output [0] = "A";
			output [1] = "B";
			output [2] = "C";
		}
		else
		{
			output [0] = "1";
			output [1] = "2";
			output [2] = "3";
		}
		
		
		// Integer Range gives 0 to 18, so each adjacent swap happens when the roll is even, 10
		// times in 19.
		int intRand =Random.Range(0,19);
		if( intRand%2==0)
		{
			string t_temp = output[1];
			output[1] = output[0];
			output[0] = t_temp;
		}
		intRand =Random.Range(0,19);
		if( intRand%2==0)
		{
			string t_temp = output[2];
			output[2] = output[1];
			output[1] = t_temp;
		}
		
		return output;
	}

	public void ActivateButtons()
	{
		// Does nothing while the buttons are already showing or before the countdown reaches GO;
		// m_buttons needs at least three entries, each with a Text as its first child.
		if (m_buttons [0].gameObject.activeSelf)
			return;
		if(GameManager.m_manager.m_text.STATE!= StartText.INITIAL_STATE.GO)
		{
			return;
		}
		int val =Random.Range(0,19);
		string[] buttonVal = GetButtonText (val%2);
		for (int i=0;i<3;i++)
		{

			m_buttons[i].gameObject.SetActive(true);
			m_buttons[i].gameObject.transform.GetChild(0).gameObject.GetComponent<Text>().text = buttonVal[i];
		}
	}

	public void DeactivateButtons()
	{
		m_output = string.Empty;
		for (int i=0;i<3;i++)
		{
			m_buttons[i].gameObject.SetActive(false);
		}
	}

	public void TestPattern()
	{
		char[] chars = m_output.ToCharArray();

		// Succeeds on the ordered sequence in the last three taps, mixing letters and digits
		// included, e.g. A, 2, C.
		if(chars.Length >=3)
		{
			if(chars[chars.Length-1]=='3' || chars[chars.Length-1]=='C')
			{
				if(chars[chars.Length-2]=='2' || chars[chars.Length-2] =='B')
				{
					if(chars[chars.Length-3]=='1' || chars[chars.Length-3]=='A')
					{
						m_player.AvoidStumble();
						m_output = string.Empty;
						for (int i=0;i<3;i++)
						{
							m_buttons[i].gameObject.SetActive(false);
						}
					}
				}
			}
		}
	}
	public void OnTap(Text a_buttonText)
	{
		m_output += a_buttonText.text;

		// The nth tap must be the nth symbol of either set; a mismatch clears the input through
		// DeactivateButtons.
		if((m_output.Length == 1 && (!a_buttonText.text.Equals("A") && !a_buttonText.text.Equals("1")))||
		   (m_output.Length ==2 && (!a_buttonText.text.Equals("B") && !a_buttonText.text.Equals("2"))) ||
		   (m_output.Length == 3 && (!a_buttonText.text.Equals("C") && !a_buttonText.text.Equals("3"))))
		{
			m_failSource.Play();
			DeactivateButtons();
		}
		else
		{
			m_correctSource.Play();
		}
		TestPattern ();


	}
	// Update is called once per frame
	void Update () {
	
	}
}
