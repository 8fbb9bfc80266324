/*
 * Totals the goods passed to AddCount into an order count and price sum, shown on two text labels
 * that are rewritten only on the frame after a change.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelDeliveryComplete : MonoBehaviour
{
    public GameObject m_ScrollView;

    public GameObject m_TextListCount;
    public GameObject m_TextListPrice;

    int m_Count = 0;
    int m_Price = 0;
    bool m_bNeedUpdate = true;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void Init()
    {
        m_Count = 0;
        m_Price = 0;
        // Makes the next Update show the zeroed totals.
        m_bNeedUpdate = true;
    }

    public void AddCount(COrderInfoGoods goods)
    {
        m_Count++;
        m_Price += GamePlay.GetIntValue(goods.od_total_amount);
        m_bNeedUpdate = true;
    }
    
    // Update is called once per frame
    void Update()
    {
        if(m_bNeedUpdate)
        {
            m_bNeedUpdate = false;

            // N0 adds the current culture's group separators with no decimals, e.g. 1234567 as
            // 1,234,567 under en-US.
            string strMsg = "주문건수 : " + m_Count.ToString("N0") + " 건";
            m_TextListCount.GetComponent<Text>().text = strMsg;

            strMsg = "주문금액 : " + m_Price.ToString("N0") + " 원";
            m_TextListPrice.GetComponent<Text>().text = strMsg;
        }
    }
}
