/*
 * Queues requests to a PHP web server, sends them one at a time as form posts that may carry a
 * query string, and applies each XML reply to static GamePlay state and the order screens. When
 * the request queue is empty, it downloads queued images one at a time instead. Callers add work
 * with PhpSendCmd or AddImageList. Every frame Update calls DBServerProc, which does nothing while
 * m_bServerProc marks a request or download in flight. DBRequestSub builds the form and query for
 * the head of m_MyDBNetList, DBRequestSubEnum waits for the reply and passes it to
 * DBNetCompleteProcessComplete, which routes it by id to ParseXML before the head is removed.
 * Replies call on into GamePlay: a Login reply invokes LoginCheck, a good LoginCheck reply invokes
 * PhpGetShopList, and a ShopList reply invokes GetPhpOrderList.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Xml;
using System.Net.NetworkInformation;
using System.Collections.Generic;

/// <summary>
/// The instance is needed only to run Update and to host the coroutines. The queues, flags and
/// session data it works on are static, so every instance shares them and other classes can reach
/// them without a reference.
/// </summary>
public class MyDBNet : MonoBehaviour {

    /// <summary>
    /// Base address of every request URL. The full URL is this value, then m_PhpHeadName, then the
    /// queued file name, then any query string. As a public instance field it can be set per
    /// component, unlike the static settings below.
    /// </summary>
    public string m_ServerUrl = "https://boss.shopserver.example/";    
    /// <summary>
    /// Separator that PhpMakeCmd puts between its parts. While it is empty, the parts are joined
    /// with nothing between them.
    /// </summary>
    public static string m_CmdPattern = string.Empty;
    /// <summary>
    /// Filled by GetMacAddress on the first Login request, then posted as device_uuid with Login
    /// and Logout.
    /// </summary>
    public static string m_MacAddress = string.Empty;

    /// <summary>
    /// Folder prefix that DBRequest puts in front of every queued PHP file name.
    /// </summary>
    static string m_PhpHeadName = "app/";

    /// <summary>
    /// Busy flag shared by requests and image downloads. It is set when one starts and cleared when
    /// its coroutine ends. DBServerProc checks it, so nothing new starts from there while one is
    /// running.
    /// </summary>
    public static bool m_bServerProc = false;
    /// <summary>
    /// Label of the work in flight: the request id, or Image&gt; followed by the image URL.
    /// </summary>
    public static string m_ServerProcMsg = string.Empty;

    /// <summary>
    /// First-in, first-out queue of pending requests. PhpSendCmd appends, DBRequest sends element
    /// 0, and DBRequestSubEnum removes element 0 after its reply is handled. The head therefore
    /// stays the request in flight until then.
    /// </summary>
    public static List<CMyDBNetInfo> m_MyDBNetList = new List<CMyDBNetInfo>();
    /// <summary>
    /// Image cache keyed by the URL with its spaces removed. This class never removes entries. A
    /// finished entry keeps m_bNeedUpdate false, with a null texture if its download failed.
    /// </summary>
    public static List<CMyImageInfo> m_MyImageList = new List<CMyImageInfo>();

    /// <summary>
    /// Enables queue processing as soon as the component starts. Requests queued before then wait
    /// in the list.
    /// </summary>
    void Start() {
        MyDBNet.StartDBProc();
    }

    /// <summary>
    /// Gate set by StartDBProc and cleared by StopDBProc. While it is false, DBServerProc neither
    /// sends requests nor downloads images, but PhpSendCmd still queues.
    /// </summary>
    static bool m_bMyDBNetStart = false;
    /// <summary>
    /// When false, PhpSendCmd drops new requests and Update stops calling DBServerProc altogether.
    /// </summary>
    static bool m_bDBNetComm = true;

    public static void StartDBProc() {
        m_bMyDBNetStart = true;
    }

    /// <summary>
    /// Stopping only blocks new work. A request or download already in flight still completes and
    /// updates the queue.
    /// </summary>
    public static void StopDBProc() {
        m_bMyDBNetStart = false;
    }    
    /// <summary>
    /// Set to false by every AddImageList call, even one whose URL is then ignored. Set to true
    /// when any download finishes, failed ones included.
    /// </summary>
    public static bool m_bImageDownloaded = false;
    void Update() {

        // Polled once per frame. The busy and start checks inside DBServerProc keep this from
        // starting a second job.
        if (MyDBNet.m_bDBNetComm) {
            DBServerProc();
        }

    }

    /// <summary>
    /// Joins the parts in order with m_CmdPattern between them. For example, parts a, b, c with
    /// pattern | give a|b|c. No parts give an empty string, and a single part is returned
    /// unchanged.
    /// </summary>
    public static string PhpMakeCmd(params string[] msgs) { //php 조립하기
        string str = string.Empty;
        for (int n = 0; n < msgs.Length; n++) {
            if (n > 0) {
                str += m_CmdPattern;
            }
            str += msgs[n];
        }

        return str;
    }

    /// <summary>
    /// Queues a request without sending it; it goes out from DBServerProc on a later frame, in
    /// queue order. exN and exStr are stored on the entry, and phpFileName chooses the script under
    /// m_PhpHeadName.
    /// </summary>
    public static void PhpSendCmd(string id, string msg, int exN = 0, string exStr = "", string phpFileName = "user.php") {
        if (!m_bDBNetComm) {
            return;
        }

        // These three ids raise GamePlay.m_LockPopupCall now. DBNetCompleteProcessComplete lowers
        // it once for each of them when the reply, or the failure, is handled, so the counter
        // balances out while they wait.
        if ((id == "OrderList") || (id == "OrderInput") || (id == "OrderReject")) { // popup여부 설정
            GamePlay.m_LockPopupCall++;
        }

        CMyDBNetInfo info = new CMyDBNetInfo();
        info.m_Id = id;
        info.m_Msg = msg;
        info.m_PhpFileName = phpFileName;
        info.m_ExStr = exStr;
        info.m_ExN = exN;

        // Appending keeps requests in call order. Nothing merges duplicates, so the same id queued
        // twice is sent twice.
        m_MyDBNetList.Add(info);
    }

    /// <summary>
    /// Runs one step of the network loop when nothing is in flight and processing is started. It
    /// sends the head of the request queue, and only when that queue is empty does it start an
    /// image download, so requests go before images.
    /// </summary>
    public void DBServerProc() {
        if (m_bServerProc) {
            return;
        }
        if (!m_bMyDBNetStart) {
            return;
        }

        if (m_MyDBNetList.Count > 0) {
            DBRequest(0);
        } else {
            GetUpdateImage();
        }
    }

    /// <summary>
    /// Registers an image URL for download by GetUpdateImage. Every space is removed first, inside
    /// the URL too, so a b.png becomes ab.png. Empty results and URLs already listed are ignored.
    /// </summary>
    public static void AddImageList(string url) {
        m_bImageDownloaded = false;
        if (string.IsNullOrEmpty(url)) {
            return;
        }
        url = url.Replace(" ", string.Empty);
        if (string.IsNullOrEmpty(url)) {
            return;
        }
        for (int n = 0; n < m_MyImageList.Count; n++) {
            if (m_MyImageList[n].m_Url == url) {
                return;
            }
        }
        CMyImageInfo imgInfo = new CMyImageInfo();
        imgInfo.m_Url = url;
        imgInfo.m_bNeedUpdate = true;
        imgInfo.m_Image = null;
        imgInfo.m_Sprite = null;

        m_MyImageList.Add(imgInfo);
    }
    /// <summary>
    /// Returns the downloaded texture for a URL. It returns null while the entry is pending, after
    /// a failed download, or when no entry matches. The URL is compared as given, so callers must
    /// pass the space-free form that AddImageList stored.
    /// </summary>
    public static Texture2D GetImageListImage(string url) {
        for (int n = 0; n < m_MyImageList.Count; n++) {
            if (!m_MyImageList[n].m_bNeedUpdate) {
                if (m_MyImageList[n].m_Url == url) {
                    return m_MyImageList[n].m_Image;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Starts the download of the first pending entry only and sets the busy flag, so DBServerProc
    /// waits for it before starting anything else. The next pending image is picked on a later
    /// frame.
    /// </summary>
    void GetUpdateImage() {
        for (int n = 0; n < m_MyImageList.Count; n++) {
            if (m_MyImageList[n].m_bNeedUpdate) {
                m_bServerProc = true;
                m_ServerProcMsg = "Image>" + m_MyImageList[n].m_Url;
                // The list index is passed rather than the entry. It stays valid because this
                // class only appends to the image list.
                StartCoroutine(GetUpdateImageSub(m_MyImageList[n].m_Url, n));
                break;
            }
        }
    }

    /// <summary>
    /// Builds m_MacAddress from every network interface. Each interface's bytes become two-digit
    /// hex joined by dashes, and the interfaces are appended with nothing between them. Bytes 0A 1B
    /// from one interface and 2C from the next give 0A-1B2C.
    /// </summary>
    void GetMacAddress() {
        NetworkInterface[] nic = NetworkInterface.GetAllNetworkInterfaces();
        foreach (NetworkInterface n in nic) {
            PhysicalAddress mac = n.GetPhysicalAddress();
            byte[] bytes = mac.GetAddressBytes();

            // Starts as null. Appending to null yields just the appended text, and an interface
            // with no address bytes leaves str null, which adds nothing to m_MacAddress.
            string str = null;

            for (int n2 = 0; n2 < bytes.Length; n2++) {
                str += bytes[n2].ToString("X2");

                if (n2 != bytes.Length - 1) {
                    str += "-";
                }
            }

            // Appends rather than assigns. DBRequestSub calls this only while m_MacAddress is
            // empty.
            m_MacAddress += str;
        }

        Debug.Log("Mac Address=" + m_MacAddress);
    }

    /// <summary>
    /// Same lookup as GetImageListImage, but returns the sprite made from the downloaded texture.
    /// It returns null in the same cases.
    /// </summary>
    public static Sprite GetImageListImageSprite(string url) {
        for (int n = 0; n < m_MyImageList.Count; n++) {
            if (!m_MyImageList[n].m_bNeedUpdate) {
                if (m_MyImageList[n].m_Url == url) {
                    return m_MyImageList[n].m_Sprite;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Downloads one image and stores the texture, and a sprite covering the whole texture with its
    /// pivot at the centre, in entry n.
    /// </summary>
    IEnumerator GetUpdateImageSub(string url, int n) {
        WWW www = new WWW(url);
        yield return www;

        //죽은 wwww 오류 체크.
        if (www.isDone && (www.error == null)) {
            Texture2D tex = www.texture;
            m_MyImageList[n].m_Image   = tex;
            m_MyImageList[n].m_Sprite  = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        }

        // Marked done even on error, so a failed image is never retried and lookups return null
        // for it from then on.
        m_MyImageList[n].m_bNeedUpdate = false;
        m_bImageDownloaded = true;

        // Asks GamePlay to redraw the order goods images now that one more may be available.
        Camera.main.GetComponent<GamePlay>().ResetOrderViewGoodsImages();

        // Cleared last, after the callbacks, so the next job can start on a later frame.
        m_bServerProc = false;
    }

    /// <summary>
    /// Sends request n of the queue; DBServerProc always passes 0. The query string is built by
    /// DBRequestSub from the id and from GamePlay state read now, at send time, not when the
    /// request was queued.
    /// </summary>
    public void DBRequest(int n) {

        string postmsg = string.Empty;
        // Set before the request starts, so DBServerProc does not start a second one on the next
        // frame.
        m_bServerProc = true;
        m_ServerProcMsg = m_MyDBNetList[n].m_Id;

        // The empty postmsg is only the starting query string, which DBRequestSub replaces for ids
        // that use one.
        DBRequestSub(m_MyDBNetList[n].m_Id, postmsg, m_PhpHeadName + m_MyDBNetList[n].m_PhpFileName);        

    }

    /// <summary>
    /// Picks the POST fields and the query string for one request id. Every request posts
    /// return_type=xml. Login and Logout post the same device and credential fields, LoginCheck
    /// posts its access pair, and the other ids put their values in the query string. An unknown id
    /// posts only return_type with no query.
    /// </summary>
    void DBRequestSub(string id, string msg, string phpfile) {

        // The device id is read on the first Login and reused afterwards, also for Logout.
        if ((id == "Login") && string.IsNullOrEmpty(m_MacAddress)){
            GetMacAddress();
        }

        WWWForm form = new WWWForm();
        form.AddField("return_type", "xml");

        if (id == "Login") {
            form.AddField("device_uuid", MyDBNet.m_MacAddress);
            form.AddField("os_type", "A");
            form.AddField("mb_id", GamePlay.m_UserId);
            form.AddField("mb_pass", GamePlay.m_UserPass);
        }

        if (id == "Logout") {
            form.AddField("device_uuid", MyDBNet.m_MacAddress);
            form.AddField("os_type", "A");
            form.AddField("mb_id", GamePlay.m_UserId);
            form.AddField("mb_pass", GamePlay.m_UserPass);
        }

        if (id == "LoginCheck") {
            form.AddField("AccessID", GamePlay.m_AccessId);
            form.AddField("AccessToken", GamePlay.m_AccessToken);            
        }

        // For example, AccessID 7 and token t with no shop chosen give
        // ?AccessID=7&AccessToken=t&s_day= and &e_day= with the panel's two dates. sp_idx is left
        // out while m_Shop_sp_idx is null or empty.
        if (id == "OrderList") {
            msg = "?AccessID=" + GamePlay.m_AccessId;
            msg += "&AccessToken=" + GamePlay.m_AccessToken;
            if (!string.IsNullOrEmpty(GamePlay.m_Shop_sp_idx)) {
                msg += "&sp_idx=" + GamePlay.m_Shop_sp_idx;
            }
            msg += "&s_day=" + Camera.main.GetComponent<GamePlay>().m_PanelOrderInfo.GetComponent<PanelOrderInfo>().GetSearchDate1();
            msg += "&e_day=" + Camera.main.GetComponent<GamePlay>().m_PanelOrderInfo.GetComponent<PanelOrderInfo>().GetSearchDate2();
        }

        // The popup list asks only for od_status 1 and, unlike OrderList, does not raise
        // m_LockPopupCall.
        if (id == "OrderList_Popup") {
            msg = "?AccessID=" + GamePlay.m_AccessId;
            msg += "&AccessToken=" + GamePlay.m_AccessToken;
            msg += "&od_status=1";
        }

        // Uses the order picked from the list. Its reply replaces GamePlay.m_SelectedOrderView,
        // which OrderInput and OrderReject then read.
        if (id == "OrderView") {
            msg = "?AccessID=" + GamePlay.m_AccessId;
            msg += "&AccessToken=" + GamePlay.m_AccessToken;
            msg += "&od_idx=" + GamePlay.m_SelectedOrderInfoGoods.od_idx;
            msg += "&sp_idx=" + GamePlay.m_SelectedOrderInfoGoods.sp_idx;                 
        }

        if (id == "ShopList") {
            msg = "?AccessID=" + GamePlay.m_AccessId;
            msg += "&AccessToken=" + GamePlay.m_AccessToken;
        }

        // od_delivery_time comes from PanelOrderInput.m_OrderInputRes. OrderReject below sends
        // PanelOrderReject.m_RejectRes as od_cancel_type in the same way.
        if (id == "OrderInput") {
            msg = "?AccessID=" + GamePlay.m_AccessId;
            msg += "&AccessToken=" + GamePlay.m_AccessToken;
            msg += "&od_idx=" + GamePlay.m_SelectedOrderView.od_idx;
            msg += "&sp_idx=" + GamePlay.m_SelectedOrderView.sp_idx;
            msg += "&od_delivery_time=" + PanelOrderInput.m_OrderInputRes;
        }

        if (id == "OrderReject") {
            msg = "?AccessID=" + GamePlay.m_AccessId;
            msg += "&AccessToken=" + GamePlay.m_AccessToken;
            msg += "&od_idx=" + GamePlay.m_SelectedOrderView.od_idx;
            msg += "&sp_idx=" + GamePlay.m_SelectedOrderView.sp_idx;
            msg += "&od_cancel_type=" + PanelOrderReject.m_RejectRes;
        }

        // The form and query are fixed at this point; the coroutine only sends them and waits.
        StartCoroutine(DBRequestSubEnum(form, phpfile, msg));
    }

    /// <summary>
    /// Sends one request and hands the reply to DBNetCompleteProcessComplete. The WWW is built with
    /// a form, so every request is a POST whose URL may also carry the query string, for example
    /// m_ServerUrl followed by app/user.php?AccessID=7&amp;AccessToken=t.
    /// </summary>
    IEnumerator DBRequestSubEnum(WWWForm form, string phpfile, string msg) {
        string url = m_ServerUrl + phpfile;
        url += msg;

        // The using block disposes of the WWW after the reply is handled, including after a caught
        // XmlException.
        using (WWW www = new WWW(url, form)) {
            // Polls once per frame until the transfer ends, whether or not it succeeded.
            while (!www.isDone) {
                yield return null;
            }

            bool bProcessed = true;

            if (www.isDone && (www.error == null)) {
                try {
                    // LoadXml throws before the handler releases the wait panel or lowers the lock
                    // count. When the catch below reruns the handler as a failure, those steps
                    // therefore still run exactly once.
                    bProcessed = DBNetCompleteProcessComplete(true, www.text);
                } catch (XmlException) {
                    // A reply that is not well-formed XML, such as an error page, is a failed request.
                    bProcessed = DBNetCompleteProcessComplete(false);
                }
            } else {
                // Network or HTTP errors skip parsing. The handler still runs, so ids that hold a
                // wait panel or a lock count can release them.
                bProcessed = DBNetCompleteProcessComplete(false);
            }

            // 웹자료 잘 보내졌을 경우
            if (bProcessed) {
                // DBNetCompleteProcessComplete returns true in every case, so the head is removed
                // after one attempt whether or not it succeeded.
                MyDBNet.m_MyDBNetList.RemoveAt(0);
            }
        }
        // Cleared after the removal, so the next Update sees the next queued request, or the image
        // queue, rather than the finished one.
        m_bServerProc = false;

    }

    /// <summary>
    /// Reads an XML reply for one request id and applies it to GamePlay state and panels. Several
    /// ids share tags such as result and result_text, so each block checks its own id. Single
    /// values read with foreach keep the text of the last matching element.
    /// </summary>
    void ParseXML(string reqId, string str) {

        // Failed requests call in with an empty string and return here before any parsing.
        if (string.IsNullOrEmpty(str)) {
            return;
        }

        GamePlay gp = Camera.main.GetComponent<GamePlay>();

        Debug.Log("---parse---" + reqId);
        // The Login reply text is not written to the log; every other reply is.
        if (reqId != "Login") {
            Debug.Log(str);
        }

        XmlDocument doc = new XmlDocument();
        // With no resolver set, external DTDs and entities are not fetched while the server text
        // is parsed. LoadXml throws on malformed text; DBRequestSubEnum then handles the reply as failed.
        doc.XmlResolver = null;
        doc.LoadXml(str);        

        XmlNodeList list;
        bool bSucc = false;

        // First Login block: stores the session token and id. The token loop runs first, so the
        // token is already set when LoginCheck is invoked. LoginCheck is invoked once per AccessID
        // element, so a reply without one never invokes it.
        if (reqId == "Login") {

            list = doc.GetElementsByTagName("AccessToken");
            foreach (XmlNode node in list) {
                GamePlay.m_AccessToken = node.InnerText;
            }

            list = doc.GetElementsByTagName("AccessID");
            foreach (XmlNode node in list) {
                GamePlay.m_AccessId = node.InnerText;
                gp.LoginCheck();
            }            

        }

        // A confirmed order input reloads the order list. Any other result changes nothing here.
        if (reqId == "OrderInput") {

            list = doc.GetElementsByTagName("result");
            foreach (XmlNode node in list) {
                if (node.InnerText == "ok") {
                    Camera.main.GetComponent<GamePlay>().GetPhpOrderList(true);
                }
            }
        }

        // The order list is reloaded at the end whether or not the reply said ok. Only the rebuild
        // of the shop list and dropdown depends on it.
        if (reqId == "ShopList") {

            list = doc.GetElementsByTagName("result");
            foreach (XmlNode node in list) {
                if (node.InnerText == "ok") {
                    bSucc = true;
                    Debug.Log("SHOP --------------ok");
                }
            }            

            // Options are appended to the dropdown, which PhpGetShopList cleared, and m_CShopList is
            // cleared here first, so dropdown entry k stays m_CShopList[k-1] after another sign-in.
            if (bSucc) {
                // strlist starts with a fixed first label, so a reply with two shops yields three
                // dropdown options.
                GamePlay.m_CShopList.Clear();
                List<string> strlist = new List<string>();
                strlist.Add("전체 업소");                
                list = doc.GetElementsByTagName("list");
                if (list != null) {

                    foreach (XmlNode node in list) {
                        foreach (XmlNode cnode in node.ChildNodes) {
                            if (cnode.Name == "data") {
                                CShop ci = new CShop();

                                // Unknown child tags are skipped, and a tag missing from the reply
                                // leaves that CShop field as constructed.
                                foreach (XmlElement pn in cnode) {
                                    if (pn.Name == "sp_name") {
                                        ci.sp_name = pn.InnerText;
                                    }

                                    if (pn.Name == "sp_idx") {
                                        ci.sp_idx = pn.InnerText;
                                    }

                                    if (pn.Name == "rocket_time") {
                                        ci.rocket_time = pn.InnerText;
                                    }
                                }

                                strlist.Add(ci.sp_name);
                                GamePlay.m_CShopList.Add(ci);
                            }
                        }
                    }                    

                    for (int n = 0; n < strlist.Count; n++) {
                        Dropdown.OptionData option = new Dropdown.OptionData();
                        option.text = strlist[n];
                        Camera.main.GetComponent<GamePlay>().m_PanelOrderInfo.GetComponent<PanelOrderInfo>().m_DropdownShop.GetComponent<Dropdown>().options.Add(option);
                    }
                    if (strlist.Count > 0) {
                        Camera.main.GetComponent<GamePlay>().m_PanelOrderInfo.GetComponent<PanelOrderInfo>().m_DropdownShop.GetComponent<Dropdown>().value = -1;			// 이벤트 발생시키기 위해...
                        Camera.main.GetComponent<GamePlay>().m_PanelOrderInfo.GetComponent<PanelOrderInfo>().m_DropdownShop.GetComponent<Dropdown>().value = 0;
                    }
                }
            }
            Camera.main.GetComponent<GamePlay>().GetPhpOrderList(true);
        }

        if (reqId == "OrderReject") {

            list = doc.GetElementsByTagName("result");
            foreach (XmlNode node in list) {
                if (node.InnerText == "ok") {
                    Camera.main.GetComponent<GamePlay>().GetPhpOrderList(true);
                }
            }
        }

        // Logout: ok calls LogoutComplete. Otherwise the first result_text, if any, is shown; the
        // counter lets only cnt 0 through.
        if (reqId == "Logout") {
            list = doc.GetElementsByTagName("result");
            foreach (XmlNode node in list) {
                if (node.InnerText == "ok") {
                    bSucc = true;
                    Camera.main.GetComponent<GamePlay>().LogoutComplete();
                }
            }

            if (!bSucc) {
                list = doc.GetElementsByTagName("result_text");

                int cnt = 0;
                foreach (XmlNode node in list) {
                    if (cnt == 0) {
                        Camera.main.GetComponent<GamePlay>().ShowMsgBox(node.InnerText);
                    }
                    cnt++;
                }
            }
        }

        // Second Login block, run after the token block above. It only ever sets m_bLogin to true,
        // on result ok, and DBNetCompleteProcessComplete checks that flag right afterwards. On
        // failure the first result_text is shown.
        if (reqId == "Login") {

            list = doc.GetElementsByTagName("result");
            foreach (XmlNode node in list) {
                if (node.InnerText == "ok") {
                    bSucc = true;
                    GamePlay.m_bLogin = true;
                }
            }

            if (!bSucc) {
                list = doc.GetElementsByTagName("result_text");

                int cnt = 0;
                foreach (XmlNode node in list) {
                    if(cnt == 0) {
                        Camera.main.GetComponent<GamePlay>().ShowMsgBox(node.InnerText);
                    }
                    cnt++;
                }
            }
        }

        // LoginCheck on ok: copies the profile fields, marks the check done, shows the order panel
        // and calls PhpGetShopList. Otherwise it calls OnLoginFailed and shows the first
        // result_text.
        if (reqId == "LoginCheck") {

            list = doc.GetElementsByTagName("result");
            foreach (XmlNode node in list) {
                if (node.InnerText == "ok") {
                    bSucc = true;
                }
            }
            
            if (bSucc) {

                list = doc.GetElementsByTagName("mb_idx");
                foreach (XmlNode node in list) {
                    GamePlay.m_mb_idx = node.InnerText;
                }
                list = doc.GetElementsByTagName("mb_id");
                foreach (XmlNode node in list) {
                    GamePlay.m_mb_id = node.InnerText;
                }
                list = doc.GetElementsByTagName("mb_nick");
                foreach (XmlNode node in list) {
                    GamePlay.m_mb_nick = node.InnerText;
                }
                list = doc.GetElementsByTagName("mb_level");
                foreach (XmlNode node in list) {
                    GamePlay.m_mb_level = node.InnerText;
                }

                GamePlay.m_bLoginCheck = true;
                gp.ShowPanel(gp.m_PanelOrderInfo);
                gp.PhpGetShopList();

            } else {
                Camera.main.GetComponent<GamePlay>().OnLoginFailed();               

                list = doc.GetElementsByTagName("result_text");
                int cnt = 0;
                foreach (XmlNode node in list) {
                    if (cnt == 0) {
                        Camera.main.GetComponent<GamePlay>().ShowMsgBox(node.InnerText);
                    }
                    cnt++;
                }
            }
        }

        // Both order lists are gathered into one COrderInfo across every info element, reading
        // result, order_count, order_amount and the data entries under list.
        if ((reqId == "OrderList" ) || (reqId == "OrderList_Popup")) {
            list = doc.GetElementsByTagName("info");
            if (list != null) {
                COrderInfo orderInfo = new COrderInfo();
                int n2 = 0;
                foreach (XmlNode node in list) {
                    foreach (XmlNode cnode in node.ChildNodes) {
                        if (cnode.Name == "result") {
                            if (cnode.InnerText == "ok") {
                                bSucc = true;
                            }
                        }
                        if (cnode.Name == "order_count") {
                            orderInfo.order_count = cnode.InnerText;
                        }
                        if (cnode.Name == "order_amount") {
                            orderInfo.order_amount = cnode.InnerText;
                        }
                        if (cnode.Name == "list") {
                            foreach (XmlNode cdata in cnode.ChildNodes) {
                                if (cdata.Name == "data") {
                                    COrderInfoGoods info = LoadCOrderInfoGoods(doc, cdata);
                                    orderInfo.m_COrderInfoGoodsList.Add(info);

                                    //오프라인 표시 갯수
                                    if (reqId == "OrderList") {
                                        // Only the full list is capped. Entries whose od_status is
                                        // neither 1 nor 2 are counted, and the entry that reaches
                                        // GamePlay.m_MaxLimitList is still added before the loops
                                        // stop. With a limit of 3 and statuses 1, 3, 4, 2, 5, 6,
                                        // the counts go 0, 1, 2, 2, 3, so five entries are added
                                        // and 6 is never read.
                                        if ((info.od_status != "1") && (info.od_status != "2")) {
                                            n2++;
                                            if (n2 >= GamePlay.m_MaxLimitList) {
                                                GamePlay.m_bShowLimitMsg = true;
                                                Debug.Log("breaked----------01");
                                                break;
                                            }
                                        }
                                    }

                                }
                            }
                        }

                        // Carries the break out through the child and info loops, so nothing after
                        // the capped entry is read, including any later order_count or
                        // order_amount tags.
                        if (GamePlay.m_bShowLimitMsg) {
                            break;
                        }
                    }
                    if (GamePlay.m_bShowLimitMsg) {
                        break;
                    }

                }

                // Called once per reply with everything gathered, whether or not a result element
                // said ok and also when the list was capped.
                Camera.main.GetComponent<GamePlay>().AddOrderInfo(orderInfo);
            }
        }

        // OrderView fills one COrderView from data, plus goods and their options from data_sub. It
        // then stores it as the selected order and redraws the detail view, whether or not a
        // result element said ok.
        if (reqId == "OrderView") {

            list = doc.GetElementsByTagName("info");
            if (list != null) {
                COrderView ov = new COrderView();
                foreach (XmlNode node in list) {
                    foreach (XmlNode cnode in node.ChildNodes) {
                        if (cnode.Name == "result") {
                            if (cnode.InnerText == "ok") {
                                bSucc = true;
                            }
                        }

                        // Each known tag is copied into the field of the same name. Unknown tags
                        // are ignored, and a tag missing from the reply leaves that field as
                        // constructed.
                        if (cnode.Name == "data") { //1st cnode             
                            foreach (XmlElement pn in cnode) {

                                if (pn.Name == "od_idx") {
                                    ov.od_idx = pn.InnerText;
                                }

                                if (pn.Name == "od_num") {
                                    ov.od_num = pn.InnerText;
                                }

                                if (pn.Name == "mb_idx") {
                                    ov.mb_idx = pn.InnerText;
                                }

                                if (pn.Name == "mb_id") {
                                    ov.mb_id = pn.InnerText;
                                }

                                if (pn.Name == "od_status") {
                                    ov.od_status = pn.InnerText;
                                }

                                if (pn.Name == "od_title") {
                                    ov.od_title = pn.InnerText;
                                }

                                if (pn.Name == "od_pay_type") {
                                    ov.od_pay_type = pn.InnerText;
                                }

                                if (pn.Name == "sts_idx") {
                                    ov.sts_idx = pn.InnerText;
                                }

                                if (pn.Name == "od_paymethod") {
                                    ov.od_paymethod = pn.InnerText;
                                }

                                if (pn.Name == "od_pay_amount") {
                                    ov.od_pay_amount = pn.InnerText;
                                }

                                if (pn.Name == "od_amount") {
                                    ov.od_amount = pn.InnerText;
                                }

                                if (pn.Name == "od_delivery_amount") {
                                    ov.od_delivery_amount = pn.InnerText;
                                }

                                if (pn.Name == "od_stemp_amount") {
                                    ov.od_stemp_amount = pn.InnerText;
                                }

                                if (pn.Name == "od_point_amount") {
                                    ov.od_point_amount = pn.InnerText;
                                }

                                if (pn.Name == "od_time_amount") {
                                    ov.od_time_amount = pn.InnerText;
                                }

                                if (pn.Name == "od_okcash_amount") {
                                    ov.od_okcash_amount = pn.InnerText;
                                }

                                if (pn.Name == "od_coupon_amount") {
                                    ov.od_coupon_amount = pn.InnerText;
                                }

                                if (pn.Name == "od_total_amount") {
                                    ov.od_total_amount = pn.InnerText;
                                }

                                if (pn.Name == "sp_idx") {
                                    ov.sp_idx = pn.InnerText;
                                }

                                if (pn.Name == "od_ipgum_bank") {
                                    ov.od_ipgum_bank = pn.InnerText;
                                }

                                if (pn.Name == "od_ipgum_name") {
                                    ov.od_ipgum_name = pn.InnerText;
                                }

                                if (pn.Name == "od_ipgum_num") {
                                    ov.od_ipgum_num = pn.InnerText;
                                }

                                if (pn.Name == "od_tno") {
                                    ov.od_tno = pn.InnerText;
                                }

                                if (pn.Name == "od_rno") {
                                    ov.od_rno = pn.InnerText;
                                }

                                if (pn.Name == "od_bank") {
                                    ov.od_bank = pn.InnerText;
                                }

                                if (pn.Name == "od_regdate") {
                                    ov.od_regdate = pn.InnerText;
                                }

                                if (pn.Name == "od_paydate") {
                                    ov.od_paydate = pn.InnerText;
                                }

                                if (pn.Name == "od_zip") {
                                    ov.od_zip = pn.InnerText;
                                }

                                if (pn.Name == "od_addr1") {
                                    ov.od_addr1 = pn.InnerText;
                                }

                                if (pn.Name == "od_addr2") {
                                    ov.od_addr2 = pn.InnerText;
                                }

                                if (pn.Name == "od_hp") {
                                    ov.od_hp = pn.InnerText;
                                }

                                if (pn.Name == "od_safe_hp") {
                                    ov.od_safe_hp = pn.InnerText;
                                }

                                if (pn.Name == "od_msg") {
                                    ov.od_msg = pn.InnerText;
                                }

                                if (pn.Name == "od_subpay_hp") {
                                    ov.od_subpay_hp = pn.InnerText;
                                }

                                if (pn.Name == "od_subpay_time") {
                                    ov.od_subpay_time = pn.InnerText;
                                }

                                if (pn.Name == "od_coupon") {
                                    ov.od_coupon = pn.InnerText;
                                }

                                if (pn.Name == "cpl_idx") {
                                    ov.cpl_idx = pn.InnerText;
                                }

                                if (pn.Name == "fc_idx") {
                                    ov.fc_idx = pn.InnerText;
                                }

                                if (pn.Name == "rd_idx") {
                                    ov.rd_idx = pn.InnerText;
                                }

                                if (pn.Name == "od_okcash_number") {
                                    ov.od_okcash_number = pn.InnerText;
                                }

                                if (pn.Name == "od_delivery_time") {
                                    ov.od_delivery_time = pn.InnerText;
                                }

                                if (pn.Name == "od_flag") {
                                    ov.od_flag = pn.InnerText;
                                }

                                if (pn.Name == "od_cancel_type") {
                                    ov.od_cancel_type = pn.InnerText;
                                }

                                if (pn.Name == "od_bizalarm") {
                                    ov.od_bizalarm = pn.InnerText;
                                }

                                if (pn.Name == "od_reviewed") {
                                    ov.od_reviewed = pn.InnerText;
                                }

                                if (pn.Name == "shop_settle_date") {
                                    ov.shop_settle_date = pn.InnerText;
                                }

                            }
                        }

                        // data_sub holds one data element per ordered goods line, each read by
                        // LoadCOrderViewGoods in reply order.
                        if (cnode.Name == "data_sub") { //1st cnode             

                            foreach (XmlNode xn in cnode.ChildNodes) {
                                if (xn.Name == "data") {
                                    COrderViewGoods orderViewGoods = LoadCOrderViewGoods(doc, xn);
                                    ov.m_COrderViewGoodsList.Add(orderViewGoods);
                                }
                            }
                        }


                    }
                }

                // The order stored here is what later OrderInput and OrderReject requests send as
                // od_idx and sp_idx.
                GamePlay.m_SelectedOrderView = ov;
                Camera.main.GetComponent<GamePlay>().ResetOrderViewDetailValue();
            }
        }

    }

    /// <summary>
    /// Maps one goods data element to a COrderViewGoods by tag name, including its nested option
    /// list. Unknown tags are skipped.
    /// </summary>
    COrderViewGoods LoadCOrderViewGoods(XmlDocument xmlDoc, XmlNode xnode) {
        COrderViewGoods orderViewGoods = new COrderViewGoods();

        foreach (XmlElement pn in xnode) {

            if (pn.Name == "odl_idx") {
                orderViewGoods.odl_idx = pn.InnerText;
            }

            if (pn.Name == "od_idx") {
                orderViewGoods.od_idx = pn.InnerText;
            }

            if (pn.Name == "sb_idx") {
                orderViewGoods.sb_idx = pn.InnerText;
            }

            if (pn.Name == "odl_regdate") {
                orderViewGoods.odl_regdate = pn.InnerText;
            }

            if (pn.Name == "mb_id") {
                orderViewGoods.mb_id = pn.InnerText;
            }

            if (pn.Name == "sp_idx") {
                orderViewGoods.sp_idx = pn.InnerText;
            }

            if (pn.Name == "st_idx") {
                orderViewGoods.st_idx = pn.InnerText;
            }

            if (pn.Name == "sm_idx") {
                orderViewGoods.sm_idx = pn.InnerText;
            }

            if (pn.Name == "sts_idx") {
                orderViewGoods.sts_idx = pn.InnerText;
            }

            if (pn.Name == "sb_name") {
                orderViewGoods.sb_name = pn.InnerText;
            }

            if (pn.Name == "sb_cnt") {
                orderViewGoods.sb_cnt = pn.InnerText;
            }

            if (pn.Name == "ts_idx") {
                orderViewGoods.ts_idx = pn.InnerText;
            }

            if (pn.Name == "sb_timesale_start") {
                orderViewGoods.sb_timesale_start = pn.InnerText;
            }

            if (pn.Name == "sb_timesale_end") {
                orderViewGoods.sb_timesale_end = pn.InnerText;
            }

            if (pn.Name == "sb_persent") {
                orderViewGoods.sb_persent = pn.InnerText;
            }

            if (pn.Name == "sb_status") {
                orderViewGoods.sb_status = pn.InnerText;
            }

            if (pn.Name == "sm_img") {
                orderViewGoods.sm_img = pn.InnerText;
            }

            if (pn.Name == "sb_price") {
                orderViewGoods.sb_price = pn.InnerText;
            }

            if (pn.Name == "sm_img_thumb") {
                orderViewGoods.sm_img_thumb = pn.InnerText;
            }

            // Each data child of option becomes one COrderViewOptions, added in reply order.
            if (pn.Name == "option") {

                foreach (XmlNode x in pn.ChildNodes) {
                    if (x.Name == "data") {
                        COrderViewOptions vo = new COrderViewOptions();
                        foreach (XmlElement op in x) {
                            if (op.Name == "sbl_idx") {
                                vo.sbl_idx = op.InnerText;
                            }
                            if (op.Name == "sb_idx") {
                                vo.sb_idx = op.InnerText;
                            }
                            if (op.Name == "ssb_idx") {
                                vo.ssb_idx = op.InnerText;
                            }
                            if (op.Name == "sbl_name") {
                                vo.sbl_name = op.InnerText;
                            }
                            if (op.Name == "sbl_group_name") {
                                vo.sbl_group_name = op.InnerText;
                            }
                            if (op.Name == "sbl_num") {
                                vo.sbl_num = op.InnerText;
                            }
                            if (op.Name == "sbl_type") {
                                vo.sbl_type = op.InnerText;
                            }
                            if (op.Name == "sbl_price") {
                                vo.sbl_price = op.InnerText;
                            }
                            if (op.Name == "sbl_sale") {
                                vo.sbl_sale = op.InnerText;
                            }
                            if (op.Name == "sbl_price_sale") {
                                vo.sbl_price_sale = op.InnerText;
                            }
                            if (op.Name == "sbl_regdate") {
                                vo.sbl_regdate = op.InnerText;
                            }
                        }

                        orderViewGoods.m_COrderViewOptionsList.Add(vo);
                    }
                }

            }
        }

        return orderViewGoods;
    }

    /// <summary>
    /// Maps one order data element from an order list reply to a COrderInfoGoods by tag name.
    /// Unknown tags are skipped, and absent ones leave the field as constructed.
    /// </summary>
    COrderInfoGoods LoadCOrderInfoGoods(XmlDocument xmlDoc, XmlNode xnode) {
        COrderInfoGoods coigInfo = new COrderInfoGoods();

        foreach (XmlElement pn in xnode) {
            if (pn.Name == "od_idx") {
                coigInfo.od_idx = pn.InnerText;
            }

            if (pn.Name == "od_num") {
                coigInfo.od_num = pn.InnerText;
            }

            if (pn.Name == "mb_idx") {
                coigInfo.mb_idx = pn.InnerText;
            }

            if (pn.Name == "mb_id") {
                coigInfo.mb_id = pn.InnerText;
            }

            if (pn.Name == "od_status") {
                coigInfo.od_status = pn.InnerText;
            }

            if (pn.Name == "od_title") {
                coigInfo.od_title = pn.InnerText;
            }

            if (pn.Name == "od_pay_type") {
                coigInfo.od_pay_type = pn.InnerText;
            }

            if (pn.Name == "sts_idx") {
                coigInfo.sts_idx = pn.InnerText;
            }

            if (pn.Name == "od_paymethod") {
                coigInfo.od_paymethod = pn.InnerText;
            }

            if (pn.Name == "od_pay_amount") {
                coigInfo.od_pay_amount = pn.InnerText;
            }

            if (pn.Name == "od_amount") {
                coigInfo.od_amount = pn.InnerText;
            }

            if (pn.Name == "od_delivery_amount") {
                coigInfo.od_delivery_amount = pn.InnerText;
            }

            if (pn.Name == "od_stemp_amount") {
                coigInfo.od_stemp_amount = pn.InnerText;
            }

            if (pn.Name == "od_point_amount") {
                coigInfo.od_point_amount = pn.InnerText;
            }

            if (pn.Name == "od_time_amount") {
                coigInfo.od_time_amount = pn.InnerText;
            }

            if (pn.Name == "od_okcash_amount") {
                coigInfo.od_okcash_amount = pn.InnerText;
            }
            
            if (pn.Name == "od_coupon_amount") {
                coigInfo.od_coupon_amount = pn.InnerText;
            }

            if (pn.Name == "od_total_amount") {
                coigInfo.od_total_amount = pn.InnerText;
            }

            if (pn.Name == "sp_idx") {
                coigInfo.sp_idx = pn.InnerText;
            }

            if (pn.Name == "od_ipgum_bank") {
                coigInfo.od_ipgum_bank = pn.InnerText;
            }

            if (pn.Name == "od_tno") {
                coigInfo.od_tno = pn.InnerText;
            }

            if (pn.Name == "od_rno") {
                coigInfo.od_rno = pn.InnerText;
            }

            if (pn.Name == "od_bank") {
                coigInfo.od_bank = pn.InnerText;
            }

            if (pn.Name == "od_regdate") {
                coigInfo.od_regdate = pn.InnerText;
            }

            if (pn.Name == "od_paydate") {
                coigInfo.od_paydate = pn.InnerText;
            }

            if (pn.Name == "od_zip") {
                coigInfo.od_zip = pn.InnerText;
            }

            if (pn.Name == "od_addr1") {
                coigInfo.od_addr1 = pn.InnerText;
            }

            if (pn.Name == "od_addr2") {
                coigInfo.od_addr2 = pn.InnerText;
            }

            if (pn.Name == "od_hp") {
                coigInfo.od_hp = pn.InnerText;
            }

            if (pn.Name == "od_safe_hp") {
                coigInfo.od_safe_hp = pn.InnerText;
            }

            if (pn.Name == "od_msg") {
                coigInfo.od_msg = pn.InnerText;
            }

            if (pn.Name == "od_subpay_hp") {
                coigInfo.od_subpay_hp = pn.InnerText;
            }

            if (pn.Name == "od_subpay_time") {
                coigInfo.od_subpay_time = pn.InnerText;
            }

            if (pn.Name == "od_coupon") {
                coigInfo.od_coupon = pn.InnerText;
            }

            if (pn.Name == "cpl_idx") {
                coigInfo.cpl_idx = pn.InnerText;
            }

            if (pn.Name == "fc_idx") {
                coigInfo.fc_idx = pn.InnerText;
            }

            if (pn.Name == "rd_idx") {
                coigInfo.rd_idx = pn.InnerText;
            }

            if (pn.Name == "od_okcash_number") {
                coigInfo.od_okcash_number = pn.InnerText;
            }

            if (pn.Name == "od_delivery_time") {
                coigInfo.od_delivery_time = pn.InnerText;
            }

            if (pn.Name == "od_flag") {
                coigInfo.od_flag = pn.InnerText;
            }

            if (pn.Name == "od_cancel_type") {
                coigInfo.od_cancel_type = pn.InnerText;
            }

            // This reply is read with the tag bizalarm, whereas the order view reply is read with
            // od_bizalarm.
            if (pn.Name == "bizalarm") {
                coigInfo.bizalarm = pn.InnerText;
            }

            if (pn.Name == "od_reviewed") {
                coigInfo.od_reviewed = pn.InnerText;
            }

            if (pn.Name == "shop_settle_date") {
                coigInfo.shop_settle_date = pn.InnerText;
            }

            if (pn.Name == "sp_name") {
                coigInfo.sp_name = pn.InnerText;
            }

            if (pn.Name == "main_img") {
                coigInfo.main_img = pn.InnerText;
            }

            if (pn.Name == "main_img_thumb") {
                coigInfo.main_img_thumb = pn.InnerText;
            }

            if (pn.Name == "od_status_txt") {
                coigInfo.od_status_txt = pn.InnerText;
            }
        }

        return coigInfo;
    }

    COrderInfo LoadOrderList(XmlDocument xmlDoc, XmlNode xnode) {
        COrderInfo orderInfo = new COrderInfo();
        return orderInfo;
    }

   /// <summary>
   /// Routes a finished request to its handler by the id at the head of the queue, which is still
   /// the request just sent because removal happens only after this returns. bSucc is false for
   /// network errors and unparseable replies; str is then empty, so ParseXML returns at once. The
   /// return value decides removal.
   /// </summary>
   bool DBNetCompleteProcessComplete(bool bSucc, string str = "") {

        string req_id = MyDBNet.m_MyDBNetList[0].m_Id;

        GamePlay gp = Camera.main.GetComponent<GamePlay>();

        // LoginCheck, Logout, OrderInput, OrderReject and OrderList stop the wait animation.
        // ShopList, Login, OrderView and OrderList_Popup do not.
        if (req_id == "LoginCheck") {
            ParseXML(req_id, str);
            Camera.main.GetComponent<GamePlay>().ShowPanelLock(false); // stop WaitAnimation
        }
        if (req_id == "Logout") {
            ParseXML(req_id, str);
            Camera.main.GetComponent<GamePlay>().ShowPanelLock(false); // stop WaitAnimation
        }
        if (req_id == "ShopList") {
            ParseXML(req_id, str);
        }
        if (req_id == "OrderInput") {     
            ParseXML(req_id, str);
            Camera.main.GetComponent<GamePlay>().ShowPanelLock(false); // stop WaitAnimation
            // Pairs with the increment that PhpSendCmd made for this id; OrderReject below does
            // the same.
            GamePlay.m_LockPopupCall--;
        }

        if (req_id == "OrderReject") {
            ParseXML(req_id, str);
            Camera.main.GetComponent<GamePlay>().ShowPanelLock(false); // stop WaitAnimation
            GamePlay.m_LockPopupCall--;
        }
        // OnLoginFailed runs whenever m_bLogin is still false after the reply is handled, which
        // includes a network failure.
        if (req_id == "Login") {
            ParseXML(req_id, str);
            if (!GamePlay.m_bLogin) {
                Camera.main.GetComponent<GamePlay>().OnLoginFailed();
            }
        }

        if (req_id == "OrderView") {
            ParseXML(req_id, str);
        }

        // Order lists are parsed only on success, with markers appended to m_ParsingLog before and
        // after parsing. Both kinds end with RefreshAllLists, success or not.
        if ((req_id == "OrderList_Popup" ) || req_id == "OrderList") {
            if (bSucc) {
                if (req_id == "OrderList") {
                    GamePlay.m_ParsingLog += " 파싱";
                    Debug.Log("파싱" + Time.time);
                }
                ParseXML(req_id, str);
                GamePlay.m_ParsingLog += " (OK)";
            }

            // The full list also stops the wait animation, reports completion, shows a retry
            // message on failure and lowers the lock count raised in PhpSendCmd. The popup list
            // does none of this.
            if (req_id == "OrderList") {
                Debug.Log("dt===" + GamePlay.m_Date1);
                Camera.main.GetComponent<GamePlay>().ShowPanelLock(false); // stop WaitAnimation
                Camera.main.GetComponent<GamePlay>().GetOrderListComplete();
                if (!bSucc) {
                    Camera.main.GetComponent<GamePlay>().ShowMsgBox("검색을 완료하지 못했습니다. 재시도 해주세요.");
                }

                GamePlay.m_LockPopupCall--;
            }
            Camera.main.GetComponent<GamePlay>().RefreshAllLists();
        }

        // Always true, so DBRequestSubEnum always removes the head. A false result would leave the
        // head in place, to be sent again on a later frame.
        return true;
    }
}
