/*
 * Keeps the date of one calendar cell and shows its day number. On click, it passes that date at
 * midnight to HideCalendar on the GamePlay component of the main camera.
 */
using UnityEngine;
using UnityEngine.UI;

public class SimpleCalendarButton : MonoBehaviour {
	int			m_Year;
	int			m_Month;
	int			m_Day;

	void Start () {
	}

	public void Init(int y , int m , int d) {
		m_Year =	y;
		m_Month =	m;
		m_Day =		d;

		transform.GetChild(0).GetComponent<Text>().text =	d + "";
	}

	public void OnButtonClick() {
		System.DateTime	dt = new System.DateTime(m_Year , m_Month , m_Day , 0 , 0 , 0);
		Camera.main.GetComponent<GamePlay>().HideCalendar(dt);
	}
}
