/*
 * After Init, plays GamePlay's order notification sound once as each of six countdowns expires: at
 * about 0.1, 5, 10, 70, 75 and 80 seconds of active frame time. Before Init every timer is zero,
 * so nothing plays.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelOrderPopup : MonoBehaviour
{
	float m_T1;
	float m_T2;
	float m_T3;
	float m_T4;
	float m_T5;
	float m_T6;

	// Use this for initialization
	void Start()
	{}
	
	public void Init()
	{
		m_T1 = 0.1f;
		m_T2 = 5f;
		m_T3 = 10f;
		m_T4 = 70f;
		m_T5 = 75f;
		m_T6 = 80f;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// A timer is skipped once it reaches zero or below, so it fires exactly once; calling Init
		// again rearms all six.
		if( m_T1 > 0f )
		{
			m_T1 -= Time.deltaTime;
			if( m_T1 <= 0f )
			{
				Camera.main.GetComponent< GamePlay >().PlayOrderPopupNotifyWav();
			}
		}
		
		if( m_T2 > 0f )
		{
			m_T2 -= Time.deltaTime;
			if( m_T2 <= 0f )
			{
				Camera.main.GetComponent< GamePlay >().PlayOrderPopupNotifyWav();
			}
		}
		
		if( m_T3 > 0f )
		{
			m_T3 -= Time.deltaTime;
			if( m_T3 <= 0f )
			{
				Camera.main.GetComponent< GamePlay >().PlayOrderPopupNotifyWav();
			}
		}
		
		if( m_T4 > 0f )
		{
			m_T4 -= Time.deltaTime;
			if( m_T4 <= 0f )
			{
				Camera.main.GetComponent< GamePlay >().PlayOrderPopupNotifyWav();
			}
		}
		
		if( m_T5 > 0f )
		{
			m_T5 -= Time.deltaTime;
			if( m_T5 <= 0f )
			{
				Camera.main.GetComponent< GamePlay >().PlayOrderPopupNotifyWav();
			}
		}
		
		if( m_T6 > 0f )
		{
			m_T6 -= Time.deltaTime;
			if( m_T6 <= 0f )
			{
				Camera.main.GetComponent< GamePlay >().PlayOrderPopupNotifyWav();
			}
		}
	}
}
