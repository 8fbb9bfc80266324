/*
 * Lets the user pick one of four rejection reasons as a one-of-four choice and then submit the
 * rejection. Each OnButtonRejectN stores its reason code in the static m_RejectRes and makes only
 * its own button non-interactable, so the current choice is the one that can't be pressed. Start
 * calls Init, which selects reason 1. OnButtonReject hides two buttons on the order detail panel,
 * calls PhpOrderReject on the GamePlay component of the main camera, and then deactivates this
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelOrderReject : MonoBehaviour {
	/// <summary>
	/// Reason code "1" to "4" of the latest choice. It is static, so it is shared by all instances
	/// and keeps its value after the panel is deactivated.
	/// </summary>
	public static string	m_RejectRes = "1";

	public GameObject	m_ButtonReject1;
	public GameObject	m_ButtonReject2;
	public GameObject	m_ButtonReject3;
	public GameObject	m_ButtonReject4;

	// ------------------------------------------------------------- Monobehaviours
	void Start () {
		Init();
	}

	// ------------------------------------------------------------- this class functions
	public void Init() {
		OnButtonReject1();
	}

	public void OnButtonReject1() {
		m_RejectRes = "1";
		// The chosen button is disabled to mark it as selected, and the other three are
		// re-enabled.
		m_ButtonReject1.GetComponent<Button>().interactable =	false;
		m_ButtonReject2.GetComponent<Button>().interactable =	true;
		m_ButtonReject3.GetComponent<Button>().interactable =	true;
		m_ButtonReject4.GetComponent<Button>().interactable =	true;
	}
	public void OnButtonReject2() {
		m_RejectRes = "2";
		m_ButtonReject1.GetComponent<Button>().interactable =	true;
		m_ButtonReject2.GetComponent<Button>().interactable =	false;
		m_ButtonReject3.GetComponent<Button>().interactable =	true;
		m_ButtonReject4.GetComponent<Button>().interactable =	true;
	}
	public void OnButtonReject3() {
		m_RejectRes = "3";
		m_ButtonReject1.GetComponent<Button>().interactable =	true;
		m_ButtonReject2.GetComponent<Button>().interactable =	true;
		m_ButtonReject3.GetComponent<Button>().interactable =	false;
		m_ButtonReject4.GetComponent<Button>().interactable =	true;
	}
	public void OnButtonReject4() {
		m_RejectRes = "4";
		m_ButtonReject1.GetComponent<Button>().interactable =	true;
		m_ButtonReject2.GetComponent<Button>().interactable =	true;
		m_ButtonReject3.GetComponent<Button>().interactable =	true;
		m_ButtonReject4.GetComponent<Button>().interactable =	false;
	}

	public void OnButtonReject() {
		// Both action buttons of the order detail panel are hidden before the send call and the
		// panel closing.
		Camera.main.GetComponent<GamePlay>().m_PanelOrderDetail.GetComponent<PanelOrderDetail>().m_ButtonOrderInput.SetActive(false);
		Camera.main.GetComponent<GamePlay>().m_PanelOrderDetail.GetComponent<PanelOrderDetail>().m_ButtonOrderReject.SetActive(false);
		// php로 몇 번째 거절 사유로 거절했다는 내용 전송
		Camera.main.GetComponent<GamePlay>().PhpOrderReject();
		gameObject.SetActive(false);
	}

	public void OnButtonRejectClose() {
		gameObject.SetActive(false);
	}

	void Update () {
	}
}
