/*
 * Drives the order screens against the in-process server and checks both the screens' labels and
 * the server's records. Shop builds the list side: AtlasRef holding the item and stage-button
 * prefabs, a MyOrderUI whose widget fields Scene.Fill supplies, and three tab buttons of which
 * only the first starts selected. OrderTests' constructor chains the detail, stage, success and
 * return screens, leaves them inactive, then logs in and activates the list, so every test begins
 * with the server's orders listed. Each Tap waits for the requests it starts; label updates that
 * come later are reached by advancing host time with Host.RunFor.
 */
using System.Linq;
using LitJson;
using UnityEngine;
using Xunit;

// The order system as the scene holds it: AtlasRef with the list item and stage button prefabs, a list
// screen (MyOrderUI) whose parent also holds "OrderDetailPanel" and "BillDetailPanel".
public static class Shop
{
    /// <summary>
    /// Prefabs stay inactive, so their components do not start while they serve as templates; each
    /// carries a UIDragScrollView.
    /// </summary>
    static GameObject Prefab(string name)
    {
        GameObject p = new GameObject(name);
        p.SetActive(false);
        p.AddComponent<UIDragScrollView>();
        return p;
    }

    public static MyOrderUI List(Scene s, eBillType type)
    {
        // UserInfo's lists outlive Scene's Clear: each test starts with none.
        UserInfo.Instance.InitOrderList(JsonMapper.ToObject("{\"orderList\":[]}"));
        UserInfo.Instance.InitBillList(JsonMapper.ToObject("{\"billList\":[]}"));
        AtlasRef atlas = Scene.Add<AtlasRef>(s.Root, "AtlasRef");
        atlas.Page5_DragItem_Prefab = Prefab("DragItem");
        atlas.Page5_DragItem_Prefab.AddComponent<UIPanel>();
        // Fill gives each null UI widget field of BillInfo a child named after the field, so every
        // list item has its labels and buttons.
        Scene.Fill(atlas.Page5_DragItem_Prefab.AddComponent<BillInfo>());
        // Stage items need the BoxCollider and UIButton to take a tap, which Scene.Tap asserts;
        // StagesAnOrderWithTheSmsCode taps one under the detail's drag panel.
        GameObject stage = atlas.MyOrderDetail_DragItem_Prefab = Prefab("StageItem");
        stage.AddComponent<BoxCollider>();
        stage.AddComponent<UIButton>();
        foreach (string n in new[] { "Count", "Per", "Charge" })
        {
            Scene.Add<UILabel>(stage, n);
        }
        Scene.Child(stage, "Selected");

        MyOrderUI list = Scene.Add<MyOrderUI>(s.Root, type + "List");
        // Kept inactive until Shop.Open, so the list is enabled only after login.
        list.gameObject.SetActive(false);
        list.BillType = type;
        // Only a Bill list carries FirstUI; the Order list used by OrderTests does not.
        if (type == eBillType.Bill)
        {
            list.gameObject.AddComponent<FirstUI>();
        }
        list.gameObject.AddComponent<UIPanel>();
        Scene.Fill(list);
        // DragPanel exists only once Fill has run, so its UIScrollView is added here.
        list.DragPanel.gameObject.AddComponent<UIScrollView>();
        list.TypeBtnArr = new[] { "All", "Tab1", "Tab2" }.Select(n => Scene.Button(list.gameObject, n)).ToArray();
        foreach (UIButton b in list.TypeBtnArr)
        {
            // Only the first tab starts with its SelectedTex shown;
            // ListsTheOrdersAndFiltersThemByTab checks that the selection moves.
            Scene.Child(b.gameObject, "SelectedTex").SetActive(b == list.TypeBtnArr[0]);
        }
        return list;
    }

    /// <summary>Starts the scene and logs in, keeping the name as LoginUI does.</summary>
    public static void LogIn(Scene s)
    {
        s.Start();
        s.LogIn();
        // StagesAnOrderWithTheSmsCode expects Stage2's info label to end with this stored name.
        PlayerPrefs.SetString("loginName", "13800000001");
    }

    /// <summary>
    /// Logs in (with the orders loaded, as after a visit to the order
    /// list, if asked), then shows the list as its button does and lets its items start.
    /// </summary>
    public static void Open(Scene s, MyOrderUI list, bool ordersSeen = false)
    {
        LogIn(s);
        if (ordersSeen)
        {
            Util.ReloadOrderList();
            Host.RunUntilIdle();
        }
        list.gameObject.SetActive(true);
        Host.RunUntilIdle();
        // The frame comes after RunUntilIdle, so items built from the server's answer get a frame
        // before tests read them.
        Host.RunFrame();
    }

    public static string[] Names(MyOrderUI list)
    {
        // GetComponentsInChildren without includeInactive skips inactive items, so this names only
        // the items currently shown, in hierarchy order.
        return list.DragPanel.GetComponentsInChildren<BillInfo>().Select(b => b.name).ToArray();
    }

    public static BillInfo Item(MyOrderUI list, string name)
    {
        // Transform.Find also reaches inactive children; a missing name gives null, and
        // GetComponent on it then throws.
        return list.DragPanel.transform.Find(name).GetComponent<BillInfo>();
    }
}

/// <summary>
/// xUnit builds a new instance for each fact, so each test gets a fresh scene, server data and
/// list; Scene's Dispose stops the server and fails the test on any host exception.
/// </summary>
public class OrderTests : Scene
{
    readonly MyOrderUI List;
    readonly OrderDetailUI Detail;
    readonly Stage2UI Stage2;
    readonly OrderSuccessUI Success;

    public OrderTests()
    {
        List = Shop.List(this, eBillType.Order);
        Detail = Screen<OrderDetailUI>(Root, "OrderDetailPanel");
        Detail.DragPanel.gameObject.AddComponent<UIScrollView>();
        Detail.StageContainer = Child(Detail.gameObject, "StageContainer");
        Detail.Stage1 = Screen<Stage1UI>(Root, "Stage1");
        // Stage1 leads to Stage2 and Stage2 to the success screen; through LastUI, each of these
        // returns to the detail.
        Detail.Stage1.Stage2 = Stage2 = Screen<Stage2UI>(Root, "Stage2");
        Button(Stage2.gameObject, "SMSBtn").gameObject.AddComponent<SMSButton>();
        Stage2.SuccessUI = Success = Screen<OrderSuccessUI>(Root, "OrderSuccess");
        Success.OrderDetail = Detail;
        Detail.Stage1.LastUI = Stage2.LastUI = Success.LastUI = Detail;
        Detail.Return = Screen<ReturnUI>(Root, "Return");
        // The return screen's reasons; ReturnsAStagedOrderOnceAReasonIsChosen picks the second.
        Detail.Return.PopList.items.AddRange(new[] { "质量问题", "不想要了" });
        // Every screen except the list starts hidden, so Open shows the list alone.
        foreach (Component c in new Component[] { Detail, Detail.Stage1, Stage2, Success, Detail.Return })
        {
            c.gameObject.SetActive(false);
        }
        Shop.Open(this, List);
    }

    BillInfo Item(string name) => Shop.Item(List, name);

    [Fact]
    public void ListsTheOrdersAndFiltersThemByTab()
    {
        // The server's data gives three orders: waiting, staged and paid off. Only the waiting one
        // shows a cancel button, the staged one's confirm button offers a return, and the paid-off
        // one hides its confirm button.
        Assert.Equal(new[] { "DD0001", "DD0002", "DD0003" }, Shop.Names(List));
        BillInfo waiting = Item("DD0001"), staged = Item("DD0002"), paidOff = Item("DD0003");
        Assert.Equal("待分期", waiting.StatusLabel.text);
        Assert.Equal("2400", waiting.StagesRMBLabel.text);
        Assert.Equal("手机", waiting.NameLabel.text);
        Assert.Equal("2999", waiting.TotalRMBLabel.text);
        Assert.Equal("人民路店", waiting.AddressLabel.text);
        Assert.Equal("2026-11-20", waiting.TimeLabel.text);
        Assert.True(waiting.CancelBtn.gameObject.activeSelf);
        Assert.Equal("已分期", staged.StatusLabel.text);
        Assert.False(staged.CancelBtn.gameObject.activeSelf);
        Assert.Equal("退货", staged.ConfirmBtn.GetComponentInChildren<UILabel>().text);
        Assert.Equal("已还清", paidOff.StatusLabel.text);
        Assert.False(paidOff.ConfirmBtn.gameObject.activeSelf);

        // Tab1 leaves only the waiting order, Tab2 none, and the first tab all three; the tapped
        // tab shows its SelectedTex and its label turns Util.YELLOW.
        Tap(List.TypeBtnArr[1]);
        Assert.Equal(new[] { "DD0001" }, Shop.Names(List));
        Assert.True(List.TypeBtnArr[1].transform.Find("SelectedTex").gameObject.activeSelf);
        Assert.False(List.TypeBtnArr[0].transform.Find("SelectedTex").gameObject.activeSelf);
        Assert.Equal(Util.YELLOW, List.TypeBtnArr[1].GetComponentInChildren<UILabel>().color);
        Tap(List.TypeBtnArr[2]);
        Assert.Empty(Shop.Names(List));
        Tap(List.TypeBtnArr[0]);
        Assert.Equal(3, Shop.Names(List).Length);
    }

    [Fact]
    public void StagesAnOrderWithTheSmsCode()
    {
        Tap(Item("DD0001").OnClickBtn);
        Assert.True(Detail.gameObject.activeSelf);
        // The detail opens at 3 stages; tapping the stage item named "6" switches it.
        Assert.Equal("3期", Detail.StageLabel.text);
        Tap(Detail.DragPanel.transform.Find("6").GetComponent<UIButton>());
        Assert.Equal("6期", Detail.StageLabel.text);
        Tap(Detail.ConfirmBtn);
        Stage1UI stage1 = Detail.Stage1;
        // The per-stage amount is the amount over the count: 2400 / 6 = 400, shown with two
        // decimals.
        Assert.Equal("￥2400", stage1.StageAmountLabel.text);
        Assert.Equal("6", stage1.StageCountLabel.text);
        Assert.Equal("￥400.00", stage1.StagePerLabel.text);
        Assert.Equal("120", stage1.StageFirstPay.text);
        Tap(stage1.ConfirmBtn);
        Assert.True(Stage2.gameObject.activeSelf);
        Assert.Equal("短信验证码已发送至13800000001", Stage2.InfoLabel.text);

        Stage2.SMSInput.value = "000000";
        Tap(Stage2.ConfirmBtn);
        // A wrong code raises an alert and leaves order 1 at status 1, the waiting state.
        Assert.Equal("短信验证码错误", AlertText);
        Assert.Equal(1, (int)Record("orders", 1)["orderStatus"]);

        // Server.LastCode gives the code the server sent to that login name; with it, the order
        // moves to status 2 and the server creates one bill per stage, 6 here.
        Stage2.SMSInput.value = Server.LastCode("13800000001");
        Tap(Stage2.ConfirmBtn);
        Assert.Equal(2, (int)Record("orders", 1)["orderStatus"]);
        Assert.Equal(6, Server.Data["bills"].Cast<JsonData>().Count(b => (int)b["orderId"] == 1));
        Assert.False(Stage2.gameObject.activeSelf);
        Assert.True(Success.gameObject.activeSelf);
        // The list and detail labels change only after 0.3 s of host time.
        Host.RunFor(0.3f);
        Assert.Equal("已分期", Item("DD0001").StatusLabel.text);
        Assert.Equal("已分期", Detail.StatusLabel.text);
    }

    [Fact]
    public void CancelsAWaitingOrder()
    {
        Tap(Item("DD0001").OnClickBtn);
        Tap(Detail.CancelBtn);
        // Cancelling sets the server record to 0; after 0.3 s of host time the detail and list
        // labels follow and the cancel button hides.
        Assert.Equal(0, (int)Record("orders", 1)["orderStatus"]);
        Host.RunFor(0.3f);
        Assert.Equal("已取消", Detail.StatusLabel.text);
        Assert.False(Detail.CancelBtn.gameObject.activeSelf);
        Assert.Equal("已取消", Item("DD0001").StatusLabel.text);
    }

    [Fact]
    public void ShowsTheServersRefusalToCancelAnOrderStagedMeanwhile()
    {
        Tap(Item("DD0001").OnClickBtn);
        // The server record is moved to staged without the client knowing, so the detail still
        // offers cancel; the server refuses, the alert shows its message and the record stays at
        // 2.
        Record("orders", 1)["orderStatus"] = 2;
        Tap(Detail.CancelBtn);
        Assert.Equal("只有待分期的订单可以取消", AlertText);
        Assert.Equal(2, (int)Record("orders", 1)["orderStatus"]);
    }

    [Fact]
    public void ReturnsAStagedOrderOnceAReasonIsChosen()
    {
        Tap(Item("DD0002").OnClickBtn);
        Assert.Equal("退货", Detail.ConfirmBtn.GetComponentInChildren<UILabel>().text);
        Tap(Detail.ConfirmBtn);
        ReturnUI ret = Detail.Return;
        Assert.True(ret.gameObject.activeSelf);
        // Confirming with no reason chosen raises an alert and leaves order 2 staged.
        Tap(ret.ConfirmBtn);
        Assert.Equal("请选择退货原因", AlertText);
        Assert.Equal(2, (int)Record("orders", 2)["orderStatus"]);

        ret.PopList.value = "不想要了";
        Tap(ret.ConfirmBtn);
        // Once a reason is chosen, the record moves to 3, the success alert shows and the return
        // screen closes.
        Assert.Equal(3, (int)Record("orders", 2)["orderStatus"]);
        Assert.Equal("申请退货成功", AlertText);
        Assert.False(ret.gameObject.activeSelf);
        // Host time passes 2 s, pending requests finish, then 0.3 s more passes before the detail
        // shows the returning status and hides its confirm button.
        Host.RunFor(2.1f);
        Host.RunUntilIdle();
        Host.RunFor(0.3f);
        Assert.Equal("退货中", Detail.StatusLabel.text);
        Assert.False(Detail.ConfirmBtn.gameObject.activeSelf);
    }
}
