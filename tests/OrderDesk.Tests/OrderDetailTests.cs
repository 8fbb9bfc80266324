/*
 * Drives the order detail panel through the desk's text commands, from the pending, accepted and
 * delivered tabs, and checks its lines, buttons and timeout. Accepting and rejecting are checked
 * in the screens and in the server's data file and log. Printing is checked in the receipt file
 * that the printer helper writes.
 */
namespace OrderDesk.Tests;

/// <summary>The order detail, accepting, rejecting and printing.</summary>
public class OrderDetailTests
{
    /// <summary>
    /// Path prefixes of the cloned goods and menu rows inside the detail's scroll view.
    /// </summary>
    const string Goods = "PanelOrderDetail/ScrollView/Content/ViewGoods/BarGoods(Clone)/";
    const string Menu = "PanelOrderDetail/ScrollView/Content/ViewOrderMenu/BarOrderMenu(Clone)/";

    /// <summary>Signs in, closes the new-order popup and opens the k-th row of a tab.</summary>
    static string[] Open(string tab, int k = 1) =>
        Desk.SignIn().Concat(new[] { "click ButtonOrderPopupClose", "click " + tab, $"click BarOrder(Clone)#{k}", "wait 1" }).ToArray();

    /// <summary>
    /// Screens in order: 1 is the pending order's detail, 2 is the accepted tab, 3 is its first
    /// order, 4 is the first delivered order, 5 is after 110 s and 6 is after 11 s more.
    /// </summary>
    [Fact]
    public void Detail_ShowsTheOrderItsGoodsAndMenu_WithButtonsByStatus_AndLeavesByTabOrAfter120Seconds()
    {
        string output = new Desk().Run(Open("ButtonOrder").Concat(new[] { "screen", "click ButtonOrderComplete", "screen", "click BarOrder(Clone)", "wait 1", "screen",
            "click ButtonDeliveryComplete", "click BarOrder(Clone)", "wait 1", "screen", "wait 110", "screen", "wait 11", "screen" }).ToArray());
        string pending = Desk.Screen(output, 1);
        // Each expected line is rooted at PanelOrderInfo. "TextTitle …" becomes
        // "PanelOrderInfo/PanelOrderDetail/TextTitle …", and a Goods line keeps its ScrollView
        // path once its leading "PanelOrderDetail/" is dropped and added back.
        foreach (string line in new[] { "TextTitle [Text] 행복치킨 본점", "TextAddressTitle [Text] 서울시 강남구 역삼동 123-4 현대아파트 101동 1203호",
            "TextDate [Text] " + Desk.Day(0) + " 11:05:12", "TextMethod [Text] 즉시결제(카드)", "TextOrderPrice [Text] 57,000원", "TextSalePrice [Text] -3,000원",
            "TextSalePrice2 [Text] 타임할인 -1,000원   쿠폰할인 -2,000원", "TextDeliveryPrice [Text] 1,000원", "TextPrice [Text] 55,000원",
            "TextHp [Text] 010-1234-5678", "TextRequest [Text] 벨 누르지 말고 전화주세요", "TextStatus [Text] 주문신청", "TextRegDate [Text] " + Desk.Day(0) + " 11:05:12",
            "ButtonPrint [Button] on", "ButtonOrderInput [Button] on", "ButtonOrderReject [Button] on",
            Goods + "ImageGoods [Image] half.png 64x48", Goods + "ImageNames/TextName [Text] 반반치킨(후라이드+양념) 순살 큰사이즈",
            Goods + "ImageNames/TextNormal0(Clone) [Text] 순살변경: 2,000원", Goods + "TextPrice [Text] 34,000원", Goods + "ImageGoods [Image] cola.png 64x48",
            Menu + "ImageNames/TextNormal0(Clone) [Text] 떡사리", Menu + "TextPrice [Text] 57,000원", Menu + "ImageNames/TextName [Text] 추가배달료",
            Menu + "ImageNames/TextNormal0(Clone) [Text] *포인트 할인 금액은 매주 #E57949", Menu + "TextCount [Text] 4 #FFC047", Menu + "TextPrice [Text] 55,000원 #FFC047" })
            Assert.Contains("PanelOrderInfo/PanelOrderDetail/" + line.Replace("PanelOrderDetail/", ""), pending);
        Assert.DoesNotContain(Menu + "ImageNames/TextNormal0(Clone) [Text] 가격", pending);
        // The order list panel is hidden while the detail is shown.
        Assert.DoesNotContain("PanelOrder/", pending);

        Assert.DoesNotContain("PanelOrderDetail", Desk.Screen(output, 2));
        string accepted = Desk.Screen(output, 3);
        Assert.Contains("TextMethod [Text] 스탬프 무료결제", accepted);
        Assert.Contains("TextRegDate [Text] ---", accepted);
        Assert.Contains(Menu + "ImageNames/TextNormal0(Clone) [Text] 스탬프사용 #FFC047", accepted);
        Assert.Contains(Menu + "TextPrice [Text] 0원", accepted);
        // An accepted order still offers reject but no longer offers accept.
        Assert.Contains("ButtonOrderReject [Button] on", accepted);
        Assert.DoesNotContain("ButtonOrderInput", accepted);
        string delivered = Desk.Screen(output, 4);
        Assert.Contains("ButtonPrint [Button] on", delivered);
        // A delivered order can be printed but no longer rejected.
        Assert.DoesNotContain("ButtonOrderReject", delivered);
        Assert.Contains("PanelOrderDetail", Desk.Screen(output, 5));
        string back = Desk.Screen(output, 6);
        Assert.DoesNotContain("PanelOrderDetail", back);
        // Screen 6 is back on the order list: the detail closes by 121 s, which screen 5 at 110 s
        // has not reached.
        Assert.Contains("PanelOrderInfo/ButtonOrder [Button] off", back);
        Assert.Contains("PanelOrder/TextListCount", back);
    }

    [Fact]
    public void Accept_SendsTheChosenTime_AndTheOrderMovesToTheAcceptedTab()
    {
        var desk = new Desk();
        // The input dialog is closed once and then reopened, and Button5 is chosen. The chosen
        // time button shows off while the others stay on.
        string output = desk.Run(Open("ButtonOrder").Concat(new[] { "click ButtonOrderInput", "click ButtonInputClose", "click ButtonOrderInput", "click Button5", "screen",
            "click ButtonInput", "wait 1", "click ButtonOrderComplete", "screen" }).ToArray());
        string chosen = Desk.Screen(output, 1);
        Assert.Contains("PanelOrderInput/Button5 [Button] off", chosen);
        Assert.Contains("PanelOrderInput/Button2 [Button] on", chosen);
        Assert.Equal("3", (string)desk.Order("1001").Attribute("od_status"));
        Assert.Equal("50", (string)desk.Order("1001").Attribute("od_delivery_time"));
        // Only one accept request reaches the server log, so closing the dialog sent nothing.
        Assert.Single(File.ReadAllLines(Path.Combine(desk.Dir, "server.log")), l => l.Contains("cmk043_order_ok.php"));
        string accepted = Desk.Screen(output, 2);
        Assert.Contains("PanelOrderComplete/TextListCount [Text] 주문건수 : 2 건", accepted);
        Assert.Contains("PanelOrderComplete/ScrollView/Viewport/Content/BarOrder(Clone)/TextOdNum [Text] " + Desk.OdNum(0, "1001"), accepted);
    }

    [Fact]
    public void Reject_SendsTheChosenReason_AndTheOrderMovesToTheCancelledTab()
    {
        var desk = new Desk();
        // This opens the second pending row, order 1002. The reject dialog is closed once,
        // reopened, and reason 3 is sent.
        string output = desk.Run(Open("ButtonOrder", 2).Concat(new[] { "click ButtonOrderReject", "click ButtonRejectClose", "click ButtonOrderReject", "click ButtonReject3",
            "screen", "click ButtonReject", "wait 1", "click ButtonOrderCancel", "screen" }).ToArray());
        Assert.Contains("PanelOrderReject/ButtonReject3 [Button] off", Desk.Screen(output, 1));
        // Status 5 and cancel type 3 are what the server's data holds after the reject.
        Assert.Equal("5", (string)desk.Order("1002").Attribute("od_status"));
        Assert.Equal("3", (string)desk.Order("1002").Attribute("od_cancel_type"));
        Assert.Single(File.ReadAllLines(Path.Combine(desk.Dir, "server.log")), l => l.Contains("cmk045_order_cancel.php"));
        string cancelled = Desk.Screen(output, 2);
        Assert.Contains("PanelOrderCancel/TextListCount [Text] 주문건수 : 2 건", cancelled);
        Assert.Contains("PanelOrderCancel/ScrollView/Viewport/Content/BarOrder(Clone)/TextOdNum [Text] " + Desk.OdNum(0, "1002"), cancelled);
    }

    [Fact]
    public void Print_WritesTheReceiptForThePrinter_AndIsBusyUntilItIsTaken()
    {
        var desk = new Desk();
        string paper = Path.Combine(desk.Dir, "paper.txt");
        desk.Start();
        // The second click comes while the first print is still pending, so it shows the busy
        // message.
        desk.Send(Open("ButtonOrder").Concat(new[] { "click ButtonPrint", "click ButtonPrint", "screen" }).ToArray());
        Assert.Contains("PanelMsgbox/TextMsg [Text] 인쇄중입니다. 잠시후에 다시 시도해주세요.", Desk.Screen(desk.WaitFor("> screen")));
        Desk.WaitUntil(() => File.Exists(paper));
        string[] receipt = File.ReadAllLines(paper);
        // The second print comes from the accepted tab's first order. Its receipt is appended to
        // the same file, so its lines follow the first receipt's.
        desk.Send("click ButtonOrderComplete", "click BarOrder(Clone)", "wait 1", "click ButtonPrint", "wait 3");
        desk.WaitFor("> wait 3");
        // Waiting for the line count to change lets the helper finish writing before the file is
        // read again.
        Desk.WaitUntil(() => File.ReadAllLines(paper).Length != receipt.Length);
        desk.Finish();
        string[] stamp = File.ReadAllLines(paper).Skip(receipt.Length).ToArray();

        Assert.Equal("N60", receipt[0]);
        Assert.Equal("0L2즉시결제(카드)", receipt[1]);
        string text = string.Join("\n", receipt);
        Assert.Contains("0L0주문번호: " + Desk.OdNum(0, "1001") + "\nN60", text);
        Assert.Contains("0L1반반치킨(후라이드+양념) \n2R11\n3R121,000\nN60\n0L1순살 큰사이즈\nN60\n0L0순살변경\nN60\n0L0소스추가\n", text);
        Assert.Contains("0L1양념치킨\n2R12\n3R134,000\n", text);
        Assert.Contains("0L1추가배달료\n3R11,000\n", text);
        Assert.Contains("0L0할인내역:\nN60\n0L0타임할인\n3R0-1,000\nN60\n0L0쿠폰할인\n3R0-2,000\nN60\nN60\n", text);
        // The first receipt ends with the order total, 55,000, as its last line.
        Assert.Equal("3R055,000", receipt[^1]);
        Assert.DoesNotContain("가격", text);
        string stampText = string.Join("\n", stamp);
        Assert.Contains("0L1후라이드치킨\n2R11\n3R10\nN60\n0L0스탬프사용\nN60\n", stampText);
        Assert.Contains("0L0스탬프사용\n3R0-16,000\n", stampText);
        // The second receipt ends with a total of 0 after the stamp discount.
        Assert.Equal("3R00", stamp[^1]);
    }
}
