/*
 * Fills one goods bar from a COrderViewGoods: a thumbnail, the name, the count, a line total, one
 * text row per option, and then a bar height fitted to those rows. The thumbnail starts as
 * m_SprEmpty. If MyDBNet has no sprite for the thumbnail key yet, the key is queued with
 * AddImageList, and ResetImages can be called again later to swap the sprite in. The base height
 * of 140 covers up to three option rows, and each extra row adds the height of the row prefab.
 */
using UnityEngine;
using UnityEngine.UI;

public class BarGoods : MonoBehaviour
{
    public Sprite m_SprEmpty;
    public GameObject m_ImageGoods;
    public GameObject m_ImageNames;
    public GameObject m_TextName;
    public GameObject m_TextCount;
    public GameObject m_TextPrice;
    private COrderViewGoods m_OrderViewGoods = null;
    private float m_BarYL = 0.0f;
    /// <summary>
    /// Bar height used when there are at most m_MaxTextCount option rows.
    /// </summary>
    private float m_OriginYL = 140;
    private int m_MaxTextCount = 3;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    /// <summary>
    /// Returns true only when a non-null sprite for the stored thumbnail key was found and
    /// assigned, so a caller can retry until it succeeds. It returns false before Init has run.
    /// </summary>
    public bool ResetImages()
    {
        if (m_OrderViewGoods != null)
        {
            Sprite spr = MyDBNet.GetImageListImageSprite(m_OrderViewGoods.sm_img_thumb);
            if (spr != null)
            {
                m_ImageGoods.GetComponent<Image>().sprite = spr;
                Debug.Log("seting----------OK " + Time.time);
                return true;
            }
        }
        return false;
    }

    public void Init(COrderViewGoods orderViewGoods)
    {
        m_OrderViewGoods = orderViewGoods;
        // The empty sprite is set first so that a bar that gets no image right away does not show
        // a previous sprite.
        m_ImageGoods.GetComponent<Image>().sprite = m_SprEmpty;
        if (ResetImages() == false)
        {
            MyDBNet.AddImageList(orderViewGoods.sm_img_thumb);
        }

        m_TextName.GetComponent<Text>().text = orderViewGoods.sb_name;
        int nCnt = GamePlay.GetIntValue(orderViewGoods.sb_cnt);
        int nPrice = GamePlay.GetIntValue(orderViewGoods.sb_price);
        m_TextCount.GetComponent<Text>().text = nCnt.ToString("N0");
        // The total is count times unit price; option prices are shown in the option rows but are
        // not added here.
        GamePlay.SetPrice(m_TextPrice, nCnt * nPrice);

        int nOptionsCount = orderViewGoods.m_COrderViewOptionsList.Count;
        for (int i = 0; i < nOptionsCount; i++)
        {
            COrderViewOptions opt = orderViewGoods.m_COrderViewOptionsList[i];
            AddOption(opt.sbl_name + ": " + GamePlay.GetPrice(opt.sbl_price));
        }
        // Example: 5 options with a 30-unit row gives (5 - 3) * 30 + 140 = 200. With 3 or fewer
        // options the height stays 140, so m_BarYL is never used while it is still 0.
        float nTotalYL = m_OriginYL;
        if (nOptionsCount > m_MaxTextCount)
        {
            nOptionsCount -= m_MaxTextCount;
            nTotalYL = nOptionsCount;
            nTotalYL *= m_BarYL;
            nTotalYL += m_OriginYL;
        }
        // Only the height changes; the bar and the option container keep their current widths.
        this.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(this.gameObject.GetComponent<RectTransform>().sizeDelta.x, nTotalYL);
        m_ImageNames.GetComponent<RectTransform>().sizeDelta = new Vector2(m_ImageNames.GetComponent<RectTransform>().sizeDelta.x, nTotalYL);
    }

    private void AddOption(string str)
    {
        // Each option row is a new instance of the "TextNormal0" resource prefab, appended under
        // m_ImageNames at half scale.
        GameObject go = Instantiate(Resources.Load("TextNormal0", typeof(GameObject))) as GameObject;
        go.transform.SetParent(m_ImageNames.transform);
        go.transform.SetAsLastSibling();
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = new Vector3(0.5f, 0.5f, 1.0f);
        go.transform.localPosition = Vector3.zero;

        // The last row's prefab height becomes the per-row step used by Init's height formula.
        m_BarYL = go.GetComponent<RectTransform>().sizeDelta.y;
        go.GetComponent<Text>().text = str;
    }
}
