/*
 * Shows one bill with its order and lets the user pay it through Alipay or report a bank
 * remittance. The bill and order come from the two static parameter sets, which must be set before
 * the screen is entered. ResetData copies them into the labels, and OnUpdate polls the cached bill
 * list every 0.2 seconds and rebinds by id, so a list reload after payment shows up here. The
 * Alipay path uses static callbacks that read the static bill set rather than this instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class BillDetailUI : SecondUI
{
    /// <summary>
    /// Order the bill belongs to; it supplies the product name, shop name and creation time.
    /// </summary>
    public static IParamSet BindOrderParamSet = null;
    public UILabel StagesRMBLabel;

    public UILabel TotalRMBLabel;

    public UILabel TimeLabel;

    public UILabel AddressLabel;

    public UILabel NameLabel;

    public UILabel StatusLabel;

    public UILabel NumLabel;

    public UILabel LateRMBLabel;

    public UILabel ChargeRMBLabel;

    public UILabel MinRMBLabel;

    public UIButton PayBtn;

    public UICamera Camera;

    public UIButton AlipayBtn;

    public UIPanel SelectPayPanel;

    public UIPanel BillDetailPanel;

    /// <summary>
    /// Id of the bound bill, kept so OnUpdate can find its refreshed entry in a reloaded list.
    /// </summary>
    string m_strId = string.Empty;

    public static IParamSet BindBillParamSet;

    protected override void OnStart()
    {
        base.OnStart();
        UIEventListener.Get(PayBtn.gameObject).AddOnClick(OnShowPayUI);
        UIEventListener.Get(AlipayBtn.gameObject).AddOnClick(OnPayBtnClick);
        UIEventListener.Get(RemitBtn.gameObject).AddOnClick(OnSubmitBtnClick);
    }

    public override void OnEnterUI()
    {
        base.OnEnterUI();
        ResetData();
    }

    /// <summary>
    /// Fills every label from the two bound sets, so both must be non-null before OnEnterUI or
    /// OnUpdate runs.
    /// </summary>
    void ResetData()
    {
        m_strId = BindBillParamSet.GetString("id");
        NumLabel.text = BindBillParamSet.GetString("billNo");
        NameLabel.text = BindOrderParamSet.GetString("productName");
        TotalRMBLabel.text = BindBillParamSet.GetString("billName");
        AddressLabel.text = BindOrderParamSet.GetString("shopName");
        TimeLabel.text = BindOrderParamSet.GetString("createTime");
        StagesRMBLabel.text = BindBillParamSet.GetString("baseAmount");
        LateRMBLabel.text = BindBillParamSet.GetString("overdueFine");
        ChargeRMBLabel.text = BindBillParamSet.GetString("chargeAmount");
        MinRMBLabel.text = BindBillParamSet.GetString("stageAmount");
        // Overdue bills show in red with the day count, e.g. overdueDay 3 puts 3 into the overdue
        // text; other statuses show in yellow with text looked up in ConstData.BillText by the
        // status value.
        if (BindBillParamSet.GetInt("billStatus") == (int)eBillStatus.Overdue)
        {
            StatusLabel.color = Util.RED;
            StatusLabel.text = string.Format("已逾期{0}天", BindBillParamSet.GetInt("overdueDay"));
        }
        else
        {
            StatusLabel.color = Util.YELLOW;
            StatusLabel.text = ConstData.BillText[BindBillParamSet.GetInt("billStatus")];
        }
        // The pay button appears only for unpaid or overdue bills.
        PayBtn.gameObject.SetActive(BindBillParamSet.GetInt("billStatus") == (int)eBillStatus.NoPay || BindBillParamSet.GetInt("billStatus") == (int)eBillStatus.Overdue);
    }

    void OnPayBtnClick(GameObject go)
    {
        string name = BindOrderParamSet.GetString("productName");
        string billNo = BindBillParamSet.GetString("billNo");
        // The bill number is sent both as billNo and as outBillNo.
        string outBillNo = BindBillParamSet.GetString("billNo");
        // The charged amount is the stageAmount text shown in MinRMBLabel, not the total.
        string amount = MinRMBLabel.text;
        // Registered before Alipay opens so that the payment result reaches AlipayCallback.
        TestAndroid.AlipayCallback = AlipayCallback;
        string notifyUrl = HttpHelper.m_Instance.TargetUrl + "aliPay/notifyPay";
        // The five fields are joined with '&' in exactly this order for ThirdPart.OpenAliPay.
        string arg = string.Format("{0}&{1}&{2}&{3}&{4}", name, billNo, outBillNo, amount, notifyUrl);
        ThirdPart.OpenAliPay(arg);
    }

    static void AlipayCallback(string result)
    {
        StringPairList body = new StringPairList();
        // payResult must stay the second pair added, because OnPayCallback reads the result back
        // as body[1].
        body.Add("billId", BindBillParamSet.GetString("id"));
        body.Add("payResult", result);
        HttpHelper.Post("bill/payment.do", body, OnPayCallback);
    }

    /// <summary>
    /// Seconds since the bill list was last polled.
    /// </summary>
    float fTime = 0;
    protected override void OnUpdate()
    {
        base.OnUpdate();
        fTime += Time.deltaTime;
        // Polls about five times a second; if the id is not found in the list, the current binding
        // and labels are kept.
        if (fTime > 0.2f)
        {
            fTime = 0;
            List<IParamSet> vList = UserInfo.Instance.GetBillList();
            foreach (IParamSet param in vList)
            {
                if (param.GetString("id").Equals(m_strId))
                {
                    BindBillParamSet = param;
                    ResetData();
                    break;
                }
            }
        }
    }

    static void OnPayCallback(StringPairList body, LitJson.JsonData rtn)
    {
        // body[1] is the payResult added in AlipayCallback. "1" and "2" reload the bill list
        // through the alert's callback, "3" only alerts, and any other value is ignored.
        switch (body[1].Second)
        {
            case "1":
                AlertDialog.Alert(AlertCallback, "支付成功!");
                break;
            case "2":
                AlertDialog.Alert(AlertCallback, "等待支付结果!");
                break;
            case "3":
                AlertDialog.Alert("支付失败!");
                break;
        }
    }

    static void AlertCallback()
    {
        Util.ReloadBillList();
    }

    void OnShowPayUI(GameObject go)
    {
        SelectPayPanel.gameObject.SetActive(true);
        // One above the detail panel, so the payment choice draws on top of it.
        SelectPayPanel.depth = BillDetailPanel.depth + 1;
    }

    public UIButton RemitBtn;
    public UIInput RemtNameInput;
    public UIInput RemitBankInput;
    public UILabel MyOrderNum;
    public UIPanel SelelctPayPanel;
    public UIPanel RemitPanel;
    void OnSubmitBtnClick(GameObject go)
    {
        // Remitter name and bank must both be non-empty; the first empty one is reported and
        // nothing is sent.
        if (RemtNameInput.value.Length <= 0)
        {
            AlertDialog.Alert("汇款人姓名不能为空");
            return;
        }
        if (RemitBankInput.value.Length <= 0)
        {
            AlertDialog.Alert("汇款银行名称不能为空");
            return;
        }
        StringPairList body = new StringPairList();
        // The bill number comes from MyOrderNum's text, not from the bound bill set.
        body.Add("billNo", MyOrderNum.text);
        body.Add("externalPayName", RemtNameInput.value);
        body.Add("externalBankName", RemitBankInput.value);
        HttpHelper.Post("bill/externalPayment.do", body, OnSubmitCallback);
    }

    void OnSubmitCallback(StringPairList list, LitJson.JsonData rtn)
    {
        if (rtn["resultCode"].Equals("0"))
        {
            RemitPanel.gameObject.SetActive(false);
            SelelctPayPanel.gameObject.SetActive(false);
            // The status text is reset from the cached bill status; OnUpdate's polling refreshes
            // it once the list changes.
            StatusLabel.text = ConstData.BillText[BindBillParamSet.GetInt("billStatus")];
            // On success the score is reloaded, then a success alert is shown, and its callback
            // leaves the screen.
            Util.ReloadScore(OnReloadScoreCallback);
        }
        else
        {
            AlertDialog.Alert("操作失败！");
        }
    }

    void OnReloadScoreCallback()
    {
        AlertDialog.Alert(OnAlertCallback, "操作成功");
    }
    void OnAlertCallback()
    {
        base.OnBackBtnClick(BackBtn.gameObject);
    }
}
