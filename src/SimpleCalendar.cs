/*
 * Draws a month as a grid of 42 day buttons (six rows of seven), starting on the Sunday on or
 * before the 1st, with year and month labels. FirstInit runs once to collect and size the seven
 * header texts "Text0".."Text6" and the body buttons "Button0".."Button41". Init stores the date
 * to highlight and resets the month offset. The previous and next month buttons move m_PlusMonth
 * and redraw from m_InitDate plus that many months. SetMonth places and colours each cell and
 * passes its date to SimpleCalendarButton.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SimpleCalendar : MonoBehaviour {
	public GameObject	m_Header;
	public GameObject	m_Body;

	public GameObject	m_TextYear;
	public GameObject	m_TextMonth;

	/// <summary>
	/// Cell size in UI units: columns step by 80 and rows by 50.
	/// </summary>
	private int m_ButtonXL = 80;
	private int m_ButtonYL = 50;
	
	/// <summary>
	/// Month offset from m_InitDate used by the navigation buttons. Init sets it back to 0.
	/// </summary>
	int	m_PlusMonth = 0;

	bool m_bFirstInited;

	// 버튼 하이라이팅을 위한 정보
	System.DateTime m_InitDate = System.DateTime.Now;

	List<GameObject> m_ListHeader = new List<GameObject>();
	List<GameObject> m_ListBody = new List<GameObject>();

	Color	m_ColorButtonSameMonth =		new Color( 0.2f , 0.2f , 0.2f );
	Color	m_ColorButtonAnotherMonth =		new Color( 0.1f , 0.1f , 0.1f );

	Color	m_ColorSelectedDay =			new Color( 0.3f , 0.3f , 0.3f );
	Color	m_ColorSelectedDayText =		new Color( 1.0f , 1.0f , 0.0f );

	void Start () {
	}

	void FirstInit() {
		if(m_bFirstInited) {
			return;
		}

		m_bFirstInited =	true;

		float	_iX = 0;
		// Header cell i is placed at x = i*80. For example, "Text3" sits at x 240.
		for(int _i = 0; _i < 7; _i++) {
			Transform _tf = m_Header.transform.FindChild("Text" + _i);
			_tf.GetComponent<RectTransform>().anchoredPosition = new Vector2(_iX , 0);
			m_ListHeader.Add(_tf.gameObject);

			_tf.GetComponent<RectTransform>().sizeDelta = new Vector2(m_ButtonXL , m_ButtonYL);

			_iX += m_ButtonXL;
		}

		for(int _i = 0; _i < 42; _i++) {
			Transform _tf = m_Body.transform.FindChild("Button" + _i);

			_tf.GetComponent<RectTransform>().sizeDelta = new Vector2(m_ButtonXL , m_ButtonYL);

			m_ListBody.Add(_tf.gameObject);
		}
	}

	public void Init(System.DateTime dt) {
		// FirstInit fills m_ListBody, which SetMonth indexes. Init must therefore run before
		// either navigation button is used.
		if(!m_bFirstInited) {
			FirstInit();
		}

		m_PlusMonth = 0;

		// 버튼 하이라이팅을 위한 정보
		m_InitDate =	dt;

		ResetCalendar(dt);
	}

	void SetMonth(System.DateTime dt) {
		// 일단 보여지는 년월 처리
		int		_y = dt.Year;
		int		_m = dt.Month;

		m_TextYear.GetComponent<Text>().text =	_y + "년";
		m_TextMonth.GetComponent<Text>().text =	_m + "월";

		// 해당 월의 1일의 무슨 요일인지 판단
		int	_iAddDay = 0;
		if(dt.DayOfWeek == System.DayOfWeek.Monday) {
			_iAddDay = 1;
		}
		if(dt.DayOfWeek == System.DayOfWeek.Tuesday) {
			_iAddDay = 2;
		}
		if(dt.DayOfWeek == System.DayOfWeek.Wednesday) {
			_iAddDay = 3;
		}
		if(dt.DayOfWeek == System.DayOfWeek.Thursday) {
			_iAddDay = 4;
		}
		if(dt.DayOfWeek == System.DayOfWeek.Friday) {
			_iAddDay = 5;
		}
		if(dt.DayOfWeek == System.DayOfWeek.Saturday) {
			_iAddDay = 6;
		}

		// 그 요일만큼 - 해서 일단 거슬러 올라간 다음....
		for(int _i = 0; _i < _iAddDay; _i++) {
			dt = dt.AddDays(-1);
		}

		// 거슬러 올라간 날짜부터 + 시켜 나가며 출력
		float	_ix = 0;
		float	_iY = 0;

		_ix =	0;
		_iY =	0;

		// Cell i ends up at x = (i%7)*80 and y = -(i/7)*50. For example, i = 9 gives x 160 and y
		// -50.
		for(int _i = 0; _i < 42; _i++) {
			Transform _tf =	m_ListBody[_i].transform;
			_tf.GetComponent<RectTransform>().anchoredPosition = new Vector2(_ix , -_iY);

			bool _bSameMonth = true;
			// Days are compared with the month of the 1st, so the leading and trailing days of the
			// neighbouring months get the dim colours.
			if(_m != dt.Month) {
				_bSameMonth = false;
			}
			

			if(_bSameMonth) {
				_tf.GetComponent<Image>().color = m_ColorButtonSameMonth;
				_tf.GetChild(0).GetComponent<Text>().color = Color.white;
			} else {
				_tf.GetComponent<Image>().color = m_ColorButtonAnotherMonth;
				_tf.GetChild(0).GetComponent<Text>().color = Color.gray;
			}

			// The highlight is applied after the month colouring and overrides it. Only the year,
			// month and day are compared.
			if(dt.Year == m_InitDate.Year && dt.Month == m_InitDate.Month && dt.Day == m_InitDate.Day) {
				_tf.GetComponent<Image>().color =			m_ColorSelectedDay;
				_tf.GetChild(0).GetComponent<Text>().color =	m_ColorSelectedDayText;
			}


			_tf.GetComponent<RectTransform>().sizeDelta = new Vector2(m_ButtonXL , m_ButtonYL);

			_ix += m_ButtonXL;
			if(_i % 7 == 6) {
				_ix = 0;
				_iY += m_ButtonYL;
			}

			_tf.GetComponent<SimpleCalendarButton>().Init(dt.Year , dt.Month , dt.Day);

			dt = dt.AddDays(1);
		}
	}

	public void OnButtonPreMonth() {
		m_PlusMonth--;
		// The offset is counted from m_InitDate, not from the month on screen. ResetCalendar moves
		// the result to the 1st, so AddMonths clamping the day (Jan 31 + 1 gives Feb 28 or 29) has
		// no effect on the grid.
		System.DateTime		_dtNow = m_InitDate.AddMonths(m_PlusMonth);
		ResetCalendar(_dtNow);
	}

	public void OnButtonNextMonth() {
		m_PlusMonth++;
		System.DateTime		_dtNow = m_InitDate.AddMonths(m_PlusMonth);
		ResetCalendar(_dtNow);
	}

	void ResetCalendar(System.DateTime	dt) {
		// 해당 월의 1일을 셋팅해 노코
		dt = new System.DateTime(dt.Year , dt.Month , 1 , 0 , 0 , 0);

		// 1일부터 시작
		SetMonth(dt);
	}

	void Update () {
	}
}
