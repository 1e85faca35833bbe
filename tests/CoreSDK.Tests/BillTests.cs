/*
 * Tests of the bill list, a bill's detail, and paying a bill by Alipay or by bank remittance. The
 * constructor builds the bill list through Shop and adds the detail panel with its pay selector
 * and remit panel. It moves the pay and remit controls under the panels that show them, then opens
 * the list. Tests then tap rows and buttons and check labels, AlertText, the Java calls Host
 * records, and the server's bill record with id 2, which the payments change.
 */
using LitJson;
using UnityEngine;
using Xunit;

public class BillTests : Scene
{
    /// <summary>
    /// Screens that the constructor builds and the tests reuse.
    /// </summary>
    readonly MyOrderUI List;
    readonly BillDetailUI Detail;
    readonly RemitDataUI RemitData;
    readonly RemitUI Remit;

    // The detail's pay selector holds Alipay and the remit data; the remit panel holds the remit form.
    public BillTests()
    {
        List = Shop.List(this, eBillType.Bill);
        Detail = Add<BillDetailUI>(Root, "BillDetailPanel");
        Detail.gameObject.SetActive(false);
        Detail.Camera = Root.GetComponentInChildren<UICamera>(true);
        Detail.BillDetailPanel = Detail.gameObject.AddComponent<UIPanel>();
        Fill(Detail);
        Detail.LastUI = List;
        // Both panel fields are set to the same panel. Its GameObject becomes the pay selector,
        // which stays hidden until the pay button is tapped.
        GameObject select = (Detail.SelelctPayPanel = Detail.SelectPayPanel).gameObject;
        select.SetActive(false);
        // The Alipay button is moved under the selector so that it is shown only with it.
        Detail.AlipayBtn.transform.parent = select.transform;
        select.AddComponent<PaySelectUI>().BackBtn = Button(select, "BackBtn");
        select.GetComponent<PaySelectUI>().SelelcpayPanel = Detail.SelectPayPanel;
        RemitData = Screen<RemitDataUI>(select, "RemitData");
        // RemitData is handed the detail's labels and panels; RemitsABillOnceBothNamesAreGiven
        // checks that the bill number then appears in Detail.MyOrderNum.
        RemitData.OrderLabel = Detail.NumLabel;
        RemitData.RemitOrderLabel = Detail.MyOrderNum;
        RemitData.RemitPanel = Detail.RemitPanel;
        RemitData.SelectpayPanel = Detail.SelectPayPanel;
        GameObject remit = Detail.RemitPanel.gameObject;
        remit.SetActive(false);
        Remit = remit.AddComponent<RemitUI>();
        Remit.RemitPanel = Detail.RemitPanel;
        Fill(Remit);
        // The remit button, both name inputs and the order-number label are moved under the remit
        // panel so that they show with it.
        foreach (Component c in new Component[] { Detail.RemitBtn, Detail.RemtNameInput, Detail.RemitBankInput, Detail.MyOrderNum })
        {
            c.transform.parent = remit.transform;
        }
        Shop.Open(this, List, true);
    }

    BillInfo Item(string name) => Shop.Item(List, name);

    [Fact]
    public void ListsTheBillsWhenTheirReplyLandsBeforeTheOrders()
    {
        // With the order list emptied first, the bills reply lists no rows. Once the orders are
        // reloaded, all three bills are listed after one more frame.
        UserInfo.Instance.InitOrderList(JsonMapper.ToObject("{\"orderList\":[]}"));
        Util.ReloadBillList();
        Host.RunUntilIdle();
        Assert.Empty(Shop.Names(List));
        Util.ReloadOrderList();
        Host.RunUntilIdle();
        Host.RunFrame();
        Assert.Equal(new[] { "ZD0002-1", "ZD0002-2", "ZD0002-3" }, Shop.Names(List));
    }

    [Fact]
    public void ListsTheBillsWithTheOverdueOneInRedAndFiltersThem()
    {
        Assert.Equal(new[] { "ZD0002-1", "ZD0002-2", "ZD0002-3" }, Shop.Names(List));
        // ZD0002-1 is paid, ZD0002-2 is overdue by 12 days, and ZD0002-3 is unpaid.
        BillInfo paid = Item("ZD0002-1"), overdue = Item("ZD0002-2"), unpaid = Item("ZD0002-3");
        Assert.Equal("已还款", paid.StatusLabel.text);
        Assert.False(paid.ConfirmBtn.gameObject.activeSelf);
        Assert.Equal("已逾期12天", overdue.StatusLabel.text);
        Assert.Equal(Util.RED, overdue.StatusLabel.color);
        Assert.Equal("最后还款日:2026-12-01", overdue.InfoLabel.text);
        Assert.Equal("432", overdue.StagesRMBLabel.text);
        Assert.Equal("DD0002 2/3", overdue.TotalRMBHeadLabel.text);
        Assert.Equal("立即还款", overdue.ConfirmBtn.GetComponentInChildren<UILabel>().text);
        Assert.Equal("电脑", overdue.NameLabel.text);
        Assert.Equal("待还款", unpaid.StatusLabel.text);

        // Filter 1 keeps the unpaid and overdue bills; filter 2 keeps the paid one.
        Tap(List.TypeBtnArr[1]);
        Assert.Equal(new[] { "ZD0002-2", "ZD0002-3" }, Shop.Names(List));
        Tap(List.TypeBtnArr[2]);
        Assert.Equal(new[] { "ZD0002-1" }, Shop.Names(List));
    }

    /// <summary>
    /// Opens the overdue bill's detail and its pay selector; both payment tests start here.
    /// </summary>
    void OpenOverdueBill()
    {
        Tap(Item("ZD0002-2").OnClickBtn);
        Assert.True(Detail.gameObject.activeSelf);
        Assert.Equal("已逾期12天", Detail.StatusLabel.text);
        Tap(Detail.PayBtn);
        Assert.True(Detail.SelectPayPanel.gameObject.activeSelf);
    }

    [Fact]
    public void PaysABillByAlipay()
    {
        OpenOverdueBill();
        // Before Host.AlipayAnswer is set to "1" the payment fails, and bill 2 stays overdue (3).
        Tap(Detail.AlipayBtn);
        string url = HttpHelper.m_Instance.TargetUrl;
        // Exactly one Java call is recorded. It joins, with &, the bill name, the bill number
        // twice, the amount 432 and the notify URL built on the server's address.
        Assert.Equal("TakePhoto alipay 电脑&ZD0002-2&ZD0002-2&432&" + url + "aliPay/notifyPay", Assert.Single(Host.JavaCalls));
        Assert.Equal("支付失败!", AlertText);
        Assert.Equal(3, (int)Record("bills", 2)["billStatus"]);

        Host.AlipayAnswer = "1";
        Tap(Detail.AlipayBtn);
        Assert.Equal("支付成功!", AlertText);
        // A successful answer marks bill 2 paid (2).
        Assert.Equal(2, (int)Record("bills", 2)["billStatus"]);
        // After the alert's two seconds, the pending replies and a little more time, the detail
        // reloads as paid and hides its pay button.
        Host.RunFor(2.1f);
        Host.RunUntilIdle();
        Host.RunFor(0.3f);
        Assert.Equal("已还款", Detail.StatusLabel.text);
        Assert.False(Detail.PayBtn.gameObject.activeSelf);
    }

    [Fact]
    public void RemitsABillOnceBothNamesAreGiven()
    {
        OpenOverdueBill();
        // Remitting shows the remit panel and, a frame later, the bill number.
        Tap(RemitData.RemitBtn);
        Assert.True(Remit.gameObject.activeSelf);
        Host.RunFrame();
        Assert.Equal("ZD0002-2", Detail.MyOrderNum.text);
        // The payer's name is checked before the bank's, and bill 2 stays overdue while either one
        // is missing.
        Tap(Detail.RemitBtn);
        Assert.Equal("汇款人姓名不能为空", AlertText);
        Detail.RemtNameInput.value = "张三";
        Tap(Detail.RemitBtn);
        Assert.Equal("汇款银行名称不能为空", AlertText);
        Assert.Equal(3, (int)Record("bills", 2)["billStatus"]);

        Detail.RemitBankInput.value = "工商银行";
        Tap(Detail.RemitBtn);
        // With both names given, bill 2 becomes 6 and keeps the payer's name, and both the remit
        // panel and the selector close.
        Assert.Equal(6, (int)Record("bills", 2)["billStatus"]);
        Assert.Equal("张三", (string)Record("bills", 2)["externalPayName"]);
        Assert.False(Remit.gameObject.activeSelf);
        Assert.False(Detail.SelectPayPanel.gameObject.activeSelf);
        Assert.Equal("操作成功", AlertText);
        // About two seconds later the detail closes, and the reloaded list shows the bill as 已汇款.
        Host.RunFor(2.1f);
        Host.RunUntilIdle();
        Host.RunFrame();
        Assert.False(Detail.gameObject.activeSelf);
        Assert.Equal("已汇款", Item("ZD0002-2").StatusLabel.text);
    }
}
