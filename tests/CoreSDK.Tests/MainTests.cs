/*
 * Tests the main tab bar, the credit home count-up, the account and details pages, and the path to
 * becoming an agent. Main builds a tab bar whose buttons carry "on"/"off" sprites and a label, and
 * Shows checks that exactly the selected page and button look active. Screens are built hidden,
 * and Start and LogIn run before they are shown or tapped.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class MainTests : Scene
{
    /// <summary>
    /// Label colour of an unselected tab button.
    /// </summary>
    static readonly Color Grey = new Color(0.7294118f, 0.7294118f, 0.7294118f);

    public MainTests()
    {
        Screen<FirstUI>(Root, "Home");
    }

    /// <summary>
    /// A null entry in pages gets a button but no panel; tapping that button flashes MessageSp and
    /// keeps the current tab.
    /// </summary>
    MainUI Main(params BaseUI[] pages)
    {
        MainUI main = Add<MainUI>(Root, "MainPanel");
        main.MessageSp = Add<UISprite>(main.gameObject, "MessageSp");
        main.MessageSp.gameObject.SetActive(false);
        main.PageArr = new UIPanel[pages.Length];
        main.PageBtnArr = new UIButton[pages.Length];
        for (int i = 0; i != pages.Length; ++i)
        {
            // The null check is needed because pages may hold null entries.
            main.PageArr[i] = pages[i] == null ? null : pages[i].GetComponent<UIPanel>();
            pages[i]?.gameObject.SetActive(false);
            UIButton b = main.PageBtnArr[i] = Add<UIButton>(main.gameObject, "Page" + i + "Btn");
            b.gameObject.AddComponent<UISprite>();
            b.pressedSprite = "on";
            b.disabledSprite = "off";
            b.pressed = Color.white;
            Add<UILabel>(b.gameObject, "Label");
        }
        return main;
    }

    static void Shows(MainUI main, int page, int last)
    {
        Assert.True(main.PageArr[page].gameObject.activeSelf);
        Assert.False(main.PageArr[last].gameObject.activeSelf);
        Assert.Equal("on", main.PageBtnArr[page].GetComponent<UISprite>().spriteName);
        Assert.Equal("off", main.PageBtnArr[last].GetComponent<UISprite>().spriteName);
        Assert.Equal(Color.white, main.PageBtnArr[page].GetComponentInChildren<UILabel>().color);
        Assert.Equal(Grey, main.PageBtnArr[last].GetComponentInChildren<UILabel>().color);
    }

    [Fact]
    public void TabsShowOnePageAndFlashForAMissingOne()
    {
        MainUI main = Main(Screen<FirstUI>(Root, "Page0"), Screen<FirstUI>(Root, "Page1"), null);
        Start();
        Assert.True(main.PageArr[0].gameObject.activeSelf);
        Tap(main.PageBtnArr[1]);
        Shows(main, 1, 0);
        Tap(main.PageBtnArr[2]);
        Assert.True(main.MessageSp.gameObject.activeSelf);
        // The flash lasts about one second: still visible at 0.9 s, gone by 1.1 s.
        Host.RunFor(0.9f);
        Assert.True(main.MessageSp.gameObject.activeSelf);
        Host.RunFor(0.2f);
        Assert.False(main.MessageSp.gameObject.activeSelf);
        Shows(main, 1, 0);
    }

    [Fact]
    public void CreditHomeCountsUpToTheScore()
    {
        // The limit is 5000 and the count-up reaches 4200, which is 84% of 5000. Halfway through
        // it must be strictly between the ends.
        Page1UI page = Screen<Page1UI>(Root, "Page1UI");
        page.Cycle = Add<CycleUI>(page.gameObject, "Cycle");
        Fill(page.Cycle);
        page.gameObject.SetActive(false);
        LoginUI login = Screen<LoginUI>(Root, "LoginUI");
        login.MainPanel = page.GetComponent<UIPanel>();
        Start();
        login.PhoneNumInput.value = "13800000001";
        login.PasswordInput.value = "123456";
        Tap(login.LoginBtn);
        Assert.Equal("5000", page.LimitLabel.text);
        Host.RunFor(0.5f);
        // AllowThousands is used because intermediate values may carry a group separator.
        int left = int.Parse(page.Cycle.LeftLabel.text, NumberStyles.AllowThousands);
        Assert.InRange(left, 1, 4199);
        Assert.InRange(int.Parse(page.Cycle.LeftPercentLabel.text.TrimEnd('%')), 1, 83);
        Host.RunFor(0.6f);
        Assert.Equal("4200", page.Cycle.LeftLabel.text);
        Assert.Equal("84%", page.Cycle.LeftPercentLabel.text);
        // Changing bill 3's status and reactivating the page reloads it: the total rises to 4600,
        // which is 92%.
        Record("bills", 3)["billStatus"] = 2;
        page.gameObject.SetActive(false);
        page.gameObject.SetActive(true);
        Host.RunUntilIdle();
        Host.RunFor(1.1f);
        Assert.Equal("4600", page.Cycle.LeftLabel.text);
        Assert.Equal("92%", page.Cycle.LeftPercentLabel.text);
    }

    [Fact]
    public void AccountPageShowsTheUserQuitsAndOpensTheBills()
    {
        Page5UI page5 = Screen<Page5UI>(Root, "Page5UI");
        UIButton bills = Add<UIButton>(page5.gameObject, "MyBillBtn");
        page5.BtnArr = new[] { bills };
        page5.UIArr = new BaseUI[1];
        // Page 5 is at index 4 and has one bill button with an empty screen slot; tapping that
        // button switches to tab 3, as Shows checks.
        MainUI main = Main(Screen<FirstUI>(Root, "Page0"), null, null, Screen<FirstUI>(Root, "Page3"), page5);
        Start();
        LogIn();
        Tap(main.PageBtnArr[4]);
        Assert.Equal("13800000001", page5.PhoneNumLabel.text);
        Assert.Equal("张三", page5.TitleLabel.text);
        Assert.Equal("", page5.NameLabel.text);
        Tap(page5.ExitBtn);
        Assert.True(Host.QuitRequested);
        Tap(bills);
        Shows(main, 3, 4);
    }

    [Fact]
    public void MyAccountShowsTheUsersDetails()
    {
        MyAccountUI account = Screen<MyAccountUI>(Root, "MyAccountUI");
        // The manager button needs a Bg child and a State label; the state text depends on
        // userType.
        Child(account.ManagerBtn.gameObject, "Bg");
        UILabel state = Add<UILabel>(account.ManagerBtn.gameObject, "State");
        account.gameObject.SetActive(false);
        Start();
        LogIn();
        account.gameObject.SetActive(true);
        Host.RunFrame();
        Assert.Equal(new[] { "13800000001", "张三", "110101199001011234", "", "13800000002", "13800000001", "申请" },
            new[] { account.MyAccountLabel, account.NameLabel, account.IdLabel, account.EMailLabel, account.FriendLabel, account.MyNumLabel, state }.Select(l => l.text));
        // Raising userType to 2 on the server only shows after a fresh login and a reactivation.
        Record("users", 1, "userId")["userType"] = 2;
        LogIn();
        account.gameObject.SetActive(false);
        account.gameObject.SetActive(true);
        Assert.Equal("已成功申请", state.text);
    }

    /// <summary>
    /// The success and failure screens return to the agent screen, and all three stay hidden until
    /// after login.
    /// </summary>
    BecomeManagerUI Agent(string user)
    {
        BecomeManagerUI agent = Screen<BecomeManagerUI>(Root, "BecomeManagerUI");
        agent.SuccessUI = Screen<ResultUI>(Root, "SuccessUI");
        agent.FailedUI = Screen<ResultUI>(Root, "FailedUI");
        foreach (BaseUI ui in new BaseUI[] { agent, agent.SuccessUI, agent.FailedUI })
        {
            ui.gameObject.SetActive(false);
            ui.LastUI = agent;
        }
        Start();
        LogIn(user);
        agent.gameObject.SetActive(true);
        Host.RunFrame();
        return agent;
    }

    [Fact]
    public void FiveRecommendationsMakeAnAgent()
    {
        BecomeManagerUI agent = Agent("13800000002");
        UILabel label = agent.ConfirmBtn.GetComponentInChildren<UILabel>();
        Assert.Equal("立刻申请", label.text);
        // Four recommendations are refused with an alert; five switch the user to type 2, both
        // locally and on the server.
        Record("users", 2, "userId")["recomNum"] = 4;
        Tap(agent.ConfirmBtn);
        Assert.Equal("推荐人数不足5人", AlertText);
        Assert.False(agent.SuccessUI.gameObject.activeSelf);
        Record("users", 2, "userId")["recomNum"] = 5;
        Tap(agent.ConfirmBtn);
        Assert.True(agent.SuccessUI.gameObject.activeSelf);
        Assert.False(agent.gameObject.activeSelf);
        Assert.Equal(2, UserInfo.Instance.GetInt("userType"));
        Assert.Equal(2, (int)Record("users", 2, "userId")["userType"]);
        Host.RunFrame();
        Tap(agent.SuccessUI.ReturnBtn);
        Assert.Equal("已通过", label.text);
        // After approval the confirm button no longer takes taps.
        Assert.False(Host.Tap(agent.ConfirmBtn.gameObject));
    }

    [Fact]
    public void TooFewRecommendationsShowTheCountStillNeeded()
    {
        // User 1 gets the failure screen, which shows the count 5 in red, and its type stays 1.
        BecomeManagerUI agent = Agent("13800000001");
        Tap(agent.ConfirmBtn);
        Assert.True(agent.FailedUI.gameObject.activeSelf);
        Assert.Contains("[ff0000]5[bababa]", agent.FailedUI.InfoLabel.text);
        Assert.Equal(1, (int)Record("users", 1, "userId")["userType"]);
    }
}
