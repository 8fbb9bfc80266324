/*
 * Builds the order desk as a tree of GameObjects and registers four prefabs with Resources.
 * GamePlay and MyDBNet go on the camera. The canvas holds the login, order info, order detail,
 * input, reject, popup, lock, calendar and message-box panels. Obj, Label and Btn create objects,
 * give each a sized RectTransform and bind each button's click to a handler method. Fill then uses
 * reflection to set each script's unset public GameObject fields named m_X to an object named X
 * inside a given scope. Each Fill must run after the objects it looks for exist, and each prefab
 * is filled before it is registered.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The order desk's scene and its four prefabs, built with the engine's classes: every object that a
/// script's field names (a field m_X holds the object named X), each button wired to its handler, and
/// blank placeholder art.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Creates a named object under parent when a parent is given, with a RectTransform 100 wide
    /// and the given height. Passing active false is how the panels that open later start hidden.
    /// </summary>
    static GameObject Obj(string name, GameObject parent, float height = 30f, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent.transform);
        go.GetComponent<RectTransform>().sizeDelta = new Vector2(100f, height);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Adds a Text label on a new object. The empty default leaves the text to the script that
    /// finds the label.
    /// </summary>
    static GameObject Label(string name, GameObject parent, string text = "", float height = 30f)
    {
        GameObject go = Obj(name, parent, height);
        go.AddComponent<Text>().text = text;
        return go;
    }

    /// <summary>
    /// Adds an Image and a Button whose click calls onClick directly, so each handler is bound here
    /// by method rather than looked up by name.
    /// </summary>
    static GameObject Btn(string name, GameObject parent, UnityAction onClick)
    {
        GameObject go = Obj(name, parent);
        go.AddComponent<Image>();
        go.AddComponent<Button>().onClick.AddListener(onClick);
        return go;
    }

    /// <summary>
    /// Makes a 1x1 sprite named after the field it fills, so one placeholder can be told from
    /// another by name.
    /// </summary>
    static Sprite Blank(string name)
    {
        Sprite sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        return sprite;
    }

    /// <summary>Sets each unset GameObject field m_X of the script to the object named X within scope.</summary>
    static void Fill(Component script, GameObject scope)
    {
        foreach (FieldInfo field in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            // Only public instance fields typed exactly GameObject, still null and named with m_
            // qualify. A field that is already assigned is kept, and one with no match in scope is
            // set to null by FirstOrDefault. For example, m_ButtonSearch gets the first object
            // named ButtonSearch that Player.Tree(scope) yields.
            if (field.FieldType == typeof(GameObject) && field.GetValue(script) == null && field.Name.StartsWith("m_"))
                field.SetValue(script, Player.Tree(scope).FirstOrDefault(go => go.name == field.Name.Substring(2)));
        }
    }

    /// <summary>One of the four order lists: ScrollView > Viewport > Content, and its count and sum.</summary>
    static void ListPanel(Component panel)
    {
        // ScrollView and Viewport are 400 high and Content starts 10 high. The ScrollRect's
        // content and its scroll callback both point at the ContentView on Content.
        GameObject scrollView = Obj("ScrollView", panel.gameObject, 400f);
        GameObject content = Obj("Content", Obj("Viewport", scrollView, 400f), 10f);
        ContentView view = content.AddComponent<ContentView>();
        ScrollRect scroll = scrollView.AddComponent<ScrollRect>();
        scroll.content = content.GetComponent<RectTransform>();
        // The scroll position value is ignored; every change only notifies the ContentView.
        scroll.onValueChanged.AddListener(position => view.ContentScrollChanged());
        Label("TextListCount", panel.gameObject);
        Label("TextListPrice", panel.gameObject);
        // The search is scoped to this panel because all four list panels reuse the names
        // ScrollView, Content, TextListCount and TextListPrice, so each panel's fields must
        // resolve to its own children.
        Fill(panel, panel.gameObject);
    }

    /// <summary>Builds the scene and registers the prefabs; serverUrl, when given, replaces MyDBNet's address.</summary>
    public static void Build(string serverUrl)
    {
        // GamePlay and MyDBNet sit on the camera, outside the canvas.
        GameObject camera = Obj("Main Camera", null);
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioSource>();
        GamePlay gp = camera.AddComponent<GamePlay>();
        MyDBNet db = camera.AddComponent<MyDBNet>();
        // A null or empty argument keeps MyDBNet's own default address.
        if (!string.IsNullOrEmpty(serverUrl))
            db.m_ServerUrl = serverUrl;

        GameObject canvas = Obj("Canvas", null);
        canvas.AddComponent<AutoFontScale>();

        GameObject login = Obj("PanelLogin", canvas);
        login.AddComponent<PanelLogin>();
        // The input fields are assigned as components because Fill only sets GameObject fields.
        gp.m_InputFiledId = Obj("InputFieldId", login).AddComponent<InputField>();
        gp.m_InputFiledPass = Obj("InputFieldPass", login).AddComponent<InputField>();
        Btn("ButtonLogin", login, gp.OnButtonLogin);
        Btn("ButtonCheckAutoLogin", login, gp.OnButtonCheckAutoLogin);
        Btn("ButtonFindId", login, gp.OnButtonFindId);
        Btn("ButtonFindPass", login, gp.OnButtonFindPass);
        Btn("ButtonUserCreate", login, gp.OnButtonUserCreate);
        gp.m_SprCheckAutoLoginOn = Blank("SprCheckAutoLoginOn");
        gp.m_SprCheckAutoLoginOff = Blank("SprCheckAutoLoginOff");

        GameObject info = Obj("PanelOrderInfo", canvas);
        PanelOrderInfo orderInfo = info.AddComponent<PanelOrderInfo>();
        // The dropdown's new index is discarded; the handler is called with no argument.
        Obj("DropdownShop", info).AddComponent<Dropdown>().onValueChanged.AddListener(value => orderInfo.OnChangedShopDropdown());
        // The Text child holds the date button's caption.
        Label("Text", Btn("ButtonDate1", info, orderInfo.OnButtonDate1));
        Label("Text", Btn("ButtonDate2", info, orderInfo.OnButtonDate2));
        Btn("ButtonSearch", info, orderInfo.OnButtonSearch);
        Btn("ButtonOrder", info, orderInfo.OnButtonOrder);
        Btn("ButtonOrderComplete", info, orderInfo.OnButtonOrderComplete);
        Btn("ButtonOrderCancel", info, orderInfo.OnButtonOrderCancel);
        Btn("ButtonDeliveryComplete", info, orderInfo.OnButtonDeliveryComplete);
        Btn("ButtonLogout", info, gp.OnButtonLogout);
        Btn("ButtonHompageLink", info, gp.OnButtonHompageLink);
        ListPanel(Obj("PanelOrder", info).AddComponent<PanelOrder>());
        ListPanel(Obj("PanelOrderComplete", info).AddComponent<PanelOrderComplete>());
        ListPanel(Obj("PanelOrderCancel", info).AddComponent<PanelOrderCancel>());
        ListPanel(Obj("PanelDeliveryComplete", info).AddComponent<PanelDeliveryComplete>());
        // This runs before PanelOrderDetail is built, so none of orderInfo's fields can match an
        // object inside the detail panel.
        Fill(orderInfo, info);

        // The detail panel starts hidden inside PanelOrderInfo.
        GameObject detail = Obj("PanelOrderDetail", info, active: false);
        PanelOrderDetail orderDetail = detail.AddComponent<PanelOrderDetail>();
        foreach (string name in new[] { "TextTitle", "TextAddressTitle", "TextDate", "TextMethod", "TextOrderPrice", "TextSalePrice", "TextSalePrice2",
            "TextDeliveryPrice", "TextPrice", "TextHp", "TextAddress", "TextRequest", "TextStatus", "TextRegDate" })
            Label(name, detail);
        Btn("ButtonPrint", detail, gp.OnButtonPrint);
        Btn("ButtonOrderInput", detail, gp.OnButtonPanelOrderInput);
        Btn("ButtonOrderReject", detail, gp.OnButtonPanelOrderReject);
        // The goods content stacks, in child order, ViewGoods, a centre image, the order-menu
        // title, ViewOrderMenu and a bottom image. ViewGoods and ViewOrderMenu start 0 high.
        GameObject goods = Obj("Content", Obj("ScrollView", detail, 400f), 400f);
        goods.AddComponent<ResortItem>();
        GameObject viewGoods = Obj("ViewGoods", goods, 0f);
        viewGoods.AddComponent<ViewGoods>();
        viewGoods.AddComponent<ResortItem>();
        Obj("ImageGoodsTitle", viewGoods, 40f).AddComponent<Image>();
        Obj("ImageGoodsCenter", goods, 20f).AddComponent<Image>();
        Obj("ViewOrderMenuTitle", goods, 40f).AddComponent<Image>();
        GameObject viewOrderMenu = Obj("ViewOrderMenu", goods, 0f);
        viewOrderMenu.AddComponent<ViewOrderMenu>();
        viewOrderMenu.AddComponent<ResortItem>();
        Obj("ImageGoodsBottom", goods, 20f).AddComponent<Image>();
        Fill(orderDetail, detail);

        // The input and reject panels start hidden on the canvas.
        GameObject input = Obj("PanelOrderInput", canvas, active: false);
        PanelOrderInput orderInput = input.AddComponent<PanelOrderInput>();
        Btn("Button2", input, orderInput.OnButtonInput2);
        Btn("Button3", input, orderInput.OnButtonInput3);
        Btn("Button4", input, orderInput.OnButtonInput4);
        Btn("Button5", input, orderInput.OnButtonInput5);
        Btn("Button6", input, orderInput.OnButtonInput6);
        Btn("Button9", input, orderInput.OnButtonInput9);
        Btn("ButtonInput", input, orderInput.OnButtonInput);
        Btn("ButtonInputClose", input, orderInput.OnButtonInputClose);
        Fill(orderInput, input);

        GameObject reject = Obj("PanelOrderReject", canvas, active: false);
        PanelOrderReject orderReject = reject.AddComponent<PanelOrderReject>();
        Btn("ButtonReject1", reject, orderReject.OnButtonReject1);
        Btn("ButtonReject2", reject, orderReject.OnButtonReject2);
        Btn("ButtonReject3", reject, orderReject.OnButtonReject3);
        Btn("ButtonReject4", reject, orderReject.OnButtonReject4);
        Btn("ButtonReject", reject, orderReject.OnButtonReject);
        Btn("ButtonRejectClose", reject, orderReject.OnButtonRejectClose);
        Fill(orderReject, reject);

        GameObject popup = Obj("PanelOrderPopup", canvas);
        popup.AddComponent<PanelOrderPopup>();
        Btn("ButtonOrderPopupStart", popup, gp.OnButtonOrderPopupStart);
        Btn("ButtonOrderPopupClose", popup, gp.OnButtonOrderPopupClose);
        gp.m_WavPopup = new AudioClip { name = "WavPopup" };

        GameObject panelLock = Obj("PanelLock", canvas);
        // PanelLock gets its Text component directly, preset with a fixed waiting message.
        panelLock.AddComponent<PanelLock>().m_TextMsg = Label("TextMsg", panelLock, "<잠시만 기다려주세요>").GetComponent<Text>();

        GameObject calendarObject = Obj("SimpleCalendar", Obj("PanelSimpleCalendar", canvas));
        SimpleCalendar calendar = calendarObject.AddComponent<SimpleCalendar>();
        GameObject header = Obj("Header", calendarObject);
        // The header labels are Text0 to Text6, one per weekday starting from Sunday.
        string[] weekdays = { "일", "월", "화", "수", "목", "금", "토" };
        for (int i = 0; i < 7; i++)
            Label("Text" + i, header, weekdays[i]);
        GameObject body = Obj("Body", calendarObject);
        // The 42 cells are six weeks of seven days, enough for any month. A 31-day month whose
        // first day falls on Saturday needs 6 leading cells plus 31, 37 in all, which spills into
        // a sixth row.
        for (int i = 0; i < 42; i++)
        {
            GameObject day = Obj("Button" + i, body);
            day.AddComponent<Image>();
            // Each day's click goes to the SimpleCalendarButton on that same cell.
            day.AddComponent<Button>().onClick.AddListener(day.AddComponent<SimpleCalendarButton>().OnButtonClick);
            Label("Text", day);
        }
        Label("TextYear", calendarObject);
        Label("TextMonth", calendarObject);
        Btn("ButtonPreMonth", calendarObject, calendar.OnButtonPreMonth);
        Btn("ButtonNextMonth", calendarObject, calendar.OnButtonNextMonth);
        Fill(calendar, calendarObject);

        GameObject msgbox = Obj("PanelMsgbox", canvas, active: false);
        // This is set explicitly because the canvas also holds PanelLock's TextMsg, and Fill would
        // take whichever match Player.Tree yields first. Since the field is now assigned, Fill
        // leaves it alone.
        gp.m_TextMsg = Label("TextMsg", msgbox);
        Btn("ButtonMsgboxOk", msgbox, gp.OnButtonMsgboxOk);
        GameObject msgboxYesNo = Obj("PanelMsgboxYesNo", canvas, active: false);
        Label("TextMsgYesNo", msgboxYesNo);
        Btn("ButtonMsgboxYes", msgboxYesNo, gp.OnButtonMsgboxYes);
        Btn("ButtonMsgboxNo", msgboxYesNo, gp.OnButtonMsgboxNo);
        // This runs last on the canvas, after every panel exists, so gp's m_ fields can reach
        // objects in any panel.
        Fill(gp, canvas);

        // The prefabs are built with no parent. The order bar's height comes from
        // GamePlay.m_BarOrderYL.
        GameObject barOrder = Obj("BarOrder", null, GamePlay.m_BarOrderYL);
        BarOrder bar = barOrder.AddComponent<BarOrder>();
        barOrder.AddComponent<Button>().onClick.AddListener(bar.OnButtonClick);
        foreach (string name in new[] { "TextDate", "TextOdNum", "TextShopName", "TextPrice", "TextStatus" })
            Label(name, barOrder);
        Fill(bar, barOrder);
        // The bar is registered only after Fill, under the name that Resources.Load looks up.
        Resources.Register("BarOrder", barOrder);

        GameObject barGoods = Obj("BarGoods", null, 140f);
        BarGoods goodsBar = barGoods.AddComponent<BarGoods>();
        goodsBar.m_SprEmpty = Blank("SprEmpty");
        Obj("ImageGoods", barGoods, 100f).AddComponent<Image>();
        // The 40-high name text sits inside a 140-high ImageNames box. MyVertLayout is added to
        // that box, reached through the label's parent.
        Label("TextName", Obj("ImageNames", barGoods, 140f), "", 40f).transform.parent.gameObject.AddComponent<MyVertLayout>();
        Label("TextCount", barGoods);
        Label("TextPrice", barGoods);
        Fill(goodsBar, barGoods);
        Resources.Register("BarGoods", barGoods);

        GameObject barOrderMenu = Obj("BarOrderMenu", null, 66f);
        BarOrderMenu menuBar = barOrderMenu.AddComponent<BarOrderMenu>();
        Label("TextName", Obj("ImageNames", barOrderMenu, 66f), "", 40f).transform.parent.gameObject.AddComponent<MyVertLayout>();
        Label("TextCount", barOrderMenu);
        Label("TextPrice", barOrderMenu);
        Fill(menuBar, barOrderMenu);
        Resources.Register("BarOrderMenu", barOrderMenu);

        // A bare 40-high label is registered as a prefab of its own.
        Resources.Register("TextNormal0", Label("TextNormal0", null, "", 40f));
    }
}
