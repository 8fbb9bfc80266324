/*
 * Shows the order held in GamePlay.m_SelectedOrderView. ResetValue fills every label, sums the
 * discount fields into a signed total and a breakdown line, and chooses which action buttons
 * appear from the order status. When no order is selected, it clears the labels and hides the
 * buttons. Update counts down a 120-second timer while none of GamePlay's order popup, input or
 * reject panels is open. When the timer runs out, it returns the list screen to its order tab
 * through PanelOrderInfo.OnButtonOrder. Init only calls ResetValue, so each refresh restarts the
 * timer.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelOrderDetail : MonoBehaviour
{
	public GameObject m_TextTitle;
	public GameObject m_TextAddressTitle;
	public GameObject m_TextDate;
	public GameObject m_TextMethod;
	public GameObject m_TextOrderPrice;
	public GameObject m_TextSalePrice;
	public GameObject m_TextSalePrice2;
	public GameObject m_TextDeliveryPrice;
	public GameObject m_TextPrice;
	public GameObject m_TextHp;
	public GameObject m_TextAddress;
	public GameObject m_TextRequest;
	public GameObject m_TextStatus;
	public GameObject m_TextRegDate;
	
	public GameObject m_ButtonPrint;
	public GameObject m_ButtonOrderInput;
	public GameObject m_ButtonOrderReject;

	/// <summary>
	/// Seconds left before the automatic return to the order tab; the count pauses while one of the
	/// three popups is active.
	/// </summary>
	float m_CheckTime = 120f;

	// Use this for initialization
	void Start()
	{}

	public void Init()
	{
		ResetValue();
	}

	/// <summary>
	/// Codes "1" and "2" share one label, and "3" to "5" each have their own; any other value,
	/// including null, gives an empty string.
	/// </summary>
	public static string GetStatusText( string status )
	{
		string text = string.Empty;
		if( status == "1" || status == "2" )
		{
			text = "주문신청";
		}
		
		if( status == "3" )
		{
			text = "접수완료";
		}
		if( status == "4" )
		{
			text = "배달완료";
		}
		if( status == "5" )
		{
			text = "주문취소";
		}
		
		
		return text;
	}
	
	public void ResetValue()
	{
		m_CheckTime = 120f;
		
		if( GamePlay.m_SelectedOrderView != null )
		{	
			m_TextTitle.GetComponent< Text >().text = GamePlay.m_SelectedOrderView.od_title;
			m_TextAddressTitle.GetComponent< Text >().text = GamePlay.m_SelectedOrderView.od_addr1 + " " + GamePlay.m_SelectedOrderView.od_addr2;
			m_TextDate.GetComponent< Text >().text = GamePlay.m_SelectedOrderView.od_regdate;
			
			string text = string.Empty;
			// Payment codes "1" to "6" each map to one label; an unknown code leaves the method
			// label empty.
			if( GamePlay.m_SelectedOrderView.od_pay_type == "1" )
			{
				text = "즉시결제(카드)";
			}
			
			if( GamePlay.m_SelectedOrderView.od_pay_type == "2" )
			{
				text = "즉시결제(핸드폰)";
			}
			
			if( GamePlay.m_SelectedOrderView.od_pay_type == "3" )
			{
				text = "미팅결제(카드)";
			}
			
			if( GamePlay.m_SelectedOrderView.od_pay_type == "4" )
			{
				text = "미팅결제(현금)";
			}
			
			if( GamePlay.m_SelectedOrderView.od_pay_type == "5" )
			{
				text = "한끼줍쇼";
			}
			
			if( GamePlay.m_SelectedOrderView.od_pay_type == "6" )
			{
				text = "스탬프 무료결제";
			}
			
			m_TextMethod.GetComponent< Text >().text = text;
			
			GamePlay.SetPrice( m_TextOrderPrice, GamePlay.m_SelectedOrderView.od_amount );
			
			// The five discount amounts are summed and then negated so the sale price shows as a
			// deduction. For example, time 1000 plus coupon 2000 displays as -3000.
			int discount_amount = 0;
			
			discount_amount += GamePlay.GetIntValue( GamePlay.m_SelectedOrderView.od_time_amount );
			discount_amount += GamePlay.GetIntValue( GamePlay.m_SelectedOrderView.od_coupon_amount );
			discount_amount += GamePlay.GetIntValue( GamePlay.m_SelectedOrderView.od_point_amount );
			discount_amount += GamePlay.GetIntValue( GamePlay.m_SelectedOrderView.od_okcash_amount );
			discount_amount += GamePlay.GetIntValue( GamePlay.m_SelectedOrderView.od_stemp_amount );
			
			discount_amount = -discount_amount;
			GamePlay.SetPrice( m_TextSalePrice, discount_amount );
			
			// The breakdown lists only components whose amount is nonzero, each as its label plus
			// the negated price; every entry after the time discount starts with three spaces.
			text = string.Empty;
			
			int value = GamePlay.GetIntValue( GamePlay.m_SelectedOrderView.od_time_amount );
			if( value != 0 )
			{
				text = text + "타임할인 " + GamePlay.GetPrice( -value );
			}
			
			value = GamePlay.GetIntValue( GamePlay.m_SelectedOrderView.od_coupon_amount );
			if( value != 0 )
			{
				text = text + "   쿠폰할인 " + GamePlay.GetPrice( -value );
			}
			
			value = GamePlay.GetIntValue( GamePlay.m_SelectedOrderView.od_point_amount );
			if( value != 0 )
			{
				text = text + "   포인트사용 " + GamePlay.GetPrice( -value );
			}
			
			value = GamePlay.GetIntValue( GamePlay.m_SelectedOrderView.od_stemp_amount );
			if( value != 0 )
			{
				text = text + "   스탬프사용 " + GamePlay.GetPrice( -value );
			}
			
			m_TextSalePrice2.GetComponent< Text >().text = text;
			
			GamePlay.SetPrice( m_TextDeliveryPrice, GamePlay.m_SelectedOrderView.od_delivery_amount );
			GamePlay.SetPrice( m_TextPrice, GamePlay.m_SelectedOrderView.od_total_amount );
			
			m_TextHp.GetComponent< Text >().text = GamePlay.m_SelectedOrderView.od_hp;
			m_TextAddress.GetComponent< Text >().text = GamePlay.m_SelectedOrderView.od_addr1 + " " + GamePlay.m_SelectedOrderView.od_addr2;
			m_TextRequest.GetComponent< Text >().text = GamePlay.m_SelectedOrderView.od_msg;
			
			
			m_TextStatus.GetComponent< Text >().text = GetStatusText( GamePlay.m_SelectedOrderView.od_status );
			
			// The paid-date field shows od_paydate only for payment codes 1 and 2; other codes
			// show "---".
			text = "---";
			if( GamePlay.m_SelectedOrderView.od_pay_type == "1" || GamePlay.m_SelectedOrderView.od_pay_type == "2" )
			{
				text = GamePlay.m_SelectedOrderView.od_paydate;
			}
			m_TextRegDate.GetComponent< Text >().text = text;
			
			// Print is always offered for a selected order. Status 1 or 2 shows accept and reject
			// side by side at x 245 and 380. Status 3 shows only reject, moved into the x 245
			// slot. Any other status shows neither button.
			m_ButtonPrint.SetActive( true );
			m_ButtonOrderInput.SetActive( false );
			m_ButtonOrderReject.SetActive( false );
			
			if( GamePlay.m_SelectedOrderView.od_status == "1" || GamePlay.m_SelectedOrderView.od_status == "2" )
			{
				m_ButtonOrderInput.SetActive( true );
				m_ButtonOrderReject.SetActive( true );
				
				m_ButtonOrderInput.GetComponent< RectTransform >().anchoredPosition3D = new Vector3( 245f, 25f, 0f );
				m_ButtonOrderReject.GetComponent< RectTransform >().anchoredPosition3D = new Vector3( 380f, 25f, 0f );
			}
			
			if( GamePlay.m_SelectedOrderView.od_status == "3" )
			{
				m_ButtonOrderReject.SetActive( true );
				m_ButtonOrderReject.GetComponent< RectTransform >().anchoredPosition3D = new Vector3( 245f, 25f, 0f );
			}
		}
		else
		{
			m_TextTitle.GetComponent< Text >().text = string.Empty;
			m_TextAddressTitle.GetComponent< Text >().text = string.Empty;
			m_TextDate.GetComponent< Text >().text = string.Empty;
			m_TextMethod.GetComponent< Text >().text = string.Empty;
			m_TextOrderPrice.GetComponent< Text >().text = string.Empty;
			m_TextSalePrice.GetComponent< Text >().text = string.Empty;
			m_TextSalePrice2.GetComponent< Text >().text = string.Empty;
			m_TextDeliveryPrice.GetComponent< Text >().text = string.Empty;
			m_TextPrice.GetComponent< Text >().text = string.Empty;
			m_TextHp.GetComponent< Text >().text = string.Empty;
			m_TextAddress.GetComponent< Text >().text = string.Empty;
			m_TextRequest.GetComponent< Text >().text = string.Empty;
			m_TextStatus.GetComponent< Text >().text = string.Empty;
			m_TextRegDate.GetComponent< Text >().text = string.Empty;
			
			m_ButtonPrint.SetActive( false );
			m_ButtonOrderInput.SetActive( false );
			m_ButtonOrderReject.SetActive( false );
		}
	}
	
	
	// Update is called once per frame
	void Update ()
	{
		// Returning early while a popup, accept or reject panel is open freezes m_CheckTime, so
		// the timeout does not run during those dialogs.
		if( Camera.main.GetComponent< GamePlay >().m_PanelOrderPopup.activeSelf == true )
		{
			return;
		}
		
		if( Camera.main.GetComponent< GamePlay >().m_PanelOrderInput.activeSelf == true )
		{
			return;
		}
	
		if( Camera.main.GetComponent< GamePlay >().m_PanelOrderReject.activeSelf == true )
		{
			return;
		}
		
		
		m_CheckTime -= Time.deltaTime;
		if( m_CheckTime <= 0f )
		{
			// The time is clamped at zero. If this component keeps updating, the next frame's
			// decrement is also at or below zero, so OnButtonOrder is called again every frame
			// until ResetValue restores 120.
			m_CheckTime = 0f;
			Camera.main.GetComponent< GamePlay >().m_PanelOrderInfo.GetComponent< PanelOrderInfo >().OnButtonOrder();
		}
	}
}
