/*
 * Order return dialog. It requires a reason chosen in the popup list, posts the current order's
 * id, and on success closes itself and reloads the order list once the alert is dismissed.
 */
using UnityEngine;
using LitJson;

/// <summary>
/// 订单退货界面
/// </summary>
public class ReturnUI : FourthPopUI
{
    public UIPopupList PopList;

	public ReturnUI()
	{

	}

    protected override void OnStart()
    {
        base.OnStart();
        // Shows prompt text until the user makes a choice.
        PopList.value = "请选择退货原因";        
    }

    protected override void OnConfirmBtnClick(UIButton confirmBtn)
    {
        // A negative index means no reason was picked, so the request is not sent.
        if (PopList.SelectedIndex < 0)
        {
            AlertDialog.Alert("请选择退货原因");
            return;
        }
        base.OnConfirmBtnClick(confirmBtn);

        StringPairList stringPairs = new StringPairList();
        stringPairs.Add("id", OrderDetailUI.BindParamSet.GetString("id"));
        HttpHelper.Post("order/returnGood.do", stringPairs,
            OnOrderReturnCallback);
    }

    void OnOrderReturnCallback(StringPairList body, JsonData rtn)
    {
        // A resultCode of "0" means success; any other code shows the server's resultMessage.
        if (rtn["resultCode"].ToString().Equals("0"))
        {
            // Closes through the cancel path first, which restores the previous layer before the
            // alert appears.
            OnCancelBtnClick(CancelBtn);
            AlertDialog.Alert(OnAlertCallback, "申请退货成功");
        }
        else
        {
            AlertDialog.Alert(rtn["resultMessage"].ToString());
        }
    }

    void OnAlertCallback()
    {
        Util.ReloadOrderList();
    }
}
