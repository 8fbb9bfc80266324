/*
 * Runs an order-management client: login with remembered credentials, loading orders into four
 * status lists, a detail view of one order, a polling popup for pending orders, and receipt output
 * through a text file. Server requests all go through MyDBNet.PhpSendCmd with a command name and a
 * script name, and order data enters through AddOrderInfo, which files each goods line under the
 * list for its status. Most state is static and shared: the order list, the selected order, the
 * search dates and the login flags. Start loads saved settings before any auto-login, and Update
 * polls for new orders only after m_bLoginCheck and m_bFirstGetOrderList are both set.
 */
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.Networking;
using UnityEngine.UI;

using System.Text;
using System;

using System.Security.Cryptography.X509Certificates;

using System.Security.Cryptography;


using System.IO;

public class GamePlay : MonoBehaviour
{
    public GameObject m_PanelLogin;
    public InputField m_InputFiledId;
    public InputField m_InputFiledPass;
    public AudioClip  m_WavPopup;
    public GameObject m_PanelLock;
    public GameObject m_PanelSimpleCalendar;
    public GameObject m_SimpleCalendar;

    public GameObject m_ButtonLogin;
    public GameObject m_ButtonCheckAutoLogin;
    public GameObject m_ButtonFindId;
    public GameObject m_ButtonFindPass;

    public GameObject m_PanelOrderInfo;
    public GameObject m_PanelOrder;
    public GameObject m_PanelOrderComplete;
    public GameObject m_PanelOrderCancel;
    public GameObject m_PanelDeliveryComplete;
    public GameObject m_PanelOrderPopup;
    public GameObject m_PanelOrderDetail;
    public GameObject m_PanelOrderReject;
    public GameObject m_PanelOrderInput;

    public GameObject m_ViewGoods;
    public GameObject m_ImageGoodsTitle;
    public GameObject m_ViewOrderMenuTitle;
    public GameObject m_ViewOrderMenu;
    public GameObject m_ImageGoodsCenter;
    public GameObject m_ImageGoodsBottom;
    public GameObject m_PanelMsgbox;
    public GameObject m_TextMsg;
    public GameObject m_PanelMsgboxYesNo;
    public GameObject m_TextMsgYesNo;



    /// <summary>
    /// Set in Awake to the folder above the data folder; Start launches the printer helper from
    /// here.
    /// </summary>
    public static string m_ProgramDir = string.Empty;
    /// <summary>
    /// Relative file name for the print output; OnButtonPrint treats the file's presence as an
    /// unfinished print.
    /// </summary>
    public static string m_PrintFile = string.Empty;
    /// <summary>
    /// Height in pixels of one order bar; AddBarOrder places row n at y = -n * 50 and sizes the
    /// list to (n + 1) * 50.
    /// </summary>
    public static float m_BarOrderYL = 50f;

    /// <summary>
    /// Start and end of the order search range, both kept at midnight by SetSearchDateToday and
    /// HideCalendar.
    /// </summary>
    public static DateTime m_Date1    = System.DateTime.Now;
    public static DateTime m_Date2    = System.DateTime.Now;
    /// <summary>
    /// Starting point and step counter for an order-list search; GetPhpOrderList sets them to
    /// m_Date2 and 0.
    /// </summary>
    public static DateTime m_SearchDate = System.DateTime.Now;
    public static int      m_SearchDateCount = 0;
    public static int      m_MaxSearchDateCount = 35;

    public static string m_ParsingLog = string.Empty;

    public static bool m_bCheckAutoLogin = true;
    /// <summary>
    /// Shown in the message from GetOrderListComplete when m_bShowLimitMsg is set.
    /// </summary>
    public static int m_MaxLimitList = 1000;
    public static bool m_bShowLimitMsg = false;

    public static string m_UserId     = string.Empty;
    public static string m_UserPass   = string.Empty;

    public static string m_AccessId   = string.Empty;
    public static string m_AccessToken = string.Empty;
    public static string m_mb_idx     = string.Empty;
    public static string m_mb_id      = string.Empty;
    public static string m_mb_nick    = string.Empty;
    public static string m_mb_level   = string.Empty;

    /// <summary>
    /// While above zero, OrderPopupProc does nothing.
    /// </summary>
    public static int m_LockPopupCall = 0;

    /// <summary>
    /// Every loaded order, in load order; OrderPopupProc and GetMyChildGoodsCount scan all of its
    /// goods lines.
    /// </summary>
    public static List<COrderInfo> m_COrderInfoList = new List<COrderInfo>();
    public static List<CShop> m_CShopList = new List<CShop>();
    public static string m_Shop_sp_idx = string.Empty;


    public static COrderInfo m_SelectedOrderInfo = null;
    public static COrderInfoGoods m_SelectedOrderInfoGoods = null;
    /// <summary>
    /// Order shown in the detail panel and printed by OnButtonPrint; null until an order-view reply
    /// fills it.
    /// </summary>
    public static COrderView      m_SelectedOrderView = null;

    public static bool m_bLogin = false;
    public static bool m_bLoginCheck = false;
    /// <summary>
    /// Set by GetOrderListComplete; until then Update does not run OrderPopupProc.
    /// </summary>
    public static bool m_bFirstGetOrderList = false;

    public Sprite m_SprCheckAutoLoginOn;
    public Sprite m_SprCheckAutoLoginOff;



    /// <summary>
    /// Sets an 800x600 window at 20 frames per second and readies EncryptedPlayerPrefs, which must
    /// happen before LoadSetup reads from it in Start.
    /// </summary>
    void Awake()
    {
        Screen.SetResolution(800, 600, false);
        Application.targetFrameRate = 20;

        EncryptedPlayerPrefs.PrepareUse();

        // Awake runs before Start, so this path is ready when Start launches the helper
        // executable.
        m_ProgramDir = Application.dataPath + "/../";
        m_PrintFile = "print.txt";
    }

    /// <summary>
    /// Time.time of the last popup show, close or server poll; OrderPopupProc waits 10 seconds
    /// after it, and zero means no wait yet.
    /// </summary>
    private float m_OrderPopupCheckTime = 0f;


    public void ShowPanelLock(bool bShow)
    {
        m_PanelLock.SetActive(bShow);
    }

    /// <summary>
    /// Remembers which date ShowCalendar opened (0 for m_Date1, anything else for m_Date2) so
    /// HideCalendar writes the pick back to the same one.
    /// </summary>
    private int m_CalN = 0;
    public void ShowCalendar(int calN)
    {
        m_CalN = calN;
        if( calN == 0 )
        {
            m_SimpleCalendar.GetComponent<SimpleCalendar>().Init(m_Date1);
        }
        else
        {
            m_SimpleCalendar.GetComponent<SimpleCalendar>().Init(m_Date2);
        }

        m_PanelSimpleCalendar.SetActive(true);
    }
    private void HideCalendarPanel()
    {
        m_PanelSimpleCalendar.SetActive(false);
    }
    /// <summary>
    /// Stores the picked day at midnight, so a pick at 15:30 becomes 00:00 of that day, shows it as
    /// yyyy-MM-dd on the order-info panel and closes the calendar.
    /// </summary>
    public void HideCalendar(DateTime dt)
    {
        if(m_CalN == 0)
        {
            m_Date1 = new DateTime(dt.Year,dt.Month,dt.Day,0,0,0);
            m_PanelOrderInfo.GetComponent<PanelOrderInfo>().SetSearchDate1(m_Date1.ToString("yyyy-MM-dd"));
        }
        else
        {
            m_Date2 = new DateTime(dt.Year,dt.Month,dt.Day,0,0,0);
            m_PanelOrderInfo.GetComponent<PanelOrderInfo>().SetSearchDate2(m_Date2.ToString("yyyy-MM-dd"));
        }

        HideCalendarPanel();
    }


    /// <summary>
    /// LoadSetup must run first: it fills the input fields that OnButtonLogin reads when auto-login
    /// is on.
    /// </summary>
    void Start()
    {
        LoadSetup();

        HideCalendarPanel();
        ShowPanelLock(false);
        ShowOrderPopup(false);
        ShowOrderDetail(false);

        SetSearchDateToday();

        ShowPanel(m_PanelLogin);
        if( m_bCheckAutoLogin )
        {
            OnButtonLogin();
        }

        // Launches the printer helper from the program folder each time the app starts.
        System.Diagnostics.Process.Start(m_ProgramDir + "LanveroBossPrinter.exe");
    }

    /// <summary>
    /// A missing key defaults to 1, so auto-login is on at first launch; any stored value other
    /// than 1 turns it off.
    /// </summary>
    private void LoadSetup()
    {
        int n = EncryptedPlayerPrefs.GetInt("E_Boss_CheckAutoLogin",1);
        m_bCheckAutoLogin = false;
        if(n == 1)
            m_bCheckAutoLogin = true;
        ResetCheckAutoLogin();


        // The id and password are loaded into both the statics and the input fields, so auto-login
        // in Start can read them from the fields.
        m_UserId = EncryptedPlayerPrefs.GetString("E_Boss_UserId",string.Empty);
        m_UserPass = EncryptedPlayerPrefs.GetString("E_Boss_UserPass",string.Empty);
        m_InputFiledId.text = m_UserId;
        m_InputFiledPass.text = m_UserPass;
    }
    /// <summary>
    /// Writes back the auto-login flag as 1 or 0 together with the current id and password.
    /// </summary>
    private void SaveSetup()
    {
        int n = 0;
        if( m_bCheckAutoLogin )
            n = 1;
        EncryptedPlayerPrefs.SetInt("E_Boss_CheckAutoLogin",n);

        EncryptedPlayerPrefs.SetString("E_Boss_UserId",m_UserId);
        EncryptedPlayerPrefs.SetString("E_Boss_UserPass",m_UserPass);
    }

    /// <summary>
    /// Sets the range to yesterday 00:00 through today 00:00 and shows both dates on the order-info
    /// panel.
    /// </summary>
    private void SetSearchDateToday()
    {
        DateTime dt = System.DateTime.Now;
        m_Date2 = new DateTime(dt.Year,dt.Month,dt.Day,0,0,0);
        m_Date1 = m_Date2.AddDays(-1);

        string dtStr = m_Date1.ToString("yyyy-MM-dd");
        m_PanelOrderInfo.GetComponent<PanelOrderInfo>().SetSearchDate1(dtStr);

        dtStr = m_Date2.ToString("yyyy-MM-dd");
        m_PanelOrderInfo.GetComponent<PanelOrderInfo>().SetSearchDate2(dtStr);
    }



    public void ShowPanelOrderReject(bool bShow)
    {
        m_PanelOrderReject.SetActive(bShow);
    }
    public void ShowPanelOrderInput(bool bShow)
    {
        m_PanelOrderInput.SetActive(bShow);
    }

    public void OnButtonPanelOrderReject()
    {
        ShowPanelOrderReject(true);
    }
    public void OnButtonPanelOrderInput()
    {
        ShowPanelOrderInput(true);
    }
    /// <summary>
    /// Builds one printer line: position, then L, R or C for the alignment (nothing for any other
    /// value), then the font code and text, then a newline; GetPrintStr("0","left","2","X") gives
    /// "0L2X\n" and GetPrintStr("N60") gives "N60\n".
    /// </summary>
    private string GetPrintStr(string pos, string align="", string fontN="", string msg="")
    {
        string pstr = pos;

        if( align == "left" )
            pstr += "L";
        if( align == "right" )
            pstr += "R";
        if( align == "center" )
            pstr += "C";
        pstr += fontN;

        pstr += msg;

        pstr += "\n";
        return pstr;
    }
    /// <summary>
    /// Builds the whole receipt for m_SelectedOrderView as GetPrintStr lines and writes it as UTF-8
    /// to m_PrintFile: header, delivery address and request, shop, time and order number, item
    /// rows, delivery fee, non-zero discounts and the total.
    /// </summary>
    public void OnButtonPrint()
    {
        if( m_SelectedOrderView == null )
            return;

        // A print file that still exists counts as a print in progress, so the user gets a wait
        // message and nothing is overwritten.
        if( File.Exists(m_PrintFile) )
        {
            ShowMsgBox("인쇄중입니다. 잠시후에 다시 시도해주세요.");
            return;
        }

        Debug.Log("Print---------------------------------------");

        string posH = "N60";
        string posT = "N60";
        string pos  = "N30";

        string message = string.Empty;

        message += GetPrintStr(posH);
        // The header text is read from the detail panel's m_TextMethod label on the GamePlay
        // component of the main camera.
        message += GetPrintStr("0","left","2",Camera.main.GetComponent<GamePlay>().m_PanelOrderDetail.GetComponent<PanelOrderDetail>().m_TextMethod.GetComponent<Text>().text);
        message += GetPrintStr(posH);
        message += GetPrintStr(posH);

        message += GetPrintStr("B");
        message += GetPrintStr(posH);
        message += GetPrintStr("0","left","0","배달주소:");
        message += GetPrintStr(posH);
        message += GetPrintStr("0","left","1",m_SelectedOrderView.od_addr1);
        message += GetPrintStr(posH);
        message += GetPrintStr("0","left","1",m_SelectedOrderView.od_addr2);
        message += GetPrintStr(posH);
        message += GetPrintStr(posH);
        message += GetPrintStr("0","left","1","요청사항:");
        message += GetPrintStr(posH);
        message += GetPrintStr("0","left","1",m_SelectedOrderView.od_msg);
        message += GetPrintStr(posH);


        message += GetPrintStr(posT);
        message += GetPrintStr(posT);
        message += GetPrintStr("B");
        message += GetPrintStr(posT);
        message += GetPrintStr("0","left","0","주문업소: " + m_SelectedOrderView.od_title);
        message += GetPrintStr(posH);
        message += GetPrintStr("0","left","0","주문일시: " + m_SelectedOrderView.od_regdate);
        message += GetPrintStr(posH);
        message += GetPrintStr("0","left","0","주문번호: " + m_SelectedOrderView.od_num);
        message += GetPrintStr(posT);
        message += GetPrintStr(posT);
        message += GetPrintStr("B");
        message += GetPrintStr(posT);
        message += GetPrintStr("0","left","0","메뉴");
        // Column headings at positions 2 and 3 line up with the quantity and amount columns of
        // each item row below.
        message += GetPrintStr("2","right","0","수량");
        message += GetPrintStr("3","right","0","금액");
        message += GetPrintStr(posH);
        message += GetPrintStr(pos);
        for(int n=0;n<m_SelectedOrderView.m_COrderViewGoodsList.Count;n++)
        {
            COrderViewGoods goods = m_SelectedOrderView.m_COrderViewGoodsList[n];
            bool bSts = false;
            // A non-zero sts_idx marks a line paid with a stamp: its amount prints as 0 and a
            // stamp note follows its options.
            if( GetIntValue(goods.sts_idx) != 0 )
                bSts = true;

            int iCnt = GetIntValue(goods.sb_cnt);
            int iPrice = GetIntValue(goods.sb_price);
            // The amount is the line total, e.g. a price of 3000 with count 2 prints 6,000; fields
            // that fail to parse count as 0.
            iPrice = iPrice * iCnt;
            if( bSts )
                iPrice = 0;

            string str1 = goods.sb_name;
            string str2 = string.Empty;

            // Names longer than 14 characters are split once: a 20-character name prints its first
            // 14 characters on the row and the remaining 6 on the next line.
            int charN = 14;
            if( str1.Length > charN )
            {
                str2 = goods.sb_name;
                str1 = str1.Remove(charN,str1.Length-charN);
                str2 = str2.Remove(0,charN);
            }

            message += GetPrintStr("0","left","1",str1);
            message += GetPrintStr("2","right","1",iCnt.ToString("N0"));
            message += GetPrintStr("3","right","1",iPrice.ToString("N0"));
            message += GetPrintStr(posH);
            if(str2.Length > 0)
            {
                message += GetPrintStr("0","left","1",str2);
                message += GetPrintStr(posH);
            }

            for(int k=0;k<goods.m_COrderViewOptionsList.Count;k++)
            {
                COrderViewOptions option = goods.m_COrderViewOptionsList[k];
                // Options with this exact name are left off the receipt; every other option name
                // gets its own line.
                if( option.sbl_name == "가격" )
                    continue;

                message += GetPrintStr("0","left","0",option.sbl_name);
                message += GetPrintStr(posH);
            }

            if(bSts)
            {
                message += GetPrintStr("0","left","0","스탬프사용");
                message += GetPrintStr(posH);
            }

            message += GetPrintStr(posH);
        }

        message += GetPrintStr(posH);
        message += GetPrintStr("0","left","1","추가배달료");
        int ivalue = GetIntValue(m_SelectedOrderView.od_delivery_amount);
        message += GetPrintStr("3","right","1",ivalue.ToString("N0"));
        message += GetPrintStr(posT);
        message += GetPrintStr(posT);
        message += GetPrintStr("B");
        message += GetPrintStr(posT);
        message += GetPrintStr("0","left","0","할인내역:");
        message += GetPrintStr(posH);

        // Each discount prints only when non-zero and always with its sign flipped, so a stored
        // 500 prints -500 and a stored -500 prints 500.
        ivalue = GetIntValue(m_SelectedOrderView.od_time_amount);
        if(ivalue != 0)
        {
            message += GetPrintStr("0","left","0","타임할인");
            ivalue = -ivalue;
            message += GetPrintStr("3","right","0",ivalue.ToString("N0"));
            message += GetPrintStr(posH);
        }
        ivalue = GetIntValue(m_SelectedOrderView.od_coupon_amount);
        if(ivalue != 0)
        {
            message += GetPrintStr("0","left","0","쿠폰할인");
            ivalue = -ivalue;
            message += GetPrintStr("3","right","0",ivalue.ToString("N0"));
            message += GetPrintStr(posH);
        }
        ivalue = GetIntValue(m_SelectedOrderView.od_point_amount);
        if(ivalue != 0)
        {
            message += GetPrintStr("0","left","0","포인트사용");
            ivalue = -ivalue;
            message += GetPrintStr("3","right","0",ivalue.ToString("N0"));
            message += GetPrintStr(posH);
        }
        ivalue = GetIntValue(m_SelectedOrderView.od_stemp_amount);
        if(ivalue != 0)
        {
            message += GetPrintStr("0","left","0","스탬프사용");
            ivalue = -ivalue;
            message += GetPrintStr("3","right","0",ivalue.ToString("N0"));
            message += GetPrintStr(posH);
        }

        message += GetPrintStr(posT);
        message += GetPrintStr(posT);
        message += GetPrintStr("B");
        message += GetPrintStr(posT);
        message += GetPrintStr("0","left","0","총 결제금액");
        message += GetPrintStr("3","right","0",GetIntValue(m_SelectedOrderView.od_total_amount).ToString("N0"));

        if(!string.IsNullOrEmpty(message))
            File.WriteAllText(m_PrintFile,message,Encoding.UTF8);
    }

    /// <summary>
    /// Adds the order to m_COrderInfoList before its goods are placed, so GetMyChildGoodsCount
    /// already sees the lines of this order placed earlier in the loop.
    /// </summary>
    public void AddOrderInfo(COrderInfo info)
    {
        m_COrderInfoList.Add(info);
        AddOrderInfoRealSub(info);
        return;
    }
    /// <summary>
    /// Files each goods line by od_status: "1" or "2" to the order list, "3" to completed, "4" to
    /// delivered and "5" to cancelled; any other status gets no bar and is left out of the panel
    /// counts.
    /// </summary>
    public void AddOrderInfoRealSub(COrderInfo info)
    {
        for(int n=0;n<info.m_COrderInfoGoodsList.Count;n++)
        {
            COrderInfoGoods goods = info.m_COrderInfoGoodsList[n];

            GameObject panel = null;
            Transform tr = null;

            if( goods.od_status == "1" || goods.od_status == "2" )
            {
                panel = m_PanelOrder;
                tr = m_PanelOrder.GetComponent<PanelOrder>().m_ScrollView.GetComponent<ScrollRect>().content.transform;
            }
            if( goods.od_status == "3" )
            {
                panel = m_PanelOrderComplete;
                tr = m_PanelOrderComplete.GetComponent<PanelOrderComplete>().m_ScrollView.GetComponent<ScrollRect>().content.transform;
            }
            if( goods.od_status == "4" )
            {
                panel = m_PanelDeliveryComplete;
                tr = m_PanelDeliveryComplete.GetComponent<PanelDeliveryComplete>().m_ScrollView.GetComponent<ScrollRect>().content.transform;
            }
            if( goods.od_status == "5" )
            {
                panel = m_PanelOrderCancel;
                tr = m_PanelOrderCancel.GetComponent<PanelOrderCancel>().m_ScrollView.GetComponent<ScrollRect>().content.transform;
            }

            if( tr != null )
            {
                // The index is the number of lines already filed under this content, counted
                // before AddBarOrder sets this line's m_TrParent, so it equals this line's
                // zero-based position in the list.
                AddBarOrder(panel, GetMyChildGoodsCount(tr), goods, tr);
                // Stretches the scroll view's viewport over its parent and pins the pivot to the
                // top-left, matching ClearAllList.
                tr.parent.GetComponent<RectTransform>().anchorMin = Vector2.zero;
                tr.parent.GetComponent<RectTransform>().anchorMax = Vector2.one;
                tr.parent.GetComponent<RectTransform>().pivot = new Vector2(0,1);
            }
        }
    }



    /// <summary>
    /// Asks the ContentView on each of the four lists' content to run ContentScrollChanged.
    /// </summary>
    public void RefreshAllLists()
    {
        Transform tr = m_PanelOrder.GetComponent<PanelOrder>().m_ScrollView.GetComponent<ScrollRect>().content.transform;
        tr.GetComponent<ContentView>().ContentScrollChanged();

        tr = m_PanelOrderComplete.GetComponent<PanelOrderComplete>().m_ScrollView.GetComponent<ScrollRect>().content.transform;
        tr.GetComponent<ContentView>().ContentScrollChanged();

        tr = m_PanelDeliveryComplete.GetComponent<PanelDeliveryComplete>().m_ScrollView.GetComponent<ScrollRect>().content.transform;
        tr.GetComponent<ContentView>().ContentScrollChanged();

        tr = m_PanelOrderCancel.GetComponent<PanelOrderCancel>().m_ScrollView.GetComponent<ScrollRect>().content.transform;
        tr.GetComponent<ContentView>().ContentScrollChanged();
    }

    /// <summary>
    /// Setting m_bFirstGetOrderList here lets Update start new-order polling; the limit message is
    /// shown once and its flag cleared.
    /// </summary>
    public void GetOrderListComplete()
    {
        Debug.Log("===GetOrderListComplete()");
        m_bFirstGetOrderList = true;

        if(m_bShowLimitMsg)
        {
            m_bShowLimitMsg = false;
            string msg = "최대 검색수는 " + m_MaxLimitList.ToString();
            msg += "  개 입니다.\r\n검색날짜 범위를 줄여서 다시 검색해주세요.";
            ShowMsgBox(msg);
        }
    }


    /// <summary>
    /// Children are only deactivated, not destroyed; the content is shrunk to height 10 and
    /// scrolled back to the top.
    /// </summary>
    private void ClearAllList(Transform tr)
    {
        foreach( Transform child in tr)
        {
            child.gameObject.SetActive(false);
        }

        tr.parent.GetComponent<RectTransform>().anchorMin = Vector2.zero;
        tr.parent.GetComponent<RectTransform>().anchorMax = Vector2.one;
        tr.parent.GetComponent<RectTransform>().pivot = new Vector2(0,1);

        tr.GetComponent<RectTransform>().sizeDelta = new Vector2(tr.GetComponent<RectTransform>().sizeDelta.x, 10);
        tr.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
    }

    public void ShowDetailView()
    {
        ShowOrderDetail(true);
    }

    /// <summary>
    /// Counts goods lines across all loaded orders whose m_TrParent is this content, scanning every
    /// line on each call.
    /// </summary>
    private int GetMyChildGoodsCount(Transform tr_content)
    {
        int n = 0;
        for(int a=0;a<m_COrderInfoList.Count;a++)
        {
            for(int b=0;b<m_COrderInfoList[a].m_COrderInfoGoodsList.Count;b++)
            {
                COrderInfoGoods goods = m_COrderInfoList[a].m_COrderInfoGoodsList[b];
                if(goods.m_TrParent == tr_content)
                    n++;
            }
        }

        return n;
    }

    /// <summary>
    /// Bumps the owning panel's counter, records the line's parent, index and anchored position,
    /// then grows the content to fit; for n = 2 the bar sits at y = -100 and the content becomes
    /// 150 high.
    /// </summary>
    private void AddBarOrder(GameObject panel, int n, COrderInfoGoods goods, Transform tr)
    {
        if( panel == m_PanelOrder )
            panel.GetComponent<PanelOrder>().AddCount(goods);

        if( panel == m_PanelOrderComplete )
            panel.GetComponent<PanelOrderComplete>().AddCount(goods);

        if( panel == m_PanelOrderCancel )
            panel.GetComponent<PanelOrderCancel>().AddCount(goods);
        if( panel == m_PanelDeliveryComplete )
            panel.GetComponent<PanelDeliveryComplete>().AddCount(goods);

        goods.m_TrParent = tr;
        goods.m_ListIndex = n;
        float YL = m_BarOrderYL;
        float y = n;
        y = y * YL;
        goods.m_AnchoredPos3D = new Vector3(0,-y,0);

        n = n + 1;
        YL = YL * n;

        float xl = tr.GetComponent<RectTransform>().sizeDelta.x;
        tr.GetComponent<RectTransform>().sizeDelta = new Vector2(xl,YL);
    }


    /// <summary>
    /// Resets the popup cooldown, closes the popup and opens the detail view, which requests the
    /// selected order.
    /// </summary>
    public void OnButtonOrderPopupStart()
    {
        m_OrderPopupCheckTime = Time.time;
        ShowOrderPopup(false);
        ShowDetailView();
    }
    public void OnButtonOrderPopupClose()
    {
        m_OrderPopupCheckTime = Time.time;
        ShowOrderPopup(false);
    }

    /// <summary>
    /// Plays the clip once through the AudioSource on the main camera, and only when a clip is
    /// assigned.
    /// </summary>
    public void PlayOrderPopupNotifyWav()
    {
        if( m_WavPopup != null )
        {
            AudioSource asrc = Camera.main.GetComponent<AudioSource>();
            asrc.PlayOneShot(m_WavPopup);
        }
    }

    /// <summary>
    /// Opens an external web page in the default browser.
    /// </summary>
    public void OnButtonHompageLink()
    {
        Application.OpenURL("http://owner.example");
    }

    /// <summary>
    /// Clears the stored id and password, turns auto-login off and saves, so the next launch shows
    /// the login panel without logging in.
    /// </summary>
    public void LogoutComplete()
    {
        m_bLogin = false;
        m_bLoginCheck = false;
        m_UserId = string.Empty;
        m_UserPass = string.Empty;
        m_InputFiledId.text = m_UserId;
        m_InputFiledPass.text = m_UserPass;
        m_bCheckAutoLogin = false;
        SaveSetup();

        ResetCheckAutoLogin();

        ShowPanel(m_PanelLogin);
    }

    /// <summary>
    /// Only asks for confirmation; OnButtonMsgboxYes calls Logout.
    /// </summary>
    public void OnButtonLogout()
    {
        ShowMsgBoxYesNo("로그아웃 하시겠습니까?");
    }

    /// <summary>
    /// Locks the UI with the lock panel before sending the logout request.
    /// </summary>
    public void Logout()
    {
        ShowPanelLock(true);

        PhpLogout();
    }

    public void ShowOrderPopup(bool bShow)
    {
        m_PanelOrderPopup.SetActive(bShow);
        if(bShow)
            m_PanelOrderPopup.GetComponent<PanelOrderPopup>().Init();
    }


    /// <summary>
    /// Returns 0 for null, empty, non-numeric or out-of-range text; with the default integer
    /// parsing, "1,000" also gives 0.
    /// </summary>
    public static int GetIntValue(string str)
    {
        int iValue = 0;
        if( int.TryParse(str, out iValue) )
        {
            return iValue;
        }
        return 0;
    }

    public static void SetPrice(GameObject text, string str)
    {
        SetPrice(text,GetIntValue(str));
    }
    /// <summary>
    /// Formats with thousands separators and the currency suffix, e.g. 12345 becomes "12,345원"
    /// under a culture that groups with commas.
    /// </summary>
    public static void SetPrice(GameObject text, int n)
    {
        text.GetComponent<Text>().text = n.ToString("N0") + "원";
    }
    public static string GetPrice(string str)
    {
        return GetPrice(GetIntValue(str));
    }
    public static string GetPrice(int n)
    {
        return n.ToString("N0") + "원";
    }


    /// <summary>
    /// Showing resets the popup cooldown and hides the order-info sub-panels; m_SelectedOrderView
    /// is cleared before the view request so ResetOrderViewDetailValue builds nothing until a new
    /// order is set.
    /// </summary>
    public void ShowOrderDetail(bool bShow)
    {
        if(bShow)
        {
            m_OrderPopupCheckTime = Time.time;
            m_PanelOrderInfo.GetComponent<PanelOrderInfo>().ShowPanel(null,false);
        }

        m_PanelOrderDetail.SetActive(bShow);
        if(bShow)
        {
            m_SelectedOrderView = null;
            m_PanelOrderDetail.GetComponent<PanelOrderDetail>().ResetValue();
            GetPhpOrderView();
        }
    }

    public void ResetOrderViewGoodsImages()
    {
        if(m_PanelOrderDetail.activeSelf)
        {
            foreach( Transform child in m_ViewGoods.transform )
            {
                // The title image is a child of m_ViewGoods too, and has no BarGoods.
                if( child.gameObject != m_ImageGoodsTitle )
                    child.GetComponent<BarGoods>().ResetImages();
            }
        }
    }

    /// <summary>
    /// Rebuilds the detail panel for m_SelectedOrderView: removes old rows, adds one goods bar and
    /// one menu row per item plus the summary rows, then sizes each section and the scrolling
    /// parent to the sum of their heights.
    /// </summary>
    public void ResetOrderViewDetailValue()
    {
        foreach( Transform child in m_ViewGoods.transform )
        {
            if( child.gameObject != m_ImageGoodsTitle )
            {
                // Destroy takes effect only at the end of the frame, so deactivating first keeps
                // these rows out of the activeSelf height sums below.
                child.gameObject.SetActive(false);
                GameObject.Destroy(child.gameObject);
            }
        }

        foreach( Transform child in m_ViewOrderMenu.transform )
        {
            child.gameObject.SetActive(false);
            GameObject.Destroy(child.gameObject);
        }


        // With no selected order the panel stays emptied and is not sized or initialised.
        if( m_SelectedOrderView == null )
            return;

        for(int n=0;n<m_SelectedOrderView.m_COrderViewGoodsList.Count;n++)
        {
            AddOrderViewGoods(m_SelectedOrderView.m_COrderViewGoodsList[n]);
        }

        // The goods section height is the sum of its active children, which includes the title
        // image.
        float yl = 0;
        foreach( Transform child in m_ViewGoods.transform )
        {
            if(child.gameObject.activeSelf)
            {
                RectTransform rt = child.GetComponent<RectTransform>();
                yl = yl + rt.sizeDelta.y;
            }
        }
        float xl = m_ViewGoods.GetComponent<RectTransform>().sizeDelta.x;
        m_ViewGoods.GetComponent<RectTransform>().sizeDelta = new Vector2(xl,yl);
        m_ViewGoods.GetComponent<ResortItem>().Resort();



        for(int n=0;n<m_SelectedOrderView.m_COrderViewGoodsList.Count;n++)
        {
            AddOrderMenu(m_SelectedOrderView.m_COrderViewGoodsList[n],false,Color.black,Color.black);
        }
        AddOrderMenu_Others();

        yl = 0;
        foreach( Transform child in m_ViewOrderMenu.transform )
        {
            if(child.gameObject.activeSelf)
            {
                RectTransform rt = child.GetComponent<RectTransform>();
                yl = yl + rt.sizeDelta.y;
            }
        }
        xl = m_ViewOrderMenu.GetComponent<RectTransform>().sizeDelta.x;
        m_ViewOrderMenu.GetComponent<RectTransform>().sizeDelta = new Vector2(xl,yl);
        m_ViewOrderMenu.GetComponent<ResortItem>().Resort();


        // The parent's height is the six stacked sections; the width reused here is the one read
        // from m_ViewOrderMenu.
        yl = 0;
        yl = yl + m_ImageGoodsTitle.GetComponent<RectTransform>().sizeDelta.y;
        yl = yl + m_ViewGoods.GetComponent<RectTransform>().sizeDelta.y;
        yl = yl + m_ImageGoodsCenter.GetComponent<RectTransform>().sizeDelta.y;
        yl = yl + m_ViewOrderMenuTitle.GetComponent<RectTransform>().sizeDelta.y;
        yl = yl + m_ViewOrderMenu.GetComponent<RectTransform>().sizeDelta.y;
        yl = yl + m_ImageGoodsBottom.GetComponent<RectTransform>().sizeDelta.y;
        m_ViewGoods.transform.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(xl,yl);
        // Scrolls the detail view back to the top after each rebuild.
        m_ViewGoods.transform.parent.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
        m_ViewGoods.transform.parent.GetComponent<ResortItem>().Resort();


        m_PanelOrderDetail.GetComponent<PanelOrderDetail>().Init();
    }

    /// <summary>
    /// Appends the summary rows; with items 3000 x 2 and 5000 x 1 the sum row shows 11000 and the
    /// order-amount row shows count 3 next to the server's od_total_amount.
    /// </summary>
    void AddOrderMenu_Others()
    {
        int total = 0;
        int iCnt = 0;
        for(int n=0;n<m_SelectedOrderView.m_COrderViewGoodsList.Count;n++)
        {
            int icount = GetIntValue(m_SelectedOrderView.m_COrderViewGoodsList[n].sb_cnt);
            int iPrice = GetIntValue(m_SelectedOrderView.m_COrderViewGoodsList[n].sb_price);

            iCnt = iCnt + icount;

            iPrice = iPrice*icount;

            total = total + iPrice;
        }
        COrderViewGoods goods = new COrderViewGoods();
        goods.sb_name = "합계";
        goods.sb_cnt = string.Empty;
        goods.sb_price = total.ToString();
        AddOrderMenu(goods,true,Color.black,Color.black);

        goods = new COrderViewGoods();
        goods.sb_name = "타임할인";
        goods.sb_cnt = string.Empty;
        int iValue = GetIntValue(m_SelectedOrderView.od_time_amount);
        // Positive discounts are shown negative; zero and already negative values stay as they
        // are.
        if( iValue > 0 )
            iValue = -iValue;
        goods.sb_price = iValue.ToString();
        AddOrderMenu(goods,true,Color.black,Color.black);

        goods = new COrderViewGoods();
        goods.sb_name = "쿠폰할인";
        goods.sb_cnt = string.Empty;
        iValue = GetIntValue(m_SelectedOrderView.od_coupon_amount);
        if( iValue > 0 )
            iValue = -iValue;
        goods.sb_price = iValue.ToString();
        AddOrderMenu(goods,true,Color.black,Color.black);


        goods = new COrderViewGoods();
        goods.sb_name = "추가배달료";
        goods.sb_cnt = string.Empty;
        // The delivery fee is passed through as the raw server string, not parsed or negated.
        goods.sb_price = m_SelectedOrderView.od_delivery_amount;
        AddOrderMenu(goods,true,Color.black,Color.black);


        goods = new COrderViewGoods();
        goods.sb_name = "포인트할인";
        goods.sb_cnt = string.Empty;
        iValue = GetIntValue(m_SelectedOrderView.od_point_amount);
        if( iValue > 0 )
            iValue = -iValue;
        goods.sb_price = iValue.ToString();
        // The point row carries two note lines as options, drawn in the orange sub-colour passed
        // below.
        COrderViewOptions info = new COrderViewOptions();
        info.sbl_name = "*포인트 할인 금액은 매주";
        goods.m_COrderViewOptionsList.Add(info);
        info = new COrderViewOptions();
        info.sbl_name = "정산일에 추가입금";
        goods.m_COrderViewOptionsList.Add(info);
        AddOrderMenu(goods,true,Color.black,new Color(229.0f/255.0f,121.0f/255.0f,73.0f/255.0f));


        goods = new COrderViewGoods();
        goods.sb_name = "주문금액";
        goods.sb_cnt = iCnt.ToString();
        goods.sb_price = m_SelectedOrderView.od_total_amount;
        AddOrderMenu(goods,true,new Color(255.0f/255.0f,192.0f/255.0f,71.0f/255.0f),Color.black);
    }


    /// <summary>
    /// Loads the BarOrderMenu prefab from Resources, appends it as the last child of the menu view
    /// with a reset local transform, and fills it with Add_2 and the given colours for summary rows
    /// or with Add for item rows.
    /// </summary>
    void AddOrderMenu(COrderViewGoods orderViewGoods, bool bUseAdd2, Color colorMain, Color colorSub)
    {
        GameObject bar = (GameObject)Instantiate(Resources.Load("BarOrderMenu", typeof(GameObject)));
        bar.transform.SetParent(m_ViewOrderMenu.transform);
        bar.transform.SetAsLastSibling();
        bar.transform.localRotation = Quaternion.identity;
        bar.transform.localScale = Vector3.one;
        bar.transform.localPosition = Vector3.zero;
        if(bUseAdd2)
        {
           bar.GetComponent<BarOrderMenu>().Add_2(orderViewGoods, colorMain, colorSub);
        }
        else
        {
           bar.GetComponent<BarOrderMenu>().Add(orderViewGoods);
        }
        bar.GetComponent<BarOrderMenu>().m_ImageNames.GetComponent<MyVertLayout>().Init();
    }

    /// <summary>
    /// Same placement as AddOrderMenu, using the BarGoods prefab under m_ViewGoods.
    /// </summary>
    void AddOrderViewGoods(COrderViewGoods orderViewGoods)
    {
        GameObject bar = (GameObject)Instantiate(Resources.Load("BarGoods", typeof(GameObject)));
        bar.transform.SetParent(m_ViewGoods.transform);
        bar.transform.SetAsLastSibling();
        bar.transform.localRotation = Quaternion.identity;
        bar.transform.localScale = Vector3.one;
        bar.transform.localPosition = Vector3.zero;
        bar.GetComponent<BarGoods>().Init(orderViewGoods);
        bar.GetComponent<BarGoods>().m_ImageNames.GetComponent<MyVertLayout>().Init();
    }

    /// <summary>
    /// Hides the login and order-info panels unless one is the target, then activates the target;
    /// login re-enables its button and order info runs its OnButtonOrder.
    /// </summary>
    public void ShowPanel(GameObject panel)
    {
        if( panel != m_PanelLogin )
            m_PanelLogin.SetActive(false);

        if( panel != m_PanelOrderInfo )
            m_PanelOrderInfo.SetActive(false);

        if( panel == m_PanelLogin )
        {
            m_ButtonLogin.GetComponent<Button>().interactable = true;
        }

        if( panel == m_PanelOrderInfo )
        {
            m_PanelOrderInfo.GetComponent<PanelOrderInfo>().OnButtonOrder();
        }


        panel.SetActive(true);
    }

    public void ShowMsgBox(string str)
    {
        m_TextMsg.GetComponent<Text>().text = str;
        m_PanelMsgbox.SetActive(true);
    }
    public void OnButtonMsgboxOk()
    {
        m_PanelMsgbox.SetActive(false);
    }

    public void ShowMsgBoxYesNo(string str)
    {
        m_TextMsgYesNo.GetComponent<Text>().text = str;
        m_PanelMsgboxYesNo.SetActive(true);
    }
    public void OnButtonMsgboxYes()
    {
        m_PanelMsgboxYesNo.SetActive(false);
        Logout();
    }
    public void OnButtonMsgboxNo()
    {
        m_PanelMsgboxYesNo.SetActive(false);
    }

    /// <summary>
    /// Re-enables the login button that OnButtonLogin disabled.
    /// </summary>
    public void OnLoginFailed()
    {
        Debug.Log("Login Failed " + Time.time);
        m_ButtonLogin.GetComponent<Button>().interactable = true;
    }

    /// <summary>
    /// Empty id or password stops with a message; otherwise the button is disabled against repeat
    /// presses and the credentials are saved before the request is sent.
    /// </summary>
    public void OnButtonLogin()
    {
        m_UserId = m_InputFiledId.text;
        m_UserPass = m_InputFiledPass.text;
        if( string.IsNullOrEmpty(m_UserId) )
        {
            ShowMsgBox("아이디를 입력해주세요.");
            return;
        }
        if( string.IsNullOrEmpty(m_UserPass) )
        {
            ShowMsgBox("비밀번호를 입력해주세요.");
            return;
        }

        m_ButtonLogin.GetComponent<Button>().interactable = false;
        SaveSetup();

        MyDBNet.PhpSendCmd("Login",string.Empty,0,string.Empty,"cmk006_login.php");
    }

    public void LoginCheck()
    {
        MyDBNet.PhpSendCmd("LoginCheck",string.Empty,0,string.Empty,"cmk006_login_check.php");
    }
    public void PhpLogout()
    {
        MyDBNet.PhpSendCmd("Logout",string.Empty,0,string.Empty,"cmk007_logout.php");
    }

    /// <summary>
    /// Locks the UI through the GamePlay on the main camera, then sends the order acceptance
    /// request.
    /// </summary>
    public void PhpOrderInput()
    {
        Camera.main.GetComponent<GamePlay>().ShowPanelLock(true);
        MyDBNet.PhpSendCmd("OrderInput",string.Empty,0,string.Empty,"cmk043_order_ok.php");
    }

    /// <summary>
    /// Empties the shop dropdown before requesting the shop list so earlier entries are not kept.
    /// </summary>
    public void PhpGetShopList()
    {
        m_PanelOrderInfo.GetComponent<PanelOrderInfo>().m_DropdownShop.GetComponent<Dropdown>().options.Clear();
        MyDBNet.PhpSendCmd("ShopList",string.Empty,0,string.Empty,"cmk023_shop_list.php");
    }
    public void PhpOrderReject()
    {
        Camera.main.GetComponent<GamePlay>().ShowPanelLock(true);
        MyDBNet.PhpSendCmd("OrderReject",string.Empty,0,string.Empty,"cmk045_order_cancel.php");
    }

    /// <summary>
    /// Clears all four lists, the order data and the panel counters before asking for the first
    /// batch; by default the range is reset to yesterday through today first.
    /// </summary>
    public void GetPhpOrderList(bool bResetSearchToday=true)
    {
        if(bResetSearchToday)
            SetSearchDateToday();
        ShowPanelLock(true);

        Transform tr = m_PanelOrder.GetComponent<PanelOrder>().m_ScrollView.GetComponent<ScrollRect>().content.transform;
        ClearAllList(tr);
        tr = m_PanelOrderComplete.GetComponent<PanelOrderComplete>().m_ScrollView.GetComponent<ScrollRect>().content.transform;
        ClearAllList(tr);
        tr = m_PanelDeliveryComplete.GetComponent<PanelDeliveryComplete>().m_ScrollView.GetComponent<ScrollRect>().content.transform;
        ClearAllList(tr);
        tr = m_PanelOrderCancel.GetComponent<PanelOrderCancel>().m_ScrollView.GetComponent<ScrollRect>().content.transform;
        ClearAllList(tr);

        m_bShowLimitMsg = false;

        m_COrderInfoList.Clear();
        m_PanelOrder.GetComponent<PanelOrder>().Init();
        m_PanelOrderComplete.GetComponent<PanelOrderComplete>().Init();
        m_PanelDeliveryComplete.GetComponent<PanelDeliveryComplete>().Init();
        m_PanelOrderCancel.GetComponent<PanelOrderCancel>().Init();

        m_ParsingLog = string.Empty;

        // The search starts at the end date with a step count of zero.
        m_SearchDate = m_Date2;
        m_SearchDateCount = 0;
        SendGetOrderListCmd();
    }

    /// <summary>
    /// Records a status text with the current step count, then requests an order list.
    /// </summary>
    public void SendGetOrderListCmd()
    {
        m_ParsingLog = "검색준비 " + m_SearchDateCount;
        MyDBNet.PhpSendCmd("OrderList",string.Empty,0,string.Empty,"cmk041_order_list.php");
    }

    /// <summary>
    /// Resets only the pending-order panel, then requests the list under the popup command name
    /// with the same script.
    /// </summary>
    public void GetPhpOrderList_Popup()
    {
        m_PanelOrder.GetComponent<PanelOrder>().Init();
        MyDBNet.PhpSendCmd("OrderList_Popup",string.Empty,0,string.Empty,"cmk041_order_list.php");
    }
    public void GetPhpOrderView()
    {
        MyDBNet.PhpSendCmd("OrderView",string.Empty,0,string.Empty,"cmk042_order_view.php");
    }



    public void OnButtonCheckAutoLogin()
    {
        m_bCheckAutoLogin = !m_bCheckAutoLogin;

        ResetCheckAutoLogin();
        SaveSetup();
    }

    private void ResetCheckAutoLogin()
    {
        if(m_bCheckAutoLogin)
        {
            m_ButtonCheckAutoLogin.GetComponent<Image>().sprite = m_SprCheckAutoLoginOn;
        }
        else
        {
            m_ButtonCheckAutoLogin.GetComponent<Image>().sprite = m_SprCheckAutoLoginOff;
        }
    }

    public void OnButtonFindId()
    {
        Application.OpenURL("http://owner.example");
    }

    public void OnButtonFindPass()
    {
        Application.OpenURL("http://owner.example");
    }

    public void OnButtonUserCreate()
    {
        Application.OpenURL("http://owner.example");
    }


    public Texture2D m_PrintTexture = null;

    /// <summary>
    /// Polling step for new orders; it returns early while m_LockPopupCall is above zero or any
    /// order-related panel is open.
    /// </summary>
    private void OrderPopupProc()
    {
        if(m_LockPopupCall > 0)
            return;

        // 팝업이 표시중이면 체크하지 않는다.
        if(m_PanelOrderPopup.activeSelf)
            return;

        if(m_PanelOrderInput.activeSelf)
            return;

        if(m_PanelOrderReject.activeSelf)
            return;

        if(m_PanelOrderDetail.activeSelf)
            return;

        // 팝업 닫은 후 몇초간은 창을 표시하지 않는다.
        if(m_OrderPopupCheckTime > 0)
        {
            // After a show, close or poll at t = 100, nothing happens until Time.time reaches 110.
            float limitTime = 10f;
            float elapsedTime = Time.time - m_OrderPopupCheckTime;
            if(elapsedTime < limitTime)
                return;
        }

        // The first line with status "1" or "2" already loaded is shown in the popup instead of
        // asking the server.
        for(int n=0;n<m_COrderInfoList.Count;n++)
        {
            for(int k=0;k<m_COrderInfoList[n].m_COrderInfoGoodsList.Count;k++)
            {
                COrderInfoGoods goods = m_COrderInfoList[n].m_COrderInfoGoodsList[k];
                if( goods.od_status == "1" || goods.od_status == "2" )
                {
                    m_SelectedOrderInfoGoods = goods;
                    ShowOrderPopup(true);
                    m_OrderPopupCheckTime = Time.time;
                    return;
                }
            }
        }

        // With no pending line loaded, asks the server again and restarts the 10-second wait, so
        // polls go out at most once per 10 seconds.
        GetPhpOrderList_Popup();
        m_OrderPopupCheckTime = Time.time;
    }

    /// <summary>
    /// Does nothing until m_bLoginCheck is true, then polls each frame once the first order list
    /// has completed.
    /// </summary>
    void Update()
    {
        if(!m_bLoginCheck)
            return;

        if(m_bFirstGetOrderList)
        {
            OrderPopupProc();
        }
    }
}
