using System.Xml.Linq;

namespace OrderDesk.Tests;

/// <summary>The new-order popup, its alert clip, its buttons and the poll for new orders.</summary>
public class AlertTests
{
    /// <summary>
    /// Split gives one more piece than there are matches, so two plays give three pieces and a
    /// count of 2.
    /// </summary>
    static int Plays(string output) => output.Split("PlayOneShot WavPopup").Length - 1;

    /// <summary>
    /// The player echoes each command as "&gt; command" before running it, so this cuts the output
    /// to what was printed before that command ran.
    /// </summary>
    static string Until(string output, string command) => output.Substring(0, output.IndexOf("> " + command + "\n", StringComparison.Ordinal));

    /// <summary>
    /// Each cut is taken before a later command, so the counts are cumulative: 1, 2, 3, 4 and then
    /// 6 plays. After the close, screen 2 lacks the popup; it is back by screen 3 (9 s and then 1.5
    /// s later). Screen 4 is the detail opened from its start button.
    /// </summary>
    [Fact]
    public void Popup_PlaysTheClipOnSchedule_StartOpensTheOrder_AndCloseHidesItForTenSeconds()
    {
        string output = new Desk().Run(Desk.SignIn().Concat(new[] { "screen", "wait 4.5", "wait 5", "wait 60", "wait 9.5", "wait 10",
            "click ButtonOrderPopupClose", "wait 9", "screen", "wait 1.5", "screen", "click ButtonOrderPopupStart", "wait 1", "screen" }).ToArray());
        Assert.Contains("PanelOrderPopup/ButtonOrderPopupStart [Button] on", Desk.Screen(output, 1));
        Assert.Equal(1, Plays(Until(output, "wait 4.5")));
        Assert.Equal(2, Plays(Until(output, "wait 5")));
        Assert.Equal(3, Plays(Until(output, "wait 60")));
        Assert.Equal(4, Plays(Until(output, "wait 9.5")));
        Assert.Equal(6, Plays(Until(output, "click ButtonOrderPopupClose")));
        Assert.DoesNotContain("PanelOrderPopup", Desk.Screen(output, 2));
        Assert.Contains("PanelOrderPopup/ButtonOrderPopupStart", Desk.Screen(output, 3));
        string detail = Desk.Screen(output, 4);
        Assert.DoesNotContain("PanelOrderPopup", detail);
        Assert.Contains("PanelOrderDetail/TextDate [Text] " + Desk.Day(0) + " 11:05:12", detail);
    }

    [Fact]
    public void Poll_WithNothingPending_AnOrderThatComesInRaisesThePopup()
    {
        // Every order in status 1 or 2 is moved to status 3 in the seed, so the desk signs in with
        // nothing pending and no popup.
        var desk = new Desk(data =>
        {
            foreach (XElement o in data.Descendants("order").Where(o => (string)o.Attribute("od_status") is "1" or "2"))
                o.SetAttributeValue("od_status", "3");
        });
        desk.Start();
        desk.Send(Desk.SignIn().Concat(new[] { "wait 11", "screen" }).ToArray());
        Assert.DoesNotContain("PanelOrderPopup", Desk.Screen(desk.WaitFor("> screen")));
        // The new order 1099 is a copy of 1001 with status 1 and a new time, written while the
        // desk runs; the 21 s wait lets the poll see it.
        desk.SaveData(data =>
        {
            var order = new XElement(data.Descendants("order").Single(o => (string)o.Attribute("od_idx") == "1001"));
            order.SetAttributeValue("od_idx", "1099");
            order.SetAttributeValue("od_status", "1");
            order.SetAttributeValue("od_regdate", Desk.Day(0) + " 13:00:00");
            data.Root.Element("orders").Add(order);
        });
        desk.Send("wait 21", "screen", "click ButtonOrderPopupStart", "wait 1", "screen");
        string output = desk.Finish();
        Assert.Contains("PanelOrderPopup/ButtonOrderPopupStart", Desk.Screen(output, 2));
        Assert.Contains("PanelOrderDetail/TextDate [Text] " + Desk.Day(0) + " 13:00:00", Desk.Screen(output, 3));
    }
}
