/*
 * Shows one order in the order list and opens its detail view when clicked. Init copies the date,
 * number, title, formatted total and status text from a COrderInfoGoods. OnButtonClick stores that
 * order in the static GamePlay.m_SelectedOrderInfoGoods before asking the GamePlay on the main
 * camera to show the detail view.
 */
using UnityEngine;
using UnityEngine.UI;

public class BarOrder : MonoBehaviour
{
    private COrderInfoGoods m_OrderInfoGoods = null;
    public GameObject m_TextDate;
    public GameObject m_TextOdNum;
    public GameObject m_TextShopName;
    public GameObject m_TextPrice;
    public GameObject m_TextStatus;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void Init(COrderInfoGoods goods)
    {
        m_OrderInfoGoods = goods;
        m_TextDate.GetComponent<Text>().text = goods.od_regdate;
        m_TextOdNum.GetComponent<Text>().text = goods.od_num;
        m_TextShopName.GetComponent<Text>().text = goods.od_title;
        // The price is cleared first so that a total that does not parse leaves it blank instead
        // of keeping text from an earlier Init.
        m_TextPrice.GetComponent<Text>().text = string.Empty;
        int nPrice = 0;
        if (int.TryParse(goods.od_total_amount, out nPrice))
        {
            m_TextPrice.GetComponent<Text>().text = nPrice.ToString("N0");
        }
        m_TextStatus.GetComponent<Text>().text = PanelOrderDetail.GetStatusText(goods.od_status);
    }

    public void OnButtonClick()
    {
        // The click is ignored if Init has not been called.
        if (m_OrderInfoGoods == null)
        {
            return;
        }
        GamePlay.m_SelectedOrderInfoGoods = m_OrderInfoGoods;
        Camera.main.GetComponent<GamePlay>().ShowDetailView();
    }
}
