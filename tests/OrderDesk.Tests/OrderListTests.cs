/*
 * Drives the order desk through scripted command lists and checks the screen dumps it prints for
 * the shop filter, the four order tabs, the ten-day search rule, the cap on search results, a
 * failed search and the date calendar. Each test builds a script from Desk.SignIn plus its own
 * commands and runs it with Run, or with Start, Send and Finish when it needs to act between
 * steps. The numbers passed to Desk.Screen follow the order of the screen commands in the script.
 * Pick and Cell turn calendar dates into the clicks that select them.
 */
using System.Xml.Linq;

namespace OrderDesk.Tests;

/// <summary>The shop filter, the order lists and their search, the calendar.</summary>
public class OrderListTests
{
    /// <summary>
    /// Path tail of the order-number text in a list row; each test puts a panel name in front of
    /// it, so it matches only rows in that one tab.
    /// </summary>
    const string Content = "/ScrollView/Viewport/Content/BarOrder(Clone)/TextOdNum [Text] ";

    /// <summary>Commands that pick a day on the calendar that ButtonDate1 or ButtonDate2 opens on `shown`.</summary>
    static string[] Pick(string dateButton, DateTime shown, DateTime day)
    {
        // Counts how many months back the calendar must go from `shown` to reach `day`. For
        // example, shown in month 3 and day in month 1 of the same year gives 0 * 12 + 3 - 1 = 2,
        // and shown in January with day in the previous December gives 12 + 1 - 12 = 1. `day` must
        // not fall in a later month than `shown`, because a negative count makes Enumerable.Repeat
        // throw.
        int months = (shown.Year - day.Year) * 12 + shown.Month - day.Month;
        // The script opens the calendar, clicks ButtonPreMonth once per month, then clicks the
        // day's cell. Cell numbers buttons from 0 on a Sunday-first grid: a month whose 1st is a
        // Wednesday (3) puts day 10 on Button12.
        return new[] { "click " + dateButton }.Concat(Enumerable.Repeat("click ButtonPreMonth", months)).Append($"click Body/Button{Cell(day)}").ToArray();
    }

    /// <summary>The calendar button that shows the day in its month.</summary>
    static int Cell(DateTime day) => (int)new DateTime(day.Year, day.Month, 1).DayOfWeek + day.Day - 1;

    [Fact]
    public void Shops_AChosenShopListsOnlyItsOrders_AndAllShopsListsEvery()
    {
        // Shop index 1 is the first real shop and index 0 is the all-shops entry. Each choice is
        // followed by a search and a one-second wait, so the screen shows the reloaded list.
        string output = new Desk().Run(Desk.SignIn().Concat(new[] { "choose DropdownShop 1", "click ButtonSearch", "wait 1", "screen",
            "choose DropdownShop 0", "click ButtonSearch", "wait 1", "screen" }).ToArray());
        string one = Desk.Screen(output, 1), all = Desk.Screen(output, 2);
        Assert.Contains("PanelOrder/TextListCount [Text] 주문건수 : 1 건", one);
        Assert.Contains("PanelOrder" + Content + Desk.OdNum(0, "1001"), one);
        // The dropdown lists every shop name, so that text is removed first. After that, the
        // second shop's name can appear only in an order row, and it must not.
        Assert.DoesNotContain("행복피자", one.Replace("DropdownShop [Dropdown 1] 전체 업소 | 행복치킨 본점 | 행복피자 역삼점", ""));
        Assert.Contains("PanelOrder/TextListCount [Text] 주문건수 : 2 건", all);
        Assert.Contains("PanelOrder" + Content + Desk.OdNum(0, "1002"), all);
    }

    [Fact]
    public void Lists_EachTabShowsItsStatusesCountAndSum_AndALongListScrolls()
    {
        // Five screens follow, one each for pending, accepted, delivered, delivered after
        // scrolling, and cancelled.
        string output = new Desk().Run(Desk.SignIn().Concat(new[] { "screen", "click ButtonOrderComplete", "screen", "click ButtonDeliveryComplete", "screen",
            "scroll PanelDeliveryComplete/ScrollView 100", "screen", "click ButtonOrderCancel", "screen" }).ToArray());
        string pending = Desk.Screen(output, 1);
        Assert.Contains("PanelOrder/TextListPrice [Text] 주문금액 : 92,500 원", pending);
        Assert.Contains("PanelOrder/ScrollView/Viewport/Content/BarOrder(Clone)/TextDate [Text] " + Desk.Day(0) + " 11:05:12", pending);
        Assert.Contains("PanelOrder/ScrollView/Viewport/Content/BarOrder(Clone)/TextShopName [Text] 행복치킨 본점", pending);
        Assert.Contains("PanelOrder/ScrollView/Viewport/Content/BarOrder(Clone)/TextPrice [Text] 55,000", pending);
        // Splitting on a text and subtracting one counts how often it appears. Two matches give
        // three pieces, so the result is 2.
        Assert.Equal(2, pending.Split("TextStatus [Text] 주문신청").Length - 1);
        string accepted = Desk.Screen(output, 2);
        Assert.Contains("PanelOrderComplete/TextListCount [Text] 주문건수 : 1 건", accepted);
        Assert.Contains("PanelOrderComplete" + Content + Desk.OdNum(-1, "1003"), accepted);
        Assert.Contains("TextStatus [Text] 접수완료", accepted);
        // "PanelOrderComplete/" does not contain "PanelOrder/", so this checks only that the
        // pending tab's panel is gone.
        Assert.DoesNotContain("PanelOrder/", accepted);
        string delivered = Desk.Screen(output, 3);
        Assert.Contains("PanelDeliveryComplete/TextListCount [Text] 주문건수 : 10 건", delivered);
        Assert.Contains("PanelDeliveryComplete/TextListPrice [Text] 주문금액 : 236,000 원", delivered);
        // The tab counts 10 orders but shows only 8 rows. Order 1013 is off-screen until the
        // scroll.
        Assert.Equal(8, delivered.Split("TextStatus [Text] 배달완료").Length - 1);
        Assert.DoesNotContain(Desk.OdNum(-1, "1013"), delivered);
        string scrolled = Desk.Screen(output, 4);
        Assert.Equal(8, scrolled.Split("TextStatus [Text] 배달완료").Length - 1);
        Assert.Contains("PanelDeliveryComplete" + Content + Desk.OdNum(-1, "1013"), scrolled);
        // After scrolling, 1004, which was visible before, leaves the view, and the row count
        // stays at 8.
        Assert.DoesNotContain(Desk.OdNum(0, "1004"), scrolled);
        string cancelled = Desk.Screen(output, 5);
        Assert.Contains("PanelOrderCancel/TextListPrice [Text] 주문금액 : 22,000 원", cancelled);
        Assert.Contains("PanelOrderCancel" + Content + Desk.OdNum(-1, "1014"), cancelled);
        Assert.Contains("TextStatus [Text] 주문취소", cancelled);
    }

    [Fact]
    public void Search_AllowsTenDaysWithBothEndsIn_AndRefusesElevenWithoutARequest()
    {
        var desk = new Desk();
        DateTime yesterday = DateTime.Today.AddDays(-1);
        // ButtonDate1 opens on yesterday, which is the month Pick counts back from. The first pick
        // sets day -10, which the search refuses. The second pick opens on day -10's month and
        // sets day -9, which the search accepts.
        string output = desk.Run(Desk.SignIn().Concat(Pick("ButtonDate1", yesterday, DateTime.Today.AddDays(-10)))
            .Concat(new[] { "click ButtonSearch", "wait 1", "screen", "click ButtonMsgboxOk" })
            .Concat(Pick("ButtonDate1", DateTime.Today.AddDays(-10), DateTime.Today.AddDays(-9)))
            .Concat(new[] { "click ButtonSearch", "wait 1", "click ButtonDeliveryComplete", "screen", "click ButtonOrderCancel", "screen" }).ToArray());
        string refused = Desk.Screen(output, 1);
        Assert.Contains("PanelMsgbox/TextMsg [Text] 검색가능 기간은 10일 이내입니다.", refused);
        Assert.Contains("ButtonDate1/Text [Text] " + Desk.Day(-10), refused);
        // The log shows two order-list requests: one from sign-in and one from the accepted
        // search. The refused search sent none.
        Assert.Equal(2, File.ReadAllText(Path.Combine(desk.Dir, "server.log")).Split("cmk041_order_list.php").Length - 1);
        string delivered = Desk.Screen(output, 2);
        // The wider range now finds 12 delivered orders, compared with 10 for the default range.
        Assert.Contains("PanelDeliveryComplete/TextListCount [Text] 주문건수 : 12 건", delivered);
        Assert.Contains("PanelOrderCancel/TextListCount [Text] 주문건수 : 1 건", Desk.Screen(output, 3));
    }

    [Fact]
    public void Search_CutsMoreFinishedOrdersThanTheLimit_AndSaysSo()
    {
        // Before start-up, adds 1000 copies of order 1004 to the server data, with ids 5000 to
        // 5999 and all dated today. XElement's copy constructor carries over every other
        // attribute, so each copy is a delivered order like 1004.
        var desk = new Desk(data =>
        {
            XElement orders = data.Root.Element("orders"), model = orders.Elements("order").Single(o => (string)o.Attribute("od_idx") == "1004");
            for (int i = 0; i < 1000; i++)
            {
                var copy = new XElement(model);
                copy.SetAttributeValue("od_idx", (5000 + i).ToString());
                copy.SetAttributeValue("od_regdate", Desk.Day(0) + " 00:00:01");
                orders.Add(copy);
            }
        });
        // No ButtonSearch is clicked here: the list loaded at sign-in is the one that hits the
        // cap.
        string output = desk.Run(Desk.SignIn().Concat(new[] { "wait 1", "click ButtonDeliveryComplete", "screen", "click ButtonOrderCancel", "screen" }).ToArray());
        string cut = Desk.Screen(output, 1);
        Assert.Contains("PanelMsgbox/TextMsg [Text] 최대 검색수는 1000  개 입니다.\\n검색날짜 범위를 줄여서 다시 검색해주세요.", cut);
        Assert.Contains("PanelDeliveryComplete/TextListCount [Text] 주문건수 : 1,000 건", cut);
        // All 1,000 kept rows are delivered ones, so the cancelled tab comes up empty.
        Assert.Contains("PanelOrderCancel/TextListCount [Text] 주문건수 : 0 건", Desk.Screen(output, 2));
    }

    [Fact]
    public void Search_ThatFailsSaysToRetry()
    {
        var desk = new Desk();
        desk.Start();
        desk.Send(Desk.SignIn().Append("screen").ToArray());
        desk.WaitFor("PanelOrder/TextListCount");
        // The signal is sent after the first list has loaded. The half-second pause lets it take
        // effect before the next search is clicked.
        desk.Signal("TERM");
        Thread.Sleep(500);
        desk.Send("click ButtonSearch", "wait 1", "screen");
        // Screen 2 is the one after the failed search; screen 1 came right after sign-in.
        Assert.Contains("PanelMsgbox/TextMsg [Text] 검색을 완료하지 못했습니다. 재시도 해주세요.", Desk.Screen(desk.Finish(), 2));
    }

    [Fact]
    public void Calendar_OpensOnItsDate_MovesByMonths_AndSetsThePickedDay()
    {
        DateTime today = DateTime.Today, last = today.AddMonths(-1), next = today.AddMonths(1);
        string output = new Desk().Run(Desk.SignIn().Concat(new[] { "click ButtonDate2", "screen", "click ButtonPreMonth", "screen",
            "click ButtonNextMonth", "click ButtonNextMonth", "screen" }).Concat(Pick("ButtonDate2", next, today.AddDays(-1)).Skip(1)).Append("screen").ToArray());
        string opened = Desk.Screen(output, 1);
        Assert.Contains($"SimpleCalendar/TextYear [Text] {today.Year}년", opened);
        Assert.Contains($"SimpleCalendar/TextMonth [Text] {today.Month}월", opened);
        Assert.Contains($"SimpleCalendar/Body/Button{Cell(today)}/Text [Text] {today.Day} #FFFF00", opened);
        // Only today's cell carries the highlight colour.
        Assert.Equal(1, opened.Split("#FFFF00").Length - 1);
        Assert.Contains($"SimpleCalendar/TextMonth [Text] {last.Month}월", Desk.Screen(output, 2));
        Assert.Contains($"SimpleCalendar/TextMonth [Text] {next.Month}월", Desk.Screen(output, 3));
        string picked = Desk.Screen(output, 4);
        Assert.DoesNotContain("SimpleCalendar", picked);
        Assert.Contains("ButtonDate2/Text [Text] " + Desk.Day(-1), picked);
        // After the pick, both date buttons read yesterday.
        Assert.Contains("ButtonDate1/Text [Text] " + Desk.Day(-1), picked);
    }
}
