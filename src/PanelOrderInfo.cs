/*
 * Drives the order list screen. It has four tab panels with matching tab buttons, a shop dropdown
 * and two date buttons. ShowPanel activates one tab and disables that tab's button; Start opens
 * the order tab. The dropdown writes the shop filter into GamePlay.m_Shop_sp_idx, and the date
 * buttons open GamePlay's calendar with index 0 or 1. Search checks the GamePlay.m_Date1 to
 * m_Date2 range before asking GamePlay to fetch the list.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PanelOrderInfo : MonoBehaviour
{
	public GameObject m_PanelOrder;
	public GameObject m_PanelOrderComplete;
	public GameObject m_PanelOrderCancel;
	public GameObject m_PanelDeliveryComplete;
	
	public GameObject m_DropdownShop;
	public GameObject m_ButtonDate1;
	public GameObject m_ButtonDate2;
	
	public GameObject m_ButtonOrder;
	public GameObject m_ButtonOrderComplete;
	public GameObject m_ButtonOrderCancel;
	public GameObject m_ButtonDeliveryComplete;

	// Use this for initialization
	void Start()
	{
		OnButtonOrder();
	}
	
	/// <summary>
	/// Returns true when m_Date2 is later than m_Date1 plus nine days, including time of day. For
	/// example, day 1 to day 10 at the same hour passes, while day 1 to day 11 is rejected.
	/// </summary>
	private bool CheckSearchDateLimit()
	{
		int limitDay = 9;
		DateTime tempDate = GamePlay.m_Date1;
		
		for( int i=0; i<limitDay; i++ )
		{
			tempDate = tempDate.AddDays(1);
		}
		
		if( GamePlay.m_Date2 > tempDate )
		{
			return true;
		}
		
		return false;
	}
	
	public void OnButtonSearch()
	{
		// A range that is too long shows a message box and skips the fetch entirely.
		if( CheckSearchDateLimit() == true )
		{
			Camera.main.GetComponent< GamePlay >().ShowMsgBox( "검색가능 기간은 10일 이내입니다." );
			return;
		}
		
		Camera.main.GetComponent< GamePlay >().GetPhpOrderList(false);
	}
	
	public void SetSearchDate1( string str )
	{
		// The date text lives in the button's first child Text, and the getters read it back from
		// there.
		m_ButtonDate1.transform.GetChild(0).GetComponent<Text>().text = str;
	}
	
	public string GetSearchDate1()
	{
		return m_ButtonDate1.transform.GetChild(0).GetComponent<Text>().text;
	}
	
	public void SetSearchDate2( string str )
	{
		m_ButtonDate2.transform.GetChild(0).GetComponent<Text>().text = str;
	}
	
	public string GetSearchDate2()
	{
		return m_ButtonDate2.transform.GetChild(0).GetComponent<Text>().text;
	}
	
	/// <summary>
	/// Index 0 clears the shop filter. Index k &gt; 0 selects m_CShopList[k-1]. An index past the
	/// end of the list leaves the filter empty.
	/// </summary>
	public void OnChangedShopDropdown()
	{
		GamePlay.m_Shop_sp_idx = string.Empty;
	
		int value = m_DropdownShop.GetComponent< Dropdown >().value;
		if( value > 0 )
		{
			value--;
			
			if( value < GamePlay.m_CShopList.Count )
			{
				GamePlay.m_Shop_sp_idx = GamePlay.m_CShopList[ value ].sp_idx;
			}
		}
	}
	
	public void OnButtonDate1()
	{
		Camera.main.GetComponent< GamePlay >().ShowCalendar( 0 );
	}
	
	public void OnButtonDate2()
	{
		Camera.main.GetComponent< GamePlay >().ShowCalendar( 1 );
	}

	public void OnButtonOrder()
	{
		ShowPanel( m_PanelOrder );
	}
	
	public void OnButtonOrderComplete()
	{
		ShowPanel( m_PanelOrderComplete );
	}
	
	public void OnButtonOrderCancel()
	{
		ShowPanel( m_PanelOrderCancel );
	}
	
	public void OnButtonDeliveryComplete()
	{
		ShowPanel( m_PanelDeliveryComplete );
	}
	
	/// <summary>
	/// When bHideDetail is true, the order detail is hidden first. Each of the four panels is
	/// checked on its own: the match is activated and its tab button made non-interactable, and
	/// every other panel is deactivated with its button re-enabled. A panel outside the four hides
	/// all of them.
	/// </summary>
	public void ShowPanel( GameObject panel, bool bHideDetail = true )
	{
		if( bHideDetail == true )
		{
			Camera.main.GetComponent< GamePlay >().ShowOrderDetail( false );
		}
		
		if( panel == m_PanelOrder )
		{
			panel.SetActive( true );
			m_ButtonOrder.GetComponent< Button >().interactable = false;
		}
		else
		{
			m_PanelOrder.SetActive( false );
			m_ButtonOrder.GetComponent< Button >().interactable = true;
		}
		
		if( panel == m_PanelOrderComplete )
		{
			panel.SetActive( true );
			m_ButtonOrderComplete.GetComponent< Button >().interactable = false;
		}
		else
		{
			m_PanelOrderComplete.SetActive( false );
			m_ButtonOrderComplete.GetComponent< Button >().interactable = true;
		}
		
		if( panel == m_PanelOrderCancel )
		{
			panel.SetActive( true );
			m_ButtonOrderCancel.GetComponent< Button >().interactable = false;
		}
		else
		{
			m_PanelOrderCancel.SetActive( false );
			m_ButtonOrderCancel.GetComponent< Button >().interactable = true;
		}
		
		if( panel == m_PanelDeliveryComplete )
		{
			panel.SetActive( true );
			m_ButtonDeliveryComplete.GetComponent< Button >().interactable = false;
		}
		else
		{
			m_PanelDeliveryComplete.SetActive( false );
			m_ButtonDeliveryComplete.GetComponent< Button >().interactable = true;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{}
}
