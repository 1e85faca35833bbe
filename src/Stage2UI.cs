/*
 * Second step of an order instalment. Entering clears the code field, shows the phone number and
 * triggers an SMS through the child SMSButton. Confirm compares the typed code with
 * SMSButton.NewSMSCode, then posts the order id, stage number and code. On success it closes and
 * shows SuccessUI above itself.
 */
using UnityEngine;
using LitJson;

/// <summary>
/// 订单分期界面第二阶段
/// </summary>
public class Stage2UI : FourthPopUI
{
    public OrderSuccessUI SuccessUI;
    public UIInput SMSInput;
    public UILabel InfoLabel;

    public override void OnEnterUI()
    {
        base.OnEnterUI();

        SMSInput.value = string.Empty;
        InfoLabel.text = "短信验证码已发送至" + UserInfo.Instance.GetString("loginName");
        SMSButton sms = GetComponentInChildren<SMSButton>();
        // Reset first, because OnBtnClick ignores clicks while a countdown runs. Passing null is
        // fine since the click handler ignores its argument.
        if (sms.LeftSecs > 0)
        {
            sms.Reset();
        }
        sms.OnBtnClick(null);       
    }

    protected override void OnConfirmBtnClick(UIButton confirmBtn)
    {
        base.OnConfirmBtnClick(confirmBtn);

        // Exact string comparison; a mismatch stops before any request is sent.
        if (!SMSInput.value.Equals(SMSButton.NewSMSCode))
        {
            AlertDialog.Alert("短信验证码错误");
            return;
        }

        StringPairList stringPairs = new StringPairList();

        stringPairs.Add("id", OrderDetailUI.BindParamSet.GetString("id"));
        stringPairs.Add("stageNum", OrderDetailUI.SelectedStage.text);
        stringPairs.Add("SMSCode", SMSInput.value);
        HttpHelper.Post("order/orderStage.do", stringPairs,
            OnOrderStageCallback);
    }

    void OnOrderStageCallback(StringPairList body, JsonData rtn)
    {
        if (rtn["resultCode"].ToString().Equals("0"))
        {
            // Hides this screen and restores LastUI's layer. PanelArr is still read afterwards to
            // place SuccessUI one depth above this screen's first panel.
            OnCancelBtnClick(CancelBtn);

            SuccessUI.gameObject.SetActive(true);
            if (PanelArr != null && SuccessUI.PanelArr != null)
            {
                foreach (UIPanel panel in SuccessUI.PanelArr)
                {
                    panel.depth = PanelArr[0].depth + 1;
                }
            }
        }
        else
        {
            AlertDialog.Alert(rtn["resultMessage"].ToString());
        }
    }
}
