/*
 * Animates a label with the same message padded by one to five spaces on each side, cycling every
 * six frames; the count-0 frame leaves the text unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelLock : MonoBehaviour
{
	public Text m_TextMsg;

	int m_N = 0;

	// Use this for initialization
	void Start()
	{}
	
	// Update is called once per frame
	void Update ()
	{
		if( m_N == 1 )
			m_TextMsg.text = "< 잠시만 기다려주세요 >";
		if( m_N == 2 )
			m_TextMsg.text = "<  잠시만 기다려주세요  >";
		if( m_N == 3 )
			m_TextMsg.text = "<   잠시만 기다려주세요   >";
		if( m_N == 4 )
			m_TextMsg.text = "<    잠시만 기다려주세요    >";
		if( m_N == 5 )
			m_TextMsg.text = "<     잠시만 기다려주세요     >";

		m_N++;
		if( m_N > 5 )
		{
			m_N = 0;
		}
	}
}
