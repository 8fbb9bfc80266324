/*
 * Keeps only the visible BarOrder rows alive in a scrolling order list. On each scroll change,
 * every child bar is deactivated. The first visible index is then taken from the content's scroll
 * offset divided by GamePlay.m_BarOrderYL. For 8 consecutive indices, it looks up the
 * COrderInfoGoods assigned to this content and places a recycled or new bar at that item's stored
 * position.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContentView : MonoBehaviour
{
    private RectTransform m_Rt = null;
    private float m_ViewYL = 400;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    /// <summary>
    /// Linear scan over every goods entry of every order; it matches on both this transform as
    /// parent and the list index, and returns null when nothing matches.
    /// </summary>
    private COrderInfoGoods GetMyChildGoods(int n)          // n = 0(begin)
    {
        for (int i = 0; i < GamePlay.m_COrderInfoList.Count; i++)
        {
            for (int j = 0; j < GamePlay.m_COrderInfoList[i].m_COrderInfoGoodsList.Count; j++)
            {
                COrderInfoGoods info = GamePlay.m_COrderInfoList[i].m_COrderInfoGoodsList[j];
                if (info.m_TrParent == this.transform && info.m_ListIndex == n)
                {
                    return info;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Because ContentScrollChanged deactivates all children first, this reuses hidden bars and
    /// instantiates a new "BarOrder" prefab only when none is free.
    /// </summary>
    private GameObject GetBarOrder()
    {
        foreach(Transform child in this.transform)
        {
            if(child.gameObject.activeSelf == false)
            {
                child.gameObject.SetActive(true);
                return child.gameObject;
            }
        }
        GameObject go = Instantiate(Resources.Load("BarOrder", typeof(GameObject))) as GameObject;
        go.transform.SetParent(this.transform);
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        return go;
    }

    public void ContentScrollChanged()
    {
        // The RectTransform is cached on the first call; the view height is read from the
        // grandparent scroll view at that time.
        if(m_Rt == null)
        {
            Transform scrollView = this.transform.parent.parent;
            m_ViewYL = scrollView.GetComponent<RectTransform>().sizeDelta.y;

            m_Rt = this.gameObject.GetComponent<RectTransform>();
        }
        foreach (Transform child in this.transform)
        {
            child.gameObject.SetActive(false);
        }

        float nYL = GamePlay.m_BarOrderYL;
        // Example: anchoredPosition.y 450 with a bar height of 100 gives nBegin 4, so indices 4 to
        // 11 are tried. The cast truncates toward zero, so -50 becomes 0, while -150 becomes -1,
        // which is skipped.
        float tmp = m_Rt.anchoredPosition.y;
        tmp /= nYL;
        int nBegin = (int)tmp;
        int nCount = 8;
        for (int n = 0; n < nCount; n++)
        {
            if (nBegin >= 0)
            {
                COrderInfoGoods myChildInfo = GetMyChildGoods(nBegin);
                // Indices past the end of this content's items return null and get no bar.
                if (myChildInfo != null)
                {
                    GameObject go = GetBarOrder();
                    go.GetComponent<RectTransform>().anchoredPosition3D = myChildInfo.m_AnchoredPos3D;
                    go.GetComponent<BarOrder>().Init(myChildInfo);
                }
                
            }
            nBegin++;
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
