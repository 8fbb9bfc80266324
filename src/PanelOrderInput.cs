/*
 * Acts as a six-way choice that stores "20", "30", "40", "50", "60" or "90" in the static
 * m_OrderInputRes. Each OnButtonInput handler sets the value and disables only its own button, so
 * the disabled button marks the current choice. Init selects "20". Confirming hides the detail
 * panel's accept and reject buttons, calls GamePlay.PhpOrderInput and closes this panel. Closing
 * without confirming leaves the chosen value in place.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelOrderInput : MonoBehaviour
{
	public GameObject m_Button2;
	public GameObject m_Button3;
	public GameObject m_Button4;
	public GameObject m_Button5;
	public GameObject m_Button6;
	public GameObject m_Button9;

	/// <summary>
	/// Static, so a single value is shared by every instance and stays after the panel closes.
	/// Start runs only once per component, so later openings keep the previous choice unless
	/// something calls Init.
	/// </summary>
	public static string m_OrderInputRes = "20";
	
	// Use this for initialization
	void Start()
	{
		Init();
	}
	
	public void Init()
	{
		OnButtonInput2();
	}
	
	public void OnButtonInput2()
	{
		m_OrderInputRes = "20";
		
		m_Button2.GetComponent< Button >().interactable = false;
		m_Button3.GetComponent< Button >().interactable = true;
		m_Button4.GetComponent< Button >().interactable = true;
		m_Button5.GetComponent< Button >().interactable = true;
		m_Button6.GetComponent< Button >().interactable = true;
		m_Button9.GetComponent< Button >().interactable = true;
	}
	
	public void OnButtonInput3()
	{
		m_OrderInputRes = "30";
		
		m_Button2.GetComponent< Button >().interactable = true;
		m_Button3.GetComponent< Button >().interactable = false;
		m_Button4.GetComponent< Button >().interactable = true;
		m_Button5.GetComponent< Button >().interactable = true;
		m_Button6.GetComponent< Button >().interactable = true;
		m_Button9.GetComponent< Button >().interactable = true;
	}
	
	public void OnButtonInput4()
	{
		m_OrderInputRes = "40";
		
		m_Button2.GetComponent< Button >().interactable = true;
		m_Button3.GetComponent< Button >().interactable = true;
		m_Button4.GetComponent< Button >().interactable = false;
		m_Button5.GetComponent< Button >().interactable = true;
		m_Button6.GetComponent< Button >().interactable = true;
		m_Button9.GetComponent< Button >().interactable = true;
	}
	
	public void OnButtonInput5()
	{
		m_OrderInputRes = "50";
		
		m_Button2.GetComponent< Button >().interactable = true;
		m_Button3.GetComponent< Button >().interactable = true;
		m_Button4.GetComponent< Button >().interactable = true;
		m_Button5.GetComponent< Button >().interactable = false;
		m_Button6.GetComponent< Button >().interactable = true;
		m_Button9.GetComponent< Button >().interactable = true;
	}
	
	public void OnButtonInput6()
	{
		m_OrderInputRes = "60";
		
		m_Button2.GetComponent< Button >().interactable = true;
		m_Button3.GetComponent< Button >().interactable = true;
		m_Button4.GetComponent< Button >().interactable = true;
		m_Button5.GetComponent< Button >().interactable = true;
		m_Button6.GetComponent< Button >().interactable = false;
		m_Button9.GetComponent< Button >().interactable = true;
	}
	
	public void OnButtonInput9()
	{
		m_OrderInputRes = "90";
		
		m_Button2.GetComponent< Button >().interactable = true;
		m_Button3.GetComponent< Button >().interactable = true;
		m_Button4.GetComponent< Button >().interactable = true;
		m_Button5.GetComponent< Button >().interactable = true;
		m_Button6.GetComponent< Button >().interactable = true;
		m_Button9.GetComponent< Button >().interactable = false;
	}
	
	public void OnButtonInput()
	{
		// These buttons return only when PanelOrderDetail.ResetValue runs again and the order
		// status allows them.
		Camera.main.GetComponent< GamePlay >().m_PanelOrderDetail.GetComponent< PanelOrderDetail >().m_ButtonOrderInput.SetActive( false );
		Camera.main.GetComponent< GamePlay >().m_PanelOrderDetail.GetComponent< PanelOrderDetail >().m_ButtonOrderReject.SetActive( false );
		
		// The value is chosen before this call and the panel is deactivated after it.
		Camera.main.GetComponent< GamePlay >().PhpOrderInput();
		
		this.gameObject.SetActive( false );
	}
	
	public void OnButtonInputClose()
	{
		this.gameObject.SetActive( false );
	}
	
	// Update is called once per frame
	void Update ()
	{}
}
