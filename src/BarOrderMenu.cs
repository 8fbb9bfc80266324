/*
 * Fills one menu row of an order in one of two ways, and both end by fitting the row height to the
 * number of option rows. Add handles an ordered item: a non-zero sts_idx marks it as paid with a
 * stamp, so the price shows 0 and an extra coloured label row is appended. Add also leaves out
 * options with one specific literal name. Add_2 uses colours given by the caller, shows the price
 * as given and lists every option. Heights start at 66 for one row, and each further row adds the
 * row prefab's height.
 */
using UnityEngine;
using UnityEngine.UI;

public class BarOrderMenu : MonoBehaviour
{
    public GameObject m_ImageNames;
    public GameObject m_TextName;
    public GameObject m_TextCount;
    public GameObject m_TextPrice;
    private float m_BarYL = 0.0f;
    private float m_OriginYL = 66;
    private int m_MaxTextCount = 1;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void Add(COrderViewGoods orderViewGoods)
    {
        m_TextName.GetComponent<Text>().text = orderViewGoods.sb_name;
        int nCnt = GamePlay.GetIntValue(orderViewGoods.sb_cnt);
        int nPrice = GamePlay.GetIntValue(orderViewGoods.sb_price);
        m_TextCount.GetComponent<Text>().text = nCnt.ToString("N0");

        bool bUsedStamp = false;
        // sts_idx is parsed with GamePlay.GetIntValue, and any non-zero result counts as a stamp.
        if (GamePlay.GetIntValue(orderViewGoods.sts_idx) != 0)
        {
            bUsedStamp = true;
        }

        if(bUsedStamp)
        {
            // A stamped item shows a price of 0 whatever its count and unit price.
            GamePlay.SetPrice(m_TextPrice, 0);
        }
        else
        {
            GamePlay.SetPrice(m_TextPrice, nCnt * nPrice);
        }

        int nOptionsCount = orderViewGoods.m_COrderViewOptionsList.Count;
        int nSkipCount = 0;
        for (int i = 0; i < nOptionsCount; i++)
        {
            COrderViewOptions opt = orderViewGoods.m_COrderViewOptionsList[i];
            // Options with this exact name get no row and are counted in nSkipCount, so they do
            // not add to the height.
            if (opt.sbl_name == "가격")
            {
                nSkipCount++;
                continue;
            }
                
            AddOption(opt.sbl_name, Color.black);
        }
        // nOptionsCount now holds only the rows that were actually added.
        nOptionsCount -= nSkipCount;

        // The stamp label is one more row, so it is counted toward the height as well.
        if (bUsedStamp)
        {
            nOptionsCount++;
            AddOption("스탬프사용", new Color(1.0f, .7529412f, .2784314f));
        }
            
        
        
        // Example: 3 options with 1 skipped, a stamp and a 30-unit row gives 3 rows and a height
        // of (3 - 1) * 30 + 66 = 126. One row or none stays at 66.
        float nTotalYL = m_OriginYL;
        if (nOptionsCount > m_MaxTextCount)
        {
            nOptionsCount -= m_MaxTextCount;
            nTotalYL = nOptionsCount;
            nTotalYL *= m_BarYL;
            nTotalYL += m_OriginYL;
        }
        this.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(this.gameObject.GetComponent<RectTransform>().sizeDelta.x, nTotalYL);
        m_ImageNames.GetComponent<RectTransform>().sizeDelta = new Vector2(m_ImageNames.GetComponent<RectTransform>().sizeDelta.x, nTotalYL);
    }

    /// <summary>
    /// Unlike Add, the price is not multiplied by the count, nothing is skipped and there is no
    /// stamp check. Name, count and price take colorMain, and option rows take colorSub.
    /// </summary>
    public void Add_2(COrderViewGoods orderViewGoods, Color colorMain, Color colorSub)
    {
        m_TextName.GetComponent<Text>().text = orderViewGoods.sb_name;
        m_TextName.GetComponent<Text>().color = colorMain;
        m_TextCount.GetComponent<Text>().color = colorMain;
        m_TextPrice.GetComponent<Text>().color = colorMain;
        int nCnt = 0;
        // A missing or empty count shows blank text instead of "0".
        if (string.IsNullOrEmpty(orderViewGoods.sb_cnt))
        {
            m_TextCount.GetComponent<Text>().text = string.Empty;
        }
        else
        {
            nCnt = GamePlay.GetIntValue(orderViewGoods.sb_cnt);
            m_TextCount.GetComponent<Text>().text = nCnt.ToString("N0");
        }
        
        int nPrice = GamePlay.GetIntValue(orderViewGoods.sb_price);
        GamePlay.SetPrice(m_TextPrice, nPrice);

        int nOptionsCount = orderViewGoods.m_COrderViewOptionsList.Count;
        for (int i = 0; i < nOptionsCount; i++)
        {
            COrderViewOptions opt = orderViewGoods.m_COrderViewOptionsList[i];
            AddOption(opt.sbl_name, colorSub);
        }
        float nTotalYL = m_OriginYL;
        if (nOptionsCount > m_MaxTextCount)
        {
            nOptionsCount -= m_MaxTextCount;
            nTotalYL = nOptionsCount;
            nTotalYL *= m_BarYL;
            nTotalYL += m_OriginYL;
        }
        this.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(this.gameObject.GetComponent<RectTransform>().sizeDelta.x, nTotalYL);
        m_ImageNames.GetComponent<RectTransform>().sizeDelta = new Vector2(m_ImageNames.GetComponent<RectTransform>().sizeDelta.x, nTotalYL);
    }

    /// <summary>
    /// Appends a half-scale "TextNormal0" instance under m_ImageNames and records its height in
    /// m_BarYL as the per-row step.
    /// </summary>
    private void AddOption(string str, Color color)
    {
        GameObject go = Instantiate(Resources.Load("TextNormal0", typeof(GameObject))) as GameObject;
        go.transform.SetParent(m_ImageNames.transform);
        go.transform.SetAsLastSibling();
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = new Vector3(0.5f, 0.5f, 1.0f);
        go.transform.localPosition = Vector3.zero;

        m_BarYL = go.GetComponent<RectTransform>().sizeDelta.y;
        go.GetComponent<Text>().text = str;
        go.GetComponent<Text>().color = color;
    }
}
