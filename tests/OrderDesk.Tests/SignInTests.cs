/*
 * Checks start-up, sign-in, the auto-login switch, sign-out, the outside links and the message box
 * by running scripted command lists on a Desk and reading its output. Several tests call Run more
 * than once on the same desk and read files in desk.Dir between runs, so a later run sees what an
 * earlier run saved. The tests that need to act while the program runs use Start, Send, WaitFor
 * and Signal, then Finish. One test puts its own HttpListener on the desk's port so the program
 * talks to a page that answers with HTML.
 */
using System.Net;

namespace OrderDesk.Tests;

/// <summary>Start-up, sign in, auto-login, sign out, links, message box.</summary>
public class SignInTests
{
    /// <summary>
    /// The shop dropdown as the first sign-in shows it: the all-shops entry is selected, followed
    /// by that member's two shops.
    /// </summary>
    const string Shops1 = "DropdownShop [Dropdown 0] 전체 업소 | 행복치킨 본점 | 행복피자 역삼점";

    [Fact]
    public void StartUp_AsksForTheIdWhenNothingIsSaved_SignsInWithSavedOnes_AndLaunchesThePrinter()
    {
        var desk = new Desk();
        // The file is written before the first run. The same text must then appear in paper.txt,
        // which shows that start-up launched the printer on it.
        File.WriteAllText(Path.Combine(desk.Dir, "print.txt"), "a receipt left for the printer\n");
        string screen = Desk.Screen(desk.Run("screen"));
        // The trailing newline means the field is empty, not just starting with some text.
        Assert.Contains("PanelLogin/InputFieldId [InputField] \n", screen);
        Assert.Contains("PanelLogin/ButtonCheckAutoLogin [Image] SprCheckAutoLoginOn", screen);
        Assert.Contains("PanelMsgbox/TextMsg [Text] 아이디를 입력해주세요.", screen);
        Desk.WaitUntil(() => File.Exists(Path.Combine(desk.Dir, "paper.txt")));
        Assert.Equal("a receipt left for the printer\n", File.ReadAllText(Path.Combine(desk.Dir, "paper.txt")));

        // This run signs in while the auto-login switch is still on. The next run types nothing
        // and still comes up with the shop list, so the saved credentials were used.
        desk.Run(Desk.SignIn());
        screen = Desk.Screen(desk.Run("wait 2", "screen"));
        Assert.Contains(Shops1, screen);
        Assert.DoesNotContain("PanelLogin", screen);
    }

    [Fact]
    public void SignIn_LoadsTheShopsAndTheOrderList()
    {
        string output = new Desk().Run(Desk.SignIn().Append("screen").ToArray());
        // The parse markers must appear in this order, with any lines between them: login, login
        // check, shop list, then order list.
        Assert.Matches("---parse---Login\n(.*\n)*---parse---LoginCheck\n(.*\n)*---parse---ShopList\n(.*\n)*---parse---OrderList", output);
        string screen = Desk.Screen(output);
        Assert.Contains(Shops1, screen);
        Assert.Contains("PanelOrder/TextListCount [Text] 주문건수 : 2 건", screen);
        Assert.DoesNotContain("Exception", output);
    }

    [Fact]
    public void SignIn_RefusesAnEmptyIdOrPassword_AndShowsTheServersReasonForAWrongPassword()
    {
        // The first click closes the start-up prompt. The script then tries a missing password, a
        // missing id and a wrong password, taking one screen after each.
        string output = new Desk().Run("click ButtonMsgboxOk", "type InputFieldId boss1", "click ButtonLogin", "screen",
            "type InputFieldId ", "type InputFieldPass pass1111", "click ButtonLogin", "screen",
            "type InputFieldId boss1", "type InputFieldPass wrong", "click ButtonLogin", "wait 1", "screen");
        Assert.Contains("PanelMsgbox/TextMsg [Text] 비밀번호를 입력해주세요.", Desk.Screen(output, 1));
        Assert.Contains("PanelMsgbox/TextMsg [Text] 아이디를 입력해주세요.", Desk.Screen(output, 2));
        string refused = Desk.Screen(output, 3);
        Assert.Contains("PanelMsgbox/TextMsg [Text] 아이디 또는 비밀번호가 일치하지 않습니다.", refused);
        // The login button is enabled again after the refusal, so another try can be made.
        Assert.Contains("PanelLogin/ButtonLogin [Button] on", refused);
        // A refused login never reaches the login check.
        Assert.DoesNotContain("---parse---LoginCheck", output);
    }

    [Fact]
    public void SignIn_FailsOnAReplyThatIsNotXml_AndTheNextTryIsSent()
    {
        var desk = new Desk();
        using var page = new HttpListener();
        page.Prefixes.Add($"http://127.0.0.1:{desk.Port}/");
        page.Start();
        // The listener thread counts the requests, so the count is updated with Interlocked. Every
        // reply is HTML rather than XML.
        int requests = 0;
        Task.Run(() =>
        {
            while (page.IsListening)
            {
                HttpListenerContext ctx = page.GetContext();
                Interlocked.Increment(ref requests);
                ctx.Response.OutputStream.Write("<html><body>Server error"u8);
                ctx.Response.Close();
            }
        });
        desk.Start($"http://127.0.0.1:{desk.Port}/");
        // Two login attempts, one from SignIn and one from the extra click. Both requests arrive
        // and both leave the login button enabled.
        desk.Send(Desk.SignIn().Concat(new[] { "screen", "click ButtonLogin", "wait 2", "screen" }).ToArray());
        string output = desk.Finish();
        Assert.Equal(2, requests);
        Assert.Contains("PanelLogin/ButtonLogin [Button] on", Desk.Screen(output, 1));
        Assert.Contains("PanelLogin/ButtonLogin [Button] on", Desk.Screen(output, 2));
    }

    [Fact]
    public void AutoLoginSwitch_FlipsItsImage_IsSavedEncrypted_AndDecidesTheNextStart()
    {
        var desk = new Desk();
        // Clicking the switch turns it off before signing in. The saved preferences must not hold
        // the id or password as plain text.
        string output = desk.Run("type InputFieldId boss1", "type InputFieldPass pass1111", "click ButtonCheckAutoLogin", "screen", "click ButtonLogin", "wait 2");
        Assert.Contains("ButtonCheckAutoLogin [Image] SprCheckAutoLoginOff", Desk.Screen(output));
        string saved = File.ReadAllText(Path.Combine(desk.Dir, "PlayerPrefs.txt"));
        Assert.DoesNotContain("boss1", saved);
        Assert.DoesNotContain("pass1111", saved);

        // In the next run the fields are filled from the saved data, but with the switch off there
        // is no sign-in. The final click turns the switch back on.
        string screen = Desk.Screen(desk.Run("wait 1", "screen", "click ButtonCheckAutoLogin"));
        Assert.Contains("PanelLogin/InputFieldId [InputField] boss1", screen);
        Assert.Contains("PanelLogin/InputFieldPass [InputField] pass1111", screen);
        Assert.Contains("ButtonCheckAutoLogin [Image] SprCheckAutoLoginOff", screen);
        Assert.DoesNotContain("DropdownShop", screen);

        // With the switch on again, this third run signs in by itself.
        screen = Desk.Screen(desk.Run("wait 2", "screen"));
        Assert.Contains(Shops1, screen);
    }

    [Fact]
    public void SignOut_AsksFirst_ClearsTheFields_AndTheNextMemberSeesOnlyTheirShops()
    {
        var desk = new Desk();
        // The first logout is declined with No and the second is confirmed with Yes. Then a second
        // member signs in and searches their first shop.
        string output = desk.Run(Desk.SignIn().Concat(new[] { "click ButtonLogout", "screen", "click ButtonMsgboxNo", "screen",
            "click ButtonLogout", "click ButtonMsgboxYes", "wait 1", "screen" }).Concat(Desk.SignIn("boss2", "pass2222"))
            .Concat(new[] { "choose DropdownShop 1", "click ButtonSearch", "wait 1", "screen" }).ToArray());
        Assert.Contains("PanelMsgboxYesNo/TextMsgYesNo [Text] 로그아웃 하시겠습니까?", Desk.Screen(output, 1));
        string kept = Desk.Screen(output, 2);
        Assert.DoesNotContain("PanelMsgboxYesNo", kept);
        Assert.Contains(Shops1, kept);
        string signedOut = Desk.Screen(output, 3);
        // Sign-out clears both fields and turns the auto-login switch off.
        Assert.Contains("PanelLogin/InputFieldId [InputField] \n", signedOut);
        Assert.Contains("PanelLogin/InputFieldPass [InputField] \n", signedOut);
        Assert.Contains("ButtonCheckAutoLogin [Image] SprCheckAutoLoginOff", signedOut);
        Assert.DoesNotContain("DropdownShop", signedOut);

        string other = Desk.Screen(output, 4);
        Assert.Contains("DropdownShop [Dropdown 1] 전체 업소 | 맛나족발", other);
        Assert.Contains("PanelOrder/ScrollView/Viewport/Content/BarOrder(Clone)/TextShopName [Text] 맛나족발", other);
        Assert.Contains("PanelOrder/TextListCount [Text] 주문건수 : 1 건", other);

        // A fresh run after sign-out stays at the login panel, because sign-out left the switch
        // off.
        string restart = Desk.Screen(desk.Run("wait 1", "screen"));
        Assert.Contains("ButtonCheckAutoLogin [Image] SprCheckAutoLoginOff", restart);
        Assert.DoesNotContain("DropdownShop", restart);
    }

    [Fact]
    public void Links_OpenTheAddressInTheCode()
    {
        string output = new Desk().Run(new[] { "click ButtonFindId", "click ButtonFindPass", "click ButtonUserCreate" }
            .Concat(Desk.SignIn()).Append("click ButtonHompageLink").ToArray());
        // Three links are clicked before sign-in and one after. Each click logs one OpenURL line
        // with the same address.
        Assert.Equal(4, output.Split("OpenURL http://owner.example").Length - 1);
    }

    [Fact]
    public void MessageBox_ClosesOnOk_AndTheLockAnimatesWhileTheServerIsSlow()
    {
        var desk = new Desk();
        desk.Start();
        desk.Send(Desk.SignIn());
        desk.Send("click ButtonMsgboxOk", "screen");
        // Waiting for the echoed command ensures the OK click was processed before the list is
        // read.
        desk.WaitFor("> screen");
        Assert.DoesNotContain("PanelMsgbox", Desk.Screen(desk.WaitFor("PanelOrder/TextListCount")));
        // The server is paused before the search, so the lock panel stays up for both following
        // screens.
        desk.Signal("STOP");
        desk.Send("click ButtonSearch", "wait 1", "screen", "wait 0.1", "screen");
        desk.WaitFor("> wait 0.1");
        // Resuming the server lets the search finish, so Finish can collect the output.
        desk.Signal("CONT");
        string output = desk.Finish();
        string first = Desk.Screen(output, 2), second = Desk.Screen(output, 3);
        Assert.Contains("PanelLock/TextMsg [Text] <", first);
        Assert.Contains("PanelLock/TextMsg [Text] <", second);
        // The lock text changes between screens taken 0.1 seconds apart, which shows it animates.
        Assert.NotEqual(first.Split('\n').Single(l => l.Contains("PanelLock/TextMsg")), second.Split('\n').Single(l => l.Contains("PanelLock/TextMsg")));
    }
}
